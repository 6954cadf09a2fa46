/*
 * Shows the current combo hit count and combo energy tier in art-font digits, and adds a crit
 * bonus tied to the tier to each living hero. HitCountMgr's HitCount and HitEnergyCount streams
 * drive OnComboCountChange and OnComboEnergyCountChange, and both subscriptions are tied to this
 * GameObject's lifetime. Energy is split into tiers of 100. Each tier change reads RefComboCount
 * for the icon, crit bonus and drain rate, then restarts Co_ReduceComboEnergy, which drains the
 * bar and hides everything once it has stayed empty longer than ComboHitBufferTime. heroCrit
 * remembers each hero's bonus, so a new tier replaces the bonus rather than stacking it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

/// <summary>
///浮空连击数
/// </summary>

public class ComboCountControl : MonoBehaviour
{
	/// <summary>
	/// Highest energy tier: energy of 800 or more shows as tier 8 with a full bar.
	/// </summary>
	private const int maxLevel = 8; 

	private Image Img_Evaluate_ComboCount;
	private Text Txt_ComboCount;
	
	private GameObject Go_ComboEffect;   
	private GameObject Go_ComboCount;   
	private Text Txt_ComboNum;

	private Slider Pgb_Hit;
	
	private Animator animator_eva; 
	private Animator animator_comboCount; 
	private Animator animator_comboEffet; 

	private int curLevel=1;
	/// <summary>
	/// Tier at the last change. DoHide sets it to 0, so the first tier after a reset always counts
	/// as a change.
	/// </summary>
	private int oldLevel;   
	private float curReduceSpeed;
	private int addCrit;
	/// <summary>
	/// Crit bonus currently added to each hero, in tier units.
	/// </summary>
	private Dictionary<Player, int> heroCrit = new Dictionary<Player, int>();
	private float ComboHitBufferTime;
	/// <summary>
	/// Seconds the bar has sat at exactly zero during the current drain.
	/// </summary>
	private float BufferTime; 

	void Awake()
	{

		Img_Evaluate_ComboCount = UGUITool.GetChildControl<Image>(gameObject,"Img_Evaluate_ComboCount");
		animator_eva = UGUITool.GetChildControl<Animator>(gameObject,"Img_Evaluate_ComboCount");
		 
		Txt_ComboCount = UGUITool.GetChildControl<Text>(gameObject,"Go_TxtContainer/Go_ComboCount/Txt_ComboNum");
		animator_comboCount = UGUITool.GetChildControl<Animator>(gameObject,"Go_TxtContainer/Go_ComboCount");

		animator_comboEffet = UGUITool.GetChildControl<Animator>(gameObject,"Go_TxtContainer/Go_ComboEffect");
		
		Go_ComboEffect = transform.Find("Go_TxtContainer/Go_ComboEffect").gameObject;
		Go_ComboCount = transform.Find("Go_TxtContainer/Go_ComboCount").gameObject;  

		Txt_ComboNum = UGUITool.GetChildControl<Text>(gameObject,"Go_TxtContainer/Go_ComboEffect/Go_ComboNum/Txt_ComboNum");
		
		Pgb_Hit = UGUITool.GetChildControl<Slider>(gameObject,"Pgb_Hit");
		
		// The 0–100 range matches the energy left within one tier (energy % 100).
		Pgb_Hit.maxValue = 100f;
		Pgb_Hit.minValue = 0f;
		ComboHitBufferTime = RefGeneral.GetFloatValue("ComboHitBufferTime", 0f);
	}

	private void Start()
	{ 
		OnStart();  
	}

	public void OnPreOpen()
	{
		DoHide(); 
		addCrit=0; 
		heroCrit.Clear();
		Txt_ComboCount.text = ((char)RefArtFont.GetIndex("ComboCount_0")).ToString();  
	}

	private void OnDestroy()
	{ 
		 
	}

	private void OnStart()
	{
		//连击数
		Singleton<HitCountMgr>.Instance.HitCount.Subscribe(x => OnComboCountChange(x)).AddTo(gameObject);


		Singleton<HitCountMgr>.Instance.HitEnergyCount.Subscribe(x => OnComboEnergyCountChange(x)).AddTo(gameObject);

	}


	/// <summary>
	/// 连击数量改变
	/// </summary>
	private void OnComboCountChange(int _count)
	{
		if (!gameObject.activeInHierarchy) return;

		// Counts are capped at three digits. Each digit maps to a glyph in the art font, so 57
		// becomes the glyphs for "ComboCount_5" and then "ComboCount_7".
		_count = Mathf.Min(999, _count);

		Txt_ComboCount.text = string.Empty;
		string str = _count.ToString();  
		for (int i=0;i<str.Length;i++)
		{
			char c = ((char)RefArtFont.GetIndex("ComboCount_" + str[i]));
			
			Txt_ComboCount.text +=c.ToString();
		} 

		if (!Go_ComboCount.activeInHierarchy) Go_ComboCount.SetActive(true);
		// Playing from time 0 replays the number animation on every change.
		animator_comboCount.Play("ComboCountNum",0,0);
	}

	/// <summary>
	/// 连击质量改变
	/// </summary>
	private void OnComboEnergyCountChange(int _energy)
	{
		if (!gameObject.activeInHierarchy) return;
		
		// Zero energy ends the combo: the display hides and the crit bonus is taken back from the
		// heroes.
		if(_energy==0)
		{
			DoHide();  
			ChangeHeroCritAttribute(0);
			return;
		}

		// For example, energy 250 gives lastEnergy 50 and tier 3, while energy 850 gives tier
		// min(8, 9) = 8 with isMax set, so the bar stays full.
		int lastEnergy = _energy % 100;
		 
		bool isMax = _energy >= 100 * maxLevel;
		 
		curLevel = Mathf.Min(maxLevel, 1 + _energy / 100);
		 
		RefComboCount refData = RefComboCount.GetRefData(curLevel);

		if(!Pgb_Hit.gameObject.activeInHierarchy) Pgb_Hit.gameObject.SetActive(true);

		// A row with Id 0 only shows the bar full and leaves the tier, bonus and drain as they
		// were.
		if (refData.Id != 0)
		{
			if (isMax)
			  Pgb_Hit.value = 100f;
            else
              Pgb_Hit.value = lastEnergy;
			 
			if (curLevel != oldLevel)
			{   
				if(!string.IsNullOrEmpty(refData.stageSpriteKey))
				{
					RefIcon.SetSprite(Img_Evaluate_ComboCount, refData.stageSpriteKey);
					if (!Img_Evaluate_ComboCount.gameObject.activeInHierarchy)
						Img_Evaluate_ComboCount.gameObject.SetActive(true);

					// The message carries the tier counted from zero.
					MsgSender.SendMsg(SendType.StarRatingLianjiEvaluate,new object[]{curLevel-1});
					animator_eva.Play("EvaluateOpen",0,0);
				} 
				
				ChangeHeroCritAttribute(refData.BuffValue); 
				 
				curReduceSpeed = refData.ReducePerSec;
				 
				// Stopping by name first keeps a single drain loop running; stopping by string
				// works for coroutines that were started by the same string.
				StopCoroutine("Co_ReduceComboEnergy");
				StartCoroutine("Co_ReduceComboEnergy"); 
				
				oldLevel = curLevel;
			}
		}
		else
		{
			Pgb_Hit.value = 100f;
		}
	}

	#region 逻辑  
	IEnumerator Co_ReduceComboEnergy()
	{
		while (true)
		{
			// Slider clamps its value at minValue 0, so the drain lands on exactly 0f and the
			// equality check below can be met.
			Pgb_Hit.value -= (curReduceSpeed * Time.deltaTime);

			if (Pgb_Hit.value == 0f)
			{
				// With ComboHitBufferTime 0.5, the display hides about half a second after the bar
				// empties; any energy gain lifts the bar and resets the wait.
				BufferTime += Time.deltaTime;

				if(BufferTime>ComboHitBufferTime)
				{ 
				DoHide(); 
				break;															
				} 
				 
			}
			else
			{
				BufferTime = 0;
			}

			yield return null;
		}
	}


	private void DoHide()
	{ 
		// Restoring the tier-1 sprite before hiding means the next show starts from the first
		// icon.
		curLevel = 1;
		oldLevel=0;

		RefIcon.SetSprite(Img_Evaluate_ComboCount, RefComboCount.GetRefData(curLevel).stageSpriteKey);
		Img_Evaluate_ComboCount.gameObject.SetActive(false); 
		Go_ComboEffect.SetActive(false);
		Go_ComboCount.SetActive(false);
		Pgb_Hit.gameObject.SetActive(false);
	}

	private void ChangeHeroCritAttribute(int _value)
	{
		// A non-zero bonus is shown as art-font digits with an animation; zero hides the bonus
		// display.
		if (_value != 0)
		{
			Txt_ComboNum.text = string.Empty;
			string str = _value.ToString(); 
			for (int i = 0; i < str.Length; i++)
			{
				char c = ((char)RefArtFont.GetIndex("ComboCount_" + str[i]));

				Txt_ComboNum.text += c.ToString();
			}

			if (!Go_ComboEffect.activeInHierarchy) Go_ComboEffect.SetActive(true);
			animator_comboEffet.Play("ComboEffectNum", 0, 0);
		}
		else Go_ComboEffect.SetActive(false); 
		

		Player _player = Singleton<PlayerMgr>.Instance.GetMainHero();
		// Heroes that are missing or dead are skipped; the bonus applied to each hero is kept
		// per hero, so a skipped hero is only reduced by a bonus it actually got.
		if (_player != null && !_player.IsDead)
		{
			ApplyHeroCrit(_player, _value);
		}
		
		_player = Singleton<PlayerMgr>.Instance.GetSecondHero();
		if (_player != null && !_player.IsDead)
		{
			ApplyHeroCrit(_player, _value);
		}
		
		_player = Singleton<PlayerMgr>.Instance.GetThirdHero();
		if (_player != null && !_player.IsDead)
		{ 
			ApplyHeroCrit(_player, _value);

		} 

		addCrit = _value;
	} 

	private void ApplyHeroCrit(Player _player, int _value)
	{
		// TryGetValue leaves 0 for a hero not yet seen, so crit moves by the difference: going
		// from bonus 5 to 8 takes off 500 and adds 800.
		int applied;
		heroCrit.TryGetValue(_player, out applied);
		_player.ActorData.Properties.Crit.Value -= applied * 100;
		_player.ActorData.Properties.Crit.Value += _value * 100;
		heroCrit[_player] = _value;
	}

	#endregion
}
