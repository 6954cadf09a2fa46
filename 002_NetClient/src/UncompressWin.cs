/*
 * Drives the loading screen shown while resources are unpacked or downloaded: a progress bar with
 * a count label, tip and version texts, background music and a rotating background picture. Loader
 * code reaches it through static setters that look up the instance via UIWindowController and
 * return quietly when there is none. While the window is open, the LoadResource window message
 * feeds the same bar. OnPreOpen turns off the UI camera and event system and registers that
 * message, and the close hooks undo each step. Each frame, Update checks two timers to rotate the
 * background, and it closes the window once WelComeWin is open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class UncompressWin : UIBaseWindow
{
    /// <summary>
    /// Background texture names under Game/UI/LoadingResources, which SetBackgroundImgChange cycles
    /// through.
    /// </summary>
    string[] imgNameArr = new string[] { "Bg_Uncompress_01", "Bg_Uncompress_02", "Bg_Uncompress_03", "Bg_Uncompress_04", "Bg_Uncompress_05", "Bg_Uncompress_06", "Bg_Uncompress_07" };
    /// <summary>
    /// AppConst.INT_NEG_ONE marks that no background has been picked yet, so the first pick is
    /// random.
    /// </summary>
    int imgIndex = AppConst.INT_NEG_ONE;

    [System.NonSerializedAttribute]
    public Slider Prg_ResourceLoading;
    [System.NonSerializedAttribute]
    public GameObject Go_Tips;
    [System.NonSerializedAttribute]
    public Text loadingInfoText;
    [System.NonSerializedAttribute]
    public Text DownloadProgress;
    [System.NonSerializedAttribute]
    public Text ClientVersionText;
    [System.NonSerializedAttribute]
    public Text ResourceVersionText;
    [System.NonSerializedAttribute]
    public Text ServerVersionText;
    [System.NonSerializedAttribute]
    public Text DownloadSpeedInfoText;
    [System.NonSerializedAttribute]
    public GameObject Go_Img;
    [System.NonSerializedAttribute]
    public Image Img_Logo;
    Texture2D img = null;


    int countCurrent = 0;
    int countOld = 0;

    /// <summary>
    /// Gates every ShowNext call on the tip text. It stays false until something outside sets it.
    /// </summary>
    public bool showRandomeDescriptionOk = false;
    RandomDescription randomDescription;

    AudioSource backgroundAudio;
    Image bgImage;

    /// <summary>
    /// Named timers keyed by id, created by CounterInit and queried through GetCounterState.
    /// </summary>
    Dictionary<string, Counter> counterDict = new Dictionary<string, Counter>();

    /// <summary>
    /// The "as" cast yields null when the controller holds no UncompressWin of this type, and every
    /// static setter below checks for that.
    /// </summary>
    public static UncompressWin GetInstance()
    {
        return Singleton<UIWindowController>.Instance.UncompressWin as UncompressWin;
    }

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        loadingInfoText = UGUITool.GetChildControl<Text>(this.gameObject, "Go_ResourceLoad/Go_Tips/Txt_Content");
        DownloadProgress = UGUITool.GetChildControl<Text>(this.gameObject, "Go_ResourceLoad/Go_Tips/Txt_Num");
        Prg_ResourceLoading = UGUITool.GetChildControl<Slider>(this.gameObject, "Go_ResourceLoad/Prg_ResourceLoading");
        Go_Tips = this.transform.Find("Go_ResourceLoad/Go_Tips").gameObject;
        ClientVersionText = UGUITool.GetChildControl<Text>(this.gameObject, "Go_ResourceLoad/Go_Version0/Txt_Num");
        ResourceVersionText = UGUITool.GetChildControl<Text>(this.gameObject, "Go_ResourceLoad/Go_Version1/Txt_Num");
        ServerVersionText = UGUITool.GetChildControl<Text>(this.gameObject, "Go_ResourceLoad/Go_Version2/Txt_Num");
        DownloadSpeedInfoText = UGUITool.GetChildControl<Text>(this.gameObject, "Go_ResourceLoad/Txt_DownloadResource");
        Go_Img = this.transform.Find("Go_Img").gameObject;
        randomDescription = gameObject.GetChildControl<RandomDescription>("Go_ResourceLoad/Go_GameTip/Txt_Content");
        Img_Logo = UGUITool.GetChildControl<Image>(this.gameObject, "Go_ResourceLoad/Img_Logo");
        // The logo texture is loaded from Resources and wrapped in a new sprite that covers the
        // whole texture, with its pivot at the bottom-left corner.
        Texture2D img = Resources.Load("ReplacementResources/LOGO", typeof(Texture2D)) as Texture2D;
        Sprite sprite = Sprite.Create(img, new Rect(0, 0, img.width, img.height), new Vector2(0, 0));
        Img_Logo.gameObject.GetComponent<Image>().sprite = sprite;
        backgroundAudio = this.GetComponent<AudioSource>();

        // counter_01 has a 5-second target and times the automatic background change. counter_02
        // has a 1-second target and throttles click-triggered changes. Both take Time.time now as
        // their start, not the moment the window opens.
        CounterInit("counter_01", 5);
        CounterInit("counter_02", 1);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // The UI camera and the event system stay off for as long as this window is open.
        // OnPreClose turns the event system back on and OnAfterClose reopens the camera.
        CameraManager.ShutUICamera();
        UGUITool.CloseEventSystem();
        WinMsg.RegisterMsg(WinMsgType.LoadResource, OnLoadResource);

        // The bar must be reset to 0 here because every later update can only raise it.
        Prg_ResourceLoading.value = 0f;
        DownloadProgress.text = "0/0";
        loadingInfoText.text = string.Empty;
        Go_Tips.SetActive(false);
        DownloadSpeedInfoText.gameObject.SetActive(false);
        SetClientVersion("");
        SetResourceVersion("");
        SetServerVersion("");
        PlayBGM();
        // The first background is chosen here, before either counter has fired.
        SetBackgroundImgChange();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnDestroyGUI()
    {
        base.OnDestroyGUI();
        if (Img_Logo != null)
        {
            // Releases the textures behind the logo and the current background, both loaded
            // through Resources.
            Resources.UnloadAsset(Img_Logo.sprite.texture);
        }
        if (bgImage != null)
        {
            Resources.UnloadAsset(bgImage.sprite.texture);
        }
    }

    protected override void OnPreClose()
    {
        UGUITool.OpenEventSystem();
        WinMsg.UnregisterMsg(WinMsgType.LoadResource, OnLoadResource);
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        CameraManager.OpenUICamera();
        StopBGM();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }

    protected override void Update()
    {
        base.Update();
        //计时器Start
        CounterStart("counter_01");
        CounterStart("counter_02");
        //光光更新图片
        if (GetCounterState("counter_01"))
        {
            SetBackgroundImgChange();
            CounterRestart("counter_01");
        }
        //点击加速更新图片
        if (Input.GetMouseButtonDown(AppConst.INT_ZERO) && GetCounterState("counter_02"))
        {
            SetBackgroundImgChange();

            CounterRestart("counter_01");
            CounterRestart("counter_02");
        }

        //解压完成界面关掉
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("WelComeWin"))
        {
            Singleton<UIWindowController>.Instance.CloseUncompressWinsow();
        }
    }


    /// <summary>
    /// The handler accepts two argument forms. (count, total) sets a ratio and the count label,
    /// e.g. (30, 120) gives 0.25 and "30/120". A single int is read as a percent, e.g. 45 gives
    /// 0.45 and leaves the label as it is. Any other argument count is ignored.
    /// </summary>
    void OnLoadResource(params object[] _objs)
    {
        if (_objs.Length == AppConst.INT_TWO)
        {
            int count = (int)_objs[AppConst.INT_ZERO];
            int totalCount = (int)_objs[AppConst.INT_ONE];
            float progress = count * AppConst.FLOAT_ONE / totalCount;
            // The bar only moves forward: if it stands at 0.6, a new progress of 0.4 leaves it at
            // 0.6.
            Prg_ResourceLoading.value = Prg_ResourceLoading.value < progress ? progress : Prg_ResourceLoading.value;
            DownloadProgress.text = string.Format("{0}/{1}", count, totalCount);
        }
        else if (_objs.Length == AppConst.INT_ONE)
        {
            float progress = (int)_objs[AppConst.INT_ZERO] * 0.01f;
            Prg_ResourceLoading.value = Prg_ResourceLoading.value < progress ? progress : Prg_ResourceLoading.value;
        }
    }
    /// <summary>
    /// Computes the same ratio and label as the two-argument message, but can be called without
    /// going through the message system.
    /// </summary>
    public static void UpdateProgress(int _count, int _totalCount)
    {
        UncompressWin win = GetInstance();
        if (win == null)
        {
            return;
        }
        if (win.Prg_ResourceLoading != null)
        {
            float progress = _count * AppConst.FLOAT_ONE / _totalCount;
            win.Prg_ResourceLoading.value = win.Prg_ResourceLoading.value < progress ? progress : win.Prg_ResourceLoading.value;
        }
        if (win.DownloadProgress != null)
        {
            win.DownloadProgress.text = string.Format("{0}/{1}", _count, _totalCount);
        }
    }
    /// <summary>
    /// 管理器触发
    /// </summary>
    /// <param name="progress"></param>
    public static void UpdateProgress2(float progress)
    {
        UncompressWin win = GetInstance();
        if (win == null)
        {
            return;
        }
        if (win.Prg_ResourceLoading != null)
        {
            win.Prg_ResourceLoading.value = win.Prg_ResourceLoading.value < progress ? progress : win.Prg_ResourceLoading.value;
        }
    }
    /// <summary>
    /// Hides only the count label. UpdateProgressTip shows it again, while UpdateProgress writes
    /// its text without reactivating it.
    /// </summary>
    public static void HideProgressTip()
    {
        UncompressWin win = GetInstance();
        if (win == null)
        {
            return;
        }
        if (win.DownloadProgress != null)
        {
            win.DownloadProgress.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Re-shows the count label if HideProgressTip hid it and then replaces its text with the tip,
    /// so the count and the tip share one Text.
    /// </summary>
    public static void UpdateProgressTip(string _tip)
    {
        UncompressWin win = GetInstance();
        if (win == null)
        {
            return;
        }
        if (win.DownloadProgress != null)
        {
            if (!win.DownloadProgress.gameObject.activeSelf)
            {
                win.DownloadProgress.gameObject.SetActive(true);
            }
            win.DownloadProgress.text = _tip;
        }
    }

    /// <summary>
    /// The first call picks a random start index, and later calls step by one and wrap past the
    /// end. For example, index 6 of the seven names steps to 7 and wraps to 0.
    /// </summary>
    void SetBackgroundImgChange()
    {
        if (bgImage == null)
        {
            // The control is looked up on first use and then cached for later calls.
            bgImage = UGUITool.GetChildControl<Image>(Go_Img, "Img_ImageBg");
        }
        if (imgIndex == AppConst.INT_NEG_ONE)
        {
            imgIndex = UnityEngine.Random.Range(AppConst.INT_ZERO, imgNameArr.Length - AppConst.INT_ONE);
        }
        else
        {
            ++imgIndex;
        }

        if (imgIndex == imgNameArr.Length)
        {
            imgIndex = AppConst.INT_ZERO;
        }

        img = Resources.Load("Game/UI/LoadingResources/" + imgNameArr[imgIndex], typeof(Texture2D)) as Texture2D;
        Sprite sprite = Sprite.Create(img, new Rect(0, 0, img.width, img.height), new Vector2(0, 0));
        Sprite oldSprite = bgImage.sprite;
        bgImage.sprite = sprite;
        // The previous texture is unloaded only after the new sprite is assigned.
        Resources.UnloadAsset(oldSprite.texture);
        // The tip text advances together with the picture only when showRandomeDescriptionOk is
        // set.
        if (randomDescription != null && showRandomeDescriptionOk)
        {
            randomDescription.ShowNext();
        }
    }

    void PlayBGM()
    {
        if (backgroundAudio != null)
        {
            // The clip is assigned each time, but Play and the volume setting run only when
            // nothing is playing, so calling this while music plays does not restart it.
            AudioClip clip = Resources.Load<AudioClip>("Misc/Bank/City_01-Title_100");
            backgroundAudio.clip = clip;
            if (!backgroundAudio.isPlaying)
            {
                backgroundAudio.volume = SingletonMonoBehaviour<SoundManager>.Instance.Music_Volumn;
                backgroundAudio.Play();
            }
        }
    }

    void StopBGM()
    {
        if (backgroundAudio != null)
        {
            backgroundAudio.clip = null;
            if (backgroundAudio.isPlaying)
            {
                backgroundAudio.Stop();
            }
        }
    }

    public static void SetClientVersion(string _content)
    {
        UncompressWin win = GetInstance();
        if (win == null)
        {
            return;
        }
        if (win.ClientVersionText != null)
        {
            win.ClientVersionText.text = _content;
        }
    }
    public static void SetResourceVersion(string _content)
    {
        UncompressWin win = GetInstance();
        if (win == null)
        {
            return;
        }
        if (win.ResourceVersionText != null)
        {
            win.ResourceVersionText.text = _content;
        }
    }
    public static void SetServerVersion(string _content)
    {
        UncompressWin win = GetInstance();
        if (win == null)
        {
            return;
        }
        if (win.ServerVersionText != null)
        {
            win.ServerVersionText.text = _content;
        }
    }
    /// <summary>
    /// Text and visibility are set together, so hiding the label also overwrites its text.
    /// </summary>
    public static void SetDownloadSpeedInfo(string _content, bool _isActive)
    {
        UncompressWin win = GetInstance();
        if (win == null)
        {
            return;
        }
        if (win.DownloadSpeedInfoText != null)
        {
            win.DownloadSpeedInfoText.text = _content;
            win.DownloadSpeedInfoText.gameObject.SetActive(_isActive);
        }
    }
    public static void SetTipInfo(string _content)
    {
        UncompressWin win = GetInstance();
        if (win == null)
        {
            return;
        }
        if (win.loadingInfoText != null)
        {
            win.loadingInfoText.text = _content;
        }
    }
    public static void SetShowTip(bool _isActive)
    {
        UncompressWin win = GetInstance();
        if (win == null)
        {
            return;
        }
        if (win.Go_Tips != null)
        {
            win.Go_Tips.SetActive(_isActive);
        }
    }
    public void ShowRandomDescription()
    {
        if (randomDescription != null && showRandomeDescriptionOk)
        {
            randomDescription.ShowNext();
        }
    }

    /// <summary>
    /// Adding an existing id only logs a warning, and the first counter's start and target are
    /// kept.
    /// </summary>
    private void CounterInit(string _counterId, int _target)
    {
        if (!IsCounterExist(_counterId))
        {
            Counter counter = new Counter(Time.time, _target, false);
            counterDict.Add(_counterId, counter);
        }
        else
        {
            Debug.LogWarning("Counter was already exist! ID : " + _counterId);
        }
    }

    private void CounterStart(string _counterId)
    {
        if (!IsCounterExist(_counterId))
        {
            Debug.LogWarning("Counter is not exist! Can not start counting. ID : " + _counterId);
            return;
        }

        // Elapsed time is measured from the last start. A counter started at 10.0 with target 5 is
        // marked complete when Time.time reaches 15.2, and it stays complete until Restart.
        float passTime = Time.time - counterDict[_counterId].counterStart;
        if (passTime > counterDict[_counterId].counterTarget)
        {
            counterDict[_counterId].SetComplete();
        }
    }

    private void CounterRestart(string _counterId)
    {
        if (!IsCounterExist(_counterId))
        {
            Debug.LogWarning("Counter is not exist! Can not be restart. ID : " + _counterId);
            return;
        }

        // Restart keeps the target, moves the start to the current time and clears completion.
        counterDict[_counterId].Restart(Time.time);
    }

    private void CounterReset(string _counterId)
    {
        if (!IsCounterExist(_counterId))
        {
            Debug.LogWarning("Counter is not exist! Can not be reset. ID : " + _counterId);
            return;
        }

        // Reset zeroes both start and target, so the next CounterStart sees elapsed time above
        // target and completes the counter as soon as Time.time is positive.
        counterDict[_counterId].ResetCounter();
    }

    private bool IsCounterExist(string _counterId)
    {
        if (!counterDict.ContainsKey(_counterId))
        {
            return false;
        }

        return true;
    }

    private bool GetCounterState(string _counterId)
    {
        // An unknown id counts as not complete, and no warning is logged.
        return IsCounterExist(_counterId) && counterDict[_counterId].isEnd;
    }

    /// <summary>
    /// A plain timer record that does no timing of its own: CounterStart compares Time.time with
    /// its fields.
    /// </summary>
    private class Counter
    {
        public float counterStart;
        public float counterTarget;
        public bool isEnd;

        public Counter(float _counterStart, float _counterTarget, bool _isEnd)
        {
            counterStart = _counterStart;
            counterTarget = _counterTarget;
            isEnd = _isEnd;
        }

        public void SetCounter(float _counterStart, float _counterTarget, bool _isEnd)
        {
            counterStart = _counterStart;
            counterTarget = _counterTarget;
            isEnd = _isEnd;
        }

        public void ResetCounter()
        {
            counterStart = 0;
            counterTarget = 0;
            isEnd = false;
        }

        public void SetComplete()
        {
            isEnd = true;
        }

        public void Restart(float _counterStart)
        {
            counterStart = _counterStart;
            isEnd = false;
        }

        public bool GetCounterState()
        {
            return isEnd;
        }
    }
}
