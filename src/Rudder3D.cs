/*
 * While the player object is active, turns an object's local rotation each frame toward the first
 * wheel's steering angle times factorRotate. The turn is about one axis picked by axisName, and
 * the other two current local angles are kept.
 */
using UnityEngine;

public class Rudder3D : MonoBehaviour
{
    public GameObject rudder;
    public float factorRotate;
    public float smooth;
    private LuxGame GS;
    public string axisName;
    private Quaternion target;

    private void Awake()
    {
        // With no object assigned, the component turns its own object.
        if (rudder == null)
        {
            rudder = gameObject;
        }
    }

    void Start()
    {
        GS = LuxGame.Instance;
    }

    void Update()
    {
        if (GS.player.activeSelf)
        {
            if (axisName == "x")
            {
                target = Quaternion.Euler(GS.carController.wheelData[0].steerAngle * factorRotate, rudder.transform.localEulerAngles.y, rudder.transform.localEulerAngles.z);
            }
            else if (axisName == "y")
            {
                target = Quaternion.Euler(rudder.transform.localEulerAngles.x, GS.carController.wheelData[0].steerAngle * factorRotate, rudder.transform.localEulerAngles.z);
            }
            else
            {
                target = Quaternion.Euler(rudder.transform.localEulerAngles.x, rudder.transform.localEulerAngles.y, GS.carController.wheelData[0].steerAngle * factorRotate);
            }
            // Slerp moves a fraction of the remaining angle each frame, so the motion eases out. A
            // factor of 1 or more snaps straight to the target.
            rudder.transform.localRotation = Quaternion.Slerp(rudder.transform.localRotation, target, Time.deltaTime * smooth);
        }
    }
}
