/*
 * Runs one computer-controlled fighter in a 2D side-view match: it picks a target, moves, attacks,
 * takes hits, dies and drops its weapons. Each Update calls a fixed chain. Ai_Manager first acts
 * on the Target chosen in the previous frame. The three targeting methods then choose between the
 * nearest rival (another bot or the player) and the nearest loose weapon, and the attack,
 * animation, facing, cleanup and armor steps follow. Bots share state through GameManager: each
 * adds itself to AllBots when created and removes itself on death, and a picked-up weapon leaves
 * GameManager's AllWeapons, which is how other bots notice a vanished target.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EnemyController : MonoBehaviour
{
    [Header("Weapons")]
    public List<GameObject> AllWeapons = new List<GameObject>();
    /// <summary>
    /// Pickup prefabs that LootGenerate looks up by the name of each held weapon; every weapon a
    /// bot can hold needs a prefab of the same name here.
    /// </summary>
    public List<GameObject> PrefabWeapons = new List<GameObject>();
    /// <summary>
    /// Jump cooldown in seconds. It counts down only inside SitAndJump's jump case and is not reset
    /// anywhere in this class.
    /// </summary>
    private float timerJump = 2;
    /// <summary>
    /// Shoot returns early and SitAndJump skips the jump force while this is false; it starts true.
    /// </summary>
    private bool isGround=true;
    public float Health;
    /// <summary>
    /// Absorbs hits before Health does, and any value above zero also shows the ArmorsObj pieces.
    /// </summary>
    public float Armor;
    public float MaxMoveSpeed;
    /// <summary>
    /// Slot index of the held weapon: 0 is melee (bare hands or a melee weapon), 1 and 2 are
    /// ranged. It indexes Weapons, selects the bag in ChangeWeapon and feeds the animator's "weapon
    /// type".
    /// </summary>
    public int typeWeapon;
    /// <summary>
    /// Weapon slot of the current rival, refreshed in Ai_Manager on each frame the bot targets an
    /// enemy.
    /// </summary>
    public int typeWeaponEnemy;
    /// <summary>
    /// What the bot acts on this frame: TargetEnemy, TargetWeapon or null. Null makes Ai_Manager
    /// run forward without attacking.
    /// </summary>
    public GameObject Target;
    public GameObject Body;
    public GameObject PhisicsBody;
    public GameObject[] ArmorsObj;
    public GameObject ParticleBlood;
    public GameObject ParticleExtraBlood;
    public WeaponManager CurrentWeapon;
    public WeaponManager CurrentWeaponEnemy;
    public Collider2D HitCollider;
    public Collider2D HitWeaponCollider;
    public GameObject Bullet;
    public GameObject BulletShotgun;
    public Transform CanvasTransform;
    public Text PlayerName;
    public Image FlagImage;
    /// <summary>
    /// Held weapon per slot, indexed by typeWeapon. A null entry means the slot is empty, and
    /// LootGenerate drops every non-null entry.
    /// </summary>
    public GameObject[] Weapons;
    [Header("Bags")]
    public Transform BagHandle;
    public Transform BagPistol;
    public Transform BagMashinegun;
    [Header("Layer mask")]
    public Transform TriggerWeapon;
    public LayerMask WatsIsWeapon;
    [Header("Skin manager")]
    public GameObject[] HeadSkin;
    public GameObject[] BodySkin;
    public GameObject[] RightHandSkin;
    public GameObject[] RightHandmSkin;
    public GameObject[] LeftHandSkin;
    public GameObject[] LeftHandmSkin;
    public GameObject[] RightLegSkin;
    public GameObject[] RightLegmSkin;
    public GameObject[] LeftLegSkin;
    public GameObject[] LeftLegmSkin;
    public GameObject EyesObj;
    private GameObject PlayerObj;
    private Animator anim;
    private Rigidbody2D rBody;
    private GameManager gManager;
    private GameObject TargetEnemy;
    private GameObject TargetWeapon;
    private CapsuleCollider2D MainCollider;
    /// <summary>
    /// Melee cooldown in seconds. It is set on each punch or swing and counted down at the end of
    /// Shoot.
    /// </summary>
    private float timeHit;
    /// <summary>
    /// Seconds left on the shooting or hit pose. AnimatorManager sets "Wait" while it is above
    /// zero, and Ai_Manager counts it down.
    /// </summary>
    private float waitAnimShoot;
    /// <summary>
    /// Absolute horizontal speed, fed to the animator and used to end a crouch.
    /// </summary>
    private float velocityMagnitude;
    /// <summary>
    /// Seconds until Shoot next decides whether to fire or stop; it is rerolled between 0 and 1.5
    /// after each decision.
    /// </summary>
    private float randomShootDelay;
    /// <summary>
    /// True while the bot faces its target but moves away from it; it drops MaxMoveSpeed to 2.
    /// </summary>
    private bool isWalkBack;
    /// <summary>
    /// Set true by Ai_Manager only while Target is the rival, and read by AttackManager and Shoot
    /// each frame.
    /// </summary>
    public bool isAttack;
    private bool isWeapon;
    /// <summary>
    /// When true, MovementManager faces the direction of travel instead of the target.
    /// Approach(false) sets it; Approach(true) and RunBack clear it.
    /// </summary>
    private bool isRunOut;
    private bool isSit;
    private bool isDeath;
    /// <summary>
    /// Move used at the next attack start: 1 crouches, 2 jumps, 0 does neither.
    /// </summary>
    private int typeMoved;
    private int randomWeapon;
    /// <summary>
    /// Lets SitAndJump run only once per stretch of attacking. AttackManager clears it on the first
    /// attacking frame and sets it again once attacking stops.
    /// </summary>
    private bool OnlySit = true;
    /// <summary>
    /// -1 keeps the default look; other values index the skin arrays.
    /// </summary>
    private int numberSkin = -1;
    /// <summary>
    /// First names from which GenerateNameAndFlag builds the display name.
    /// </summary>
    private string[] allNames = new string[] { "Mendi", "Skeni", "Hanan", "Arnda", "Beoni", "Iarin", "Zamoi", "Manni", "Winny", "Yreva", "Uilov", "Ainge", "Nelis", "Ekoti", "Ofela", "Usite", "Eyorr", "Gesem", "Zilen", "Gahar", "Qakar", "Kache", "Dannd", "Obrin", "Xinen", "Onema", "Lbara", "Holav", "Benan", "Izahe", "Holek", "Erril", "Benta", "Quroa", "Pelvo", "Xiema", "Reval", "Rarel", "Cithe", "Kalel", "Jando", "Waris", "Geyko", "Iaven", "Yikaa", "Celol", "Dissi", "Frwea", "Laito", "Felyu" };
    /// <summary>
    /// Registers in Awake, which runs as soon as the object exists, so other bots' targeting can
    /// see this bot before its own Start has run.
    /// </summary>
    void Awake()
    {
        gManager = FindObjectOfType<GameManager>();
        gManager.AllBots.Add(gameObject);
    }
    /// <summary>
    /// Caches components and the object tagged "Player", then arms the bot. From tutorial stage 3
    /// up, StartWeapon decides. In stage 0 the tutorial step decides: step 4 gives AllWeapons[1]
    /// and step 8 gives AllWeapons[2], both in slot 1. Stages 1 and 2, and other steps, leave the
    /// bot unarmed. Name, flag and skin are rolled last.
    /// </summary>
    private void Start()
    {
        anim = GetComponent<Animator>();
        rBody = GetComponent<Rigidbody2D>();
        PlayerObj = GameObject.FindGameObjectWithTag("Player");
        MainCollider = GetComponent<CapsuleCollider2D>();
        // Rolled before StartWeapon reads it.
        randomWeapon = UnityEngine.Random.Range(0, 3);
        if(GlobalData.TutorialStage >= 3)
        {
            StartWeapon();
        } else
        {
            if (GlobalData.TutorialStage == 0)
            {
                if (FindObjectOfType<TutorialManager>().step == 4)
                {
                    // CurrentWeapon is set before ChangeWeapon. ChangeWeapon starts here from
                    // typeWeapon 0, so it only shows a bag item if Weapons[0] already holds a
                    // weapon.
                    Weapons[1] = AllWeapons[1];
                    Weapons[1].SetActive(true);
                    CurrentWeapon = Weapons[1].GetComponent<WeaponManager>();
                    ChangeWeapon(1);
                }
                else if (FindObjectOfType<TutorialManager>().step == 8)
                {
                    Weapons[1] = AllWeapons[2];
                    Weapons[1].SetActive(true);
                    CurrentWeapon = Weapons[1].GetComponent<WeaponManager>();
                    ChangeWeapon(1);
                }
            }
        }
        GenerateNameAndFlag();
        SkinManager();
    }
    /// <summary>
    /// isWeapon is refreshed at the physics rate and read by Approach during Update.
    /// </summary>
    private void FixedUpdate()
    {
        DetectWeaponManager();
    }
    void Update()
    {
        // Ai_Manager runs before the targeting methods, so it moves and attacks using the Target
        // picked on the previous frame.
        Ai_Manager();
        TargetEnemyManager();
        TargetWeaponManager();
        TargetManager();
        MuzzleFlashManager();
        AttackManager();
        AnimatorManager();
        MovementManager();
        // Runs after movement and attack, so targets that died or were picked up are cleared
        // before the next frame's Ai_Manager reads them.
        RemoveTarget();
        ArmorsManager();
        // Crouching shortens the capsule from 2.76 to 1.77 and moves its centre down so the bottom
        // stays nearly put. Standing, the bottom is -0.12 - 1.38 = -1.5; crouching, it is -0.59 -
        // 0.885 = -1.475. The top drops from 1.26 to 0.295.
        MainCollider.offset = isSit ? new Vector2(0, -0.59f) : new Vector2(0, -0.12f);
        MainCollider.size = isSit ? new Vector2(0.5f, 1.77f) : new Vector2(0.5f, 2.76f);
    }
    void SkinManager()
    {
        int totalRand = Random.Range(0, 200);
        // totalRand runs from 0 to 199. Values below 150, three rolls in four, keep the default
        // look. 151 to 159 give skin 0, 161 to 174 give skin 5, and 176 to 194 give skin 7. Every
        // other value falls through the strict comparisons to 9: that is 150, 160, 175 and 195 to
        // 199. For example, 170 gives 5.
        numberSkin = totalRand < 150 ? -1 : totalRand > 150 && totalRand < 160 ? 0 : totalRand > 160 && totalRand < 175 ? 5 : totalRand > 175 && totalRand < 195 ? 7 : 9;
        if (numberSkin != -1)
        {
            HeadSkin[numberSkin].SetActive(true);
            BodySkin[numberSkin].SetActive(true);
            RightHandSkin[numberSkin].SetActive(true);
            LeftHandSkin[numberSkin].SetActive(true);
            RightLegSkin[numberSkin].SetActive(true);
            LeftLegSkin[numberSkin].SetActive(true);
            RightHandmSkin[numberSkin].SetActive(true);
            LeftHandmSkin[numberSkin].SetActive(true);
            RightLegmSkin[numberSkin].SetActive(true);
            LeftLegmSkin[numberSkin].SetActive(true);
            // Every skin hides the default eyes object.
            EyesObj.SetActive(false);
        }
    }
    void GenerateNameAndFlag()
    {
        // The name is a pool name plus a zero-padded number from 000 to 998, since the int Range
        // excludes 999; a roll of 7 prints "007". GameManager.AllFlags must hold at least one
        // sprite.
        PlayerName.text = allNames[Random.Range(0, allNames.Length)] + Random.Range(0, 999).ToString("000");
        FlagImage.sprite = gManager.AllFlags[Random.Range(0, gManager.AllFlags.Count)];
    }
    void ArmorsManager()
    {
        // The canvas's x scale takes the sign of this object's facing. If the canvas is a child of
        // this object, the two signs multiply to a positive scale, so the name and flag read the
        // same in either facing.
        CanvasTransform.localScale = new Vector2(transform.localScale.x > 0 ? 0.05f : -0.05f, 0.05f);
        for (int i = 0; i < ArmorsObj.Length; i++)
        {
            // Armor pieces show while any armor is left.
            ArmorsObj[i].SetActive(Armor > 0);
        }
    }
    void StartWeapon()
    {
        // The starting weapon depends on session time. Before 30 seconds a randomWeapon roll of 2
        // arms slot 0, a roll of 1 slot 1, and 0 starts unarmed. Between 30 and 100 seconds the
        // bot gets slot 1. After 100 seconds it gets slot 2 with a weapon drawn from AllWeapons
        // 2..4. Exactly 30 or 100 seconds match no branch.
        if (gManager.SessionTime < 30)
        {
            if (randomWeapon == 2)
            {
                Weapons[0] = AllWeapons[0];
                Weapons[0].SetActive(true);
                CurrentWeapon = Weapons[0].GetComponent<WeaponManager>();
                ChangeWeapon(0);
            }
            else if (randomWeapon == 1)
            {
                Weapons[1] = AllWeapons[1];
                Weapons[1].SetActive(true);
                CurrentWeapon = Weapons[1].GetComponent<WeaponManager>();
                ChangeWeapon(1);
            }
        }
        else if (gManager.SessionTime > 30 && gManager.SessionTime < 100)
        {
            Weapons[1] = AllWeapons[1];
            Weapons[1].SetActive(true);
            CurrentWeapon = Weapons[1].GetComponent<WeaponManager>();
            ChangeWeapon(1);
        }
        else if(gManager.SessionTime > 100)
        {
            // Random.Range(2, 5) picks index 2, 3 or 4, and each of these goes into slot 2.
            Weapons[2] = AllWeapons[Random.Range(2, 5)];
            Weapons[2].SetActive(true);
            CurrentWeapon = Weapons[2].GetComponent<WeaponManager>();
            ChangeWeapon(2);
            // Three rolls in ten (0, 1 or 2) give an int armor of 10 to 49; the rest give none.
            // From wave 6 on, armor is always 100.
            Armor = Random.Range(0, 10) < 3 ? Random.Range(10, 50) : 0;
            if(gManager.CountWave > 5)
            {
                Armor = 100;
            }
        }
    }
    void DetectWeaponManager()
    {
        // True when any collider on the WatsIsWeapon layers lies within 0.5 units of
        // TriggerWeapon. That collider need not belong to the weapon the bot is walking to.
        isWeapon = Physics2D.OverlapCircle(TriggerWeapon.position, 0.5f, WatsIsWeapon) ? true : false;
    }
    /// <summary>
    /// While Armor is above zero it takes the whole hit, and any excess is not passed on to Health.
    /// For example, Armor 10 and a 25-point hit leave Armor at -15 and Health unchanged; the next
    /// hit then goes to Health. The "Damage" animation plays on every hit.
    /// </summary>
    public void Damage(int _damage, float dir, Vector2 pos, bool isPlayer)
    {
        if (Armor <= 0)
        {
            Health -= _damage;
        }
        else
        {
            Armor -= _damage;
        }
        anim.Play("Damage");
        // Death is guarded by isDeath, and the kill count and missions are only run by the hit
        // that kills, so a second hit on a dead bot does not count again.
        if (Health <= 0)
        {
            if(isPlayer && !isDeath)
            {
                gManager.CountKill++;

                MissionChecker();
            }
            Death(dir);
            // dir comes from the caller and scales the push that Death gives the dead body.
            Destroy(Instantiate(ParticleExtraBlood, pos, Quaternion.identity), 1f);
        }
        else
        {
            // Blood shows only when no armor is left after the hit, including the hit that breaks
            // the armor.
            if (Armor <= 0)
            {
                Destroy(Instantiate(ParticleBlood, pos, Quaternion.identity), 1f);
            }
        }
    }
    /// <summary>
    /// Runs once, guarded by isDeath. It lowers the player count and swaps the visible body for
    /// PhisicsBody, pushed with 1500 × dir. It then freezes the rigidbody, leaves AllBots, reports
    /// the death, drops loot, disables this script and destroys the parent object after 5 seconds,
    /// so this object must have a parent.
    /// </summary>
    void Death(float dir)
    {
        if (!isDeath)
        {
            isDeath = true;
            gManager.GeneralCountPlayers--;
            Body.SetActive(false);
            PhisicsBody.SetActive(true);
            CanvasTransform.gameObject.SetActive(false);
            GetComponent<Collider2D>().enabled = false;
            PhisicsBody.GetComponent<DeadScript>().Damage(1500 * dir);
            // A static body no longer moves or reacts to forces.
            rBody.bodyType = RigidbodyType2D.Static;
            // Leaving AllBots is what makes other bots' RemoveTarget drop this one as a target.
            gManager.AllBots.Remove(gameObject);
            gManager.SpawnDeadInfo(FlagImage.sprite, PlayerName.text);
            LootGenerate();
            // Disabling the component stops Update, so no AI runs during the 5 seconds before the
            // parent is destroyed.
            this.enabled = false;
            Destroy(transform.parent.gameObject, 5f);
        }
    }
    void LootGenerate()
    {
        if(GlobalData.TutorialStage >= 3)
        {
            for (int i = 0; i < Weapons.Length; i++)
            {
                if (Weapons[i] != null)
                {
                    GameObject obj = Instantiate(PrefabWeapons.Find(gObj => gObj.name == Weapons[i].name), transform.position, Quaternion.identity);
                    // Renaming removes Unity's "(Clone)" suffix, so the pickup's name still
                    // matches AllWeapons and PrefabWeapons in later name lookups.
                    obj.name = Weapons[i].name;
                    // Each axis gets 200 plus an int from -150 to 149, which gives 50 to 349. The
                    // x force takes the opposite sign of localScale.x, so it points the way the
                    // bot faces (scale 1 faces lower x in MovementManager). The y force follows
                    // transform.up.y.
                    obj.GetComponent<Rigidbody2D>().AddForce(new Vector2(-transform.localScale.x * (200 + UnityEngine.Random.Range(-150, 150)), transform.up.y * (200f + UnityEngine.Random.Range(-150, 150))));
                    // Reparenting to the level keeps the dropped weapon alive when the bot's
                    // parent is destroyed.
                    obj.transform.SetParent(gManager.LevelIsCurrent.transform);
                }
            }
        }
        // Stage 0 drops the same loot with 35 rounds set; stages 1 and 2 drop nothing.
        if(GlobalData.TutorialStage == 0)
        {
            for (int i = 0; i < Weapons.Length; i++)
            {
                if (Weapons[i] != null)
                {
                    GameObject obj = Instantiate(PrefabWeapons.Find(gObj => gObj.name == Weapons[i].name), transform.position, Quaternion.identity);
                    obj.GetComponent<WeaponManager>().AmmoCount = 35;
                    obj.name = Weapons[i].name;
                    obj.GetComponent<Rigidbody2D>().AddForce(new Vector2(-transform.localScale.x * (200 + UnityEngine.Random.Range(-150, 150)), transform.up.y * (200f + UnityEngine.Random.Range(-150, 150))));
                    obj.transform.SetParent(gManager.LevelIsCurrent.transform);
                }
            }
        }
    }
    /// <summary>
    /// Copies the movement, weapon, pose and crouch state into the animator parameters every frame.
    /// </summary>
    void AnimatorManager()
    {
        anim.SetBool("isBack", isWalkBack);
        anim.SetFloat("speed move",velocityMagnitude);
        anim.SetInteger("weapon type",typeWeapon);
        anim.SetBool("Wait",waitAnimShoot > 0);
        anim.SetBool("isSit", isSit);
    }
    /// <summary>
    /// Rebuilds the rival choice every frame from AllBots and the player.
    /// </summary>
    void TargetEnemyManager()
    {
        List<float> Dist = new List<float>();
        List<GameObject> NearBots = new List<GameObject>();
        if (gManager.AllBots.Count > 1)
        {
            for (int i = 0; i < gManager.AllBots.Count; i++)
            {
                if (gManager.AllBots[i] != gameObject)
                {
                    if (Vector2.Distance(transform.position, gManager.AllBots[i].transform.position) < 10)
                    {
                        Dist.Add(Vector2.Distance(transform.position, gManager.AllBots[i].transform.position));
                        NearBots.Add(gManager.AllBots[i]);
                    }
                    if (Dist.Count > 1)
                    {
                        // With two or more nearby bot distances, picks the closer of that bot and
                        // the player. Dist holds only bots within 10 units and skips this bot, so
                        // the nearest is looked up in NearBots, which shares its indices.
                        TargetEnemy = Vector2.Distance(transform.position, NearBots[Dist.IndexOf(Dist.Min())].transform.position) < Vector2.Distance(transform.position, PlayerObj.transform.position) ? NearBots[Dist.IndexOf(Dist.Min())] : PlayerObj;
                    }
                    else
                    {
                        // While fewer than two nearby distances are collected, the choice falls
                        // back to whichever of AllBots[0] and AllBots[1] is not this bot, with no
                        // 10-unit limit, and compares it with the player. The assignment runs on
                        // every loop pass, so the last pass wins. For example, if AllBots holds
                        // only this bot and B, with B at 6 units and the player at 8, TargetEnemy
                        // becomes B.
                        TargetEnemy = Vector2.Distance(transform.position, (gManager.AllBots[1] == gameObject ? gManager.AllBots[0].transform.position : gManager.AllBots[1].transform.position)) < Vector2.Distance(transform.position, PlayerObj.transform.position) ? (gManager.AllBots[1] == gameObject ? gManager.AllBots[0] : gManager.AllBots[1]) : PlayerObj;
                    }
                }
            }
        }
        else
        {
            // With no other bots registered, the player is the rival.
            TargetEnemy = PlayerObj;
        }
    }
    void TargetWeaponManager()
    {
        if (gManager.AllWeapons.Count > 0)
        {
            // The search runs only while no weapon is targeted. A chosen weapon stays targeted
            // until RemoveTarget or EquipObj clears it, even if a nearer one appears. Inactive
            // weapons are skipped.
            if (TargetWeapon == null)
            {
                List<float> Dist = new List<float>();
                List<GameObject> ActiveWeapons = new List<GameObject>();
                for (int i = 0; i < gManager.AllWeapons.Count; i++)
                {
                    if(gManager.AllWeapons[i].activeInHierarchy)
                    {
                        Dist.Add(Vector2.Distance(transform.position, gManager.AllWeapons[i].transform.position));
                        ActiveWeapons.Add(gManager.AllWeapons[i]);
                    }
                }
                if(Dist.Count > 0)
                {
                    // Dist skips inactive weapons, so the nearest is looked up in ActiveWeapons,
                    // which shares its indices.
                    if (ActiveWeapons[Dist.IndexOf(Dist.Min())].activeInHierarchy)
                    {
                        TargetWeapon = ActiveWeapons[Dist.IndexOf(Dist.Min())];
                    }
                }

            }
        }
        else
        {
            // With no loose weapons, Target goes straight to the rival; TargetManager may still
            // overwrite it later in the same frame.
            Target = TargetEnemy;
        }
    }
    void TargetManager()
    {
        if (TargetEnemy != null && TargetWeapon != null)
        {
            float distEnemy = Vector2.Distance(transform.position, TargetEnemy.transform.position);
            float distWeapon = Vector2.Distance(transform.position, TargetWeapon.transform.position);
            float distEnemyToWeapon = Vector2.Distance(TargetEnemy.transform.position, TargetWeapon.transform.position);
            // When the two distances are exactly equal, Target keeps its previous value.
            if (distEnemy < distWeapon)
            {
                Target = TargetEnemy;
            }
            else if (distWeapon < distEnemy)
            {
                // The weapon is nearer, but if the rival is nearer still to that weapon, the bot
                // goes for the rival. For example, rival 8, weapon 5 and rival-to-weapon 3 pick
                // the rival. With rival-to-weapon at 10 instead, the bot goes for the weapon only
                // if it is unarmed or its WeaponType is lower than the pickup's; otherwise it goes
                // for the rival.
                if (distEnemyToWeapon < distWeapon)
                {
                    Target = TargetEnemy;
                }
                else
                {
                    if (CurrentWeapon == null)
                    {
                        Target = TargetWeapon;
                    }
                    else if (CurrentWeapon.WeaponType < TargetWeapon.GetComponent<WeaponManager>().WeaponType)
                    {
                        Target = TargetWeapon;
                    }
                    else
                    {
                        Target = TargetEnemy;
                    }
                }
            }
        }
        else
        {
            // With at most one candidate, slots 0 to 2 each prefer the targeted weapon, or else
            // the rival, which may be null. Any other typeWeapon value leaves Target unchanged.
            switch (typeWeapon)
            {
                case 0:
                    if (TargetWeapon != null)
                    {
                        Target = TargetWeapon;
                    }
                    else
                    {
                        Target = TargetEnemy;
                    }
                    break;
                case 1:
                    if (TargetWeapon != null)
                    {
                        Target = TargetWeapon;
                    }
                    else
                    {
                        Target = TargetEnemy;
                    }
                    break;
                case 2:
                    if (TargetWeapon != null)
                    {
                        Target = TargetWeapon;
                    }
                    else
                    {
                        Target = TargetEnemy;
                    }
                    break;
            }
        }
        // A player whose PlayerController is disabled is not a target, so Ai_Manager falls into
        // its no-target branch.
        if (Target == PlayerObj && Target.GetComponent<PlayerController>().enabled == false)
        {
            Target = null;
        }
    }
    void RemoveTarget()
    {
        // A rival bot missing from AllBots has died. The player is never dropped here.
        if (TargetEnemy != null && TargetEnemy != PlayerObj && gManager.AllBots.Find(x => x == TargetEnemy) == null)
        {
            if(Target == TargetEnemy)
            {
                Target = null;
            }
            TargetEnemy = null;
            // isAttack is cleared with the rival, because AttackManager and Shoot read
            // TargetEnemy's position while it is true.
            if (isAttack)
            {
                isAttack = false;
            }
        }
        // A weapon missing from GameManager's AllWeapons has been taken, so this bot stops heading
        // for it.
        if (TargetWeapon != null && gManager.AllWeapons.Find(x => x == TargetWeapon) == null)
        {
            if(Target == TargetWeapon)
            {
                Target = null;
            }
            TargetWeapon = null;
        }
    }
    void MovementManager()
    {
        // Speed is 2 while backing away, 3 while attacking and 4 otherwise. It takes effect the
        // next time a movement call sets velocity.
        MaxMoveSpeed = isWalkBack ? 2 : isAttack ? 3 : 4;
        velocityMagnitude = rBody.velocity.x;
        if (velocityMagnitude < 0)
        {
            velocityMagnitude = -velocityMagnitude;
        }
        if(isSit)
        {
            // A crouch lasts only until horizontal speed passes 0.5.
            isSit = velocityMagnitude > 0.5f ? false : true;
        }
        if (velocityMagnitude < 0)
        {
            velocityMagnitude = -velocityMagnitude;
        }
        // This runs after AttackManager in Update, so the facing set here is the one that stands
        // for the frame.
        if (CurrentWeapon != null)
        {
            if (!isRunOut)
            {
                if (Target != null)
                {
                    // Scale 1 faces lower x and -1 faces higher x. isWalkBack is true when the bot
                    // faces its target yet moves away from it faster than 0.1.
                    if (Target.transform.position.x < transform.position.x)
                    {
                        transform.localScale = new Vector2(1, 1);
                        isWalkBack = rBody.velocity.x > 0.1f;
                    }
                    else if (Target.transform.position.x > transform.position.x)
                    {
                        transform.localScale = new Vector2(-1, 1);
                        isWalkBack = rBody.velocity.x < -0.1f;
                    }
                }
            }
            else
            {
                // A fleeing or unarmed bot faces the way it moves. Inside the 0.1 dead band it
                // keeps its last facing.
                if (rBody.velocity.x > 0.1f)
                {
                    transform.localScale = new Vector2(-1, 1);
                }
                else if (rBody.velocity.x < -0.1f)
                {
                    transform.localScale = new Vector2(1, 1);
                }
                isWalkBack = false;
            }
        }
        else
        {
            if (rBody.velocity.x > 0.1f)
            {
                transform.localScale = new Vector2(-1, 1);
            }
            else if (rBody.velocity.x < -0.1f)
            {
                transform.localScale = new Vector2(1, 1);
            }
            isWalkBack = false;
        }
    }
    /// <summary>
    /// Melee bots close in and attack at 0.8 units with a weapon or 0.7 without. Ranged bots attack
    /// within 15 units, close in beyond 15, and back off inside 10.
    /// </summary>
    void Ai_Manager()
    {
        if(waitAnimShoot > 0)
        {
            // The pose timer counts down here, once per frame.
            waitAnimShoot -= Time.deltaTime;
        }
        if (Target != null)
        {
            if (Target != null && Target == TargetEnemy) {
                // TargetEnemy must be the player or carry an EnemyController. The three outer
                // cases act the same, so only this bot's own typeWeapon changes what happens.
                // Rival values outside 0 to 2 leave movement and isAttack as they were.
                typeWeaponEnemy = TargetEnemy == PlayerObj ? TargetEnemy.GetComponent<PlayerController>().numberTypeWeapon : TargetEnemy.GetComponent<EnemyController>().typeWeapon;
                switch (typeWeaponEnemy)
                {
                    case 0:
                        switch (typeWeapon)
                        {
                            case 0:
                                // Approach runs before isAttack is recomputed, so it uses last
                                // frame's value to decide whether to keep walking in.
                                Approach(true);
                                isAttack = CurrentWeapon != null ? Vector2.Distance(transform.position, TargetEnemy.transform.position) < 0.8f : Vector2.Distance(transform.position, TargetEnemy.transform.position) < 0.7f;
                                break;
                            case 1:
                                // Ranged behaviour by distance: at 20 units the bot approaches and
                                // does not attack. At 12 it attacks and keeps its velocity. At 7
                                // it attacks and RunBack moves it away. At exactly 15 it neither
                                // attacks nor approaches.
                                isAttack = Vector2.Distance(transform.position, TargetEnemy.transform.position) < 15;
                                if (Vector2.Distance(transform.position, TargetEnemy.transform.position) > 15)
                                {
                                    Approach(true);
                                }
                                RunBack();
                                break;
                            case 2:
                                isAttack = Vector2.Distance(transform.position, TargetEnemy.transform.position) < 15;
                                if (Vector2.Distance(transform.position, TargetEnemy.transform.position) > 15)
                                {
                                    Approach(true);
                                }
                                RunBack();
                                break;
                        }
                        break;
                    case 1:
                        switch (typeWeapon)
                        {
                            case 0:
                                print("Attack");
                                Approach(true);
                                isAttack = CurrentWeapon != null ? Vector2.Distance(transform.position, TargetEnemy.transform.position) < 0.8f : Vector2.Distance(transform.position, TargetEnemy.transform.position) < 0.7f;
                                break;
                            case 1:
                                isAttack = Vector2.Distance(transform.position, TargetEnemy.transform.position) < 15;
                                if (Vector2.Distance(transform.position, TargetEnemy.transform.position) > 15)
                                {
                                    Approach(true);
                                }
                                RunBack();
                                break;
                            case 2:
                                isAttack = Vector2.Distance(transform.position, TargetEnemy.transform.position) < 15;
                                if (Vector2.Distance(transform.position, TargetEnemy.transform.position) > 15)
                                {
                                    Approach(true);
                                }
                                RunBack();
                                break;
                        }
                        break;
                    case 2:
                        switch (typeWeapon)
                        {
                            case 0:
                                Approach(true);
                                isAttack = CurrentWeapon != null ? Vector2.Distance(transform.position, TargetEnemy.transform.position) < 0.8f : Vector2.Distance(transform.position, TargetEnemy.transform.position) < 0.7f;
                                break;
                            case 1:
                                isAttack = Vector2.Distance(transform.position, TargetEnemy.transform.position) < 15;
                                if (Vector2.Distance(transform.position, TargetEnemy.transform.position) > 15)
                                {
                                    Approach(true);
                                }
                                RunBack();
                                break;
                            case 2:
                                isAttack = Vector2.Distance(transform.position, TargetEnemy.transform.position) < 15;
                                if (Vector2.Distance(transform.position, TargetEnemy.transform.position) > 15)
                                {
                                    Approach(true);
                                }
                                RunBack();
                                break;
                        }
                        break;
                }
            }
            // A weapon target is walked to and picked up through Approach.
            if (Target == TargetWeapon)
            {
                Approach(true);
            }
        }
        else
        {
            isAttack = false;
            // With nothing to fight, the bot stops attacking and runs toward higher x at
            // MaxMoveSpeed.
            rBody.velocity = new Vector2(MaxMoveSpeed, rBody.velocity.y);
            isWalkBack = false;
        }
    }
    /// <summary>
    /// When the rival is within 10 units, sets horizontal velocity toward the rival's side at
    /// MaxMoveSpeed; TargetEnemy must not be null.
    /// </summary>
    void EscapeManager()
    {
        if (Vector2.Distance(transform.position, TargetEnemy.transform.position) < 10)
        {
            float dir = TargetEnemy.transform.position.x - transform.position.x;
            if (dir < 0)
            {
                dir = -1;
            }
            else
            {
                dir = 1;
            }
            rBody.velocity = new Vector2(MaxMoveSpeed * dir, rBody.velocity.y);
        }
    }
    void AttackManager()
    {
        if (isAttack)
        {
            // SitAndJump runs once per stretch of attacking, using the typeMoved rolled on the
            // last non-attacking frame.
            if (OnlySit)
            {
                SitAndJump(typeMoved);
                OnlySit = false;
            }
            // dir is own x minus the rival's x, so a rival at lower x gives 1, matching
            // MovementManager's scale for facing lower x.
            float dir = transform.position.x - TargetEnemy.transform.position.x;
            if (dir < 0)
            {
                dir = -1;
            }
            else
            {
                dir = 1;
            }
            if ((Vector2)transform.localScale != new Vector2(dir, 1))
            {
                transform.localScale = new Vector2(dir, 1);
            }
        }
        else
        {
            OnlySit = true;
            // Random.Range with ints excludes the upper bound, so this rolls 0 to 2. SitAndJump
            // only reacts to 1 (crouch) and 2 (jump).
            typeMoved = UnityEngine.Random.Range(0, 3);
            if(CurrentWeapon != null)
            {
                // Reloads only when the magazine is empty and the bot is not attacking.
                if(CurrentWeapon.AmmoCaseCount <= 0)
                {
                    CurrentWeapon.ReloadWeapon();
                }
            }
        }
        // Shoot runs every frame so its delay and cooldown timers keep counting.
        Shoot(isAttack);
    }
    /// <summary>
    /// Case 1 stops the bot and crouches it until MovementManager sees speed above 0.5.
    /// </summary>
    void SitAndJump(int type)
    {
        switch (type)
        {
            case 1:
                rBody.velocity = Vector2.zero;
                if(!isSit)
                {
                    isSit = true;
                }
                break;
            case 2:
                // AttackManager calls this once per attack start, so timerJump drops by just one
                // frame's deltaTime per call, about 0.017 of its starting 2 at 60 fps. The 800
                // upward force is applied only after the timer reaches zero, and only while
                // isGround holds.
                if(timerJump > 0)
                {
                    timerJump -= Time.deltaTime;
                }
                else
                {
                    if(isGround)
                    {
                        rBody.AddForce(new Vector2(0, 800));
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Backs away from Target at MaxMoveSpeed while within 10 units and leaves velocity alone
    /// farther out. Ai_Manager calls it only while Target is the rival.
    /// </summary>
    void RunBack()
    {
        if (Vector2.Distance(transform.position, Target.transform.position) < 10)
        {
            float dir = Target.transform.position.x - transform.position.x;
            if (dir < 0)
            {
                dir = -1;
            }
            else
            {
                dir = 1;
            }
            rBody.velocity = new Vector2(MaxMoveSpeed * -dir, rBody.velocity.y);
            isRunOut = false;
        }
    }
    void Approach(bool attackMode)
    {
        if (attackMode)
        {
            if (Target == TargetWeapon)
            {
                // Walks toward the weapon until DetectWeaponManager reports one underfoot, then
                // equips the targeted weapon.
                if (!isWeapon)
                {
                    float dir = Target.transform.position.x - transform.position.x;
                    if (dir < 0)
                    {
                        dir = -1;
                    }
                    else
                    {
                        dir = 1;
                    }
                    rBody.velocity = new Vector2(MaxMoveSpeed * dir, rBody.velocity.y);
                }
                else
                {
                    EquipObj(TargetWeapon);
                }
            }
            else if (Target == TargetEnemy)
            {
                float dir = Target.transform.position.x - transform.position.x;
                if (dir < 0)
                {
                    dir = -1;
                }
                else
                {
                    dir = 1;
                }
                // While attacking, velocity is not driven toward the rival.
                if(!isAttack)
                {
                    rBody.velocity = new Vector2(MaxMoveSpeed * dir, rBody.velocity.y);
                }
                isRunOut = false;
            }
        }
        else
        {
            // With attackMode false, the bot flees from Target and sets isRunOut, which makes
            // MovementManager face the direction of travel.
            float dir = Target.transform.position.x - transform.position.x;
            if (dir < 0)
            {
                dir = -1;
            }
            else
            {
                dir = 1;
            }
            rBody.velocity = new Vector2(MaxMoveSpeed * -dir, rBody.velocity.y);
            isRunOut = true;
        }
    }
    void EquipObj(GameObject obj)
    {
        // ChangeWeapon runs first, with the pickup's WeaponType as the slot. The slot being left
        // then shows its bag item, and typeWeapon points at the new slot before Weapons is
        // written. WeaponType must be 0, 1 or 2.
        ChangeWeapon(obj.GetComponent<WeaponManager>().WeaponType);
        // The held copy is found by name, so the pickup's name must equal an AllWeapons entry. A
        // weapon already in that slot is replaced.
        GameObject heldWeapon = AllWeapons.Find(x => x.name == obj.name);
        Weapons[typeWeapon] = heldWeapon;
        heldWeapon.SetActive(true);
        if (CurrentWeapon != null)
        {
            CurrentWeapon.gameObject.SetActive(false);
        }
        CurrentWeapon = heldWeapon.GetComponent<WeaponManager>();
        // Removing the pickup from GameManager's list lets other bots' RemoveTarget drop it.
        // Clearing Target and TargetWeapon makes the next frame choose afresh.
        gManager.AllWeapons.Remove(obj);
        Destroy(obj);
        TargetWeapon = null;
        Target = null;
    }
    /// <summary>
    /// Switches on the outgoing slot. If the new slot differs and the old slot holds a weapon, it
    /// turns on the old slot's bag child with that weapon's name, then records the new slot. For
    /// example, a bot in slot 1 with a weapon, moving to slot 2, activates the matching BagPistol
    /// child and sets typeWeapon to 2.
    /// </summary>
    public void ChangeWeapon(int number)
    {
        switch (typeWeapon)
        {
            case 0:
                if (typeWeapon != number)
                {
                    if(Weapons[0] != null)
                    {
                        for (int i = 0; i < BagHandle.childCount; i++)
                        {
                            if (BagHandle.GetChild(i).name == Weapons[0].name)
                            {
                                BagHandle.GetChild(i).gameObject.SetActive(true);
                            }
                        }
                    }
                }
                break;
            case 1:
                if (typeWeapon != number)
                {
                    if (Weapons[1] != null)
                    {
                        for (int i = 0; i < BagPistol.childCount; i++)
                        {
                            if (BagPistol.GetChild(i).name == Weapons[1].name)
                            {
                                BagPistol.GetChild(i).gameObject.SetActive(true);
                            }
                        }
                    }
                }
                break;
            case 2:
                if (typeWeapon != number)
                {
                    if (Weapons[2] != null)
                    {
                        for (int i = 0; i < BagMashinegun.childCount; i++)
                        {
                            if (BagMashinegun.GetChild(i).name == Weapons[2].name)
                            {
                                BagMashinegun.GetChild(i).gameObject.SetActive(true);
                            }
                        }
                    }
                }
                break;
        }
        typeWeapon = number;
    }
    void Shoot(bool start)
    {
        if(!isGround)
        {
            return;
        }
    // Each decision is followed by a random wait of 0 to 1.5 seconds, during which neither Shoot
    // nor StopShoot is called.
    if (randomShootDelay <= 0)
        {
            if (CurrentWeapon != null)
            {
                if (typeWeapon != 0)
                {
                    if (start)
                    {
                        CurrentWeapon.Shoot();
                    }
                    else
                    {
                        CurrentWeapon.StopShoot();

                    }
                }
                else
                {
                    // A melee weapon swing plays "Hit weapon" at most once every 0.5 seconds.
                    if(start)
                    {
                        if (timeHit <= 0)
                        {
                            anim.Play("Hit weapon");
                            timeHit = 0.5f;
                        }
                    }
                }
            }
            else
            {
                // Unarmed, the bot punches only within 4 units and at most every 0.45 seconds, and
                // holds the "Wait" pose for 2 seconds.
                if (start)
                {
                    if (Vector2.Distance(transform.position, TargetEnemy.transform.position) < 4)
                    {
                        if(timeHit <= 0)
                        {
                            anim.Play("Hit");
                            waitAnimShoot = 2;
                            timeHit = 0.45f;
                        }
                    }
                }

            }
            randomShootDelay = Random.Range(0, 1.5f);
        }
        else
        {
            randomShootDelay -= Time.deltaTime;
        }
        // The cooldown ticks on every call, including during the random wait, but not while
        // airborne, since the method has already returned.
        if(timeHit > 0)
        {
            timeHit -= Time.deltaTime;
        }
    }
    void ShootEffect()
    {
        if (typeWeapon != 0)
        {
            // Spread comes from Quaternion.identity.z, which is 0, plus an int angle from -2 to 1
            // degrees.
            GameObject b = Instantiate(CurrentWeapon.name == "Shotgun" ? BulletShotgun : Bullet, CurrentWeapon.Firepos.position, Quaternion.Euler(0, 0, Quaternion.identity.z + (Random.Range(-2, 2))));
            if (CurrentWeapon.name == "Shotgun")
            {
                // Shotgun bullets get no velocity here; only their x scale is flipped to match the
                // bot's facing.
                b.transform.localScale = new Vector2(transform.localScale.x > 0 ? 1 : -1, b.transform.localScale.y);
                b.GetComponent<Bullet_Shotgun>().Damage = (UnityEngine.Random.Range(CurrentWeapon.Damage[0], CurrentWeapon.Damage[1]));
            }
            else {
                // Other bullets fly at 30 units per second toward the facing side. With the
                // 0.5-second lifetime below they reach about 15 units, the ranged attack distance
                // in Ai_Manager.
                b.GetComponent<Rigidbody2D>().velocity = transform.localScale.x > 0 ? -b.transform.right * 30f : b.transform.right * 30f;
            b.GetComponent<BulletManager>().Damage = (UnityEngine.Random.Range(CurrentWeapon.Damage[0], CurrentWeapon.Damage[1]));
        }
            Destroy(b, 0.5f);
            CurrentWeapon.GetComponent<AudioSource>().Play();
            // Setting the flash sprite to opaque white restarts the fade in MuzzleFlashManager.
            CurrentWeapon.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
            waitAnimShoot = 1.5f;
        }
        else
        {
            // Melee and unarmed bots get a 0.4-second hit window instead of a bullet.
            StartCoroutine(HitCorountine());
        }
    }
    /// <summary>
    /// Enables the fist collider when unarmed, or the weapon collider when holding a melee weapon,
    /// for 0.4 seconds.
    /// </summary>
    IEnumerator HitCorountine()
    {
        if(CurrentWeapon == null)
        {
            HitCollider.enabled = true;
            yield return new WaitForSeconds(0.4f);
            HitCollider.enabled = false;
        } else
        {
            HitWeaponCollider.enabled = true;
            yield return new WaitForSeconds(0.4f);
            HitWeaponCollider.enabled = false;
        }
    }
    void MuzzleFlashManager()
    {
        if (typeWeapon == 0)
        {
            return;
        }
        // Child 0 of the held weapon is the flash sprite, so CurrentWeapon must be set whenever
        // typeWeapon is not 0.
        GameObject MuzzleFlash = CurrentWeapon.transform.GetChild(0).gameObject;
        if (MuzzleFlash.GetComponent<SpriteRenderer>().color.a > 0)
        {
            // Color.Lerp clamps its t, here deltaTime × 40. At 60 fps t is about 0.67, so alpha
            // goes 1 → 0.33 → 0.11. Any frame longer than 0.025 seconds clears the flash at once.
            MuzzleFlash.GetComponent<SpriteRenderer>().color = Color.Lerp(MuzzleFlash.GetComponent<SpriteRenderer>().color, new Color(1, 1, 1, 0), Time.deltaTime * 40);
        }
    }
    /// <summary>
    /// Runs on a kill by the player. For each active mission id it adds one to that counter and
    /// saves it under "MissionValue" plus the id. Ids 0 to 2 count every kill. Ids 8 to 11 and 13
    /// count only when the player's current weapon has the matching name, and 12 only when the
    /// player holds none. Other ids are ignored.
    /// </summary>
    void MissionChecker()
    {
        for (int i = 0; i < GlobalData.SelectedActiveMission.Count; i++)
        {
            switch (GlobalData.SelectedActiveMission[i])
            {
                case 0:
                    {
                        GlobalData.MissionValue[0] += 1;
                        PlayerPrefs.SetInt("MissionValue" + 0, GlobalData.MissionValue[0]);
                        print("Mission 0: " + GlobalData.MissionValue[0]);
                        break;
                    }
                case 1:
                    {
                        GlobalData.MissionValue[1] += 1;
                        PlayerPrefs.SetInt("MissionValue" + 1, GlobalData.MissionValue[1]);
                        print("Mission 1: " + GlobalData.MissionValue[1]);

                        break;
                    }
                case 2:
                    {
                        GlobalData.MissionValue[2] += 1;
                        PlayerPrefs.SetInt("MissionValue" + 2, GlobalData.MissionValue[2]);
                        print("Mission 2: " + GlobalData.MissionValue[2]);
                        break;
                    }
                case 8: //Пистолет
                    {
                        if (PlayerObj.GetComponent<PlayerController>().CurrentWeapon != null)
                        {
                            if (PlayerObj.GetComponent<PlayerController>().CurrentWeapon.name == "Pistol")
                            {
                                GlobalData.MissionValue[8] += 1;
                                PlayerPrefs.SetInt("MissionValue" + 8, GlobalData.MissionValue[8]);
                                print("Mission 8: " + GlobalData.MissionValue[8]);
                            }
                        }
                        break;
                    }
                case 9: //ДБШ
                    {
                        if (PlayerObj.GetComponent<PlayerController>().CurrentWeapon != null)
                        {
                            if (PlayerObj.GetComponent<PlayerController>().CurrentWeapon.name == "Shotgun")
                            {
                                GlobalData.MissionValue[9] += 1;
                                PlayerPrefs.SetInt("MissionValue" + 9, GlobalData.MissionValue[9]);
                                print("Mission 9: " + GlobalData.MissionValue[9]);
                            }
                        }
                        break;
                    }
                case 10: //AK
                    {
                        if (PlayerObj.GetComponent<PlayerController>().CurrentWeapon != null)
                        {
                            if (PlayerObj.GetComponent<PlayerController>().CurrentWeapon.name == "Ak47")
                            {
                                GlobalData.MissionValue[10] += 1;
                                PlayerPrefs.SetInt("MissionValue" + 10, GlobalData.MissionValue[10]);
                                print("Mission 10: " + GlobalData.MissionValue[10]);
                            }
                        }
                        break;
                    }
                case 11: //Снайперка
                    {
                        if (PlayerObj.GetComponent<PlayerController>().CurrentWeapon != null)
                        {
                            if (PlayerObj.GetComponent<PlayerController>().CurrentWeapon.name == "Sniper")
                            {
                                GlobalData.MissionValue[11] += 1;
                                PlayerPrefs.SetInt("MissionValue" + 11, GlobalData.MissionValue[11]);
                                print("Mission 11: " + GlobalData.MissionValue[11]);
                            }
                        }
                        break;
                    }
                case 12: //Кулаки
                    {
                        if (PlayerObj.GetComponent<PlayerController>().CurrentWeapon == null)
                        {
                            GlobalData.MissionValue[12] += 1;
                            PlayerPrefs.SetInt("MissionValue" + 12, GlobalData.MissionValue[12]);
                            print("Mission 12: " + GlobalData.MissionValue[12]);
                        }
                        break;
                    }
                case 13: //Бита
                    {
                        if (PlayerObj.GetComponent<PlayerController>().CurrentWeapon != null)
                        {
                            if (PlayerObj.GetComponent<PlayerController>().CurrentWeapon.name == "Bat")
                            {
                                GlobalData.MissionValue[13] += 1;
                                PlayerPrefs.SetInt("MissionValue" + 13, GlobalData.MissionValue[13]);
                                print("Mission 13: " + GlobalData.MissionValue[13]);
                            }
                        }
                        break;
                    }
            }
        }
    }
}
