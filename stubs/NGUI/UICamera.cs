// Stand-in for the NGUI plug-in's UICamera; not the real NGUI. Taps reach the UI as NGUI sends them:
// the host calls tappedObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>
	/// The camera of the first enabled UICamera in the scene.
	/// </summary>
	public static Camera mainCamera
	{
		get
		{
			foreach (UnityEngine.Object found in UnityEngine.Object.FindObjectsOfType(typeof(UICamera)))
			{
				UICamera uiCamera = (UICamera)found;
				if (uiCamera.enabled)
				{
					return uiCamera.camera;
				}
			}
			return null;
		}
	}
}
