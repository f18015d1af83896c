// Stand-in for the EVP vehicle package, own code written from what the game's scripts call: a car
// that drives straight ahead at the speed its throttle asks for, cameras that keep to their anchors,
// and damage that is only logged, as there is no mesh to dent.
using System;
using UnityEngine;

namespace EVP {
    public class WheelData {
        public float steerAngle;
    }

    public class VehicleController : MonoBehaviour {
        public float throttleInput;
        public float maxSpeedForward = 30;
        public float acceleration = 10;
        public float speed;
        // Front wheel first. No steering model: the driver's input sets steerAngle.
        public WheelData[] wheelData = { new WheelData() };

        // The speed moves toward throttleInput × maxSpeedForward at a fixed rate, and the car along +z.
        void FixedUpdate() {
            float change = throttleInput * maxSpeedForward - speed;
            speed += Math.Clamp(change, -acceleration * Time.deltaTime, acceleration * Time.deltaTime);
            transform.position += new Vector3(0, 0, speed * Time.deltaTime);
        }
    }

    public class VehicleCameraController : MonoBehaviour {
        public Transform target;
        public Transform targetFixedPosition;

        void Update() {
            if (targetFixedPosition) {
                transform.position = targetFixedPosition.position;
            }
        }
    }

    public class VehicleDamage : MonoBehaviour {
        public float damageRadius = 1;
        public float multiplier;
        public float nodeDamageRadius = 0.5f;
        public float maxNodeRotation = 14;
        public float nodeRotationRate = 10;
        public bool m_impacting;

        public void SendDamage() {
            Debug.Log("damage: impact on " + gameObject.name);
        }
    }
}
