using System.Collections.Generic;
/// <summary>
/// Runs once per second, counting down building upgrades, garrison rewards and free draws.
/// </summary>
public class BuildingTimer :Singleton<BuildingTimer>
{
	const float CLOCK_INTERVAL = 1f;//循环时间
	System.DateTime lastTime;
	float deltaTime;//上次累计时间
	IMainCityData iMainCityData;
    ILuckDrawData iLuckDrawData;
    List<BuildingData> buildingDataList = new List<BuildingData>();
	float timer;
	public void Init()
	{
		lastTime = System.DateTime.Now;
		iMainCityData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
        iLuckDrawData = Singleton<PersistentMgr>.Instance.GetInterface<ILuckDrawData>();
		GameTimer.Instance.UpdateCallBack.Add(UpdateCallBack);
	}
	public void UnInit()
	{
		GameTimer.Instance.UpdateCallBack.Del(UpdateCallBack);
	}
	void UpdateCallBack(float _deltaTime)
	{

		// Frame time only decides when to tick. The elapsed time passed on is measured by the wall
		// clock, so a stall or pause is counted in full. Whole seconds are passed on; the fraction
		// is carried to the next tick, as the countdowns hold whole seconds.
		timer += _deltaTime;
		if (timer < CLOCK_INTERVAL)
		{
			return;
		}
		timer = 0;
		deltaTime = (int)(System.DateTime.Now - lastTime).TotalSeconds;
		lastTime = lastTime.AddSeconds(deltaTime);
		BuildingBaseFunctionTimer(deltaTime);
        LuckDrawTimer(deltaTime);
	}

	/// <summary>
	/// 建筑基础功能显示
	/// </summary>
	private void BuildingBaseFunctionTimer(float _deltime)
	{
		BuildingData data = null;
		buildingDataList = iMainCityData.GetAllBuildingData();
		float remainTime = 0;
		for (int i = 0; i < buildingDataList.Count; i++)
		{
			data = buildingDataList[i];
			if (data.upGradeRemainTime.Value > 0)
			{
				remainTime = data.upGradeRemainTime.Value;
				// The elapsed time comes in whole seconds. For example, a tick of 1.4 seconds takes 10
				// left to 9, and the 0.4 counts at the next tick.
				data.upGradeRemainTime.Value =UnityEngine.Mathf.RoundToInt(remainTime - _deltime);
				if (data.upGradeRemainTime.Value <= 0)
				{
					// The level rises locally when the countdown reaches zero, and completion is
					// broadcast with the building id.
					data.level.Value += 1;

					MsgSender.SendMsg(SendType.BuildingUpgradeComplete, new object[] { data.buildingId });
				}
			}
			if (data.stationReduceTime > 0 || data.stationState == BuildingStationState.HadSettled)
			{
				remainTime = data.stationReduceTime;
				data.stationReduceTime = UnityEngine.Mathf.RoundToInt(remainTime - _deltime);
				if (data.stationReduceTime <= 0)
				{
					// When the garrison countdown ends, the reward becomes claimable.
					data.stationState = BuildingStationState.Award;
				}
			}	
		}
	}

    private void LuckDrawTimer(float _deltime)
    { 
        LuckDrawData _data = iLuckDrawData.GetLuckDrawData();
        // Free draw times can drop below zero by up to one tick's worth. Only positive values are
        // counted down.
        if (_data.GoldDrawFreeRemainTime > 0f)
        {
            _data.GoldDrawFreeRemainTime -= _deltime;
        }
        if (_data.DiaDrawFreeRemainTime > 0f)
        {
            _data.DiaDrawFreeRemainTime -= _deltime;
        }
    }
}
