/*
 * Orbits the camera with the TX and TY input axes plus a steady yaw drift of -3 degrees per
 * second, clamps pitch to 2-89 and eases the shown angle toward the target; ResetCamera restores
 * the start angle.
 */
using UnityEngine;

public class CameraTouchCtrl : MonoBehaviour
{
    public float speed = 0.5f;

    Vector3 nowAngle;

    public Vector3 angle = Vector3.zero;
    Vector3 oldAngle;

    float scale = 0;

    void Start()
    {
        oldAngle = angle;
        //先订阅消息
        NotificationCenter.DefaultCenter.AddObserver(this, "ResetCamera");

        // Scales speed by screen width: at 640 pixels wide, 0.5 becomes 1.
        speed = (1280f / Screen.width) * speed;
    }

    private void ResetCamera(NotificationCenter.Notification note)
    {
        nowAngle.y -= (int)(nowAngle.y / 360) * 360;
        angle = oldAngle;
        nowAngle = angle;
    }



    // Update is called once per frame
    void Update()
    {
        angle.y += ETCInput.GetAxis("TX") * speed * Time.deltaTime - 3 * Time.deltaTime;
        angle.x -= ETCInput.GetAxis("TY") * speed * Time.deltaTime;
        if (angle.x > 89) angle.x = 89;
        if(angle.x<2) angle.x = 2;
        nowAngle = Vector3.Lerp(nowAngle, angle, 5*Time.deltaTime);
        transform.eulerAngles = nowAngle;




    }
}
