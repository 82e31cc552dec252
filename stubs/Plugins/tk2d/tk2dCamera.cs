// Stand-in for 2D Toolkit's tk2dCamera: sits beside the scene's UnityEngine.Camera and makes it orthographic with
// one world unit per pixel of the native resolution (the screen's height shows nativeResolutionHeight units).
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	static tk2dCamera inst;

	[SerializeField]
	int _nativeResolutionWidth = 960;
	[SerializeField]
	int _nativeResolutionHeight = 640;

	public static tk2dCamera Instance
	{
		get
		{
			if (inst == null)
				inst = FindObjectOfType<tk2dCamera>();
			return inst;
		}
	}

	public int nativeResolutionWidth
	{
		get { return _nativeResolutionWidth; }
		set { _nativeResolutionWidth = value; UpdateCamera(); }
	}

	public int nativeResolutionHeight
	{
		get { return _nativeResolutionHeight; }
		set { _nativeResolutionHeight = value; UpdateCamera(); }
	}

	void Awake()
	{
		if (inst == null)
			inst = this;
		UpdateCamera();
	}

	void Start()
	{
		UpdateCamera();
	}

	void UpdateCamera()
	{
		Camera cam = GetComponent<Camera>();
		if (cam == null)
			return;
		cam.orthographic = true;
		cam.orthographicSize = _nativeResolutionHeight * 0.5f;
	}
}
