/*
 * Slides a panel of buttons (BtnParent) in and out when btnUnfold is clicked. Start pushes the
 * panel off by its own width or height in the chosen direction and remembers that closed position.
 * Each click flips isUnfold and either plays the Animator states "Open"/"Close" or uses iTween to
 * move the panel to local 0 or back to the closed position, fade the background alpha and rotate
 * the button. The mask area takes raycasts only while the panel is open.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class PopupList : MonoBehaviour
{
	/// <summary>
	/// Direction the panel slides in from when opened. Start shifts it the opposite way first, so
	/// HorizontalLeft pushes it right by its width and it then slides left into place.
	/// </summary>
	public enum SliderType
	{
		HorizontalLeft,
		HorizontalRight,
		VerticalUp,
		VerticalDown
	}

    const float ANIMATION_TIME = 0.5f;

	public SliderType m_SliderType;

	public Button btnUnfold;
	public GameObject maskArea;
    /// <summary>
    /// Open state, flipped by the click handler after Show or Hide has started; a ReactiveProperty,
    /// so other code can subscribe to changes.
    /// </summary>
    public ReactiveProperty<bool> isUnfold = new ReactiveProperty<bool>(false);

    public RectTransform BtnParent;
	public bool ShowBackGround;

    public Animator animator;

	// 背景Image 组件
    Image imgGridBG;
    /// <summary>
    /// Closed local position computed once in Start; Hide tweens back to it on the sliding axis.
    /// </summary>
    private Vector3 origianlPos;

	void Awake()
	{
		// BtnParent may have no Image, so every later use of imgGridBG checks for null.
		imgGridBG = BtnParent.GetComponent<Image>();
		btnUnfold.onClick.AddListener(UnfoldBtn_Onclick);
	}
	void Start()
	{
		if (ShowBackGround )
		{
			if ( imgGridBG != null ) 
			{
				imgGridBG.enabled = true;
				// Alpha starts at 0 so the first Show fades the background in from invisible to 1.
				imgGridBG.color = new Color(imgGridBG.color.r , imgGridBG.color.g , imgGridBG.color.b , 0 );
			}
		}
		else 
		{
			if ( imgGridBG != null )
				imgGridBG.enabled = false;
		}

		// The panel starts closed, so the mask ignores raycasts until Show turns them on.
		maskArea.IgnoreRaycast();

		RectTransform p = BtnParent.transform.parent as RectTransform;
		RectTransform c = BtnParent.transform as RectTransform;

		UGUITool.SwitchParent(p, c);

		switch ( m_SliderType)
		{
			case SliderType.HorizontalLeft:
			// Show tweens the sliding axis back to 0, so the panel's open position is local 0 on
			// that axis. Example: a 300-wide panel at x 0 moves to x 300 here and slides back to 0
			// when opened.
			c.localPosition += new Vector3(c.rect.width , 0,0);
			break;
			case SliderType.HorizontalRight:
			c.localPosition -= new Vector3(c.rect.width , 0,0);
			break;
			case SliderType.VerticalUp:
			c.localPosition -= new Vector3(0, c.rect.height,0);
			break;
			case SliderType.VerticalDown:
			c.localPosition += new Vector3(0, c.rect.height,0);
			break;
		}
		origianlPos = c.localPosition;
    }

    void UnfoldBtn_Onclick()
	{
		if ( isUnfold.Value )
		{
            // While a guide is running and the unfold button carries a GuideMaskCtrl, closing is
            // refused and isUnfold stays true; opening is never blocked.
            if (Singleton<GameGuideManager>.Instance.InGuiding)
            {
                GuideMaskCtrl maskCtrl = btnUnfold.GetComponent<GuideMaskCtrl>();
                if (maskCtrl != null)
                {
                    return;
                }
            }
			ClosePopupList();
            isUnfold.Value = false;
		}
		else
		{
			OpenPopupList();
            isUnfold.Value = true;
		}
    }

	void OpenPopupList()
	{
		Show();
	}
	void ClosePopupList()
	{
		Hide();
    }

	void Show()
	{
		maskArea.AcceptRaycast();

		if (animator != null)
		{
			// With an Animator the clip does all the motion; the early return skips the tween,
			// fade and rotation below.
			animator.Play("Open");
			return;
		}

		switch (m_SliderType)
		{
		case SliderType.HorizontalLeft:
			iTween.MoveTo(BtnParent.gameObject, iTween.Hash("x", 0, "time", ANIMATION_TIME, "islocal", true));
			break;
		case SliderType.HorizontalRight:
			iTween.MoveTo(BtnParent.gameObject, iTween.Hash("x", 0, "time", ANIMATION_TIME, "islocal", true));
			break;
		case SliderType.VerticalUp:
			iTween.MoveTo(BtnParent.gameObject, iTween.Hash("y", 0, "time", ANIMATION_TIME, "islocal", true));
			break;
		case SliderType.VerticalDown:
			iTween.MoveTo(BtnParent.gameObject, iTween.Hash("y", 0, "time", ANIMATION_TIME, "islocal", true));
			break;
		}
		if ( ShowBackGround)
		{
			iTween.ColorTo(BtnParent.gameObject, iTween.Hash("a", 1f, "time", ANIMATION_TIME));
		}
		// Rotates the unfold button to 180 degrees on z; Hide turns it back to 0.
		iTween.RotateTo(btnUnfold.gameObject, iTween.Hash("z", 180f, "time", ANIMATION_TIME, "islocal", true));
	}

	void Hide()
	{
		// Raycasts are turned off as soon as closing starts, before the slide finishes.
		maskArea.IgnoreRaycast();

		if (animator != null)
		{
			animator.Play("Close");
			return;
		}

		switch (m_SliderType)
		{
		case SliderType.HorizontalLeft:
			iTween.MoveTo(BtnParent.gameObject, iTween.Hash("x", origianlPos.x, "time", ANIMATION_TIME, "islocal", true));
			break;
		case SliderType.HorizontalRight:
			iTween.MoveTo(BtnParent.gameObject, iTween.Hash("x", origianlPos.x, "time", ANIMATION_TIME, "islocal", true));
			break;
		case SliderType.VerticalUp:
			iTween.MoveTo(BtnParent.gameObject, iTween.Hash("y", origianlPos.y, "time", ANIMATION_TIME, "islocal", true));
			break;
		case SliderType.VerticalDown:
			iTween.MoveTo(BtnParent.gameObject, iTween.Hash("y", origianlPos.y, "time", ANIMATION_TIME, "islocal", true));
			break;
		}

		if ( ShowBackGround)
		{
			iTween.ColorTo(BtnParent.gameObject, iTween.Hash("a", 0f, "time", ANIMATION_TIME));
		}
		iTween.RotateTo(btnUnfold.gameObject, iTween.Hash("z", 0, "time", ANIMATION_TIME, "islocal", true));

    }

	/// <summary>
	/// Nothing in this class calls this or AfterHideAnim; they are the only code after Start that
	/// enables or disables the background Image.
	/// </summary>
	void PreShowAnim()
	{
		if (imgGridBG != null )
		{
			imgGridBG.enabled = true;
		}
	}

	void AfterHideAnim()
	{
		if (imgGridBG != null)
		{
			imgGridBG.enabled = false;
		}
	}
}
