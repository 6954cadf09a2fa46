/*
 * Shows the mail bubble on the mailbox. When bubbles are registered, the new-mail count is checked
 * once, and after that the mail-get and mail-closed messages create and destroy the bubble.
 */
using UnityEngine;

public class MailBoxController : BuildingController
{


	protected override void RegBubbleProcessor()
	{
		base.RegBubbleProcessor();
		if(Singleton<CharacterMgr>.Instance.newMail > 0)
		{
			// OnShowMail ignores its argument; any positive new-mail count shows the bubble before
			// any message arrives.
			OnShowMail(new object[]{14});
		}
		MsgSender.RegisterMsg(SendType.BuildingMailGet, OnShowMail);
		MsgSender.RegisterMsg(SendType.BuildingMailColsed, ClosedMail);
	}

	
	protected override void UnRegBubbleProcessor()
	{
		base.UnRegBubbleProcessor();
		MsgSender.UnregisterMsg(SendType.BuildingMailGet, OnShowMail);
		MsgSender.UnregisterMsg(SendType.BuildingMailColsed, ClosedMail);
	}

	private void OnShowMail(params object[] _objs)
	{
		CreatBubble(BuildingBubble.Mail);
	}

	private void ClosedMail(params object[] _objs)
	{
		DestroyBubble(BuildingBubble.Mail);
	}

}
