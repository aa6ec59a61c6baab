/*
 * Runs the ragdoll of a defeated character. Each frame every leg's rotation is held within -90 to
 * 90 degrees. Damage pushes the body up and sideways; 2.5 s later every direct child becomes a
 * static trigger, freezing the pose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeadScript : MonoBehaviour
{
    public Rigidbody2D rBody;
    public Rigidbody2D[] Legs;

    private void Update()
    {
        for (int i = 0; i < Legs.Length; i++)
        {
            if (Legs[i].rotation > 90)
            {
                Legs[i].rotation = 90;
            }
            if (Legs[i].rotation < -90)
            {
                Legs[i].rotation = -90;
            }
        }
    }
    public void Damage(float dir)
    {
        // dir sets the sideways force, and 3000 is the fixed upward force.
        rBody.AddForce(new Vector2(dir,3000));
        StartCoroutine(DeathCorountine());
    }
    IEnumerator DeathCorountine()
    {
        yield return new WaitForSeconds(2.5f);
        for (int i = 0; i < transform.childCount; i++)
        {
            // Every direct child must have both a Collider2D and a Rigidbody2D, or this loop
            // fails.
            transform.GetChild(i).GetComponent<Collider2D>().isTrigger = true;
            transform.GetChild(i).GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        }
    }
}
