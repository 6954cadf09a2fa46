/*
 * Draws a building station random reward: name tinted by quality, icon, background and frame
 * sprites, count, and a lock overlay showing the unlock level. Init stores the values and redraws
 * right away.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingStationRandomRewardCtrl : MonoBehaviour {
    public Image imgIcon;
    public Image imgBg;
    public Image imgFrame;
    public Text txtCount;
    public Text txtName;
    public GameObject goUnLock;
    public Text txtUnLockPoint;

    public int itemId { get; set; }
    int count { get; set; }
    bool unLocked { get; set; }
    int unLockLevel { get; set; }

    public void Init(int _itemId, int _count, bool _unLocked, int _unLockLevel) {
        itemId = _itemId;
        count = _count;
        unLocked = _unLocked;
        unLockLevel = _unLockLevel;

        DrawItemInfo();
    }

    void DrawItemInfo() {
        var itemRefData = RefUniformItem.GetRefdata(itemId);

        txtName.text = GameMessage.GetLang(itemRefData.Name);
        // Item quality indexes the colour, background and frame key arrays, so it must be in range
        // for all three.
        txtName.color = Constant.QualityColor[itemRefData.Quality];

        RefIcon.SetSprite(imgIcon, itemRefData.Icon);
        RefIcon.SetSprite(imgBg, Constant.itemBgKeySet[itemRefData.Quality]);

        // Frame types other than Normal or Shard leave the frame sprite unchanged.
        switch((ItemFrameType)itemRefData.FrameType) {
            case ItemFrameType.Normal:
            RefIcon.SetSprite(imgFrame, Constant.itemFrameKeySet[itemRefData.Quality]);
            break;
            case ItemFrameType.Shard:
            RefIcon.SetSprite(imgFrame, Constant.itemShardFrameKeySet[itemRefData.Quality]);
            break;
        }

        txtCount.text = count.ToString();

        // The overlay appears only while locked. The unlock level text is written only then and
        // otherwise keeps its old value.
        goUnLock.SetActive(!unLocked);

        if(!unLocked) {
            txtUnLockPoint.text = unLockLevel.ToString();
        }
    }
}
