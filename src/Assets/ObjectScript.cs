/*
 * Lets a carrier pick up this object. Lift disables the collider and records the carrier's
 * transform, FixedUpdate keeps a movable object at the carrier's position, and PutDown re-enables
 * the collider.
 */
using UnityEngine;

public class ObjectScript : MonoBehaviour
{
    public Transform following;
    public bool isMovable;

    // FixedUpdate is called a fixed number of times per frame.
    void FixedUpdate()
    {
        if (following != null && isMovable)
        {
            transform.position = following.position;
        }
    }

    public void Lift(GameObject gameObject)
    {
        GetComponent<Collider2D>().enabled = false;
        following = gameObject.transform;
    }

    public void PutDown()
    {
        // Lift must have set following before this runs.
        if (isMovable)
            transform.position = following.position;

        following = null;
        GetComponent<Collider2D>().enabled = true;
    }
}
