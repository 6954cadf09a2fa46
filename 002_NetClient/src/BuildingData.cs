/*
 * Holds the client-side state of one main-city building: its id, a reactive level, upgrade timers,
 * garrison points and mode, garrison timer and up to four stationed hero ids. Level, remaining
 * upgrade time and the upgrading flag are UniRx ReactiveProperty values that views can subscribe
 * to. The constructor wires the remaining time so that it drives the upgrading flag. Assigning the
 * station state raises BuildingStationStateChangeEvent. PrimeAttributeSum combines reference data
 * and hero data to total the attribute the building favours.
 */
using System;
using UniRx;

public class BuildingData : IBuildingData
{
    #region Data

    public int buildingId { get;private set; }

    /// <summary>
    /// Starts at 0 and becomes 1 when an unlock succeeds; the value is also loaded from server
    /// snapshots.
    /// </summary>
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

    /// <summary>
    /// The event fires on every assignment, even when the value is unchanged; the assignment made
    /// in the constructor reaches no handlers because none can be attached yet.
    /// </summary>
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

    /// <summary>
    /// Any value above zero makes isUpgrading true through the subscription made in the
    /// constructor.
    /// </summary>
    public ReactiveProperty<int> upGradeRemainTime { get; private set; }

    public ReactiveProperty<bool> isUpgrading { get; private set; }
    #endregion

    public int BuildingId { get { return buildingId; } }

    public ReactiveProperty<int> Level { get { return level; } }

    public ReactiveProperty<bool> IsUpgrading { get { return isUpgrading; } }

    public ReactiveProperty<int> UpgradeRemainTime { get { return upGradeRemainTime; } }

    public int UpgradeTotalTime { get { return upGradeTotalTime; } }

    public int Hero01 { get { return hero01; } }

    public int Hero02 { get { return hero02; } }

    public int Hero03 { get { return hero03; } }

    /// <summary>
    /// Each stationed hero adds its value of the attribute the building's RefBuildingInfo favours
    /// (HeroProperty).
    /// </summary>
    public int PrimeAttributeSum
    {
        get
        {
            PrimaryAttrType attr = RefBuildingInfo.GetRefData(buildingId).HeroProperty;
            // A hero id of 0 marks an empty slot and is skipped. For example, with HeroProperty
            // Str and slots {12, 0, 7, 0}, the sum is the strength of hero 12 plus the strength of
            // hero 7. An attribute type outside the four cases adds nothing.
            int[] heroes = { hero01, hero02, hero03, hero04 };
            int sum = 0;
            for (int i = 0; i < heroes.Length; i++)
            {
                if (heroes[i] == 0)
                {
                    continue;
                }
                HeroModule.BoHeroInfoStruct hero = HeroModule.BizHero.GetBoHeroData(heroes[i]);
                switch (attr)
                {
                    case PrimaryAttrType.Con: sum += hero.constitution; break;
                    case PrimaryAttrType.Str: sum += hero.strength; break;
                    case PrimaryAttrType.Dex: sum += hero.dexterity; break;
                    case PrimaryAttrType.Int: sum += hero.intelligence; break;
                }
            }
            return sum;
        }
    }

    public delegate void BuildingDataHandler();

    public event BuildingDataHandler BuildingStationStateChangeEvent;

    public BuildingData(int _buildingId)
    {
        buildingId = _buildingId;
        stationType = StationType.Short;
        stationState = BuildingStationState.Vacant;
        point = 0;
        pointLevel = 1;
        upGradeTotalTime = 0;
        stationReduceTime = 0;
        level = new ReactiveProperty<int>(0);
        upGradeRemainTime = new ReactiveProperty<int>(0);
        isUpgrading = new ReactiveProperty<bool>(false);
        // A ReactiveProperty emits its current value on Subscribe, so isUpgrading is set
        // immediately from 0 > 0, which is false. A later value of 30 makes it true, and 0 makes
        // it false again.
        upGradeRemainTime.Subscribe(x => isUpgrading.Value = x > 0);
    }
}
