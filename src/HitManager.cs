/*
 * Acts as a trigger hitbox under an attacker. Each collider tagged Enemy or Player that enters it
 * takes random damage from the Damage range, along with a push sign based on the attacker's
 * (parent's) x position. Each such hit also plays this object's AudioSource, while colliders with
 * other tags are ignored.
 */
using UnityEngine;

public class HitManager : MonoBehaviour
{
    /// <summary>
    /// Element 0 is the minimum and element 1 is the maximum for the int overload of Random.Range,
    /// which excludes the maximum. For example, {5, 10} yields 5 to 9. The array needs at least two
    /// elements.
    /// </summary>
    public int[] Damage;

    /// <summary>
    /// Only passed on to EnemyController.Damage. Hits on the player do not forward it.
    /// </summary>
    public bool isPlayer = false;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy"))
        {
            // Target to the right of the attacker, who holds this hitbox, gives 1, otherwise -1,
            // including when directly above.
            float dir = transform.parent.position.x - collision.transform.position.x;
            if (dir < 0)
            {
                dir = 1;
            }
            else
            {
                dir = -1;
            }

            collision.gameObject.GetComponent<EnemyController>().Damage(Random.Range(Damage[0], Damage[1]), dir, collision.transform.position, isPlayer);

            GetComponent<AudioSource>().Play();
        }
        else if(collision.CompareTag("Player"))
        {
            // Same sign rule as the enemy branch: with the parent at x=2 and the target at x=5,
            // dir is -3, which becomes 1.
            float dir = transform.parent.position.x - collision.transform.position.x;

            if (dir < 0)
            {
                dir = 1;
            }
            else
            {
                dir = -1;
            }

            collision.gameObject.GetComponent<PlayerController>().Damage(Random.Range(Damage[0], Damage[1]), dir, collision.transform.position);

            GetComponent<AudioSource>().Play();
        }
    }
}
