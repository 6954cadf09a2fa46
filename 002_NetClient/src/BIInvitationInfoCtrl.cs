/*
 * Draws one boss challenge invitation and keeps its selection highlight in step with the shared
 * biz. Awake caches child widgets by path, and Init stores the data, draws it and subscribes to
 * selection changes. A click asks biz to change the selected inviter, and OnSelectNotify redraws
 * the highlight when biz raises its change event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BIInvitationInfoCtrl: MonoBehaviour,IPointerClickHandler
{
	private GameObject goSelected01;
	private GameObject goSelected02;
	private Text txtBossLevel;
	private Text txtBossName;
	private Image imgIcon;
	private Text txtPlayerLevel;
	private Text txtPlayerName;
	private GameObject goGuildSign;
	private GameObject goFriendSign;

	private BossChallengeInvitation notify;
	private BossChallengeInvitationListBiz biz;

	private void Awake(){
		goSelected01 = transform.Find ("Go_Selected").gameObject;
		goSelected02 = transform.Find ("Img_ToggleBackground").gameObject;

		txtBossLevel = gameObject.GetChildControl<Text> ("Go_BossInfo/Txt_Level");
		txtBossName = gameObject.GetChildControl<Text> ("Go_BossInfo/Txt_Name");

		imgIcon = gameObject.GetChildControl<Image> ("Go_PlayerIcon/Img_Icon");
		txtPlayerLevel = gameObject.GetChildControl<Text> ("Go_PlayerInfo/Txt_Level");
		txtPlayerName = gameObject.GetChildControl<Text> ("Go_PlayerInfo/Txt_Name");

		goGuildSign = transform.Find ("Go_Union/Img_Union").gameObject;
		goFriendSign = transform.Find ("Go_Friend/Img_Friend").gameObject;
	}
		
	public void Init(BossChallengeInvitationListBiz _biz,BossChallengeInvitation _notify)
	{
		biz = _biz;
		notify = _notify;
		DrawInvitationContent ();

		// Removing before adding keeps a single subscription when a recycled row is initialised
		// again.
		biz.SelectedPlayerIdChagneEvent -= OnSelectNotify;
		biz.SelectedPlayerIdChagneEvent += OnSelectNotify;
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		OnClick ();
		SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp (gameObject);
	}

	private void DrawInvitationContent()
	{
		// Both highlight objects show when biz's selected id equals this inviter's id.
		goSelected01.SetActive (biz.SelectedId == notify.inviterId);
		goSelected02.SetActive (biz.SelectedId == notify.inviterId);

		int bossId=notify.bossId;
		int level = notify.bossLevel;
		RefbossRaid bossRaid = RefbossRaid.GetRefData (bossId, level);
		RefActor actor = RefActor.GetRefData (bossRaid.actorId);
		string name;
		// Without a matching actor, the name label keeps its earlier text.
		if (actor != null) {
			name = GameMessage.GetLang (actor.Name);
			txtBossName.text = name;
		}

		txtBossLevel.text = StringUtil.StringBuild (GameMessage.GetLang ("LvKey"), notify.bossLevel);

		actor =  RefActor.GetRefData (notify.inviteIcon);
		if (actor != null) {
			RefIcon.SetSprite (imgIcon, actor.HeadIcon);
		}
		txtPlayerLevel.text = StringUtil.StringBuild (GameMessage.GetLang ("LvKey"), notify.inviterLevel);
		txtPlayerName.text = notify.inviterName;

		// Both flags are fixed to false, so the guild and friend signs are hidden for every
		// invitation.
		bool isGuild = false;
		bool isFriend = false;
		goGuildSign.SetActive (isGuild);
		goFriendSign.SetActive (isFriend);
	}

	private void OnClick(){
		// Clicking the selected inviter again passes -1 to clear the selection; otherwise this
		// inviter becomes selected.
		biz.SetSelectedPlayerId (biz.SelectedId == notify.inviterId ? -1 : notify.inviterId);
	}

	private void OnSelectNotify(int _playerId)
	{
		goSelected01.SetActive (notify.inviterId == _playerId);
		goSelected02.SetActive (notify.inviterId == _playerId);
	}
}
