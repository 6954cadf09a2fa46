/*
 * Client-side mailbox store. InitMailBoxData creates fresh collections and requests the mailbox.
 * The reply rebuilds the mail list, an id lookup and the id list used by claim-all, sets the
 * unread count and opens the mailbox window. Read, claim-one and claim-all each send a request;
 * the mail id in flight is kept in a field. Their replies edit the list, recount unread mail and
 * send the mailbox-closed message when the count reaches zero. Collections are created only by
 * InitMailBoxData, so it must run before the other calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetClient;

public class MailModel : IMailBoxData, IMailBoxEditor, IMailBoxGet, IPersistent
{
    private Dictionary<int, MailData> mailDataDict;
    private List<MailData> mailDataList;
    private int mailItemAndDelete;
    private int readMail;
    private MailBoxBiz mailbiz;
    private List<string> deleteMailList = new List<string>();
    private Action<bool> obtainMailItemAndDeleteBatchCallBack;
    private List<string> allGetAward = new List<string>();
    private NetClient.GainItemBatch getGainItemBatch;

    public void Init()
    {
    }

    public void Unit()
    {
    }

    public void InitMailBoxData()
    {
        // Fresh collections are made before sending, so the reply and later calls never see null
        // lists.
        this.mailDataDict = new Dictionary<int, MailData>();
        this.mailDataList = new List<MailData>();

        ProtoSender.Send_QueryMailBox(OnRecv_QueryMailBox);
    }

    private void OnRecv_QueryMailBox(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.QueryMailBoxOk:
                NetClient.QueryMailBoxOk _MyDatasOk = new NetClient.QueryMailBoxOk();
                _protoRecv.UnPack(_MyDatasOk);
                CatDebugger.Log("邮箱列表有邮件" + _MyDatasOk._mails.Count);
                // The list and mailDataDict (by id, for GetMailBoxData) are refilled from the
                // reply.
                mailDataList.Clear();
                mailDataDict.Clear();
                // The claim-all id list is cleared too, so it only reflects mails from this reply.
                allGetAward.Clear();
                int unreadCount = 0;
                for (int i = 0; i < _MyDatasOk._mails.Count; i++)
                {
                    MailData mailData = new MailData();
                    mailData.MainItem = new List<MailDataItem>();
                    mailData.IsGetObtain = new UniRx.ReactiveProperty<bool>();
                    mailData.IsRead = new UniRx.ReactiveProperty<bool>();
                    mailData.Content = _MyDatasOk._mails[i]._content;
                    mailData.GetTime = (int)_MyDatasOk._mails[i]._etime;
                    mailData.Headline = _MyDatasOk._mails[i]._title;
                    // Server ids arrive as strings and are stored as ints. Batch requests and the
                    // delete list use them as strings again through ToString.
                    mailData.Mail_Id = int.Parse(_MyDatasOk._mails[i]._mail_id);
                    mailData.Mail_Type = (MailType)_MyDatasOk._mails[i]._type;
                    mailData.SenderName = _MyDatasOk._mails[i]._sname;
                    mailData.SenderOrgName = _MyDatasOk._mails[i]._sgname;
                    mailData.SendTime = TimeChange((int)_MyDatasOk._mails[i]._stime);
                    mailData.IsRead.Value = _MyDatasOk._mails[i]._read;
                    if (!mailData.IsRead.Value)
                        unreadCount++;
                    for (int j = 0; j < _MyDatasOk._mails[i]._items.Count; j++)
                    {
                        MailDataItem m = new MailDataItem();
                        m.ItemID = _MyDatasOk._mails[i]._items[j]._item_id;
                        m.Quantity = (int)_MyDatasOk._mails[i]._items[j]._quantity;
                        mailData.MainItem.Add(m);
                    }

                    mailDataList.Add(mailData);
                    mailDataDict[mailData.Mail_Id] = mailData;

                    // A mail with no items counts as already obtained; otherwise the server's
                    // obtained flag is used.
                    mailData.IsGetObtain.Value = _MyDatasOk._mails[i]._items.Count <= 0 ? true : _MyDatasOk._mails[i]._obtained;

				
                    mailData.mailitemType = _MyDatasOk._mails[i]._items.Count <= 0 ? MailitemType.None : MailitemType.Award;

                    if (mailData.mailitemType == MailitemType.Award)
                    {
                        // Every mail that carries items is queued for claim-all, whatever its
                        // obtained flag.
                        allGetAward.Add(mailData.Mail_Id.ToString());
                    }
                }
                // The unread count goes to the character manager. Zero also triggers the
                // mailbox-closed message.
                Singleton<CharacterMgr>.Instance.newMail = unreadCount;
                if (unreadCount == 0)
                    MsgSender.SendMsg(SendType.BuildingMailColsed);
			
                // Each successful query tries to open the mailbox window.
                OpenMailList();

                break;
            case InCodes.OpNg:
                GameMessage.TipsMessage(RefLanguage.GetLanguage("MailLoadingFailed").Content, 200, 1);
                break;
        }
    }

    /// <summary>
    /// Treats the value as whole seconds added to the fixed epoch in this method: 3600 gives one
    /// hour after it. A negative value yields an earlier time.
    /// </summary>
    private DateTime TimeChange(int _time)
    {
        TimeSpan ts = new TimeSpan(0, 0, _time);
        DateTime dt;
        dt = new DateTime(2014, 1, 1).Add(ts);
        return dt;
    }

    private void OpenMailList()
    {
        IMailBoxData mailBodDataModel = Singleton<PersistentMgr>.Instance.GetInterface<IMailBoxData>();
        IMailBoxGet mailGet = Singleton<PersistentMgr>.Instance.GetInterface<IMailBoxGet>();

        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null)
        {
            // On the main stage the window opens only when no building is being viewed and the
            // activity window is closed. On any other stage it always opens.
            if (mainStage.MainCityPresent.viewingBuildingType == 0 && !Singleton<UIWindowController>.Instance.IsWindowOpened("ActivityWin"))
            {
                // The business object kept here is the one the read and claim replies notify
                // later.
                mailbiz = new MailBoxBiz(mailBodDataModel, mailGet);
                Singleton<UIWindowController>.Instance.OpenWindow("MailBoxWin", mailbiz);
            }
        }
        else
        {
            mailbiz = new MailBoxBiz(mailBodDataModel, mailGet);
            Singleton<UIWindowController>.Instance.OpenWindow("MailBoxWin", mailbiz);
        }
    }


    public void AddMailBoxData(MailData _data)
    {
        // The lookup overwrites a repeated id while the list appends, so a duplicate id gives two
        // list entries but one lookup entry.
        this.mailDataDict[_data.Mail_Id] = _data;
        this.mailDataList.Add(_data);
    }

    public void GetNewMail()
    {
        // Only bumps the counter and signals; the mail itself is added through AddMailBoxData.
        Singleton<CharacterMgr>.Instance.newMail++;
        MsgSender.SendMsg(SendType.BuildingMailGet, 14);
    }

    public List<MailData> GetAllMailBoxData()
    {
        // Returns the live list itself, so callers see later removals and read flags.
        return this.mailDataList;
    }

    public MailData GetMailBoxData(int _id)
    {
        // Returns null when the id is not in the lookup.
        MailData mailData = null;
        this.mailDataDict.TryGetValue(_id, out mailData);
        return mailData;
    }

    public MailData GetLastMailData()
    {
        MailData mailData = null;
        // The last mail in list order, or null before initialization or when the list is empty.
        if (this.mailDataList != null && this.mailDataList.Count > 0)
        {
            mailData = this.mailDataList[this.mailDataList.Count - 1];
        }
        return mailData;
    }

    private MailType JudgeMainType(MailData _data)
    {
        return MailType.PrivateMail;
    }

    public NetClient.GainItemBatch GetGainItemBatch()
    {
        return getGainItemBatch;
    }


    public void GetAllAward(Action<bool> _callBack)
    {
        // The callback is stored in a field, so a second call before the reply replaces the first
        // callback.
        this.obtainMailItemAndDeleteBatchCallBack = _callBack;
        // Sends the ids gathered by the last mailbox query.
        ProtoSender.Send_ObtainMailItemAndDeleteBatch(allGetAward, this.OnRecv_ObtainMailItemAndDeleteBatch);
    }

    private void OnRecv_ObtainMailItemAndDeleteBatch(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.ObtainMailItemAndDeleteBatchOk:
                NetClient.ObtainMailItemAndDeleteBatchOk _MyDatasOk = new NetClient.ObtainMailItemAndDeleteBatchOk();
                _protoRecv.UnPack(_MyDatasOk);
                this.deleteMailList = _MyDatasOk._delete_mail_ids;
                this.getGainItemBatch = _MyDatasOk._gain_item_batch;
              
                Singleton<ItemManager>.Instance.AddHeroList(getGainItemBatch._hero_set);
                Singleton<ItemManager>.Instance.AddEquipList(getGainItemBatch._equip_set);

                // Both loops run backwards so removing from mailDataList does not skip the next
                // entry. Every list entry whose id string appears in the server's delete list is
                // removed.
                for (int i = this.deleteMailList.Count - 1; i >= 0; i--)
                {
                    for (int j = this.mailDataList.Count - 1; j >= 0; j--)
                    {
                        if (this.deleteMailList[i] == this.mailDataList[j].Mail_Id.ToString())
                        {
                            this.mailDataList.Remove(this.mailDataList[j]);
                        }
                    }
                }

                int unreadCount = 0;
                for (int k = 0; k < this.mailDataList.Count; k++)
                {
                    if (!this.mailDataList[k].IsRead.Value)
                        unreadCount++;
                }
                Singleton<CharacterMgr>.Instance.newMail = unreadCount;
                if (unreadCount == 0)
                    MsgSender.SendMsg(SendType.BuildingMailColsed);

                // The queue is cleared only on success. The callback is likewise invoked only on
                // success, always with true.
                this.allGetAward.Clear();
                if (this.obtainMailItemAndDeleteBatchCallBack != null)
                {
                    obtainMailItemAndDeleteBatchCallBack(true);
                }
                break;
            case InCodes.OpNg:
                GameMessage.TipsMessage(RefLanguage.GetLanguage("GetRewardFailed").Content, 200, 1);
                break;
        }
    }

    public void GetRewAward(int _mailid)
    {
        // The id is remembered because the reply does not pass it back to this callback.
        mailItemAndDelete = _mailid;
        ProtoSender.Send_ObtainMailItemAndDelete(_mailid.ToString(), OnRecv_ObtainMailItemAndDelete);
    }

    private void OnRecv_ObtainMailItemAndDelete(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            // Success for a single claim arrives as an item batch code, not an OK code.
            case InCodes.GainItemBatch:
                NetClient.GainItemBatch _MyDatasOk = new NetClient.GainItemBatch();
                _protoRecv.UnPack(_MyDatasOk);
                Singleton<ItemManager>.Instance.AddHeroList(_MyDatasOk._hero_set);
                Singleton<ItemManager>.Instance.AddEquipList(_MyDatasOk._equip_set);
                // Removes every list entry with the pending id, walking backwards so removal is
                // safe.
                for (int i = this.mailDataList.Count - 1; i >= 0; i--)
                {
                    if (this.mailDataList[i].Mail_Id == this.mailItemAndDelete)
                    {
                        this.mailDataList.Remove(this.mailDataList[i]);
                    }
                }
                if (mailbiz != null)
                    mailbiz.GetReware();

                int unreadCount = 0;
                for (int k = 0; k < this.mailDataList.Count; k++)
                {
                    if (!this.mailDataList[k].IsRead.Value)
                        unreadCount++;
                }
                Singleton<CharacterMgr>.Instance.newMail = unreadCount;
                if (unreadCount == 0)
                    MsgSender.SendMsg(SendType.BuildingMailColsed);

                // Heroes and equipment were already added to the item manager above. The window
                // only displays the rewards, including the item set.
                AwardReceiveBiz award = new AwardReceiveBiz(_MyDatasOk._hero_set, _MyDatasOk._equip_set, _MyDatasOk._item_set);

                Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", award);

                break;
            case InCodes.OpNg:
                GameMessage.TipsMessage(RefLanguage.GetLanguage("GetRewardFailed").Content, 200, 1);
                break;
        }
    }

    public void ReadMail(int _mailid)
    {
        // As with claims, the pending id is held in a field for the reply.
        readMail = _mailid;
        ProtoSender.Send_ReadMail(_mailid.ToString(), OnRecv_ReadMail);
    }

    private void OnRecv_ReadMail(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                GameMessage.TipsMessage(RefLanguage.GetLanguage("CheckFailed").Content, 200, 1);
                break;
            case InCodes.OpOk:
                for (int i = this.mailDataList.Count - 1; i >= 0; i--)
                {
                    if (this.mailDataList[i].Mail_Id == this.readMail)
                    {
                        // The mail is marked read only after the server confirms, and the reactive
                        // flag notifies any bound views.
                        this.mailDataList[i].IsRead.Value = true;
                    }
                }
                if (mailbiz != null)
                    mailbiz.OpenMail();

                // Recounting the whole list keeps the unread counter exact even if the same mail
                // is read twice.
                int unreadCount = 0;
                for (int j = 0; j < this.mailDataList.Count; j++)
                {
                    if (!this.mailDataList[j].IsRead.Value)
                        unreadCount++;
                }
                Singleton<CharacterMgr>.Instance.newMail = unreadCount;
                if (unreadCount == 0)
                    MsgSender.SendMsg(SendType.BuildingMailColsed);
                break;

        }
    }
}
