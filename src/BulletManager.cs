/*
 * On entering a trigger, works out which side of the bullet's spawn point the target lies on and
 * passes damage, that side and the hit point to an Enemy or Player; it destroys itself only after
 * hitting one of those.
 */
using UnityEngine;

public class BulletManager : MonoBehaviour
{
    public int Damage;
    public bool isPlayer;
    private Vector2 startPos;

    void Start()
    {
        startPos = transform.position;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        float Dir = startPos.x - col.transform.position.x;
        
        // Gives 1 when the target is right of the spawn point, else -1. Example: start x 2 and
        // target x 5 give -3, so Dir is 1.
        if (Dir < 0)
            Dir = 1;
        else
            Dir = -1;

        if (col.CompareTag("Enemy"))
            col.gameObject.GetComponent<EnemyController>().Damage(Damage, Dir, transform.position, isPlayer);
        else if (col.CompareTag("Player"))
        {
            col.gameObject.GetComponent<PlayerController>().Damage(Damage, Dir, transform.position);
        }
        if (col.CompareTag("Enemy") || col.CompareTag("Player"))
            Destroy(gameObject);
    }
}
