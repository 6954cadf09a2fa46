/*
 * Fills a recycled invitation row from the BIInvitationScrollRect whenever the base InfiniteItem
 * moves it from one end of the list to the other. Init must run first to store biz, the cast
 * scroll rect and the content control.
 */
using UnityEngine;

public class BIInvitationInfiniteItem : InfiniteItem
{
	private BIInvitationScrollRect biInvitationScrollRect;
	private BIInvitationInfoCtrl invaitionInfoCtrl;

	private BossChallengeInvitationListBiz biz;
	private BossChallengeInvitation invitation;

	public void Init(BossChallengeInvitationListBiz _biz)
	{
		biz = _biz;
		biInvitationScrollRect = (BIInvitationScrollRect)scrollRect;
		invaitionInfoCtrl = transform.Find ("InvitationContent").GetComponent<BIInvitationInfoCtrl> ();
	}

	public void SetContent(int _invite)
	{
		this.biz.TryGetInvitation (_invite,out invitation);
		invaitionInfoCtrl.Init (biz, invitation);
	}

	public override void DoFirstToLast ()
	{
		base.DoFirstToLast ();
		int invite = biInvitationScrollRect.GetNext ();
		// An id of 0 or below means there is no invitation for this slot, so the content is hidden
		// instead of drawn.
		if (invite > 0) {
			invaitionInfoCtrl.gameObject.SetActive (true);
			SetContent (invite);
		} else {
			invaitionInfoCtrl.gameObject.SetActive (false);
		}

	}

	public override void DoLastToFirst ()
	{
		base.DoLastToFirst ();
		int invite = biInvitationScrollRect.GetLast ();
		if (invite > 0) {
			invaitionInfoCtrl.gameObject.SetActive (true);
			SetContent (invite);
		} else {
			invaitionInfoCtrl.gameObject.SetActive (false);
		}
	}
}
