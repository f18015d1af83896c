/*
 * Picks a control mode at startup: gyroscope if the device reports one, otherwise the
 * accelerometer-style RotateCamera. Enabling, disabling and component lookup then go to whichever
 * mode is active. EnableControl uses the component held in the field for the current mode, whether
 * SetControl or the inspector filled it.
 */
using UnityEngine;

public class GyroChecker : MonoBehaviour {
    public static GyroChecker Instance;

    public GyroController gyroScript;
    public RotateCamera accelScript;

    private bool isGyro = false;
    private LuxGame GS;

    public bool IsGyro() {
        return isGyro;
    }

    void Awake() {
        Instance = this;
    }

    void Start() {
        GS = LuxGame.Instance;
        CheckSystemOnGyroSupport();
    }

    void CheckSystemOnGyroSupport() {
        if (SystemInfo.supportsGyroscope) {
            SelectGyro();
            return;
        }
        SelectAccel();
    }

    public void SelectGyro() {
        isGyro = true;
    }

    public void SelectAccel() {
        isGyro = false;
    }

    /// <summary>
    /// Only the field for the current mode is replaced; the other field keeps its old value.
    /// </summary>
    public void SetControl(GameObject target) {
        if (isGyro) {
            gyroScript = target.GetComponent<GyroController>();
        } else {
            accelScript = target.GetComponent<RotateCamera>();
        }
    }

    public void EnableControl(bool flag) {
        if (isGyro) {
            gyroScript.enabled = flag;
            if (flag) {
                gyroScript.EnableGyro();
            }
            else {
                gyroScript.DisableGyro();
            }
        }
        else {
            accelScript.enabled = flag;
        }
    }

    /// <summary>
    /// Accelerometer mode needs no cleanup here, so only the gyro is turned off on exit.
    /// </summary>
    void OnApplicationQuit() {
        if (isGyro) {
            gyroScript.DisableGyro();
        }
    }
}
