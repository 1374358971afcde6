using UnityEngine;

/// <summary>
/// Flies forward until Shoot is released or it hits layer 12 or 13, then bursts and is destroyed
/// two seconds later.
/// </summary>
public class MoveMissile : MonoBehaviour
{
    /// <summary>
    /// A class that allows the missile to move and have its properties
    /// </summary>
    public float speed;
    public float missileRadius;
    public float collisionRadius;
    public bool isEmp;
    public LayerMask layerId;

    FieldOfView fov;
    /// <summary>
    /// Once cleared, Update never moves the missile or bursts again.
    /// </summary>
    private bool moving = true;

    // Start is called before the first frame update
    void Start()
    {
        fov = GetComponent<FieldOfView>();
    }

    // Update is called once per frame
    void Update()
    {
        //if player attempts to destroy it, it will explode
        if (Input.GetAxis("Shoot") == 0 && moving)
        {
            moving = false;
            if (isEmp)
            {
                // Only colliders on layers in layerId within collisionRadius of the missile are
                // checked.
                Collider[] hitColliders = Physics.OverlapSphere(transform.position, collisionRadius, layerId);
                fov.StartDrawFieldView(collisionRadius, false, 361, false);
                foreach (var hitCollider in hitColliders)
                {
                    if (hitCollider.GetComponent<Mine>()) {
                        hitCollider.GetComponent<Mine>().DisableMine(2);
                    }
                }
            }
            else
            {
                fov.StartDrawFieldView(collisionRadius, false, 361, false);
            }
            // The delay leaves the burst visible after movement stops.
            Destroy(gameObject, 2);
        }



        //move the missile
        if (moving)
            transform.position = transform.position + transform.forward * Time.deltaTime * speed;

    }

    void OnCollisionEnter(Collision collision)
    {
        if (moving && (collision.gameObject.layer == 12 || collision.gameObject.layer == 13))
        {
            moving = false;
            if (isEmp)
            {
                // As on release, the sphere is centred on the missile.
                Collider[] hitColliders = Physics.OverlapSphere(transform.position, collisionRadius, layerId);
                fov.StartDrawFieldView(collisionRadius, false, 361, false);
                foreach (var hitCollider in hitColliders)
                {
                    if (hitCollider.GetComponent<Mine>())
                    {
                        hitCollider.GetComponent<Mine>().DisableMine(2);
                    }
                }
            }
            else
            {
                fov.StartDrawFieldView(collisionRadius, false, 361, false);
            }
            Destroy(gameObject, 2);
        }
    }

}
