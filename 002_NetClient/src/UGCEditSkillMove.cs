/*
 * Shows a skill card that follows the pointer while the player drags a skill. Init parents the
 * card and draws the skill, then makes the card ignore raycasts so the slots underneath still
 * receive pointer enter and exit. Each LateUpdate moves the card to the pointer through the 2D UI
 * camera. Once the left button is released, the card destroys itself, tells the biz the move ended
 * so the hovered slot can apply the skill, and then clears the pending skill id.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class UGCEditSkillMove : MonoBehaviour
{
    RectTransform m_RectTransform;
    public RectTransform rectTransform
    {
        get
        {
            return m_RectTransform ?? (m_RectTransform = transform as RectTransform);
        }
    }
    Camera m_Camera;
    public Camera uiCamera
    {
        get
        {
            // While the UI root is valid, the camera is read again on each access; otherwise the
            // last cached value, which may be null, is returned.
            if (SingletonMonoBehaviour<UIRootTwoD>.IsValid())
            {
                m_Camera = SingletonMonoBehaviour<UIRootTwoD>.Instance.mCamera;
            }
            return m_Camera;
        }
    }

    public int SkillId { get; private set; }

    GameObject goCard;
    Image imgCard;
    Image imgFrame;
    Text txtLevel;

    UGCBattlePrepareBiz biz;
    BoUGCItem itemBiz;

    public void Init(int _skillId,Transform _parent, Vector3 _position,UGCBattlePrepareBiz _biz)
    {
        SkillId = _skillId;
        biz = _biz;
        itemBiz = biz.itemBiz;

        rectTransform.SetParentEx(_parent, Vector3.zero, Quaternion.identity, Vector3.one);
        rectTransform.position = _position;

        DrawSkillInfo(SkillId);

        UGUITool.IgnoreRaycast(gameObject);

    }

    void Awake()
    {
        goCard = transform.Find("Go_Card").gameObject;
        imgCard = UGUITool.GetChildControl<Image>(goCard, "Img_Icon");
        imgFrame = UGUITool.GetChildControl<Image>(goCard, "Img_CardFrame");
        txtLevel = UGUITool.GetChildControl<Text>(goCard, "Img_Levelbase/Txt_Level");
    }
    void LateUpdate()
    {
        Vector3 worldPos = Vector3.zero;
        if (uiCamera != null)
        {
            // The screen point is converted at depth 100. The local z is then set to 0, so the
            // card stays on its parent's plane.
            worldPos = uiCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 100));
        }
        rectTransform.position = worldPos;
        rectTransform.localPosition = rectTransform.localPosition.SetZ(0);

        if (!Input.GetMouseButton(0))
        {
            // Destroy takes effect at the end of the frame, so the lines below still run. The
            // broadcast comes before the reset, so slots still see the pending id.
            Object.Destroy(gameObject);
            biz.BroadcastSkillMoveEnd();
            biz.AppointAlternativeSkill( 0);
        }
    }
    void DrawSkillInfo(int _skillId)
    {
        UGCItemGlobalSkill itemSkill = itemBiz.GetGlobalSkillById(_skillId);
        RefUGCGlobalSkill refskill = itemSkill.GetRefData();
        txtLevel.text = StringUtil.StringBuild("Lv.", refskill.skillLv);
        RefIcon.SetSprite(imgCard, refskill.Icon);
        RefIcon.SetSprite(imgFrame, StringUtil.StringBuild("Adorn_Outer_edgeFrame_0", refskill.skillRare));
    }
}
