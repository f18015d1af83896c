/*
 * While the player object is active, turns a 2D sprite each frame toward the first wheel's
 * steering angle, doubled and negated about z.
 */
using UnityEngine;

public class Rudder : MonoBehaviour
{
    public UI2DSprite rudder;
    public float smooth;
    private LuxGame GS;

    void Start()
    {
        GS = LuxGame.Instance;
    }

    void Update()
    {
        if (GS.player.activeSelf)
        {
            // A steerAngle of 15 gives a target of -30 degrees.
            Quaternion target = Quaternion.Euler(0, 0, -2 * GS.carController.wheelData[0].steerAngle);
            rudder.transform.rotation = Quaternion.Slerp(rudder.transform.rotation, target, Time.deltaTime * smooth);
        }
    }
}
