/*
 * Draws one row of the battle-record list and opens the detail window on click. SetContent binds
 * the controls once, stores the list biz and record id, and draws the row. It then re-subscribes
 * to the biz's reward event and the button, so a reused row holds one handler of each. The record
 * is fetched through the biz on every draw and click, so if the biz cannot find it, the row is
 * left as it was and the click does nothing. An unread record is first marked read on the server,
 * and its window opens only if that succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UGCRecordInfiniteItem : MonoBehaviour
{
    private Image imgIcon;  // 据点战报主题图标

    private Image imgGotSign;   // 标示是否获得资源

    private Text txtTile;   // 邮件主题

    private Text txtTime;   // 战报创建时间

    private GameObject goReadSign;  // 标记已读的图标

    private Button button;  // 点击消息的按钮

    /// <summary>
    /// Stays -1 until SetContent assigns a real id.
    /// </summary>
    private int recordId = -1;

    private bool alreadyBindController = false;

    private UGCRecordListBiz biz;

    public void SetContent(UGCRecordListBiz _biz, int _recordId)
    {
        if (!alreadyBindController)
        {
            BindController();
        }

        recordId = _recordId;
        biz = _biz;

        DisplayRecordBrief();

        // Unsubscribing first stops a second handler being added when the row is set up again with
        // the same biz.
        biz.RecordRewardReceiveEvent -= OnGotReward;
        biz.RecordRewardReceiveEvent += OnGotReward;

        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(Btn_OnClick);
    }

    private void DisplayRecordBrief()
    {
        UGCRecord _record = null;

        if (biz.TryGetRecord(recordId, out _record))
        {
            goReadSign.SetActive(_record.read);
            // Elapsed whole seconds since the record's timestamp; for example, a record from 90
            // seconds ago gives 90, which is passed to the offline-time formatter.
            int timeOfSecond = (int)(System.DateTime.Now - TimeUtil.GetDataTime(_record.ts)).TotalSeconds;
            txtTime.text = TimeUtil.ConvertOffLineTimeString(timeOfSecond);
            string lang = string.Empty;
            UgcResIslandTypes type = UgcResIslandTypes.None;

            // Base-island records set their icon here; resource-island records only note the
            // island type, and the switch below picks their icon.
            switch (_record.type)
            {
                case UGCRecordType.BaseIslandLose:
                    txtTile.text = GameMessage.GetLang("UgcLogMyBaseDefeated");   // 被击败的邮件主题
                    imgGotSign.gameObject.SetActive(false);
                    RefIcon.SetSprite(imgIcon, "UgcBase");
                    break;
                case UGCRecordType.BaseIslandDefendWin:
                    txtTile.text = GameMessage.GetLang("UgcLogMyBaseDefensiveSuccess");   // 防守成功的邮件主题
                    imgGotSign.gameObject.SetActive(false);
                    RefIcon.SetSprite(imgIcon, "UgcBase");
                    break;
                case UGCRecordType.ResIslandDefendWin:
                    // Relies on records of this kind being UGCResIslandDefenseWinRecord instances;
                    // as returns null for any other runtime type.
                    UGCResIslandDefenseWinRecord _defWinRecord = _record as UGCResIslandDefenseWinRecord;
                    txtTile.text = GameMessage.GetLang("UgcLogMyResIslandDefensiveSuccess");  // 资源据点 - 防守成功的邮件主题
                    type = _defWinRecord.resourceType;
                    imgGotSign.gameObject.SetActive(false);
                    break;
                case UGCRecordType.ResIslandExpired:
                    UGCResIslandExpireRecord _expRecord = _record as UGCResIslandExpireRecord;
                    txtTile.text = GameMessage.GetLang("UgcLogMyResIslandExhausted");
                    type = _expRecord.resourceType;
                    // The reward sign stays visible while this record's resources are still
                    // unclaimed.
                    imgGotSign.gameObject.SetActive(!_expRecord.got);
                    break;
                case UGCRecordType.ResIslandLose:
                    UGCResIslandLoseRecord _loseRecord = _record as UGCResIslandLoseRecord;
                    txtTile.text = GameMessage.GetLang("UgcLogMyResIslandDefeated");
                    type = _loseRecord.resourceType;
                    imgGotSign.gameObject.SetActive(!_loseRecord.got);
                    break;
                default:
                    imgGotSign.gameObject.SetActive(false);
                    break;
            }

            // Applies only to the three resource-island kinds; a type with no case, including
            // None, leaves the previous sprite in place.
            if (_record.type == UGCRecordType.ResIslandExpired
                || _record.type == UGCRecordType.ResIslandLose
                || _record.type == UGCRecordType.ResIslandDefendWin)
            {
                switch (type)
                {
                    case UgcResIslandTypes.Diamond:
                        RefIcon.SetSprite(imgIcon, "UgcDiamondIsland");
                        break;

                    case UgcResIslandTypes.Gold:
                        RefIcon.SetSprite(imgIcon, "UgcGoldIsland");
                        break;

                    case UgcResIslandTypes.MagicSpar:
                        RefIcon.SetSprite(imgIcon, "UgcMagicSparIsland");
                        break;
                    case UgcResIslandTypes.TrainStone:
                        RefIcon.SetSprite(imgIcon, "UgcTrainStoneIsland");
                        break;
                }
            }
        }
    }

    private void Btn_OnClick()
    {
        UGCRecord _record = null;

        if (biz.TryGetRecord(recordId, out _record))
        {

            // Records already read open at once with no server request.
            if (_record.read)
            {
                UGCRecordDetailBiz _listBiz = new UGCRecordDetailBiz(recordId);
                Singleton<UIWindowController>.Instance.OpenWindow("UGCRecordDetailWin", _listBiz);
            }
            else
            {
                // The read mark is switched on only after the server confirms; on failure nothing
                // opens.
                biz.RequestReadRecord(recordId, (bool _ok) =>
                {
                    if (_ok)
                    {
                        UGCRecordDetailBiz _listBiz = new UGCRecordDetailBiz(recordId);
                        Singleton<UIWindowController>.Instance.OpenWindow("UGCRecordDetailWin", _listBiz);
                        goReadSign.SetActive(true);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Raised through the list biz when any record's reward is received; only the row showing that
    /// id hides its sign.
    /// </summary>
    private void OnGotReward(int _recordId)
    {
        if (recordId == _recordId)
        {
            imgGotSign.gameObject.SetActive(false);
        }
    }

    private void BindController()
    {
        imgIcon = gameObject.GetChildControl<Image>("Go_Icon/Img_Icon");
        imgGotSign = gameObject.GetChildControl<Image>("Go_Msg/Img_Res");
        txtTile = gameObject.GetChildControl<Text>("Go_Msg/Txt_MailTitle");
        txtTime = gameObject.GetChildControl<Text>("Go_Msg/Txt_Time");
        button = GetComponent<Button>();
        goReadSign = transform.Find("Go_BG-Seen").gameObject;

        alreadyBindController = true;
    }

}
