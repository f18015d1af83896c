/*
 * While the outside camera is active, casts a ray each frame from the camera's target toward the
 * camera. If the ray hits this object's collider, the object's mesh and its first child's mesh are
 * hidden, and they are shown again once the ray no longer hits it. needToHide is reset on every
 * check, so its inspector value is overwritten.
 */
using UnityEngine;

public class VisibleOrInvisible : MonoBehaviour
{
    private LuxGame GS;
    public bool needToHide = true;

    void Start()
    {
        GS = LuxGame.Instance;
    }

    void Update()
    {
        SwitchVisible();
    }

    void SwitchVisible()
    {
        // Unity's object truth test skips everything when the camera is unassigned or destroyed.
        if (GS.cameraOutside)
        {
            if (GS.cameraOutside.activeSelf)
            {
                RaycastHit[] hits;
                Vector3 direction = (GS.cameraOutside.transform.position - GS.cameraOutside.GetComponent<EVP.VehicleCameraController>().target.position);
                // Only hits within 10 units of the target count, so the object stays shown when it
                // is farther along that line.
                hits = Physics.RaycastAll(GS.cameraOutside.GetComponent<EVP.VehicleCameraController>().target.position, direction, 10f);
                Debug.DrawRay(GS.cameraOutside.GetComponent<EVP.VehicleCameraController>().target.position, direction);
                needToHide = false;

                foreach (RaycastHit hit in hits)
                {
                    if (hit.collider.gameObject == gameObject)
                    {
                        needToHide = true;
                    }
                }

                // A disabled renderer reports isVisible as false, so each branch acts only when
                // the state has to change.
                if (GetComponent<MeshRenderer>().isVisible && needToHide)
                {
                    gameObject.GetComponent<MeshRenderer>().enabled = false;
                    if (gameObject.transform.childCount > 0)
                    {
                        // Only the first child is changed, and it must carry a MeshRenderer.
                        gameObject.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = false;
                    }
                }
                else if (!GetComponent<MeshRenderer>().isVisible && !needToHide)
                {
                    gameObject.GetComponent<MeshRenderer>().enabled = true;
                    if (gameObject.transform.childCount > 0)
                    {
                        gameObject.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = true;
                    }
                }
            }
        }
    }
}
