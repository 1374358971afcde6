using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public GameObject sub;
    private Rigidbody subRB;
    private float camHeight = 40;
    private int initialCamHeight = 40;
    // Start is called before the first frame update
    void Start()
    {
        subRB = sub.GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        float subSpeed = subRB.velocity.magnitude;
        // Target height rises one unit per unit of sub speed. At speed 10 the camera eases toward
        // a height of 50.
        camHeight = initialCamHeight + subSpeed;
        Vector3 targetPosition = new Vector3(transform.position.x, camHeight, transform.position.z);
        transform.position = Vector3.Lerp(transform.position, targetPosition, 5f * Time.deltaTime);
        
    }
}
