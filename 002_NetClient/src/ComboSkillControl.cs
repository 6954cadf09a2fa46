/*
 * Drives the combo-skill panel from MobaSkillManager events. Entering a combo skill shows a row of
 * point icons sized to the skill's count, each cast lights the point for its index and plays two
 * effects on it, and the connect start and end events show and hide the slider container. Init and
 * UnInit add and remove the same six handlers, and each Init adds them again, so the two calls go
 * in pairs. Awake gathers the points, preloads the effects and hides the panel until the first
 * enter event shows it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ComboSkillControl : MonoBehaviour
{
    private const string SKILLPOINT_FLICKER_EFFECT = "E_UI_SkillPoint_1";
    private const string SKILLPOINT_EFFECT = "E_UI_SkillPoint_2";

    //属性相关配置
    public TransitionType PointTransiton = TransitionType.HIDE;
    /// <summary>
    /// Read from RefGeneral in Start and used only in SPRITE mode.
    /// </summary>
    private string hintPointFGSpriteKey = string.Empty;

    //对象引用
    public GameObject SkillSliderContainer;
    public GameObject SkillPointContainer;
    public Image ImgSkillSliderFore;

    //组件
    private IconAndFrame[] hintPoints;
    /// <summary>
    /// Taken from the first point in Awake, so the container needs at least one point. It is put
    /// back on every shown point when a combo skill starts.
    /// </summary>
    private Sprite hintPointBGSprite;
    /// <summary>
    /// Full-length size used when the slider image is not a Filled image.
    /// </summary>
    private Vector2 sliderOriginalSize = Vector2.zero;

    #region external
    public enum TransitionType
    {
        COLOR = 0,
        SPRITE,
        HIDE
    }

    public void Init()
    {
        Singleton<MobaSkillManager>.Instance.
            EnterMobaSkillEvent += OnEnterComboSKill;
        Singleton<MobaSkillManager>.Instance.
            ExitMobaSkillEvent += OnExitComboSkill;
        Singleton<MobaSkillManager>.Instance.
            StartCastMobaSkill += OnStartCastComboSkill;
        Singleton<MobaSkillManager>.Instance.
            CastMobaSkillComplete += OnCastComboSkillComplete;

        Singleton<MobaSkillManager>.Instance.
            StartConnectEvent += OnStartConnect;
        Singleton<MobaSkillManager>.Instance.
            EndConnectEvent += OnEndConnect;
    }

    public void UnInit()
    {
        Singleton<MobaSkillManager>.Instance.
            EnterMobaSkillEvent -= OnEnterComboSKill;
        Singleton<MobaSkillManager>.Instance.
            ExitMobaSkillEvent -= OnExitComboSkill;
        Singleton<MobaSkillManager>.Instance.
            StartCastMobaSkill -= OnStartCastComboSkill;
        Singleton<MobaSkillManager>.Instance.
            CastMobaSkillComplete -= OnCastComboSkillComplete;

        Singleton<MobaSkillManager>.Instance.
            StartConnectEvent -= OnStartConnect;
        Singleton<MobaSkillManager>.Instance.
            EndConnectEvent -= OnEndConnect;
    }
    #endregion

    #region callback.
    private void OnEnterComboSKill(ActorMobaSkillInfo _info)
    {
        // Clears coroutines and point effects left over from a previous combo skill before the
        // panel is reset.
        StopAllCoroutines();
        StopSkillPointEffect();

        ShowComboSkillControl();
        ShowSkillPoints();
        InvokeSKillPoints(_info.Count);
        HideSkillSlier();
    }

    //释放连击技
    public void OnStartCastComboSkill(ActorMobaSkillInfo _info,int _index)
    {
        // _index counts from 1, so cast 1 lights hintPoints[0]; the check keeps higher indexes
        // inside the array.
        _info.NextIndex += 1;
        if (_index - 1 < hintPoints.Length)
            LightenSkillPoint(_index - 1);
    }

    //连击技能结束
    public void OnCastComboSkillComplete(ActorMobaSkillInfo _info,int _index)
    {
    }

    private void OnStartConnect(int _index, float _connectTime)
    {
        ShowSkillSlider();
        StartSkillSlider(_connectTime);
    }

    private void OnEndConnect(int _index, float _connectTime)
    {
        HideSkillSlier();
    }

    private void OnExitComboSkill(ActorMobaSkillInfo _info,float _delayTime)
    {
        StartDelayExitComboSkill(_delayTime);
    }

    #endregion

    #region control ui from outside
    private void ShowComboSkillControl()
    {
        gameObject.SetActive(true);
    }

    private void HideComboSkillControl()
    {
        gameObject.SetActive(false);
    }
    #endregion

    #region internal
    private void Awake()
    {
        //reference.
        UGUITool.IgnoreRaycast(gameObject);
        hintPoints = SkillPointContainer.GetComponentsInChildren<IconAndFrame>(true);
        hintPointBGSprite = hintPoints[0].imgIcon.sprite;
        sliderOriginalSize = ImgSkillSliderFore.rectTransform.sizeDelta;

        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(SKILLPOINT_FLICKER_EFFECT, 1);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(SKILLPOINT_EFFECT, 1);

        StopSkillPointEffect();
        HideComboSkillControl();
    }

    private void Start()
    {
        hintPointFGSpriteKey = RefGeneral.GetStringValue("SkillPointSpriteKey", string.Empty);
    }

    private void InvokeSKillPoints(int _count)
    {
        for (int i = 0; i < hintPoints.Length; ++i)
        {
            // With a count of 3 and five points, points 0–2 are shown with the background sprite
            // and their icon hidden, and points 3–4 are hidden.
            if (i < _count)
            {
                hintPoints[i].gameObject.SetActive(true);
                hintPoints[i].imgIcon.overrideSprite = hintPointBGSprite;
                hintPoints[i].HideIcon();
            }
            else
            {
                hintPoints[i].gameObject.SetActive(false);
            }
        }
    }

    private void LightenSkillPoint(int _index)
    {
        switch (PointTransiton)
        {
            case TransitionType.COLOR:
                hintPoints[_index].SetIconColor(Color.white);
                break;
            case TransitionType.SPRITE:
                hintPoints[_index].SetIconSprite(hintPointFGSpriteKey);
                break;
            case TransitionType.HIDE:
                hintPoints[_index].ShowIcon();
                break;
        }
		// Whatever the mode, both point effects then play on that point.
		PlaySkillPointEffect(hintPoints[_index].gameObject);
    }

    private void StartSkillSlider(float _connectTime)
    {
    }
    private void StopSkillSlider()
    {
    }
    IEnumerator CO_AlterSkillSlider(float _connectTime)
    {
        SkillSliderContainer.SetActive(true);
        float fillAmount = 1f;
        // Fill drops from 1 to 0 at 1/_connectTime per second, so a 2-second window drains 0.5 per
        // second; the last frame may go slightly below 0.
        float speed = fillAmount / _connectTime;
        while (fillAmount > 0f)
        {
            fillAmount -= Time.deltaTime * speed;
            AlterSkillSlider(fillAmount);
            yield return null;
        }
    }
    private void AlterSkillSlider(float fillAmount)
    {
        // Filled images change their fill amount; other images are resized from sliderOriginalSize
        // by the same fraction.
        if(ImgSkillSliderFore.type == Image.Type.Filled)
        {
            UGUITool.AlterImageLength(ImgSkillSliderFore, fillAmount);
        }
        else
        {
            UGUITool.AlterRectTransformLength(ImgSkillSliderFore.transform as RectTransform, sliderOriginalSize, fillAmount, true);
        }
    }

    private void StartDelayExitComboSkill(float _delayEndTime)
    {
    }

    /// <summary>
    /// Hides the slider at once, waits the given time, then stops the point effects and hides the
    /// points.
    /// </summary>
    IEnumerator CO_ComboSkillEndDelay(float _delayEndTime)
    {
        HideSkillSlier();
        //实际上这部分是动画现实的时间
        yield return new WaitForSeconds(_delayEndTime);
        StopSkillPointEffect();
        HideSkillPoints();
    }

    private void ShowSkillPoints()
    {
        SkillPointContainer.SetActive(true);
    }

    private void HideSkillPoints()
    {
        SkillPointContainer.SetActive(false);

    }
    private void ShowSkillSlider()
    {
        SkillSliderContainer.SetActive(true);
    }

    private void HideSkillSlier()
    {
        SkillSliderContainer.SetActive(false);
    }

    private void PlaySkillPointEffect(GameObject go)
    {
        // Both effects play at the point's own position.
        Singleton<SFXPlay>.Instance.Play(go, SKILLPOINT_EFFECT, Vector3.zero, 1f, true,true);
        Singleton<SFXPlay>.Instance.Play(go, SKILLPOINT_FLICKER_EFFECT, Vector3.zero, 1f, true,true);
    }
    private void StopSkillPointEffect()
    {
        // Stops effects on every point object, not only the lit ones, so all point effects end
        // together.
        for (int i = 0; i < hintPoints.Length; ++i)
        {
            Singleton<SFXPlay>.Instance.Stop(hintPoints[i].gameObject);
        }
    }
    #endregion
}
