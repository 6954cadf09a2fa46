/*
 * Draws an on-screen debug overlay with IMGUI: an optional frame-rate readout and, when isOpen is
 * set, rows of runtime facts such as mouse and ground positions, version, memory, platform,
 * network type, resolution and asset URL. Update counts frames, a repeating UpdateFPS turns that
 * count into fps, and OnGUI reads fps while placing labels with the posX/posY cursor. Both
 * switches are static, so any code can show or hide the overlay.
 */
using UnityEngine;

public class DebugBasic : MonoBehaviour
{
	public static bool isOpen;

	public static bool ShowFPS = false;

	protected int frames = 0;

	protected float fps;

	protected float lastInterval;

	/// <summary>
	/// posX and posY act as a layout cursor that Show_Fps and Show_Open share within one OnGUI
	/// pass.
	/// </summary>
	private int posX = 10;

	private int posY = 10;

	private int width = 200;

	private int height = 20;

	public static bool HideLifeBarAndHeadUpNum;

	public static bool ScreenCapture;

	public void OnGUI()
	{
		// OnGUI runs more than once per frame for layout and repaint events, so the cursor is
		// reset on each call; otherwise posY would keep growing and the labels would slide down
		// the screen.
		this.posX = 10;
		this.posY = 10;
		if (DebugBasic.ShowFPS)
		{
			this.Show_Fps();
		}
		if (DebugBasic.isOpen)
		{
			this.Show_Open();
		}
	}

	private void Start()
	{
		// UpdateFPS runs at once and then about once per second.
		base.InvokeRepeating("UpdateFPS", 0f, 1f);
	}

	private void Update()
	{
		this.frames++;
	}

	private void UpdateFPS()
	{
		float realtimeSinceStartup = Time.realtimeSinceStartup;
		// Frames counted since the last sample are divided by the real seconds elapsed. For
		// example, 58 frames in 1.02 s gives about 56.9. The int count is promoted to float before
		// dividing.
		this.fps = this.frames / (realtimeSinceStartup - this.lastInterval);
		this.frames = 0;
		this.lastInterval = realtimeSinceStartup;
	}

	private void Show_Fps()
	{
		GUIStyle gUIStyle = new GUIStyle();
		if (DebugBasic.ShowFPS)
		{
			gUIStyle.normal.textColor = Color.yellow;
			gUIStyle.fontSize = 24;
			GUI.Label(new Rect(this.posX, this.posY, 60f, this.height), string.Format("FPS:", new object[0]), gUIStyle);
			gUIStyle.normal.textColor = Color.red;
			GUI.Label(new Rect(this.posX + 60, this.posY, 200f, this.height), string.Format("{0}", this.fps.ToString("f1")), gUIStyle);
			// Moves the cursor below the 24-point FPS row so the Show_Open rows start beneath it.
			this.posY += 36;
		}
	}

	private void Show_Open()
	{
		GUIStyle gUIStyle = new GUIStyle();
		this.posX = 10;
		gUIStyle.normal.textColor = Color.yellow;
		GUI.Label(new Rect(this.posX, this.posY, this.width, this.height), string.Format("Mouse:{0}", Input.mousePosition), gUIStyle);
		// (-1,-1,-1) is shown when there is no camera, when the ray hits no ground, or when the
		// lookup throws, since the catch swallows the exception.
		Vector3 groundPoint = new Vector3(-1f, -1f, -1f);
		try
		{
			if (null != OrbitFollowCameraCtrl.Instance)
			{
				Ray ray = OrbitFollowCameraCtrl.Instance.cam.ScreenPointToRay(Input.mousePosition);
				RaycastHit raycastHit;
				if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, Layer.GroundMask))
				{
					groundPoint = raycastHit.point;
				}
			}
		}
		catch
		{
		}
		this.posX += this.width;
		GUI.Label(new Rect(this.posX, this.posY, this.width, this.height), string.Format("Ground:{0}", groundPoint), gUIStyle);
		this.posX = 10;
		this.posY += 20;
		GUI.Label(new Rect(this.posX, this.posY, this.width, this.height), string.Format("GameVersion:{0}", Config.GetConfig().version), gUIStyle);
		this.posX += 200;
		// Each size is divided as a long and truncated to whole megabytes, so 157,286,400 bytes
		// shows as 150.
		int bytesPerMegabyte = 1048576;
		GUI.Label(new Rect(this.posX, this.posY, this.width, this.height), string.Format("Mem:(TA:{0}M| TR:{1}M| TUR:{2}M| MH:{3}|MU:{4})", new object[]
		{
			(long)Profiler.GetTotalAllocatedMemory() / (long)bytesPerMegabyte,
			(long)Profiler.GetTotalReservedMemory() / (long)bytesPerMegabyte,
			(long)Profiler.GetTotalUnusedReservedMemory() / (long)bytesPerMegabyte,
			(long)Profiler.GetMonoHeapSize() / (long)bytesPerMegabyte,
			(long)Profiler.GetMonoUsedSize() / (long)bytesPerMegabyte
		}), gUIStyle);
		this.posX = 10;
		this.posY += 20;
		GUI.Label(new Rect(this.posX, this.posY, this.width, this.height), string.Format("Platform:({0}|{1})", Unity.GetPlatFormName(), Singleton<ThirdPlatformConfig>.Instance.GetThirdPlatformAccessType().ToString()), gUIStyle);
		this.posX += 220;
		GUI.Label(new Rect(this.posX, this.posY, this.width, this.height), string.Format("NetType:({0})", Unity.GetNetTypeName()), gUIStyle);
		this.posX += 100;
		GUI.Label(new Rect(this.posX, this.posY, this.width, this.height), string.Format("Resolution:({0})", UICameraAdjustor.GetResolution()), gUIStyle);
		this.posX += 120;
		GUI.Label(new Rect(this.posX, this.posY, this.width, this.height), string.Format("HD_AB:({0})", UICameraAdjustor.IsHD()), gUIStyle);
		this.posX = 10;
		this.posY += 20;
		GUI.Label(new Rect(this.posX, this.posY, this.width, this.height), string.Format("AssetBundleUrl:({0})", DebugAsset.Asset_Url), gUIStyle);
	}
}
