/*
 * Administration building model that adds nothing to the station building base it passes its data
 * to.
 */
using UniRx;
using UnityEngine;
using NetClient;

public class AdminstrationHall :StationBuilding
{
    public AdminstrationHall(BuildingData _bData) : base(_bData)
    {
    }
}
