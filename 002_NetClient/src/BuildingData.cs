using System;
using UniRx;

/// <summary>
/// Client-side state of one home-city building; level, upgrade timer and garrison fields are
/// overwritten from server replies and pushes.
/// </summary>
public class BuildingData
{
    #region Data

    public int buildingId { get;private set; }

    public ReactiveProperty<int> level { get; private set; }

    public int point { get;set; }

    public int pointLevel { get;set; }

    public StationType stationType { get;set; }

    public int hero01 { get;set; }

    public int hero02 { get;set; }

    public int hero03 { get;set; }

    public int hero04 { get;set; }

    public int stationReduceTime { get;set; }

    private BuildingStationState m_StationState;

    public BuildingStationState stationState
    {
        set 
        { 
            m_StationState = value;

            if (BuildingStationStateChangeEvent != null) 
                BuildingStationStateChangeEvent();

        }
        get { return m_StationState; }
    }

    public int upGradeTotalTime { get;set; }

    public ReactiveProperty<int> upGradeRemainTime { get; private set; }

    public ReactiveProperty<bool> isUpgrading { get; private set; }
    #endregion

    public delegate void BuildingDataHandler();

    public event BuildingDataHandler BuildingStationStateChangeEvent;

    /// <summary>
    /// Starts as level 0, vacant, short station mode, interior point level 1 and no timers; server
    /// data fills the real values later.
    /// </summary>
    public BuildingData(int _buildingId)
    {
        buildingId = _buildingId;
        stationType = StationType.Short;
        // Runs before any handler can be attached, so construction never raises
        // BuildingStationStateChangeEvent.
        stationState = BuildingStationState.Vacant;
        point = 0;
        pointLevel = 1;
        upGradeTotalTime = 0;
        stationReduceTime = 0;
        level = new ReactiveProperty<int>(0);
        upGradeRemainTime = new ReactiveProperty<int>(0);
        isUpgrading = new ReactiveProperty<bool>(false);
        // isUpgrading is derived only from upGradeRemainTime (remain 30 gives true, 0 gives
        // false), so set the timer rather than the flag.
        upGradeRemainTime.Subscribe(x => isUpgrading.Value = x > 0);
    }
}
