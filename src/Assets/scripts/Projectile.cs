/*
 * Pushes the spawned shot forward with force every physics step and destroys it on its first
 * collision or after five seconds.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public float muzzleVelocity = 20.0f;
    private Rigidbody rigidBod;

    private void Awake()
    {
        transform.parent = null;
        rigidBod = GetComponent<Rigidbody>();
        Destroy(gameObject, 5);
    }

    void FixedUpdate()
    {
        // The force is added every step, so the shot keeps accelerating.
        rigidBod.AddForce(transform.forward * muzzleVelocity);
    }

    void OnCollisionEnter(Collision collision)
    {       
        Destroy(gameObject);
    }
}
