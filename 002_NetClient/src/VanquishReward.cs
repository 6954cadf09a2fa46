/*
 * Fills one sweep-result panel from a server reward batch and then reveals its reward slots one at
 * a time. Awake caches the text fields and the five slot objects. Init writes the sweep count and
 * the gold and experience totals, then fills slots. ShowItem starts a coroutine that turns the
 * filled slots on. Init must run before ShowItem, because the shared itemNum count it sets decides
 * how many slots the coroutine shows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class VanquishReward : MonoBehaviour {
	private const int GoldCoinItemId = 2;
	private const int ExpItemId = 4;

	private Text Txt_Time;
	private Text Txt_Num_Glod;
	private Text Txt_Num_Exp;

	/// <summary>
	/// Fixed at five slots; Awake finds children named Go_Reward0 through Go_Reward4 by index.
	/// </summary>
	private GameObject[] Go_RewardList = new GameObject[5];
	/// <summary>
	/// Number of slots filled by the last Init call; CO_ShowItem reveals exactly this many.
	/// </summary>
	int itemNum;

	private void Awake() {
		Txt_Time = UGUITool.GetChildControl<Text> (gameObject, "Go_RushResult/Txt_Time");
		Txt_Num_Exp = UGUITool.GetChildControl<Text> (gameObject, "Go_RushResult/Go_List/Go_TeamExp/Txt_Num");
		Txt_Num_Glod = UGUITool.GetChildControl<Text> (gameObject, "Go_RushResult/Go_List/Go_Coin/Txt_Num");

		for (int i=0 ; i < Go_RewardList.Length ; i++) {
			Go_RewardList[i] = transform.Find("Go_RewardList/Go_List/Go_Reward" + i).gameObject;
		}
	}

	public void Init(NetClient.GainItemBatch _reward, int _id)
	{
		if (_reward != null)
		{
			Txt_Time.text = string.Format(GameMessage.GetLang("SweepTimesCount"),_id);
			itemNum = 0;
			// Hides every slot first so the coroutine can reveal the filled ones in order.
			for (int i=0 ; i < Go_RewardList.Length ; i++) 
			{
				Go_RewardList[i].SetActive(false);
			}

			for (int i = 0; i < _reward._item_set.Count; i++) 
			{
				if(_reward._item_set[i]._item_id == GoldCoinItemId)
				{
					Txt_Num_Glod.text = _reward._item_set[i]._quantity.ToString();
				}
				if(_reward._item_set[i]._item_id == ExpItemId)
				{
					Txt_Num_Exp.text = _reward._item_set[i]._quantity.ToString();
				}
			}
			// Equipment takes slots before ordinary items, each with quantity 1, and anything
			// beyond five slots is dropped. For example, 4 equipment pieces and 3 other items give
			// slots 0-3 to the equipment and slot 4 to the first item that is neither gold nor
			// experience.
			for (int i = 0; i < _reward._equip_set.Count; i++) {
				if (itemNum<Go_RewardList.Length)
				{
					SetItemReward(Go_RewardList[itemNum], _reward._equip_set[i]._item_id, 1);
					itemNum++;
				}
			}

			for (int i = 0; i < _reward._item_set.Count; i++) {
				if (itemNum<Go_RewardList.Length && _reward._item_set[i]._item_id != GoldCoinItemId && _reward._item_set[i]._item_id != ExpItemId)
				{
					SetItemReward(Go_RewardList[itemNum], _reward._item_set[i]._item_id, (int)_reward._item_set[i]._quantity);
					itemNum++;
				}

			}
		}

	}

	public void ShowItem()
	{
		StartCoroutine("CO_ShowItem");
	}

	private void SetItemReward(GameObject _go, int _itemID ,int _quantity = 1)
	{
		Image imgbg = UGUITool.GetChildControl<Image> (_go, "Img_ItemBg");
		Image imgIcon = UGUITool.GetChildControl<Image> (_go, "Img_ItemIcon");
		Image imgFrame = UGUITool.GetChildControl<Image> (_go, "Img_ItemFrame");
		Text txt = UGUITool.GetChildControl<Text> (_go, "Txt_ItemNum");
		// A quantity of 1 hides the count label; any other value shows it.
		if (_quantity == 1) 
		{
			txt.gameObject.SetActive(false);
		}
		else 
		{
			txt.gameObject.SetActive(true);
			txt.text = _quantity.ToString();		
		}
		RefUniformItem _ref = RefUniformItem.GetRefdata (_itemID);
		// Frame types other than Normal and Shard leave the frame sprite as it was.
		switch ((ItemFrameType)_ref.FrameType) {
		case ItemFrameType.Normal:
			RefIcon.SetSprite(imgFrame, string.Format("equipQualityFrame_{0}",_ref.Quality));	
			break;
		case ItemFrameType.Shard:
			RefIcon.SetSprite(imgFrame, string.Format("shardQualityFrame_{0}",_ref.Quality));	
			break;
		}
		RefIcon.SetSprite(imgbg, "equipQualityBG_" + _ref.Quality);
		RefIcon.SetSprite(imgIcon, _ref.Icon);
	}

	
	IEnumerator CO_ShowItem()
	{
		for (int i = 0; i<itemNum; i++) 
		{
			// Waits before each slot, so three items finish appearing after 0.9 seconds.
			yield return new WaitForSeconds(0.3f);
			Go_RewardList[i].SetActive(true);
		}	
		
	}

}
