/*
 * Renders one star soul set as a recyclable row in an infinite scroll list. The row shows the
 * set's icon, name, two- and four-piece effect text, and the number of star souls of that set
 * reported by StarSoulBiz. Init binds the row to a set id and subscribes to the biz events for
 * putting on, taking off and slot selection so that the count refreshes. It also draws the content
 * and wires the button to select the set. When the scroll rect moves a row from one end to the
 * other, the row rebinds to the id handed out by StarSoulSetScrollRect. Dispose drops the
 * subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarSoulSetInfiniteItem : InfiniteItem {

    [SerializeField]
    private Image m_BackGround;
    [SerializeField]
    private Image m_BackGroundMask;
    [SerializeField]
    private Image m_Icon;
    [SerializeField]
    private Image m_Frame;
    [SerializeField]
    private Text m_SetName;
    [SerializeField]
    private Text m_TwoSetDescription;
    [SerializeField]
    private Text m_FourSetDescription;
    [SerializeField]
    private GameObject m_CountPanel;
    [SerializeField]
    private Text m_Count;
    [SerializeField]
    private Button m_Button;

    private StarSoulBiz biz;

    public Image backGround {
        get {
            return m_BackGround;
        }
    }

    public Image backGroudMask {
        get {
            return m_BackGroundMask;
        }
    }

    public Image icon {
        get {
            return m_Icon;
        }
    }

    public Image frame {
        get {
            return m_Frame;
        }
    }

    public Text setName {
        get {
            return m_SetName;
        }
    }

    public Text twoSetDescription {
        get {
            return m_TwoSetDescription;
        }
    }

    public Text fourSetDescription {
        get {
            return m_FourSetDescription;
        }
    }

    public GameObject countPanel {
        get {
            return m_CountPanel;
        }
    }

    public Text count {
        get {
            return m_Count;
        }
    }

    public Button button {
        get {
            return m_Button;
        }
    }

    public int setId { get; private set; }

    public int starSoulCount { get; private set; }

    private StarSoulSetScrollRect starSoulSetScrollRect {
        get {
            return scrollRect as StarSoulSetScrollRect;
        }
    }

    /// <summary>
    /// Each handler is removed before it is added. Calling Init again on a recycled row therefore
    /// leaves one subscription per event instead of stacking duplicates that would refresh the
    /// count several times.
    /// </summary>
    public void Init(int _setId, StarSoulBiz _biz) {
        setId = _setId;

        biz = _biz;
        biz.putonStarSoulEvent -= OnPutonStarSoul;
        biz.putoffStarSoulEvent -= OnPutoffStarSoul;
        biz.putonStarSoulEvent += OnPutonStarSoul;
        biz.putoffStarSoulEvent += OnPutoffStarSoul;
        biz.selectedStarSoulSlotEevent -= OnSelectedPositionChange;
        biz.selectedStarSoulSlotEevent += OnSelectedPositionChange;

        DrawSetContent();

        // Clearing listeners first keeps a single click handler across repeated Init calls.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(OnClick);
    }

    public void Dispose() {
        // Nothing is done if Init never ran, since there is then no biz to unsubscribe from.
        if(biz != null) {
            biz.putonStarSoulEvent -= OnPutonStarSoul;
            biz.putoffStarSoulEvent -= OnPutoffStarSoul;
            biz.selectedStarSoulSlotEevent -= OnSelectedPositionChange;
            button.onClick.RemoveAllListeners();
        }
    }

    public override void DoFirstToLast() {
        base.DoFirstToLast();
        // Takes the next id from the scroll rect's rear queue. When that queue is empty, GetNext
        // returns 0 and the row is rebound to set 0.
        Init(starSoulSetScrollRect.GetNext(), biz);
    }

    public override void DoLastToFirst() {
        base.DoLastToFirst();
        Init(starSoulSetScrollRect.GetLast(), biz);
    }

    private void DrawSetContent() {
        RefStarSoulSkill cnst = RefStarSoulSkill.GetRefData(setId);
        RefIcon.SetSprite(icon, cnst.SuitIcon);
        setName.text = GameMessage.GetLang(cnst.SuitName);
        twoSetDescription.text = RefStarSoulSkill.GetTwoSuitEffectDes(setId);
        fourSetDescription.text = RefStarSoulSkill.GetFourSuitEffectDes(setId);

        UpdateStarSoulCount();
    }

    private void UpdateStarSoulCount() {
        starSoulCount = biz.QueryStarSoulCountBySet(setId);

        // The plain background shows only when the set has at least one star soul; otherwise the
        // mask shows and the count panel hides. For example, a count of 3 shows the background and
        // "3", and a count of 0 shows only the mask.
        backGround.gameObject.SetActive(starSoulCount > 0);
        backGroudMask.gameObject.SetActive(starSoulCount <= 0);

        if (starSoulCount > 0) {
            countPanel.SetActive(true);
            count.text = starSoulCount.ToString();

        }
        else {
            countPanel.SetActive(false);
        }
    }

    private void OnPutonStarSoul(int _instanceId) {
        UpdateStarSoulCount();
    }

    private void OnPutoffStarSoul(int _instanceId) {
        UpdateStarSoulCount();
    }

    private void OnSelectedPositionChange(int _index) {
        UpdateStarSoulCount();
    }

    private void OnClick() {
        biz.SelectStarSoulSet(setId);
    }
}
