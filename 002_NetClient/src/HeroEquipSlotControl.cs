/*
 * Draws one equipment slot in the hero UI: ShowEquip sets the icon and a quality frame from the
 * item's reference data, and ShowTips shows at most one hint marker for a slot state. Markers are
 * borrowed from LittleImageTipMgr for this object's RectTransform. Each marker is kept in its own
 * field so it can be handed back with the colour it was requested with. ShowTips hands back every
 * held marker before requesting a new one, and OnDestroy repeats that hand-back so no marker stays
 * checked out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

public class HeroEquipSlotControl : MonoBehaviour
{
    public Button btnThis;
    public Image imgFrame;
    public Image imgIcon;
	public Image imgQualityFrame;
	
	private Image plusSign;//绿色加号标志
	private Image redArrow;//红色向上箭头
	private Image greenArrow;//绿色向上箭头
	private Image blueArrow;//蓝色向上箭头
	private Image orangeArrow;//橙色向上箭头

	/// <summary>
	/// 显示装备
	/// </summary>
	/// <param name="_heroEquip">Hero equip.</param>
    public void ShowEquip(HeroEquip _heroEquip)
    {
		// A null item hides only the icon; the quality frame keeps whatever sprite it had before.
		if (_heroEquip == null)
		{
			imgIcon.gameObject.SetActive (false);
		}
		else
		{
			imgIcon.gameObject.SetActive (true);
			
			var refInfo = _heroEquip.Item.UniformRefdata;
			// With no icon the frame is left unchanged too. The frame sprite name is a prefix for
			// the frame kind plus the quality, e.g. quality 3 on a Normal frame gives
			// equipQualityFrame_3. Frame types other than Normal and Shard leave the frame as it
			// was.
			if (refInfo.Icon != null)
			{
				RefIcon.SetSprite (imgIcon, refInfo.Icon);
				
				switch((ItemFrameType)refInfo.FrameType)
				{
					case ItemFrameType.Normal:{
						RefIcon.SetSprite (imgQualityFrame, string.Format("equipQualityFrame_{0}", refInfo.Quality));
					}break;
					
					case ItemFrameType.Shard:{
						RefIcon.SetSprite (imgQualityFrame, string.Format("shardQualityFrame_{0}", refInfo.Quality));
					}break;
				}
			}
		}
    }

	/// <summary>
	/// 根据状态值，显示提示
	/// </summary>
	/// <param name="_state">State.</param>
	public void ShowTips(HeroEquipSlot.SlotState _state)
	{
		//先回收提示标志
		if (plusSign != null)
		{
			// Each field is recycled with its own colour and then cleared, so a later call does
			// not return the same marker twice.
			LittleImageTipMgr.RecyclePlusSign (plusSign, LittleImageTipMgr.PlusColor.GREEN);
			plusSign = null;
		}
		
		if (redArrow != null)
		{
			LittleImageTipMgr.RecycleArrow (redArrow, LittleImageTipMgr.ArrowColor.RED);
			redArrow = null;
		}
		
		if(greenArrow != null)
		{
			LittleImageTipMgr.RecycleArrow (greenArrow, LittleImageTipMgr.ArrowColor.GREEN);
			greenArrow = null;
		}
		
		if (blueArrow != null)
		{
			LittleImageTipMgr.RecycleArrow (blueArrow, LittleImageTipMgr.ArrowColor.BLUE);
			blueArrow = null;
		}
		
		if (orangeArrow != null)
		{
			LittleImageTipMgr.RecycleArrow (orangeArrow, LittleImageTipMgr.ArrowColor.ORANGE);
			orangeArrow = null;
		}

		//开始处理对应的标志
		switch (_state)
		{
			case HeroEquipSlot.SlotState.Equipable:{			//可装备，添加绿色加号
				plusSign = LittleImageTipMgr.RequirePlusSign (this.transform as RectTransform, LittleImageTipMgr.PlusColor.GREEN);
			}break;
			
			case HeroEquipSlot.SlotState.UpQualityable:{		//可升阶，添加红色向上箭头
				redArrow = LittleImageTipMgr.RequireArrow(this.transform as RectTransform, LittleImageTipMgr.ArrowColor.RED);
			}break;
			
			case HeroEquipSlot.SlotState.UpStarLvable:{			//可升星，添加蓝色向上箭头
				blueArrow = LittleImageTipMgr.RequireArrow(this.transform as RectTransform, LittleImageTipMgr.ArrowColor.BLUE);
			}break;
			
			case HeroEquipSlot.SlotState.Enchantable:{			//可附魔，添加绿色向上箭头
				greenArrow = LittleImageTipMgr.RequireArrow(this.transform as RectTransform, LittleImageTipMgr.ArrowColor.GREEN);
			}break;
			
			case HeroEquipSlot.SlotState.UpGemable:{			//可升宝石，添加橙色向上箭头
				orangeArrow = LittleImageTipMgr.RequireArrow(this.transform as RectTransform, LittleImageTipMgr.ArrowColor.ORANGE);
			}break;
		}
	}

	/// <summary>
	/// Returns any marker still held when the slot is destroyed, with the same steps ShowTips
	/// starts with.
	/// </summary>
	void OnDestroy()
	{
		//先回收提示标志
		if (plusSign != null)
		{
			LittleImageTipMgr.RecyclePlusSign (plusSign, LittleImageTipMgr.PlusColor.GREEN);
			plusSign = null;
		}
		
		if (redArrow != null)
		{
			LittleImageTipMgr.RecycleArrow (redArrow, LittleImageTipMgr.ArrowColor.RED);
			redArrow = null;
		}
		
		if(greenArrow != null)
		{
			LittleImageTipMgr.RecycleArrow (greenArrow, LittleImageTipMgr.ArrowColor.GREEN);
			greenArrow = null;
		}
		
		if (blueArrow != null)
		{
			LittleImageTipMgr.RecycleArrow (blueArrow, LittleImageTipMgr.ArrowColor.BLUE);
			blueArrow = null;
		}
		
		if (orangeArrow != null)
		{
			LittleImageTipMgr.RecycleArrow (orangeArrow, LittleImageTipMgr.ArrowColor.ORANGE);
			orangeArrow = null;
		}
	}
}
