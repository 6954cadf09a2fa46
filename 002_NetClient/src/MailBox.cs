/*
 * Mailbox building whose constructor only passes its data to UnStableBuilding.
 */
using UnityEngine;
using UniRx;

public class MailBox : UnStableBuilding
{
	public MailBox(BuildingData _bData) : base(_bData)
	{
	}
}
