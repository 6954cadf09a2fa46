/*
 * Shows the current hero's attributes, grouped under base, attack and defence panels. OnInitGUI
 * creates one row per RefProperties entry and records the property ids in the same order, so
 * allKeys[i] and AttributGoList[i] describe the same attribute. OnPreOpen loads the current hero
 * and subscribes to current-hero-id changes. OnCurrentHeroIdChange reloads the hero, enables
 * refreshing and calls RefreshUI, which fills, reparents and shows the visible rows.
 * OnHeroAttributeChange refreshes again when the changed hero is the one shown.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class AttributeDetailWin : UIBaseWindow, IEscapeClickHandler
{
	private GameObject Go_BaseAttribut;
	private GameObject Go_AtkAttribut;
	private GameObject Go_DefAttribut;

	/// <summary>
	/// Holds property ids in table enumeration order; each index lines up with AttributGoList.
	/// </summary>
	private List<int> allKeys = new List<int>();
	private List<GameObject> AttributGoList = new List<GameObject>();

	private IDisposable __current_hero_id_disposable;
	private HeroModule.BoHeroInfo __hero;

	/// <summary>
	/// Gates RefreshUI. It is cleared on open and while the hero is being reloaded, and set only in
	/// OnCurrentHeroIdChange after a fresh hero is fetched.
	/// </summary>
	private bool isSubscribe = false;

	protected override void OnInitGUI()
	{
		base.OnInitGUI();
		this.Go_BaseAttribut = this.gameObject.transform.Find("Go_AttributeDetail/Panel_AttributeList/Panel/Go_BaseAttribut/Go_AttributeBg").gameObject;
		this.Go_AtkAttribut = this.gameObject.transform.Find("Go_AttributeDetail/Panel_AttributeList/Panel/Go_AtkAttribut/Go_AttributeBg").gameObject;
		this.Go_DefAttribut = this.gameObject.transform.Find("Go_AttributeDetail/Panel_AttributeList/Panel/Go_DefAttribut/Go_AttributeBg").gameObject;
		//按照字典属性个数实例化物体
		GameObject perfabGO = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_Attribut_For_AttributeDetail", false, true);
		IEnumerator<RefProperties> each = RefProperties.GetEnumerator();
		while (each.MoveNext()) {
			allKeys.Add (each.Current.Property);
		}
		// Every row starts under the base panel; RefreshUI later moves each row to its group
		// panel.
		for (int i = 0; i < RefProperties.GetCount(); i++)
		{
			GameObject attributInstanceGO = UnityEngine.Object.Instantiate(perfabGO);
			attributInstanceGO.transform.SetParent(Go_BaseAttribut.transform);
			attributInstanceGO.transform.localPosition = new Vector3(0f, 0f, 0f);
			attributInstanceGO.transform.localScale = new Vector3(1f, 1f, 1f);
			AttributGoList.Add(attributInstanceGO);
		}
	}

	protected override void OnPreOpen()
	{
		// Releases hero info held from an earlier opening before loading the current hero.
		if (this.__hero != null)
		{
			this.__hero.DisposeAll();
		}
		this.__hero = HeroModule.BizHero.GetHeroInfo(HeroModule.BizHero.GetCurrentHero(), true);
		base.OnPreOpen();
		this.isSubscribe = false;
		// The returned handle is disposed in OnPreClose.
		this.__current_hero_id_disposable = HeroModule.BizHero.SubscribeCurrentHeroId(new Action<int>(this.OnCurrentHeroIdChange));
	}

	protected override void OnAfterOpen()
	{
		base.OnAfterOpen();
		MsgSender.RegisterMsg(SendType.HeroAttributeChange, new BroadcastCallBack(this.OnHeroAttributeChange));
	}

	protected override void OnPreClose()
	{
		base.OnPreClose();
		if (this.__hero != null)
		{
			this.__hero.DisposeAll();
		}
		if (__current_hero_id_disposable != null)
		{
			this.__current_hero_id_disposable.Dispose();
		}
		MsgSender.UnregisterMsg(SendType.HeroAttributeChange, new BroadcastCallBack(this.OnHeroAttributeChange));
	}

	#region IEscapeClickHandler 接口

	public bool OnEscapeClick()
	{
		if (this.windowState == WindowState.Opened)
		{
			Singleton<UIWindowController>.Instance.CloseWindow("AttributeDetailWin", true);
			return true;
		}
		return false;
	}

	#endregion

	private void RefreshUI()
	{
		if (!this.isSubscribe)
		{
			return;
		}

		GameObject attributeGO = null;
		// For an inactive hero the derived properties are calculated first, so the GetProperty
		// reads below return values.
		if (!HeroModule.BizHero.IsHeroActived(this.__hero.id))//若英雄未激活，则将二次计算的属性进行读取
		{
			HeroModule.BizHero.CalculateInactiveHeroProperties(this.__hero.id);
		}
		for (int i = 0; i < allKeys.Count; i++)
		{
			RefProperties refProperty = RefProperties.GetRefData(allKeys[i]);
			// A row is shown only for a visible property whose Type is not 1; every other row is
			// hidden.
			if (refProperty != null && refProperty.Visible && refProperty.Type != 1)
			{
				attributeGO = AttributGoList[i];
				Text attributeNameText = UGUITool.GetChildControl<Text>(attributeGO, "Txt_AttributName");
				Text attributeValueText = UGUITool.GetChildControl<Text>(attributeGO, "Txt_AttributValue");

				attributeNameText.text = GameMessage.GetLang(((ActorPropertyType)refProperty.Property).ToString());
				// Properties after MovementSpeed in the enum are shown as percentages of
				// hundredths, with two decimals. A raw value of 1234 becomes "12.34%". Lower
				// properties print the raw value.
				if (refProperty.Property > (int)ActorPropertyType.MovementSpeed)
				{
					if (refProperty.Property == (int)ActorPropertyType.AtkSpeedBounus)
					{
						float high_odds_hit_prob = HeroModule.BizHero.GetProperty((ActorPropertyType)refProperty.Property) * 0.01f;
						attributeValueText.text = high_odds_hit_prob.ToString("f2") + "%";
					}
					else
					{
						attributeValueText.text = StringUtil.StringBuild((HeroModule.BizHero.GetProperty((ActorPropertyType)refProperty.Property) * 0.01f).ToString("f2"), "%");
					}
				}
				else
				{
					attributeValueText.text = HeroModule.BizHero.GetProperty((ActorPropertyType)refProperty.Property).ToString();
				}

				// Types 2, 3 and 4 select the base, attack and defence panels. Any other type
				// keeps the row under its current parent.
				if (refProperty.Type == 2)
				{
					attributeGO.transform.SetParent(Go_BaseAttribut.transform);
				}
				else if (refProperty.Type == 3)
				{
					attributeGO.transform.SetParent(Go_AtkAttribut.transform);
				}
				else if(refProperty.Type == 4)
				{
					attributeGO.transform.SetParent(Go_DefAttribut.transform);
				}
				attributeGO.transform.localPosition = Vector3.zero;
				attributeGO.transform.localScale = Vector3.one;
				attributeGO.SetActive(true);
			}
			else
			{
				attributeGO = AttributGoList[i];
				attributeGO.SetActive(false);
			}
		}
	}

	private void OnCurrentHeroIdChange(int _hero_id)
	{
		// The hero is re-fetched from GetCurrentHero, not from _hero_id. The refresh gate reopens
		// only after the new hero is loaded and DisposeSubscribe has run.
		this.isSubscribe = false;
		this.__hero.DisposeAll();
		this.__hero = HeroModule.BizHero.GetHeroInfo(HeroModule.BizHero.GetCurrentHero(), true);
		this.DisposeSubscribe();
		this.isSubscribe = true;
        
		RefreshUI();
	}

	void DestroyAttributGO()
	{
		int count = Go_BaseAttribut.transform.childCount;
		for (int i = 0; i < count; i++)
		{
			//从列表底部往上Destroy
			UnityEngineExtends.Destroy(Go_BaseAttribut.transform.GetChild(count - i - 1).gameObject);
		}
		count = Go_AtkAttribut.transform.childCount;
		for (int i = 0; i < count; i++)
		{
			//从列表底部往上Destroy
			UnityEngineExtends.Destroy(Go_AtkAttribut.transform.GetChild(count - i - 1).gameObject);
		}
		count = Go_DefAttribut.transform.childCount;
		for (int i = 0; i < count; i++)
		{
			//从列表底部往上Destroy
			UnityEngineExtends.Destroy(Go_DefAttribut.transform.GetChild(count - i - 1).gameObject);
		}
	}

	private void OnHeroAttributeChange(params object[] _objs)
	{
		// Refreshes only when the message's first value equals the shown hero's id.
		if (_objs != null && _objs.Length > 0 && (int)_objs[0] == this.__hero.id)
		{
			this.RefreshUI();
		}
	}
}
