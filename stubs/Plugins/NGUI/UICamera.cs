// Replacement for NGUI's UICamera (NGUI plug-in): marks the camera that sees the UI (currentCamera) and delivers a tap:
// UICamera.Click(go) sends the "OnClick" message to the object, so its UIButton / UIToggle and scripts act on it.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	static Camera mCurrentCamera;

	public static GameObject hoveredObject;

	// The UI camera: the one last set, else the camera of the first UICamera in the scene.
	public static Camera currentCamera
	{
		get
		{
			if (mCurrentCamera == null)
			{
				UICamera cam = Object.FindObjectOfType<UICamera>();
				mCurrentCamera = (cam != null) ? cam.GetComponent<Camera>() : null;
			}
			return mCurrentCamera;
		}
		set
		{
			mCurrentCamera = value;
		}
	}

	// An NGUI click on an active object, as the Player's "tap NAME" gives it.
	public static void Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
		{
			return;
		}
		GameObject previous = hoveredObject;
		hoveredObject = go;
		try
		{
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		finally
		{
			hoveredObject = previous;
		}
	}
}
