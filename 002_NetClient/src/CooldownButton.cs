/*
 * Extends the UGUI Button with a skill cooldown display. Init wires pointer events through
 * EventTriggerListener and stores the cooldown length and icon. A click runs the caller's handler,
 * and if it returns true, StartCoolDown launches the CO_CountDown coroutine. The coroutine greys
 * the button, drains a radial mask and updates a countdown text each frame, rescaling the
 * remaining time when the main hero's cooldown property changes, then restores the button and
 * fires the completion callback. In TOUCHUP mode Update and the press handlers add long-press
 * detection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CooldownButton : Button {
    public enum ResponseType {
        TOUCHDOWN = 0,
        TOUCHUP
    }

    /// <summary>是否显示CD时间</summary>
    public bool isShowCDTime = true;

    /// <summary>是否显示灰色遮罩</summary>
    public bool isShowGreyMask = true;

    /// <summary>显示CD过程外圈</summary>
    public bool isShowCDProcess = true;

    /// <summary>自动禁掉button</summary>
    public bool isButtonAutoEnable = true;

    /// <summary>如果超出cd中会自动重新开始计时</summary>
    public bool isRestartInCoolDown = true;

    /// <summary>
    /// When true the mask fill is inverted, so it grows from 0 toward 1 as the countdown runs
    /// instead of shrinking from 1 toward 0.
    /// </summary>
    public bool isReverseCDProcess;

    /// <summary>当点击的时候就开始技能CD计时</summary>
    public bool isStartCoolDownOnClick = true;

    /// <summary>技能Button响应类型</summary>
    public ResponseType responseType = ResponseType.TOUCHDOWN;

    public bool inMobaSkill = false;

    /// <summary>技能图标索引列表, 用于变身技能更换图标</summary>
    [HideInInspector]
    public string[] iconsId;

    Image imgIcon;
    Image imgMask;
    Image imgGreyMask;
    Text txtCDTime;

    /// <summary>
    /// Cooldown length used by the parameterless StartCoolDown; Init only overwrites it when given
    /// a time above zero.
    /// </summary>
    float timeCD;
    RectTransform imgRectTransform;
    RectTransform txtRectTransform;

    Func<bool> onClickFunc;
    Action onCoolDownComplete;

    /// <summary>
    /// onLongPressedEvent fires once from Update after a hold of more than 0.5 s; onPointUpEvent
    /// fires on release after a long press and after every accepted click.
    /// </summary>
    Action onLongPressedEvent;
    Action onPointUpEvent;

    /// <summary>
    /// Skill whose last-use time CO_CountDown shifts; only the three-argument Init sets it.
    /// </summary>
    int actorMobaSkillID;

    /// <summary>
    /// Press tracking for TOUCHUP mode: OnDown sets isPressed and zeroes pressedTime, Update
    /// accumulates it, and OnUp or OnExit clear isPressed.
    /// </summary>
    bool isPressed = false;

    float pressedTime = 0;
    bool isLongPressed = false;

    private bool bgw;

    /// <summary>
    /// True from a StartCoolDown call until the countdown ends or StopCoolDown runs; with
    /// isRestartInCoolDown false it makes further starts return early.
    /// </summary>
    public bool IsInCoolDown {
        get { return this.bgw; }
        set { this.bgw = value; }
    }

    protected override void Awake() {
        this.imgIcon = this.gameObject.GetChildControl<Image>("Img_Icon");
        this.imgMask = this.gameObject.GetChildControl<Image>("Img_Mask");
        this.imgGreyMask = this.gameObject.GetChildControl<Image>("Img_GreyMask");
        this.txtCDTime = this.gameObject.GetChildControl<Text>("Txt_CD");
        this.imgRectTransform = this.imgMask.GetComponent<RectTransform>();
        this.txtRectTransform = this.txtCDTime.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Each enable returns the button to a ready state, so a countdown cut short by OnDisable does
    /// not leave it greyed or locked when it comes back.
    /// </summary>
    protected override void OnEnable() {
        // The type is only switched when it is not Filled yet, so a mask already set to Filled
        // keeps its own fill method.
        if (imgMask.type != Image.Type.Filled) {
            imgMask.type = Image.Type.Filled;
            imgMask.fillMethod = Image.FillMethod.Radial360;
        }
        imgMask.fillAmount = isReverseCDProcess ? 1 : 0;
        interactable = true;
        IsInCoolDown = false;
        imgGreyMask.gameObject.SetActive(false);
        txtCDTime.gameObject.SetActive(false);
        this.InstantClearState();
        // The second argument makes the switch to Normal instant, so no leftover pressed or
        // highlighted look is animated out.
        this.DoStateTransition(SelectionState.Normal, true);

        this.transform.localScale = Vector3.one;
    }

    protected override void OnDisable() {
        this.StopAllCoroutines();
    }

    public void Init(string _iconId, float _cdTime, int _actorMobaSkillID) {
        actorMobaSkillID = _actorMobaSkillID;
        // TOUCHDOWN fires the click on press; TOUCHUP fires it on click and also tracks press,
        // exit and release for long-press detection.
        if (responseType == ResponseType.TOUCHDOWN) {
            EventTriggerListener.Set(this.gameObject).onDown = OnButtonClick;
        }
        else if (responseType == ResponseType.TOUCHUP) {
            EventTriggerListener.Set(this.gameObject).onDown = OnDown;
            EventTriggerListener.Set(this.gameObject).onClick = OnButtonClick;
            EventTriggerListener.Set(this.gameObject).onExit = OnExit;
            EventTriggerListener.Set(this.gameObject).onUp = OnUp;
        }
        if (_cdTime > 0) {
            SetCooldownTime(_cdTime);
        }
        if (!string.IsNullOrEmpty(_iconId)) {
            RefIcon.SetSprite(imgIcon, _iconId);
        }
    }

    /// <summary>
    /// Same as the three-argument overload, but actorMobaSkillID keeps whatever value it already
    /// had.
    /// </summary>
    public void Init(string _iconId, float _cdTime) {
        if (responseType == ResponseType.TOUCHDOWN) {
            EventTriggerListener.Set(this.gameObject).onDown = OnButtonClick;
        }
        else if (responseType == ResponseType.TOUCHUP) {
            EventTriggerListener.Set(this.gameObject).onDown = OnDown;
            EventTriggerListener.Set(this.gameObject).onClick = OnButtonClick;
            EventTriggerListener.Set(this.gameObject).onExit = OnExit;
            EventTriggerListener.Set(this.gameObject).onUp = OnUp;
        }
        if (_cdTime > 0) {
            SetCooldownTime(_cdTime);
        }
        if (!string.IsNullOrEmpty(_iconId)) {
            RefIcon.SetSprite(imgIcon, _iconId);
        }
    }

    /// <summary>
    /// 手动禁用Button按键
    /// </summary>
    /// <param name="value"></param>
    public void SetButtonEnable(bool value) {
        // Only takes effect when isButtonAutoEnable is off; otherwise the countdown controls
        // interactable and the grey mask.
        if (!isButtonAutoEnable) {
            imgGreyMask.gameObject.SetActive(!value);
            interactable = value;
        }
    }
    /// <summary>
    /// 设置点击技能图标的方法
    /// </summary>
    /// <param name="call"></param>
    public void SetOnClickEvent(Func<bool> call) {
        onClickFunc = call;
    }

    public void RemoveClickEvent() {
        onClickFunc = null;
    }

    /// <summary>
    /// 设置技能图标CD结束的方法
    /// </summary>
    /// <param name="call"></param>
    public void SetOnCoolDownEvent(Action call) {
        onCoolDownComplete = call;
    }

    /// <summary>
    /// 设置长按触发方法
    /// </summary>
    /// <param name="_call"></param>
    public void SetLongPressedEvent(Action _call) {
        onLongPressedEvent = _call;
    }
    /// <summary>
    /// 设置松开触发方法
    /// </summary>
    /// <param name="_call"></param>
    public void SetPressedUpEvent(Action _call) {
        onPointUpEvent = _call;
    }

    public void StartCoolDown() {
        if (IsInCoolDown && !isRestartInCoolDown) {
            return;
        }
        // The icon resets to the first entry of iconsId before the countdown starts.
        if (iconsId.Length > 0) {
            this.SetIcon(iconsId[0]);
        }
        // Unity can only stop a coroutine started by name through the same name, so both calls use
        // the string form.
        StopCoroutine("CO_CountDown");
        this.IsInCoolDown = true;
        // The array is {total, remaining}; both are timeCD here, so the ring starts full.
        StartCoroutine("CO_CountDown", new float[] { timeCD, timeCD });
    }

    /// <summary>
    /// Starts an already partly elapsed countdown: a total of 10 with 4 remaining starts the ring
    /// at 0.4 and the text at "4.0". It returns early when the object is inactive, where a
    /// coroutine cannot start, and it leaves the icon unchanged.
    /// </summary>
    public void StartCoolDown(float _totalCdTime, float _cdTime) {
        if(!gameObject.activeInHierarchy) {
            return;
        }
        if (IsInCoolDown && !isRestartInCoolDown) {
            return;
        }
        StopCoroutine("CO_CountDown");
        this.IsInCoolDown = true;
        StartCoroutine("CO_CountDown", new float[] { _totalCdTime, _cdTime });
    }

    /// <summary>
    /// Ends the countdown at once without calling onCoolDownComplete.
    /// </summary>
    public void StopCoolDown() {
        StopCoroutine("CO_CountDown");
        txtCDTime.gameObject.SetActive(false);
        imgMask.fillAmount = 0;
        // When isButtonAutoEnable is off and the button was disabled through
        // SetButtonEnable(false), the grey mask stays visible.
        if (isButtonAutoEnable || interactable) {
            imgGreyMask.gameObject.SetActive(false);
        }
        if (isButtonAutoEnable) {
            interactable = true;
        }
        this.IsInCoolDown = false;
    }

    public void SetIcon(string key) {
        RefIcon.SetSprite(imgIcon, key);
    }

    /// <summary>
    /// Animates the ring toward a target clamped to 0..1. A new call cancels the running animation
    /// so the latest target wins, and calls made while the component or object is inactive are
    /// ignored.
    /// </summary>
    public void SetOuterRingFillAmount(float _fillAmount) {
        if(!this.enabled || !gameObject.activeInHierarchy) {
            return;
        }
        _fillAmount = Mathf.Clamp01(_fillAmount); 
        if(!imgMask.IsActive()) {
            imgMask.gameObject.SetActive(true);
        }
        StopCoroutine("CO_DoOuterRingChange");
        StartCoroutine("CO_DoOuterRingChange", _fillAmount);
    }

    void Update() {
        if(!isLongPressed && isPressed) {
            pressedTime += Time.deltaTime;
            // isLongPressed stays true until OnUp or OnButtonClick clears it, so the event fires
            // once per hold.
            if(pressedTime > 0.5f) {
                isLongPressed = true;
                if(onLongPressedEvent != null) {
                    onLongPressedEvent();
                }
            }
        }
    }

    void OnUp(GameObject _go = null) {
        // Only a release that ends a long press reports onPointUpEvent.
        if(isLongPressed && onPointUpEvent != null) {
            onPointUpEvent();
        }
        isLongPressed = false;
        isPressed = false;
    }

    void OnDown(GameObject _go = null) {
        isPressed = true;
        pressedTime = 0;
    }

    /// <summary>
    /// Leaving the button stops the hold timer, but isLongPressed is kept, so a later OnUp still
    /// reports the end of a long press.
    /// </summary>
    void OnExit(GameObject _go = null) {
        if(!isPressed)
            return;
        isPressed = false;
    }

    void SetCooldownTime(float _cdTime) {
        timeCD = _cdTime;
    }

    IEnumerator CO_CountDown(float[] param) {
        float _totalCdTime = param[0];
        float _cdTime = param[1];

        if (isButtonAutoEnable) {
            interactable = false;
        }

        if (isShowCDTime) {
            txtCDTime.gameObject.SetActive(true);
        }
        if (isShowGreyMask) {
            imgGreyMask.gameObject.SetActive(true);
        }
        if (isShowCDProcess) {
            imgMask.gameObject.SetActive(true);
        }
        imgMask.fillAmount = isReverseCDProcess ? 1 : 0;
        float _cdRemain = _cdTime;
        // The hero's cooldown value is sampled once here, so any later change can be detected
        // frame by frame.
        Player _player = Singleton<PlayerMgr>.Instance.GetMainHero();
        int _totalCD = _player.ActorData.Properties.CoolDown;
        List<int> heroSkillIds = new List<int>(_player.ActorData.SkillMgr.mobaSkillDict.Keys);
        while (_cdRemain > 0) {
            _cdRemain -= Time.deltaTime;
            // Clamping keeps the last frame's text and fill from going negative.
            if (_cdRemain < 0) {
                _cdRemain = 0;
            }
            //当总冷却时间变化时，剩余冷却时间进行同比例变化
            if (_totalCD != _player.ActorData.Properties.CoolDown) {
                float timePass = _cdTime - _cdRemain;
                // Both values scale by (1 - new/10000) / (1 - old/10000). Old 2000 and new 3000
                // give 0.7/0.8 = 0.875, so a length of 8 with 4 left becomes 7 with 3.5 left.
                // Elapsed time drops from 4 to 3.5, and the skills below are shifted by that 0.5
                // difference.
                _cdTime = _cdTime / (1 - _totalCD / 10000f) * (1 - _player.ActorData.Properties.CoolDown / 10000f);
                _cdRemain = _cdRemain / (1 - _totalCD / 10000f) * (1 - _player.ActorData.Properties.CoolDown / 10000f);
                _totalCD = _player.ActorData.Properties.CoolDown;
                //调整技能已使用时间，以便调整剩余时间
                for (int i = 0; i < heroSkillIds.Count; i++) {
                    if (heroSkillIds[i] != actorMobaSkillID) {
                        continue;
                    }
                    ActorMobaSkillInfo _mobaSkillInfo = _player.ActorData.SkillMgr.GetMobaSkillInfo(heroSkillIds[i]);
                    // Only this button's own skill has its last-use time shifted by the rescaling,
                    // so its cooldown check stays in step with the shown countdown.
                    _mobaSkillInfo.ReSetLastUseTime(timePass + _cdRemain - _cdTime);
                }
                // The special skill is shifted by the same amount whatever actorMobaSkillID is.
                ActorSkillInfo specialSkillInfo = _player.ActorData.SkillMgr.GetSpecialSkillInfo();
                specialSkillInfo.ReSetLastUseTime(timePass + _cdRemain - _cdTime);
            }
            // Fill is remaining over the total passed in: a total of 10 with 2.5 left gives 0.25,
            // or 0.75 when reversed.
            imgMask.fillAmount = _cdRemain / _totalCdTime;
            if (isReverseCDProcess) {
                imgMask.fillAmount = 1 - imgMask.fillAmount;
            }
            // Below 10 s one decimal is shown, so 9.46 becomes "9.5"; from 10 up the value is
            // truncated, so 12.9 becomes "12".
            if (_cdRemain < 10) {
                txtCDTime.text = string.Format("{0:F1}", _cdRemain);
            }
            else {
                txtCDTime.text = ((int)_cdRemain).ToString();
            }
            yield return null;
        }
        imgGreyMask.gameObject.SetActive(false);
        txtCDTime.gameObject.SetActive(false);
        imgMask.gameObject.SetActive(true);
        interactable = true;
        IsInCoolDown = false;
        // A countdown started with nothing remaining skips the loop and ends without the callback.
        if(onCoolDownComplete != null && _cdTime > 0) {
            onCoolDownComplete();
        }
    }

    IEnumerator CO_DoOuterRingChange(float _fillAmout) {
        // The rate is five times the starting distance per second, so every change takes about 0.2
        // s; going from 0.2 to 0.8 moves at 3 per second. The final assignment snaps away any
        // overshoot.
        float _addValue = Mathf.Abs(imgMask.fillAmount - _fillAmout) * 5;
        if(imgMask.fillAmount - _fillAmout > 0.00001f) {
            while(imgMask.fillAmount > _fillAmout) {
                imgMask.fillAmount -= _addValue * Time.deltaTime;
                yield return null;
            }
        } else {
            while(imgMask.fillAmount < _fillAmout) {
                imgMask.fillAmount += _addValue * Time.deltaTime;
                yield return null;
            }
        }
        imgMask.fillAmount = _fillAmout;
    }

    void OnButtonClick(GameObject go = null) {
        if(!interactable)
            return;
        // The cooldown starts only when a handler exists and returns true; onPointUpEvent is then
        // called whether or not the click succeeded.
        if(onClickFunc != null && onClickFunc() && isStartCoolDownOnClick) {
            StartCoolDown();
        }
        if(onPointUpEvent != null) {
            onPointUpEvent();
        }
        isLongPressed = false;
    }
}
