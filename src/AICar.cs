/*
 * Steers a rigidbody along a linked chain of RoadPoint waypoints: Update turns only its yaw toward
 * the current point and moves on to point.next within 3 units, while FixedUpdate keeps a fixed
 * forward speed and presses the body down.
 */
using UnityEngine;

public class AICar : MonoBehaviour
{
    public RoadPoint point;

    void Start()
    {
    }

    private Vector3 oldRotation;
    private Vector3 saveangle;
    void Update()
    {
        if (point == null) return;
        oldRotation = transform.eulerAngles;
        // LookAt is used only to read the wanted yaw; the old rotation is put back before the
        // rate-limited turn.
        transform.LookAt(point.transform);
        saveangle = transform.eulerAngles;
        transform.eulerAngles = oldRotation;
        saveangle.x = 0;
        saveangle.z = 0;
        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(saveangle), 100 * Time.deltaTime);
        if (Vector3.Distance(transform.position, point.transform.position) < 3)
        {
            point = point.next;
        }
    }


    void FixedUpdate ()
    {
        GetComponent<Rigidbody>().velocity = transform.forward * 10f;
        GetComponent<Rigidbody>().AddForce(-transform.up * 10000);
    }
}
