/*
 * On Start, fires five half-size pellets at speed 30 toward the side the spawner faces, each
 * tilted by a random whole number of degrees. Each pellet gets the spawner's damage and owner flag
 * and is removed after 0.35 s.
 */
using UnityEngine;

public class Bullet_Shotgun : MonoBehaviour
{
    public GameObject Bullet;
    public bool isPlayer;
    public int Damage;
    private void Start()
    {
        for (int i = 0; i < 5; i++)
        {
            // The integer Random.Range excludes its maximum, so the tilt runs from -5 to 4
            // degrees; Quaternion.identity.z is 0.
            var tempBullet = Instantiate(Bullet, transform.position, Quaternion.Euler(0, 0, Quaternion.identity.z + Random.Range(-5, 5)));
            // A positive x scale fires along -right, a zero or negative one along +right.
            tempBullet.GetComponent<Rigidbody2D>().velocity = transform.localScale.x > 0 ? -tempBullet.transform.right * 30 : tempBullet.transform.right * 30;
            tempBullet.GetComponent<BulletManager>().Damage = Damage;
            tempBullet.GetComponent<BulletManager>().isPlayer = isPlayer;
            tempBullet.transform.localScale = tempBullet.transform.localScale * 0.5f;
            Destroy(tempBullet, 0.35f);
        }
    }
}
