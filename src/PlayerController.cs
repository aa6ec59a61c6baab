using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player, moved and aimed with the two VirtualJoysticks. Like EnemyController, localScale.x 1
/// faces left and -1 faces right, and the held weapons sit in AllWeapons, matched to pickups by
/// name.
/// </summary>
public class PlayerController : MonoBehaviour
{
    [Header("Weapons")]
    public List<GameObject> AllWeapons = new List<GameObject>();
    public WeaponManager CurrentWeapon;
    public int numberTypeWeapon;
    public GameObject Bullet;
    public GameObject BulletShotgun;
    public Collider2D HitCollider;
    public Collider2D HitWeaponCollider;
    public float Health = 100;
    public float MoveSpeed = 5;
    [Header("Kits")]
    public int KitCount;
    public GameObject ButtonHealth;
    [Header("Mobile input")]
    public Vector2 InputMobileVectorMove;
    public Vector2 InputMobileVectorAttack;
    public bool isMobileInput;
    public bool isAttackMobile;
    [Header("Skin manager")]
    /// <summary>
    /// One object per shop skin, indexed like GlobalData.isOpenedSkins.
    /// </summary>
    public GameObject[] Skins;
    public GameObject EyesObj;
    private Rigidbody2D rBody;
    private GameManager gManager;
    private float timeHit;
    private bool isDeath;

    private void Start()
    {
        rBody = GetComponent<Rigidbody2D>();
        gManager = FindObjectOfType<GameManager>();
        SkinManager();
    }

    void Update()
    {
        MovementManager();
        AttackManager();
        ButtonHealth.SetActive(KitCount > 0);
    }

    /// <summary>
    /// The skin equipped in the shop is worn; -1 keeps the default look.
    /// </summary>
    void SkinManager()
    {
        if (GlobalData.SelectedSkin != -1)
        {
            Skins[GlobalData.SelectedSkin].SetActive(true);
            EyesObj.SetActive(false);
        }
    }

    void MovementManager()
    {
        if (isMobileInput && InputMobileVectorMove.x != 0)
        {
            rBody.velocity = new Vector2(MoveSpeed * InputMobileVectorMove.x, rBody.velocity.y);
            transform.localScale = new Vector2(InputMobileVectorMove.x > 0 ? -1 : 1, 1);
        }
        else
        {
            rBody.velocity = new Vector2(0, rBody.velocity.y);
        }
    }

    /// <summary>
    /// While the right joystick is held the player faces the way it points; a ranged weapon fires
    /// through WeaponManager, fists and melee weapons strike once per 0.5 seconds. On release the
    /// ranged weapon stops and an empty magazine is reloaded, as EnemyController.AttackManager does.
    /// </summary>
    void AttackManager()
    {
        if (timeHit > 0)
        {
            timeHit -= Time.deltaTime;
        }
        if (isAttackMobile)
        {
            if (InputMobileVectorAttack.x != 0)
            {
                transform.localScale = new Vector2(InputMobileVectorAttack.x > 0 ? -1 : 1, 1);
            }
            if (CurrentWeapon != null && CurrentWeapon.WeaponType != 0)
            {
                CurrentWeapon.Shoot();
            }
            else if (timeHit <= 0)
            {
                StartCoroutine(HitCorountine());
                timeHit = 0.5f;
            }
        }
        else if (CurrentWeapon != null && CurrentWeapon.WeaponType != 0)
        {
            CurrentWeapon.StopShoot();
            if (CurrentWeapon.AmmoCaseCount <= 0)
            {
                CurrentWeapon.ReloadWeapon();
            }
        }
    }

    /// <summary>
    /// Sent by WeaponManager on each shot. Spawns the bullet or the shotgun pellets as
    /// EnemyController.ShootEffect does, marked isPlayer so the kills count.
    /// </summary>
    void ShootEffect()
    {
        GameObject b = Instantiate(CurrentWeapon.name == "Shotgun" ? BulletShotgun : Bullet, CurrentWeapon.Firepos.position, Quaternion.Euler(0, 0, Quaternion.identity.z + (Random.Range(-2, 2))));
        if (CurrentWeapon.name == "Shotgun")
        {
            b.transform.localScale = new Vector2(transform.localScale.x > 0 ? 1 : -1, b.transform.localScale.y);
            b.GetComponent<Bullet_Shotgun>().Damage = Random.Range(CurrentWeapon.Damage[0], CurrentWeapon.Damage[1]);
            b.GetComponent<Bullet_Shotgun>().isPlayer = true;
        }
        else
        {
            b.GetComponent<Rigidbody2D>().velocity = transform.localScale.x > 0 ? -b.transform.right * 30f : b.transform.right * 30f;
            b.GetComponent<BulletManager>().Damage = Random.Range(CurrentWeapon.Damage[0], CurrentWeapon.Damage[1]);
            b.GetComponent<BulletManager>().isPlayer = true;
        }
        Destroy(b, 0.5f);
        CurrentWeapon.GetComponent<AudioSource>().Play();
    }

    IEnumerator HitCorountine()
    {
        Collider2D hit = CurrentWeapon == null ? HitCollider : HitWeaponCollider;
        hit.enabled = true;
        yield return new WaitForSeconds(0.4f);
        hit.enabled = false;
    }

    /// <summary>
    /// A loose weapon from GameManager.AllWeapons is equipped with the rounds it holds; a kit is
    /// added to KitCount.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (isDeath)
        {
            return;
        }
        if (gManager.AllWeapons.Find(x => x == col.gameObject))
        {
            EquipObj(col.gameObject);
        }
        else if (col.CompareTag("Kit"))
        {
            KitCount++;
            Destroy(col.gameObject);
        }
    }

    /// <summary>
    /// The pickup is removed from GameManager and destroyed; the held copy with its name is shown
    /// and numberTypeWeapon takes its WeaponType, as EnemyController.EquipObj does.
    /// </summary>
    void EquipObj(GameObject obj)
    {
        WeaponManager pickup = obj.GetComponent<WeaponManager>();
        GameObject heldWeapon = AllWeapons.Find(x => x.name == obj.name);
        if (CurrentWeapon != null)
        {
            CurrentWeapon.StopShoot();
            CurrentWeapon.gameObject.SetActive(false);
        }
        numberTypeWeapon = pickup.WeaponType;
        heldWeapon.SetActive(true);
        CurrentWeapon = heldWeapon.GetComponent<WeaponManager>();
        CurrentWeapon.AmmoCount = pickup.AmmoCount;
        CurrentWeapon.AmmoCaseCount = pickup.AmmoCaseCount;
        gManager.AllWeapons.Remove(obj);
        Destroy(obj);
    }

    /// <summary>
    /// The heal button: one kit brings Health back up to 100.
    /// </summary>
    public void HealthButtonDown()
    {
        if (KitCount > 0)
        {
            KitCount--;
            Health = 100;
            //Tutorial
            if (GlobalData.TutorialStage == 0 && FindObjectOfType<TutorialManager>().step == 5)
            {
                FindObjectOfType<TutorialManager>().ShowMessage("Much better. Keep a kit at hand for the next fight.", 0.25f);
                FindObjectOfType<TutorialManager>().step = 6;
            }
        }
    }

    /// <summary>
    /// The knock-back side is not used; at 0 health the player dies once, bots stop chasing a
    /// disabled controller, and GameOver ends the round with the player's place.
    /// </summary>
    public void Damage(int damage, float dir, Vector2 pos)
    {
        if (isDeath)
        {
            return;
        }
        Health -= damage;
        if (Health <= 0)
        {
            isDeath = true;
            isMobileInput = false;
            isAttackMobile = false;
            rBody.velocity = Vector2.zero;
            if (CurrentWeapon != null)
            {
                CurrentWeapon.StopShoot();
            }
            this.enabled = false;
            gManager.GameOver();
        }
    }
}
