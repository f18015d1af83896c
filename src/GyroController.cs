using UnityEngine;

public class GyroController : MonoBehaviour {

    /// <summary>
    /// While enabled, the object (the inside camera) takes the device's attitude each frame.
    /// </summary>
    void Update() {
        transform.rotation = Input.gyro.attitude;
    }

    public void EnableGyro() {
        Input.gyro.enabled = true;
    }

    public void DisableGyro() {
        Input.gyro.enabled = false;
    }
}
