using UnityEngine;

/// <summary>
/// A weapon held by a bot or the player, or the same weapon lying loose in a level. WeaponType 0 is
/// melee, 1 and 2 the ranged slots. Each shot tells the holder through the "ShootEffect" message.
/// </summary>
public class WeaponManager : MonoBehaviour
{
    public int WeaponType;
    /// <summary>
    /// Min and max of a hit, drawn with the int Random.Range, so the max itself never comes out.
    /// </summary>
    public int[] Damage = new int[2];
    public Transform Firepos;
    [Header("Ammo")]
    public int AmmoCount;
    public int AmmoCaseCount;
    public int CaseSize;
    public float FireInterval;

    private float timerShoot;
    private bool isShoot;

    void Awake()
    {
        // Only a loose weapon has its own Rigidbody2D; bots and the player find pickups in
        // AllWeapons, as bots are found in AllBots.
        if (GetComponent<Rigidbody2D>() != null)
        {
            FindObjectOfType<GameManager>().AllWeapons.Add(gameObject);
        }
    }

    void Update()
    {
        if (timerShoot > 0)
        {
            timerShoot -= Time.deltaTime;
        }
        // One shot per fire interval while the trigger is held and the magazine is not empty.
        if (isShoot && timerShoot <= 0 && AmmoCaseCount > 0)
        {
            AmmoCaseCount--;
            timerShoot = FireInterval;
            SendMessageUpwards("ShootEffect");
        }
    }

    public void Shoot()
    {
        isShoot = true;
    }

    public void StopShoot()
    {
        isShoot = false;
    }

    /// <summary>
    /// Rounds move from the reserve into the magazine, up to its size.
    /// </summary>
    public void ReloadWeapon()
    {
        int count = Mathf.Min(CaseSize - AmmoCaseCount, AmmoCount);
        AmmoCaseCount += count;
        AmmoCount -= count;
    }
}
