using System;
using UnityEngine;

/// <summary>
/// Tuning asset for base battles; the values used at run time are set in the asset.
/// </summary>
[Serializable]
public class NewUGCConfigs : ScriptableObject 
{

	public int tileSize = 5;

    public float normalAttackMaxRange = 12.0f;

	public int bornPosDistance = 6;

	public int sendArmyCheckDistance = 3;

	public int limitTime;

	public int standByTime;

	public int stationHeroAlertRange;

	public int heroSwitchCoundDown = 0;

	public float amrsAlertRange = 0;

    //保护buff
    public string protectEffectName;
}
