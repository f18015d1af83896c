using UnityEngine;

public class RotateCamera : MonoBehaviour {
    public float sensitivity = 90;

    /// <summary>
    /// While enabled, tilting the device sideways (x) turns the object left and right, and tilting it
    /// forward or back (y) turns it up and down, by sensitivity degrees a full g.
    /// </summary>
    void Update() {
        Vector3 tilt = Input.acceleration;
        transform.rotation = Quaternion.Euler(-tilt.y * sensitivity, tilt.x * sensitivity, 0);
    }
}
