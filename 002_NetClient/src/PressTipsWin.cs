/*
 * Shows an item tooltip for each item id pushed through GameMessage.PressItemId. The tooltip is
 * placed next to the last press position, and any left mouse release closes the window.
 * OnShowContent looks up the item, places the panel with CalShowPos, and fills in the name, icons
 * and a description from GetItemDescription, which formats text by item type.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
public class PressTipsWin:UIBaseWindow
{
    private GameObject goContent;
    private RectTransform rectContent;

    private Text txtContent;
    private Image imgIcon;
    private Image imgQualityFrame;
    private Image Img_ItemBg;
    private Text txtItemName;
    private Text txtItemNum;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goContent = transform.Find("Go_Content").gameObject;
        rectContent = goContent.transform as RectTransform;

        txtContent = UGUITool.GetChildControl<Text>(goContent, "Go_Info/Go_Content/Txt_Content");
        Img_ItemBg = UGUITool.GetChildControl<Image>(goContent, "Go_Info/Go_ItemInfo/Go_ItemIcon/Img_ItemBg");
        imgIcon = UGUITool.GetChildControl<Image>(goContent, "Go_Info/Go_ItemInfo/Go_ItemIcon/Img_ItemIcon");
        imgQualityFrame = UGUITool.GetChildControl<Image>(goContent, "Go_Info/Go_ItemInfo/Go_ItemIcon/Img_QualityFrame");
        txtItemName = UGUITool.GetChildControl<Text>(goContent, "Go_Info/Go_ItemInfo/Txt_ItemName");
        txtItemNum =  UGUITool.GetChildControl<Text>(goContent, "Go_Info/Go_ItemInfo/Txt_ItemNum");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        subscribe.Add(GameMessage.PressItemId
            .Subscribe(x => OnShowContent(x)));
    }

    /// <summary>
    /// Checked every frame, so the release that ends the long press, or any later release, closes
    /// the tooltip.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (Input.GetMouseButtonUp(0))
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name,true);
        } 
    }

    private void OnShowContent(int _id)
    {
        RefUniformItem data = RefUniformItem.GetRefdata(_id);
        // An unknown id leaves the panel showing whatever it showed before.
        if (data == null)
        {
            return;
        }
        CalShowPos(GameMessage.PressMousePosition, goContent.transform as RectTransform);
        txtItemName.text = RefLanguage.GetLanguage(data.Name).Content;
        txtItemName.color = Constant.QualityColor[data.Quality];
        // Without an icon name, all three images keep their previous sprites. A frame type other
        // than Normal or Shard also leaves the frame sprite unchanged.
        if (!string.IsNullOrEmpty(data.Icon))
        {
            RefIcon.SetSprite(imgIcon, data.Icon);
            RefIcon.SetSprite(Img_ItemBg, "equipQualityBG_" + data.Quality);

            switch ((ItemFrameType)data.FrameType)
            {
                case ItemFrameType.Normal:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", data.Quality));
                    break;
                case ItemFrameType.Shard:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("shardQualityFrame_{0}",data.Quality));
                    break;
            }            
        }
        txtItemNum.gameObject.SetActive(false);
        txtContent.text = GetItemDescription(_id);
    }

    private void CalShowPos(Vector3 _pressScreenPos, RectTransform _rectT)
    {
        const float designWidth = 1920f;
        const float designHight = 1080f;

        // Panel size as a fraction of the 1920x1080 design screen, used as the edge zones in
        // viewport space. For example, a 480x270 panel gives 0.25 for both, and a press at
        // viewport (0.1, 0.9) falls in the top-left case.
        float percentY = _rectT.rect.height / designHight;
        float percentX = _rectT.rect.width / designWidth;
        Vector3 position = CameraManager.UGUICamera.ScreenToViewportPoint(_pressScreenPos);

        float offsetX = 0f;
        float offsetY = 0f;

        // The top check comes first, so the corner cases win over the plain side cases. The side
        // zones are only half the panel's width fraction.
        if (position.y > 1f - percentY && position.x < percentX * 0.5f)
        {
            //在顶左侧
            offsetX = _rectT.rect.width * 0.5f;
            offsetY = -(_rectT.rect.height * 0.5f);
        }
        else if (position.y > 1f - percentY && position.x > 1f - percentX * 0.5f)
        {
            //在顶右侧
            offsetX = -(_rectT.rect.width * 0.5f);
            offsetY = -(_rectT.rect.height * 0.5f);
        }
        else if (position.y > 1f - percentY)
        {
            //在顶中间
            offsetX = 0f;
            offsetY = -(_rectT.rect.height * 0.5f);

        }
        else if (position.x < percentX * 0.5f)
        {
            //在左侧
            offsetX = _rectT.rect.width * 0.5f;
            offsetY = 0f;

        }
        else if (position.x > 1f - percentX * 0.5f)
        {
            //在右侧
            offsetX = -(_rectT.rect.width * 0.5f);
            offsetY = 0f;
        }
        else
        {
            //在中间
            offsetX = 0f;
            // Away from the edges the panel is shifted up by half its height, so it sits above the
            // press point.
            offsetY = _rectT.rect.height * 0.5f;
        }
        // Puts the panel's pivot on the press point, then moves it by the offset. Adding -z brings
        // the local z back to 0.
        _rectT.position = CameraManager.UGUICamera.ViewportToWorldPoint(position);
        _rectT.localPosition += new Vector3(offsetX, offsetY, -_rectT.localPosition.z);
    }

    private string GetItemDescription(int _itemId)
    {
        RefUniformItem itemInfo = RefUniformItem.GetRefdata(_itemId);
        switch (itemInfo.ItemType)
        {
            case ItemType.UGCCardShard:
                // Shard descriptions are filled with the card's creation cost and its name three
                // times. A card type other than monster or trap gives a cost of 0.
                RefUgcCardId refUgcCardData = RefUgcCardId.GetRefdataByUGCCardShardId(_itemId);
                RefUniformItem refItemData = RefUniformItem.GetRefdata(refUgcCardData.itemId);
                string cardName = GameMessage.GetLang(refItemData.Name);
                int createCost = 0;
                switch (refUgcCardData.cardType)
                {
                    case UGCCardType.MonsterCard:
                        createCost = RefMosterCard.GetRefData(refUgcCardData.ugcCardId, 0).cardCost;
                        break;
                    case UGCCardType.TrapCard:
                        createCost = RefUGCTrap.GetRefData(refUgcCardData.ugcCardId, 0).shardCost;
                        break;
                }
                return GameMessage.GetLang(itemInfo.Description, createCost, cardName, cardName, cardName);
            case ItemType.Rune:
                string description = string.Empty;
                RefRune refRuneData = RefRune.GetRefData(_itemId);
                for (int i = 0; i < refRuneData.AttributeType.Count; i++)
                {
                    // Builds one line per attribute in the form "name + value", with each line
                    // ending in CRLF. The value list is read by the same index as the type list.
                    description += GameMessage.GetLang(refRuneData.AttributeType[i].ToString()) + " + " + refRuneData.AttributeValue[i] + "\r\n";
                }
                return description;

        }
        // Every other item type, and both cases above once they return, use the item's own
        // description.
        return GameMessage.GetLang(itemInfo.Description);
    }
}
