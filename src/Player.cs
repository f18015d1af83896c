/*
 * On the first collision with an object tagged Wall, scales the vehicle damage settings by current
 * speed relative to top forward speed. It then switches to the outside camera in slow motion and
 * hides the speedometer and control panels. isDone latches so later hits are ignored.
 */
using UnityEngine;
using EVP;

public class Player : MonoBehaviour {
    public VehicleDamage damageScript;
    public LuxGame GS;

    public bool isDone;

    void Start() {
        damageScript = GetComponent<VehicleDamage>();
        GS = LuxGame.Instance;
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Wall" && !isDone)
        {
            // Example: speed 15 with maxSpeedForward 30 gives 0.5, halving each radius and
            // rotation value below.
            float multiplier = GS.carController.speed / GS.carController.maxSpeedForward;
            damageScript.SendDamage();
            damageScript.damageRadius *= multiplier;
            damageScript.multiplier = multiplier;
            damageScript.nodeDamageRadius *= multiplier;
            damageScript.maxNodeRotation *= multiplier;
            damageScript.nodeRotationRate *= multiplier;
            damageScript.m_impacting = true;
            GS.SwitchCamera();
            GS.SlowMo();
            GS.speedometer.SetActive(false);
            LuxSelect.Instance.CloseControls();
            isDone = true;
        }
    }
}
