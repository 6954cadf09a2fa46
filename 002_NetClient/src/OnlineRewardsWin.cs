/*
 * Shows every online-time reward as a scrolling list, together with the player's total online time
 * and hero portrait. OnInitGUI creates one row from the row prefab for each RefActivityOnline
 * record, just once. refreshUi, which runs before each open and after each successful claim in a
 * row, gives the records to the rows with unclaimed rewards first. Update refreshes the time label
 * every frame. The return button's listener is added after opening and removed before closing, so
 * it is not added twice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class OnlineRewardsWin : UIBaseWindow, IEscapeClickHandler {

    private Image Img_HeroBg;
    private Text Txt_TimeNum;
    private Button Btn_Return;
    private GameObject Go_Content;
    private List<OnlineRewardsItem> OnlineRewardsItemList = new List<OnlineRewardsItem>();
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Img_HeroBg = UGUITool.GetChildControl<Image>(gameObject, "Go_OnlineRewards/Go_HeroIcon/Img_Hero");
        Txt_TimeNum = UGUITool.GetChildControl<Text>(gameObject, "Go_OnlineRewards/Go_RewardList/Go_TimeLimit/Txt_TimeNum");
        Btn_Return = UGUITool.GetChildControl<Button>(gameObject, "Go_OnlineRewards/Btn_Return");
        Go_Content = transform.Find("Go_OnlineRewards/Go_RewardList/Go_ScrollReact/Go_Content").gameObject;

        GameObject go = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_OnlineRewardsItem", false, true);
        // The number of rows is fixed here, and refreshUi later indexes this list with the same
        // count.
        for (int i = 0; i < RefActivityOnline.GetCount(); i++)
        {
            GameObject itemgo = Instantiate(go);
            OnlineRewardsItem item = UGUITool.AddMissingComponent<OnlineRewardsItem>(itemgo);
            OnlineRewardsItemList.Add(item);

            itemgo.transform.SetParent(Go_Content.transform);
            itemgo.transform.localScale = Vector3.one;
            itemgo.transform.position = Vector3.zero;
        }
    }
    protected override void Update()
    {
        base.Update();
        Txt_TimeNum.text = TimeUtil.ConvertSecondsToStringByActivity((int)Singleton<CharacterMgr>.Instance.GetOnlineActivityTotalTime());
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        refreshUi();
        RefIcon.SetSprite(Img_HeroBg, string.Format("Actor_Hero_{0}", Singleton<CharacterMgr>.Instance.RoleHeroId));
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Return.onClick.AddListener(onBtnReturnClick);
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Return.onClick.RemoveAllListeners();
    }
    public bool OnEscapeClick()
    {
        // Escape closes the window and reports the key as handled only while the window is fully
        // open.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("OnlineRewardsWin", true);
            return true;
        }
        return false;
    }
    void onBtnReturnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("OnlineRewardsWin", true);
    }
    public void refreshUi()
    {
        // list collects unclaimed ids and notreceive collects claimed ones, each in id order. With
        // ids 1 to 4 and only 2 claimed, the rows show 1, 3, 4, 2.
        List<int> list = new List<int>();
        List<int> notreceive = new List<int>();
        for (int i = 1; i <= RefActivityOnline.GetCount(); i++)
        {
            if (Singleton<CharacterMgr>.Instance.GetOnlineActivityRewardsState(i))
            {
                notreceive.Add(i);
            }
            else
            {
                list.Add(i);
            }
        }

        list.AddRange(notreceive);

        for (int i = 0; i < list.Count; i++)
        {
            OnlineRewardsItemList[i].Init(RefActivityOnline.GetRefData(list[i]));
        }
    }
}
