/*
 * Shows battle item drops one at a time in five reusable slots under this object. ShowItem sends
 * gold straight to a floating number over the main hero and queues other items as (id, count)
 * pairs. Update takes one pair off the queue each time the configured gap has passed, and a
 * coroutine fills the first inactive slot, shows it for 1.5 seconds, then hides it. OnClose hides
 * every slot and drops any pending items.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


public class BattleWinItemGainCtrl : MonoBehaviour
{
    float time;

    /// <summary>
    /// Slots are found by the child names Go_Item0 to Go_Item4, so the length must match the
    /// prefab's children.
    /// </summary>
    GameObject[] Go_ItemArray = new GameObject[5];
    Queue<int[]> itemDropQueue = new Queue<int[]> ();
    float intervalTime = 2f;
    
    void Awake()
    {
        for (int i = 0; i < Go_ItemArray.Length; i++)
        {
            Go_ItemArray [i] = transform.FindChild (string.Format("Go_Item{0}", i)).gameObject;
            Go_ItemArray [i].SetActive (false);
        }

        // The 2-second value holds only until Awake, where it is replaced by the configured gap.
        intervalTime = RefGeneral.GetFloatValue("dropEffectGap", 0);
    }
    
    void Update()
    {
        time += Time.deltaTime;
        // The timer keeps running while the queue is empty, so the first item after an idle spell
        // shows on the next frame. Later items wait a full gap, because the timer resets only
        // after a dequeue.
        if (itemDropQueue.Count > 0 && time > intervalTime)
        {
            int[] itemdrop = itemDropQueue.Dequeue ();
            StartCoroutine (Co_ShowItem (itemdrop [0], itemdrop [1]));
            time = 0f;
        }
    }

    public void OnClose()
    {
        for (int i = 0; i < Go_ItemArray.Length; i++)
        {
            Go_ItemArray [i].SetActive(false);
        }
        itemDropQueue.Clear ();
    }

    public void ShowItem (int _item, int _num)
    {
        RefUniformItem refItem = RefUniformItem.GetRefdata(_item);
        if (refItem.ItemType == ItemType.Gold)
        {
            HeadUpNumMgr.ShowGlodDrop(Singleton<PlayerMgr>.Instance.GetMainHero(), _num);
            return;
        }

        // Each entry is {itemId, count}; Update reads them back by those positions.
        itemDropQueue.Enqueue (new int[]{_item, _num});

    }

    IEnumerator Co_ShowItem (int _item, int _num)
    {
        GameObject itemObj = null;
        // If all five slots are active, the dequeued item is not shown.
        for (int i = 0; i < Go_ItemArray.Length; i++)
        {
            if (!Go_ItemArray[i].activeInHierarchy)
            {
                itemObj = Go_ItemArray[i];
                break;
            }
        }

        yield return null;

        if (itemObj != null)
        {
            SetItem(itemObj, _item, _num);
			itemObj.SetActive (true);

            yield return new WaitForSeconds (1.5f);

            itemObj.SetActive(false);
        }
    }

    void SetItem(GameObject _go, int _itemId, int _num)
    {
        RefUniformItem itemConfig = RefUniformItem.GetRefdata(_itemId);
        // When the lookup returns ItemID 0, nothing is set and the slot keeps whatever it last
        // displayed.
        if (itemConfig.ItemID != 0)
        {
            Image imgBG = UGUITool.GetChildControl<Image>(_go, "Go_Item/Img_BG");
            Image imgIcon = UGUITool.GetChildControl<Image>(_go, "Go_Item/Img_Icon");
            Image imgFrame = UGUITool.GetChildControl<Image>(_go, "Go_Item/Img_Frame");
            Text txtName = UGUITool.GetChildControl<Text>(_go, "Txt_Name");
            Text txtNum = UGUITool.GetChildControl<Text>(_go, "Txt_Num");

            RefIcon.SetSprite(imgIcon, itemConfig.Icon);
            RefIcon.SetSprite(imgBG, Constant.itemBgKeySet[itemConfig.Quality]);

            // Frame types other than Normal and Shard leave the frame sprite as it was.
            switch ((ItemFrameType)itemConfig.FrameType)
            {
            case ItemFrameType.Normal:
                RefIcon.SetSprite(imgFrame, Constant.itemFrameKeySet[itemConfig.Quality]);
                break;
            case ItemFrameType.Shard:
                RefIcon.SetSprite(imgFrame, Constant.itemShardFrameKeySet[itemConfig.Quality]);
                break;
            }

            txtName.text = GameMessage.GetLang(itemConfig.Name);
            txtNum.text = _num.ToString();
			// The count label is hidden only for a count of exactly 1. For example, 1 hides it and
			// 3 shows "3".
			txtNum.gameObject.SetActive (_num != 1);
        }
    }
}
