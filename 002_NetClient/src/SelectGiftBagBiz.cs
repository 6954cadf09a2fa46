/*
 * Holds the state for opening a selectable gift bag: the reward options read from the bag's pool
 * data, the chosen option, how many bags to open and how many are owned. The constructor loads
 * that data through Reset and subscribes to the backpack's item selection. When another selectable
 * gift bag is picked, the data is reloaded and bagChangeEvent fires. TrySelectItem and
 * SetSelectedNum change the state and raise their events. TryRequestUseGiftBag sends the use
 * request, and a successful reply refreshes the owned count. OnDispose removes the backpack
 * subscription.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 选择礼包业务逻辑类
/// </summary>
public class SelectGiftBagBiz : CatBizBase {

	/// <summary>
	/// 选择奖励的委托类型
	/// </summary>
	public delegate void SelectGiftBagHandler();

	//=================================================================================================================================
	//=================================================================================================================================
	// 委托, 事件

	/// <summary>
	/// 选择装备委托的实现
	/// </summary>
	private event SelectGiftBagHandler m_ItemSelectedEvent;

	/// <summary>
	/// 添加/移除: 选择装备成功事件
	/// </summary>
	public event SelectGiftBagHandler itemSelectedEvent {
		add {
			m_ItemSelectedEvent += value;
		}
		remove {
			m_ItemSelectedEvent -= value;
		}
	}

	/// <summary>
	/// 礼包使用数量发生变化的委托实现
	/// </summary>
	private event SelectGiftBagHandler m_GiftBagUseNumChangeEvent;

	/// <summary>
	/// 添加/移除: 礼包使用数量发生变化事件监听
	/// </summary>
	public event SelectGiftBagHandler giftBagUseNumChangeEvent {
		add {
			m_GiftBagUseNumChangeEvent += value;
		}
		remove {
			m_GiftBagUseNumChangeEvent -= value;
		}
	}

	/// <summary>
	/// 选择礼包关联的背包发生变化的委托实现
	/// </summary>
	private event SelectGiftBagHandler m_BagChangeEvent;

	/// <summary>
	/// 添加/移除: 礼包关联的背包发生变化事件监听
	/// </summary>
	public event SelectGiftBagHandler bagChangeEvent {
		add {
			m_BagChangeEvent += value;
		}
		remove {
			m_BagChangeEvent -= value;
		}
	}

	//=================================================================================================================================================
	//=================================================================================================================================================

	//可选物品总数
	public int optionCount { get { return optionalItemSet.Length; } }

	//当前选中的可选物品下标
	public int selectedItemIndex { get { return m_SelectedItemIndex; } }

	//获取所选的物品数量
	public int selectedNum { get { return m_SelecetedNum; } }

	//该礼包拥有的数量
	public int ownNum { get { return m_OwnNum; } }

	//=================================================================================================================================================

	/// <summary>
	/// 可选物品数组
	/// </summary>
	private RewardStruct[] optionalItemSet;

	/// <summary>
	/// 当前选定礼包所对应的背包id
	/// </summary>
	private int giftBagId;

	/// <summary>
	/// 当前选中的可选物品下标
	/// </summary>
	private int m_SelectedItemIndex = -1;

	/// <summary>
	/// 当前选中的选择奖励数量
	/// </summary>
	private int m_SelecetedNum = 0;

	/// <summary>
	/// 该选择奖励礼包拥有的数量
	/// </summary>
	private int m_OwnNum = 0;

	public SelectGiftBagBiz( int _giftBagId ) {
		giftBagId = _giftBagId;
		Reset();
		Singleton<BackpackManager>.Instance.ItemSelectedEvent += OnSelectedItemChange;
	}

	/// <summary>
	/// 响应选中礼包改变事件
	/// </summary>
	private void OnSelectedItemChange( ItemStack _itemStack ) {
		// Selecting any other item type leaves the current bag, options and selection unchanged.
		if( _itemStack.Item.UniformRefdata.ItemType != ItemType.SelectGiftBag ) {
			return;
		}

		// The id is read from the backpack's SelectedItemStack, not from the event argument.
		giftBagId = Singleton<BackpackManager>.Instance.SelectedItemStack.Item.UniformRefdata.ItemID;
		Reset();
		//触发礼包变化事件
		if( m_BagChangeEvent != null ) {
			m_BagChangeEvent();
		}
	}

	/// <summary>
	/// 当前选择可选奖励物品
	/// </summary>
	/// <param name="_index"></param>
	public bool TrySelectItem( int _index ) {
		// Valid indexes are 0 to Length-1. With 3 options, index 3 or -1 returns false without
		// changing the selection or firing the event.
		bool result = _index < 0 || _index >= optionalItemSet.Length;

		if( result ) {
			return false;
		}

		//设置当前选中的可选物品下标
		m_SelectedItemIndex = _index;

		//触发更新Cell选中状态的事件
		if( m_ItemSelectedEvent != null ) {
			m_ItemSelectedEvent();
		}

		return true;
	}

	/// <summary>
	/// 获取选择奖励物品结构体
	/// </summary>
	/// <param name="_index"></param>
	/// <returns></returns>
	public RewardStruct GetOptionalItemByIndex( int _index ) {
		RewardStruct item = new RewardStruct();

		// The finally block runs after success or the caught exception. On a non-empty array it
		// overwrites the result with the clamped element, so index 7 with 3 options returns
		// element 2. On an empty array it returns a default RewardStruct.
		try {
			item = optionalItemSet[_index];
		} catch( IndexOutOfRangeException ) {
			CatDebugger.Log( string.Format( "数组越界，有效下标范围是：{0}--{1}", 1, optionalItemSet.Length - 1 ) );
		} finally {
			if( optionalItemSet.Length > 0 ) {
				item = optionalItemSet[Mathf.Clamp( _index, 0, optionalItemSet.Length - 1 )];
			}
		}

		return item;
	}

	/// <summary>
	/// 设置当前选中的选择奖励数量
	/// </summary>
	/// <param name="_count"></param>
	public void SetSelectedNum( int _count ) {
		int oldSelectedNum = m_SelecetedNum;
		// The count is clamped to 1..m_OwnNum. With 4 owned, a request of 10 becomes 4 and a
		// request of 0 becomes 1. The change event fires only if the stored value actually
		// changed.
		m_SelecetedNum = Mathf.Clamp( _count, 1, m_OwnNum );

		//礼包使用数量发生变化时，触发使用数量发生变化的委托
		if( oldSelectedNum != m_SelecetedNum ) {
			if( m_GiftBagUseNumChangeEvent != null ) {
				m_GiftBagUseNumChangeEvent();
			}
		}
	}

	/// <summary>
	/// 请求使用效果类礼包
	/// </summary>
	/// <param name="_callBack"></param>
	public bool TryRequestUseGiftBag( Action<bool> _callBack, out int _errorId ) {
		// Error 1 means no valid option selected, error 2 means the count is outside 1..ownNum;
		// the server result passes through UseGiftBagCallBack and then to _callBack.
		_errorId = 0;
		bool result = true;

		if( selectedItemIndex < 0 || selectedItemIndex > optionCount - 1 ) {
			_errorId = 1;
			result = false;
		} else if( selectedNum <= 0 || selectedNum > ownNum ) {
			_errorId = 2;
			result = false;
		} else {
			// Only the one selected option's id is sent, along with the bag id and count.
			List<int> _itemIdList = new List<int>() { optionalItemSet[selectedItemIndex].Id };
			// The wrapper runs UseGiftBagCallBack before the caller's callback, so the owned and
			// selected counts are already refreshed when the caller runs. A true return only means
			// the request was sent.
			Singleton<ItemManager>.Instance.SelectBagUse( giftBagId, selectedNum, _itemIdList, _ok => {
				UseGiftBagCallBack( _ok );
				if( _callBack != null ) {
					_callBack( _ok );
				}
			} );
			result = true;
		}

		return result;
	}

	/// <summary>
	/// 重置礼包内容
	/// </summary>
	private void Reset() {
		RefSelectItemPond pondData = RefSelectItemPond.GetRefData( giftBagId );
		// Ids and counts are paired by index, so the option count is the shorter list's length,
		// and a null list counts as 0. For example, 5 ids and 4 counts give 4 options.
		int optionalCount = Mathf.Min( pondData.ItemIdList == null ? 0 : pondData.ItemIdList.Count, pondData.ItemCountList == null ? 0 : pondData.ItemCountList.Count );
		optionalItemSet = new RewardStruct[optionalCount];

		for( int i = 0; i < optionalCount; ++i ) {
			RewardStruct rs = new RewardStruct( pondData.ItemIdList[i], pondData.ItemCountList[i] );
			optionalItemSet[i] = rs;
		}

		// Any earlier choice is dropped, because index -1 fails the check in TryRequestUseGiftBag.
		m_SelectedItemIndex = -1;
		RefreshOwnBagNum();
		// The count starts at 1, or at 0 when no bags are owned.
		m_SelecetedNum = Mathf.Clamp( 1, 0, ownNum );
	}

	/// <summary>
	/// 使用礼包回调
	/// </summary>
	/// <param name="_ok"></param>
	private void UseGiftBagCallBack(bool _ok) {
		if (_ok) {
			RefreshOwnBagNum();
			// Re-applying the current count clamps it to the new owned count. If it shrinks, the
			// use-count event fires. For example, owning 5 and using 3 leaves 2 owned, so a count
			// of 3 becomes 2.
			SetSelectedNum( m_SelecetedNum );
		}
	}

	#region 操作

	/// <summary>
	/// 刷新我的背包数据
	/// </summary>
	private void RefreshOwnBagNum() {
		m_OwnNum = Singleton<ItemManager>.Instance.GetItemNum( giftBagId );
	}

	protected override void OnDispose() {
		base.OnDispose();
		// The BackpackManager singleton would otherwise keep holding this handler and call it
		// after disposal.
		Singleton<BackpackManager>.Instance.ItemSelectedEvent -= OnSelectedItemChange;
	}
	#endregion 操作
}
