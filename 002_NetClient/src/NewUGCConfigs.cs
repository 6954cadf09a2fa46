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

    // Seconds per card round in each battle stage: 1 while every stronghold stands, 2 after one
    // falls, 3 when only the headquarters is left.
    public float roundPerSecond_1;
    public float roundPerSecond_2;
    public float roundPerSecond_3;

    // Rounds an activated card waits before it may be activated again.
    public int refreshArmsRound;

    // Seconds the hero takes to return home, and the cooldown before it may do so again.
    public float returnHomeTime;
    public float returnHomeCD;
}
