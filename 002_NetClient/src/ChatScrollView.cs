/*
 * Shows one chat channel as a recycled list of GoPlayerChat views that ChatWinBiz events fill.
 * RefreshInfo rebuilds everything from a channel's full list, SentInformation appends only the
 * newest message, and GetNextItem and GetLastItem shift messages between window lists.
 * playerChatList holds every message in order. preplayerChatList holds older ones above the bound
 * views, currentplayerChatList the bound ones, and rearplayerChatList newer ones below. A message
 * arriving while scrolled up is counted as unread instead of shown, until GoBottom or LateUpdate
 * clears the count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class ChatScrollView :InfiniteScrollRect{

    private ChatWinBiz chatBiz;

    private List<ChatData> playerChatList = new List<ChatData>();
    private List<ChatData> preplayerChatList = new List<ChatData>();
    private List<ChatData> currentplayerChatList = new List<ChatData>();
    private List<ChatData> rearplayerChatList = new List<ChatData>();

    public Button UnreadBtn;
    public Text UnreadText;
    private int UnreadNum;

    private float RightDialogueOffSet = -230;
    private float RightDialogueDefault = 108;

    private bool IsHaveunread;

    private float partsizeY;

    /// <summary>
    /// Pair each call with one UnInit; every call adds another pair of handlers.
    /// </summary>
    public void InfoBiz(ChatWinBiz _chatBiz) {
        chatBiz = _chatBiz;
        chatBiz.SendWorldChannel+=new ChatWinBiz.ChatChannel(SentInformation);
        chatBiz.RefreshPanel += new ChatWinBiz.ChatChannel(RefreshInfo);
        UnreadNum = 0;
    }

    public void UnInit()
	{
		chatBiz.SendWorldChannel-=new ChatWinBiz.ChatChannel(SentInformation);
		chatBiz.RefreshPanel-=new ChatWinBiz.ChatChannel(RefreshInfo);
		chatBiz = null;
	}

    public ChatWinBiz ChatBiz() {
        return chatBiz;
    }

    ///清除所有内容
    public void Clean(){
        // Binds the pool first if it was never bound, so Clean can run before any refresh.
        if (null == infiniteItemList) {
            BindChildren();
        }

        for (int i = infiniteItemList.Count - 1; i >=0; i--)
        {
            infiniteItemList[i].gameObject.SetActive(false);
        }

        playerChatList.Clear();
        preplayerChatList.Clear();
        currentplayerChatList.Clear();
        rearplayerChatList.Clear();
    }

    public void SetPos(float _offset) {
        this.gameObject.transform.localPosition = Unity.SetX(this.gameObject.transform.localPosition, _offset);
        // A zero shift restores the SetRightDialogue offset of 108, and any nonzero shift sets
        // -230 on every view.
        float _localOffset = _offset == 0f ? RightDialogueDefault : this.RightDialogueOffSet;

        if (null != infiniteItemList) {
            for (int i = 0; i < infiniteItemList.Count; i++) {
                GoPlayerChat _scriptRef = infiniteItemList[i] as GoPlayerChat;
                _scriptRef.SetRightDialogue(_localOffset);
            }
        }
    }
    protected override void Start(){
        this.content.gameObject.SetActive (true);
    }


    public void GoBottom()
    {
        IsHaveunread = false;
        StartCoroutine("MoveTo");
        UnreadNum = 0;
        UnreadBtn.gameObject.SetActive(false);
    }

    IEnumerator MoveTo(){
        this.disableDrag = true;
        float _speed = 0.5f;
        // _speed doubles as remaining time, spreading the distance to contentMaxY over 0.5 s. For
        // example, content at y -300 with contentMaxY 0 gives 600 per second, about 300 in total.
        float _desSpeed = -(this.content.localPosition.y - this.contentMaxY)/_speed;
        

        while(_speed >= 0f) {
            _speed-= Time.deltaTime;
            this.addOffsetY = _desSpeed * Time.deltaTime;
            yield return 0;
        } 

        this.disableDrag = false;
        yield break;
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
        if(IsHaveunread)
        {
            // Once the content passes one item height below contentMaxY, the unread state and
            // button clear. The first pooled view's height stands for every item.
            float _value = this.contentMaxY - this.infiniteItemList[0].mRect.sizeDelta.y;
            if (this.content.localPosition.y > _value)
            {
                IsHaveunread = false;
                UnreadNum = 0;
                UnreadBtn.gameObject.SetActive(false);
            }         
        }
    }
	
    private void SentInformation(List<ChatData> _CurList)
    {
        // Only the last entry of _CurList is used, so the caller must pass the channel with the
        // new message already appended.
        float _value = this.contentMaxY - this.infiniteItemList[0].mRect.sizeDelta.y;
        // When scrolled up by at least one item, the message is queued in rearplayerChatList and
        // counted as unread. The scroll limit then grows by one item, and no views are rebound.
        if (this.content.localPosition.y <= _value)
        {
            IsHaveunread = true;

            UnreadNum++;
            UnreadBtn.gameObject.SetActive(true);
            UnreadText.text = GameMessage.GetLang("ChatUnreadTips",UnreadNum);

            playerChatList.Add(_CurList[_CurList.Count - 1]);
            rearplayerChatList.Add(_CurList[_CurList.Count - 1]);

            this.contentMaxY += this.infiniteItemList[0].mRect.sizeDelta.y;
        }
        else 
        {
            IsHaveunread = false;

            playerChatList.Add(_CurList[_CurList.Count - 1]);
            currentplayerChatList.Add(_CurList[_CurList.Count - 1]);
            // The window slides by one: the new message joins the bound list and its oldest entry
            // moves to preplayerChatList.
            preplayerChatList.Add(currentplayerChatList[0]);
            currentplayerChatList.RemoveAt(0);

            //更改滚动范围 
            contentMinY = -(-contentMaxY + Mathf.Clamp(partsizeY * playerChatList.Count - mRectTransform.rect.height, 0, float.MaxValue));       

            int messageIndex = playerChatList.Count;
            // Binds from the last view backwards, newest message first. With 6 views and 3
            // messages, views 5, 4 and 3 get messages 2, 1 and 0, and views 0 to 2 are hidden.
            for (int i = infiniteItemList.Count - 1; i >=0; i--)
            {
                GoPlayerChat _scriptRef = infiniteItemList[i] as GoPlayerChat;
                if (messageIndex > 0)
                {
                    _scriptRef.gameObject.SetActive(true);
                    messageIndex--;
                    _scriptRef.InitInfo(playerChatList[messageIndex]);
                }
                else 
                {
                    _scriptRef.gameObject.SetActive(false);
                }
            }
        }
    }

    ///获取上一个滚动视图的第一个物体
    public ChatData GetNextItem()
    {
        // Moves the first newer message into the bound window and pushes the oldest bound one to
        // preplayerChatList, returning null when none remain. upable and downable then report
        // whether newer or older messages are left.
        ChatData data = null;
        if (rearplayerChatList.Count > 0)
        {
            data = rearplayerChatList[0];
            rearplayerChatList.RemoveAt(0);
            currentplayerChatList.Add(data);
            preplayerChatList.Add(currentplayerChatList[0]);
            currentplayerChatList.RemoveAt(0);
        }
        upable = (rearplayerChatList.Count > 0);
        downable = (preplayerChatList.Count > 0);
        return data;
    }

    ///获取下一个滚动视图的最后一个物体
    public ChatData GetLastItem()
    {
        // Mirror of GetNextItem. The newest older message joins the front of the window, and the
        // last bound one goes back to the head of rearplayerChatList.
        ChatData data = null;
        if (preplayerChatList.Count > 0)
        {
            data = preplayerChatList[preplayerChatList.Count - 1];
            preplayerChatList.RemoveAt(preplayerChatList.Count - 1);
			currentplayerChatList.Insert(0, data);
            rearplayerChatList.Insert(0, currentplayerChatList[currentplayerChatList.Count - 1]);
            currentplayerChatList.RemoveAt(currentplayerChatList.Count - 1);
        }
        upable = (rearplayerChatList.Count > 0);
        downable = (preplayerChatList.Count > 0);

        return data;
    }

    public void RefreshInfo(List<ChatData> _DataList)
    {
        IsHaveunread = false;
        ArrangePositionFromBottom();
        playerChatList.Clear();
        preplayerChatList.Clear();
        currentplayerChatList.Clear();
        rearplayerChatList.Clear();

        playerChatList.AddRange(_DataList);

        int length = Mathf.Min(this.infiniteItemList.Count, playerChatList.Count);
        // The newest min(pool size, count) messages are bound and all older ones go to
        // preplayerChatList. rearplayerChatList stays empty, so a refresh always starts at the
        // bottom.
        currentplayerChatList.AddRange(playerChatList.GetRange(playerChatList.Count - length, length));
        if (playerChatList.Count > this.infiniteItemList.Count)
        {
            preplayerChatList.AddRange(playerChatList.GetRange(0, playerChatList.Count - infiniteItemList.Count));
        }

        upable = (rearplayerChatList.Count > 0);
        downable = (preplayerChatList.Count > 0);

        partsizeY = this.infiniteItemList[0].GetComponent<RectTransform>().sizeDelta.y;
        contentMaxY = this.content.localPosition.y;
        contentMinY = -(-contentMaxY + Mathf.Clamp(partsizeY * playerChatList.Count - mRectTransform.rect.height, 0, float.MaxValue));
        int messageIndex = playerChatList.Count;
        for (int i = infiniteItemList.Count - 1; i >=0; i--)
        {
            GoPlayerChat _scriptRef = infiniteItemList[i] as GoPlayerChat;
            if (messageIndex > 0)
            {
                _scriptRef.gameObject.SetActive(true);
                messageIndex--;
                _scriptRef.InitInfo(playerChatList[messageIndex]);
            }
            else 
            {
                _scriptRef.gameObject.SetActive(false);
            }
        }
    }
}
