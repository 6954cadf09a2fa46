/*
 * Beast association building model that only forwards its data to the unstable building base.
 */
using UnityEngine;
using NetClient;
using UniRx;

public class BeastAssociation :UnStableBuilding
{
	public BeastAssociation(BuildingData _data) : base(_data){}
}
