/*
 * Turns a needle transform about z in proportion to a speed value. Awake stores the static
 * Instance so other code can call UpdateSpeedometer.
 */
using UnityEngine;

public class Speedometer : MonoBehaviour
{
    public static Speedometer Instance;
    public Transform speedometerSprite;
    public int maxSpeed;
    private float oneDegree;
    public float fullAngle;
    public float startAngle;
    public float fakeFactor;
    private Vector3 speedometerRotation;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Float ratio because fullAngle is float; fullAngle 250 over maxSpeed 200 gives 1.25.
        oneDegree = fullAngle / maxSpeed;
    }

    public void UpdateSpeedometer(float value)
    {
        // Negative speeds use their magnitude, so reversing moves the needle the same way as
        // forward. With oneDegree 1.25, fakeFactor 1 and startAngle 0, both 40 and -40 give -50
        // degrees.
        if (value < 0)
        {
            speedometerRotation.z = oneDegree * value * fakeFactor - startAngle;
        }
        else
        {
            speedometerRotation.z = -oneDegree * value * fakeFactor - startAngle;
        }
        speedometerSprite.localRotation = Quaternion.Euler(speedometerRotation);
        
    }

}
