/*
 * Caches, on Awake, the attached rank-list item component, its starting local position, and the
 * owning scroll view cast to BossInvadeRankScrollView.
 */
using UnityEngine;
using UnityEngine.UI;



public class BossAttackRankInfiniteItem : InfiniteItem 
{
	private Go_BossAttackRankListItem item;
	private Vector3 vec;

	protected BossInvadeRankScrollView bossInvadeRankScrollView;

	protected override void Awake()
	{
		base.Awake ();
		item = transform.GetComponent<Go_BossAttackRankListItem> ();
		vec = item.transform.localPosition;

		bossInvadeRankScrollView = (BossInvadeRankScrollView)scrollRect;
	}
}
