/*
 * Shows the voice-recording panel: music and sound effects are muted while it is open and restored
 * on close, and a coroutine counts seconds up to a configured limit on a label. OnPreOpen stores
 * the volumes before zeroing them, OnPreClose writes them back, and AddSubscribe resets and
 * restarts the timer. GetShow reports the state of the UnsendClick component on Go_Content.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 讲话窗口
/// </summary>
public class SpeakingWin : UIBaseWindow
{
    UnityEngine.UI.Text txtTime;
    int CdTime = 0;
    float chatVoiceCD;
    VoiceItem[] VoiceImg = new VoiceItem[5];
    float tempVoice;
    float tempEffct;
    UnsendClick unsendClick;
    #region 继承方法

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        txtTime = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_Speaking/Txt_Time");
        unsendClick = transform.Find("Go_Content").GetComponent<UnsendClick>();
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Saved before the volumes are zeroed; reversing the order would store 0 and OnPreClose
        // would restore silence.
        tempVoice = SingletonMonoBehaviour<SoundManager>.Instance.Music_Volumn;
        tempEffct = SingletonMonoBehaviour<SoundManager>.Instance.SoundEffect_Volumn;
        SingletonMonoBehaviour<SoundManager>.Instance.SetMusicVolumn(0);
        SingletonMonoBehaviour<SoundManager>.Instance.SetSoundEffectVolumn(0);
        unsendClick.InitInfo();
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        SingletonMonoBehaviour<SoundManager>.Instance.SetMusicVolumn(tempVoice);
        SingletonMonoBehaviour<SoundManager>.Instance.SetSoundEffectVolumn(tempEffct);
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        chatVoiceCD = RefGeneral.GetFloatValue("ChatVoiceCD", 0f);
        CdTime = 0;
        txtTime.text = StringUtil.StringBuild(new object[] { CdTime, "\"" });
        // Stopping by name first keeps a reopen from running two timers that both increment
        // CdTime.
        StopCoroutine("ShowCountDown");
        StartCoroutine("ShowCountDown");
    }
    public bool GetShow()
    {
        return unsendClick.GetIsShow();
    }
    #endregion

    #region 私有方法
    IEnumerator ShowCountDown()
    {
        // Counts up one per second while below the limit, each value followed by a double-quote
        // mark; with a limit of 2.5 the label goes 1", 2", 3" and stops, and with 0 it stays at
        // 0".
        while (CdTime < chatVoiceCD)
        {
            yield return new WaitForSeconds(1);
            CdTime++;
            txtTime.text = StringUtil.StringBuild(new object[] { CdTime, "\"" });
        }
    }
    #region 保留代码
    void InitVoiceItem(params object[] _objs)
    {
        int _decibel = 0;
        if (_objs.Length >= 1)
        {
            // If parsing fails, TryParse leaves _decibel at 0.
            int.TryParse(_objs[0].ToString(), out _decibel);
        }
        for (int i = 0; i < VoiceImg.Length; i++)
        {
            VoiceImg[i].Init(_decibel);
        }
    }
    public class VoiceItem
    {
        public int VoiceDecibel;
        public GameObject VoiceImg;

        public VoiceItem(GameObject _go, int _decibel)
        {
            VoiceDecibel = _decibel;
            VoiceImg = _go;
        }

        public void Init(int _MICdecibel)
        {
            // With a threshold of 20, a level of 25 shows the image and 15 hides it.
            if (_MICdecibel >= VoiceDecibel)
            {
                VoiceImg.SetActive(true);
            }
            else
            {
                VoiceImg.SetActive(false);
            }
        }
    }
    #endregion
    #endregion
}
