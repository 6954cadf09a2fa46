/*
 * Shows each building slot's state by toggling a stationing image and an unlock image at the same
 * index. An effect plays only for slots in NextLevelUnLock.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingStationInfoCtrl : MonoBehaviour 
{
	public enum State
	{
		UnStation = 0,
		UnLocked,
		NextLevelUnLock,
		Lock,
		/// <summary>An open slot with no hero: shown as UnStation.</summary>
		Empty = UnStation,
		/// <summary>An open slot with a hero stationed: shown as UnLocked (the stationing icon).</summary>
		Occupied = UnLocked,
	}
	public Image[] imgStationingSet=new Image[3];
	public Image[] imgUnLockSet=new Image[3];

	public void SetState(BuildingStationInfoCtrl.State[] _stateSet)
	{
		// _stateSet must be no longer than either image array, which hold three by default. The
		// effect is stopped on every slot first, so it keeps running only where the new state asks
		// for it.
		for (int i = 0; i < _stateSet.Length; i++) {
			Singleton<SFXPlay>.Instance.Stop (imgUnLockSet [i].gameObject, "E_UI_SkillPoint_2");
			switch (_stateSet [i]) {
			case State.UnStation:
				imgStationingSet [i].gameObject.SetActive (false);
				imgUnLockSet [i].gameObject.SetActive (false);
				break;
			case State.UnLocked:
				imgStationingSet [i].gameObject.SetActive (true);
				imgUnLockSet [i].gameObject.SetActive (false);
				break;
			case State.NextLevelUnLock:
				imgStationingSet [i].gameObject.SetActive (false);
				imgUnLockSet [i].gameObject.SetActive (true);
				Singleton<SFXPlay>.Instance.PlayUIEffect (imgUnLockSet [i].gameObject, "E_UI_SkillPoint_2", 1f, true, WindowType.Modal, 0);
				break;
			case State.Lock:
				imgStationingSet [i].gameObject.SetActive (false);
				imgUnLockSet [i].gameObject.SetActive (true);
				break;
			default:
				break;
			}
		}
	}

}
