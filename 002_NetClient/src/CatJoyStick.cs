/*
 * Turns touches reported by CatGesture into a floating virtual stick. A single-finger touch-down
 * fixes an anchor point in canvas units. Each move by that same finger sets StickDirection to the
 * offset from the anchor, clamped to stickMaxRadius. Lifting that finger, or calling CancelTouch,
 * clears the state. Each step is passed on to the PowerController, which is shown or hidden,
 * started, moved and ended in step with the touch.
 */
using UnityEngine;


public class CatJoyStick : MonoBehaviour
{
	/// <summary>
	/// Length, in canvas units, that StickDirection is clamped to; offsets of this length or more
	/// are scaled down onto the circle.
	/// </summary>
	public const float stickMaxRadius = 250.0f;

	private Vector2 stickTexturePosition;
	/// <summary>
	/// Latest finger position in canvas units, kept unclamped.
	/// </summary>
	private Vector2 miniStickTextureMovedPosition;
	private Vector2 miniStickTexturePosition;
	private bool isPressing;
	private bool isCharging;
	public PowerController powerController;

	UnityEngine.UI.CanvasScaler canvasScaler;
	/// <summary>
	/// Touch id that owns the stick; Clear sets it to -1 so no finger matches until the next
	/// single-finger touch-down.
	/// </summary>
	private int fingerId;
	private bool _isDispVirtualStick;

	/// <summary>
	/// Offset from the anchor to the clamped finger point, reset to zero whenever the stick starts
	/// or clears.
	/// </summary>
	public Vector2 StickDirection;

	public bool IsDispVirtualStick
	{
		get
		{
			return _isDispVirtualStick;
		}
		set
		{
			_isDispVirtualStick = value;
		}
	}

	public bool IsCharging
	{
		get
		{
			return isCharging;
		}
		set
		{
			isCharging = value;
		}
	}

	public void SetVirtualStickDisp(bool show)
	{
		IsDispVirtualStick = show;
		powerController.SetVisible(show);
	}

	void Awake()
	{
		SetVirtualStickDisp(false);
		iTween.Init(gameObject);
		iTween.Stop(gameObject);
	}

	void Start()
	{
        canvasScaler = FindObjectOfType<UnityEngine.UI.CanvasScaler>();
	}

	void Update()
	{
	}

	void OnEnable()
	{
		CatGesture.Instance.onTouchE += OnTouchMove;
		CatGesture.Instance.onTouchDownE += OnTouchDown;
		CatGesture.Instance.onTouchUpE += OnTouchUp;

		miniStickTexturePosition = Vector2.zero;
		stickTexturePosition = Vector2.zero;
		StickDirection = Vector2.zero;
	}
	
	void OnDisable()
	{
		CatGesture.Instance.onTouchE -= OnTouchMove;
		CatGesture.Instance.onTouchDownE -= OnTouchDown;
		CatGesture.Instance.onTouchUpE -= OnTouchUp;
	}
	
	void SetVirtualJoyStickTexturePositionOnTouch(Vector2 pos)
	{
		var screenW = ScreenWidth;
		var screenH = ScreenHeight;

		// Converts screen pixels to canvas units with the origin at the screen centre: on a
		// 1920x1080 screen with ScreenHeight 1080, a touch at (960,540) becomes (0,0) and one at
		// (1920,1080) becomes (960,540).
		miniStickTextureMovedPosition = new Vector2(-(screenW / 2) + (pos.x / Screen.width) * screenW,
													-(screenH / 2) + (pos.y / Screen.height) * screenH);

		float moveDistance = Vector3.Distance(miniStickTexturePosition, miniStickTextureMovedPosition);
		Vector3 destPos = Vector3.zero;
		if (moveDistance < stickMaxRadius)
		{
			destPos = new Vector3(miniStickTextureMovedPosition.x, miniStickTextureMovedPosition.y, 0f);
		}
		else
		{
			var offset = miniStickTextureMovedPosition - miniStickTexturePosition;
			var newDelta = offset.normalized * stickMaxRadius;
			destPos = new Vector3(miniStickTexturePosition.x + newDelta.x, miniStickTexturePosition.y + newDelta.y, 0f);
		}

		StickDirection = new Vector2(destPos.x - miniStickTexturePosition.x, destPos.y - miniStickTexturePosition.y);
	}

	void SetVirtualJoyStickTexturePositionOnTouchDown(Vector2 pos)
	{
		int screenW = ScreenWidth;
		int screenH = ScreenHeight;

		// The anchor and the moved position both start at the touch point, so the first
		// StickDirection is zero.
		miniStickTexturePosition = stickTexturePosition = new Vector2(-(screenW / 2) + (pos.x / Screen.width) * screenW,
													-(screenH / 2) + (pos.y / Screen.height) * screenH);

		powerController.StartController(new Vector3(stickTexturePosition.x, stickTexturePosition.y, 0f));

		isPressing = true;
	}

	void OnTouchMove(Vector2 pos)
	{
		// Moves are ignored while several fingers are down or when another finger moves, so a
		// second finger pauses the stick without ending it.
		if (isPressing == true && Input.touchCount == 1 && fingerId == Input.touches[0].fingerId)
		{
			SetVirtualJoyStickTexturePositionOnTouch(pos);
			UpdatePowerStick();
		}
	}

	void OnTouchDown(Vector2 pos)
	{
		// A touch-down while other fingers are already down neither restarts nor moves the stick.
		if (Input.touchCount == 1)
        {
            fingerId = Input.touches[0].fingerId;
			StickDirection = Vector2.zero;

			SetVirtualJoyStickTexturePositionOnTouchDown(pos);
		}
	}

	void OnTouchUp (Vector2 pos)
	{
		// Only the lift of the finger that started the stick ends it, also while another finger
		// is down; another finger's lift leaves the stick running.
		if (fingerId == Input.touches[0].fingerId)
		{
			Clear();
			powerController.EndController(false);
		}
	}

	/// <summary>
	/// Ends the stick from outside whatever the touch state; the flag only goes on to
	/// EndController.
	/// </summary>
	public void CancelTouch(bool iAttackFlag)
	{
		Clear();
		
		powerController.EndController(iAttackFlag);
	}

	void Clear()
	{
		StickDirection = Vector2.zero;
		isPressing = false;
		IsCharging = false;
		fingerId = -1;
	}

	public int ScreenWidth
	{
		get
		{
			// Canvas width that keeps the screen's aspect ratio at the canvas height: a 2400x1080
			// screen with height 1080 gives 2400.
			return (int)(Screen.width * (ScreenHeight/(float)Screen.height));
		}
	}

	public int ScreenHeight
	{
		get
		{
			if (canvasScaler == null)
			{
				// Without a CanvasScaler, which Start looks up, a canvas height of 1080 units is
				// assumed.
				return 1080;
			}
			return (int)canvasScaler.referenceResolution.y;
		}
	}

	public void UpdatePowerStick()
    {
		// Sends the unclamped finger position, not the clamped destPos that StickDirection uses.
		powerController.MoveController(new Vector3(miniStickTextureMovedPosition.x, miniStickTextureMovedPosition.y, 0));
    }

    public void SetSkillIconVisible(int _index, bool _visible, int _skillId)
    {
        powerController.SetSKillVisible(_index, _visible, _skillId);
    }
}
