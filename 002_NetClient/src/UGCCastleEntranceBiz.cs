/*
 * Wraps the cultivate model for the castle entrance view, exposing the castle and card red point
 * flags read live from the model and re-raising the model's red point event to its own
 * subscribers. The constructor subscribes to the model and only OnDispose unsubscribes, so the biz
 * must be disposed or the model keeps calling it.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class UGCCastleEntranceBiz : CatBizBase
{
	public delegate void UGCCastleEntranceHandler();

	private UGCCultivateModel model;

	private UGCCastleEntranceBiz.UGCCastleEntranceHandler redpointUpdateHandler;

	private Transform targetTransform;

	public event UGCCastleEntranceBiz.UGCCastleEntranceHandler RedpointUpdateEvent
	{
		// Synchronized accessors lock on this instance while the handler list changes.
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.redpointUpdateHandler = (UGCCastleEntranceBiz.UGCCastleEntranceHandler)Delegate.Combine(this.redpointUpdateHandler, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.redpointUpdateHandler = (UGCCastleEntranceBiz.UGCCastleEntranceHandler)Delegate.Remove(this.redpointUpdateHandler, value);
		}
	}

	public Transform target
	{
		get
		{
			return this.targetTransform;
		}
		private set
		{
			this.targetTransform = value;
		}
	}

	public bool castleRedpoint
	{
		get
		{
			return this.model.castleUpgradeRedpoint;
		}
	}

	public bool cardRedpoint
	{
		get
		{
			return this.model.cardUpgradeRedpoint;
		}
	}

	public UGCCastleEntranceBiz(Transform _target)
	{
		this.target = _target;
		this.model = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
		this.model.RedpointUpdateEvent += new Action(this.OnRedPointUpdate);
	}

	protected override void OnDispose()
	{
		base.OnDispose();
		this.model.RedpointUpdateEvent -= new Action(this.OnRedPointUpdate);
	}

	private void OnRedPointUpdate()
	{
		// With no subscribers, the model's event is dropped.
		if (this.redpointUpdateHandler != null)
		{
			this.redpointUpdateHandler();
		}
	}
}
