/*
 * Life spring building whose constructor only passes its data to StationBuilding.
 */
using UnityEngine;
using UniRx;

public class LifeSpring : StationBuilding
{
	public LifeSpring(BuildingData _bData) : base(_bData)
	{
	}
}
