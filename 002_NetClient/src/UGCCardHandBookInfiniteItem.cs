/*
 * Drives one row of the card handbook list. Init sizes the row for one or two rows of cards, fills
 * the card slots, shows the text for the next tier to reach and shows the bonus from the tier
 * already reached. The handbook scroll rect supplies each group; when the item recycles to the
 * other end, DoFirstToLast or DoLastToFirst fetches the neighbouring group from it and calls Init
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGCCardHandBookInfiniteItem : InfiniteItem
{

	private UGCCardHandBookScrollRect handBookScrollRect
	{ get{ return scrollRect as UGCCardHandBookScrollRect;}}

	private Text txtCollectTile;
	private Text txtCollectEarnings;
	private Text txtNullTip;
	private GameObject goCardGroup01;
	private GameObject goCardGroup02;
	private UGCHandBookCardInfo[] cardGroup01;
	private UGCHandBookCardInfo[] cardGroup02;
	private bool bindController = false;

	/// <summary>
	/// Cards per row; cards from this index onward go into the second panel.
	/// </summary>
	const int GROUP_COUNT = 5;

	public void Init(UGCCardHandBookScrollRect.CardInfoGroup _cardInfoGroup)
	{
		if (!bindController) {
			BindController ();
		}

		// More than five cards need the taller two-row height; both heights come from the scroll
		// rect.
		if (_cardInfoGroup.cardInfoList.Count > GROUP_COUNT) {
			mRect.sizeDelta = new Vector2(mRect.sizeDelta.x, handBookScrollRect.twoRowHeight);
		} else {
			mRect.sizeDelta = new Vector2(mRect.sizeDelta.x, handBookScrollRect.singleRowHeight);
		}
		DisplayCardSet (_cardInfoGroup.cardInfoList);
		DisplayTile (_cardInfoGroup.groupType, _cardInfoGroup.condition);
		DisplayEarnings (_cardInfoGroup.groupType, _cardInfoGroup.condition);
	}

	public override void DoFirstToLast ()
	{
		base.DoFirstToLast ();
		UGCCardHandBookScrollRect.CardInfoGroup cardInfoGroup = handBookScrollRect.GetNext ();
		Init (cardInfoGroup);
	}

	public override void DoLastToFirst ()
	{
		base.DoLastToFirst ();
		UGCCardHandBookScrollRect.CardInfoGroup cardInfoGroup = handBookScrollRect.GetLast ();
		Init (cardInfoGroup);
	}


	private void BindController()
	{
		txtCollectTile = gameObject.GetChildControl<Text> ("Go_CardEffect/Go_PreCondition/Txt_Content");
		txtCollectEarnings = gameObject.GetChildControl<Text> ("Go_CardEffect/Go_Effect/Txt_Effect");
		txtNullTip = gameObject.GetChildControl<Text> ("Go_CardEffect/Txt_Tip");

		goCardGroup01 = transform.Find ("Go_CardPanel0").gameObject;
		goCardGroup02 = transform.Find ("Go_CardPanel1").gameObject;
		// Passing true includes inactive slots, so slots hidden by an earlier group are still
		// found.
		cardGroup01 = goCardGroup01.transform.GetComponentsInChildren<UGCHandBookCardInfo>(true);
		cardGroup02 = goCardGroup02.transform.GetComponentsInChildren<UGCHandBookCardInfo>(true);
		bindController = true;
	}

	/// <summary>
	/// Card i fills slot i of the first panel, and the second panel starts at card five. So seven
	/// cards put cards 5 and 6 in its first two slots and hide the rest. An empty list hides the
	/// first panel.
	/// </summary>
	private void DisplayCardSet(System.Collections.Generic.List<UGCCardListBiz.CardInfo> _cardInfoList)
	{
		if (_cardInfoList.Count > 0) {
			goCardGroup01.SetActive (true);
			for (int i = 0; i < cardGroup01.Length; i++) {
				if (i < _cardInfoList.Count) {
					cardGroup01[i].gameObject.SetActive(true);
					cardGroup01[i].Init(_cardInfoList[i]);
				} else {
					cardGroup01[i].gameObject.SetActive(false);
				}
			}
		} else {
			goCardGroup01.SetActive (false);
		}

		if (_cardInfoList.Count > GROUP_COUNT) {
			goCardGroup02.SetActive (true);
			for (int i = 0; i < cardGroup02.Length; i++) {
				if (i < _cardInfoList.Count - GROUP_COUNT) {
					cardGroup02[i].gameObject.SetActive(true);
					cardGroup02[i].Init(_cardInfoList[i + GROUP_COUNT]);
				} else {
					cardGroup02[i].gameObject.SetActive(false);
				}
			}
		} else {
			goCardGroup02.SetActive (false);
		}

	}

	/// <summary>
	/// Formats the next tier's description with the current count; when no next tier is found, the
	/// label keeps its previous text.
	/// </summary>
	private void DisplayTile(UGCCardGroupType _type, int _condition)
	{
		RefUgcCardGroupAttribute refUgcCardGroupAttributeCapableReach = RefUgcCardGroupAttribute.GetNextCondition (_type, _condition);
		if (refUgcCardGroupAttributeCapableReach != null) {
			txtCollectTile.text = GameMessage.GetLang (refUgcCardGroupAttributeCapableReach.ReachDes, _condition);
		}
	}

	/// <summary>
	/// When a tier has been reached, each bonus is listed and the list is joined with commas, such
	/// as a flat +10 next to a value of 250 shown as +2.5%. Without a reached tier, only the
	/// empty-state tip is shown.
	/// </summary>
	private void DisplayEarnings(UGCCardGroupType _type, int _condition)
	{
		RefUgcCardGroupAttribute refUgcCardGroupAttributeReached =  RefUgcCardGroupAttribute.GetReachedCondition (_type, _condition);
		if (refUgcCardGroupAttributeReached != null) {
			txtNullTip.gameObject.SetActive(false);
			txtCollectEarnings.gameObject.SetActive(true);
			string[] descs = new string[refUgcCardGroupAttributeReached.AttrList.Count];
			for (int i = 0; i < descs.Length; i++) {
				// Plain-integer types (21 or below) show the flat value; others are in hundredths of a percent, so 250 becomes "+2.5%".
				if ((int)refUgcCardGroupAttributeReached.AttrList[i] <= 21) {
					descs[i] = StringUtil.StringBuild(GameMessage.GetLang (refUgcCardGroupAttributeReached.AttrList[i].ToString ()), "+", refUgcCardGroupAttributeReached.ValueList[i]);
				} else {
					descs[i] = StringUtil.StringBuild(GameMessage.GetLang (refUgcCardGroupAttributeReached.AttrList[i].ToString ()), "+", refUgcCardGroupAttributeReached.ValueList[i] * 0.01f, "%");
				}
			}
			txtCollectEarnings.text = string.Join(",", descs);
		} else {
			txtNullTip.gameObject.SetActive(true);
			txtCollectEarnings.gameObject.SetActive(false);
		}
	}
	
}
