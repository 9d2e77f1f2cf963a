// Stand-in for the NGUI UI kit: the camera that renders the UI.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    // The Camera of the first active UICamera.
    public static Camera mainCamera
    {
        get
        {
            UICamera uiCamera = Object.FindObjectOfType<UICamera>();
            if (uiCamera == null)
            {
                return null;
            }
            return uiCamera.GetComponent<Camera>();
        }
    }
}
