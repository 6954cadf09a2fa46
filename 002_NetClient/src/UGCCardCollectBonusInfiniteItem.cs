/*
 * Drives one row of the card collection bonus list: for a card group type and the player's
 * collected count, it shows the tier already reached and the next tier to reach. DisplayContent
 * looks up both tiers, picks one of three layouts and fills up to five attribute rows per side.
 * The scroll rect calls it first from InitInfo, and again through DoFirstToLast or DoLastToFirst
 * whenever the row is recycled to the other end of the list. Child controls are looked up on the
 * first DisplayContent call and cached in fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGCCardCollectBonusInfiniteItem : InfiniteItem
{
	/// <summary>
	/// Wraps one attribute row, a name label and a value label found under a given parent object.
	/// </summary>
	private class PropertyPanel
	{
		private GameObject parent;
		private Text txtName;
		private Text txtValue;

		public PropertyPanel()
		{}

		/// <summary>
		/// Must run before SetActive or DislplayProperty, because both use the cached parent and
		/// labels.
		/// </summary>
		public void BindController (GameObject _parent)
		{
			parent = _parent;
			txtName = parent.GetChildControl<Text>("Txt_Attribute");
			txtValue = parent.GetChildControl<Text>("Txt_Num");
		}

		public void SetActive (bool _active)
		{
			parent.SetActive (_active);
		}

		/// <summary>
		/// The name is localized from the enum member name; with _isPercent the value is read as
		/// hundredths, so 250 shows as "2.5%" with one decimal.
		/// </summary>
		public void DislplayProperty(ActorPropertyType _type, int _value, bool _isPercent)
		{
			txtName.text = GameMessage.GetLang (_type.ToString ());
			txtValue.text = !_isPercent ? _value.ToString () : StringUtil.StringBuild (( _value * 0.01f ).ToString ("f1"), "%");
		}
	}

	private UGCCardCollectBonusScrollRect cardCollectBonusScrollRect
	{ get{ return scrollRect as UGCCardCollectBonusScrollRect;}}

	private GameObject goNull;
	private GameObject goNowCondition;
	private GameObject goNowAttribute;
	private GameObject goNextCondition;
	private GameObject goNextAttribute;
	private GameObject goMax;
	private Text txtContentNow;
	private Text txtContentNext;
	private PropertyPanel[] propertyNow;
	private PropertyPanel[] propertyNext;

	/// <summary>
	/// Set once BindController has cached all child lookups, so those lookups run only on the first
	/// display.
	/// </summary>
	private bool bindController = false;
	private UGCCardGroupType type;
	/// <summary>
	/// The collected count last shown; the next-tier text prints it as the numerator of its
	/// progress.
	/// </summary>
	private int condition;


	public void DisplayContent(UGCCardGroupType _type, int _condition)
	{
		if (!bindController) {
			BindController ();
		}

		type = _type;
		condition = _condition;
		RefUgcCardGroupAttribute refUgcCardGroupAttributeReached = RefUgcCardGroupAttribute.GetReachedCondition (_type, _condition);
		RefUgcCardGroupAttribute refUgcCardGroupAttributeCapableReach = RefUgcCardGroupAttribute.GetNextCondition (_type, _condition);

		// State 1: nothing is reached yet, so only the next tier is shown. State 2: the reached
		// and next lookups return the same row ID, so the max layout is shown. State 3: a reached
		// tier and a different next tier both exist.
		int state = 0;
		if (refUgcCardGroupAttributeReached == null) {
			state = 1;
		} 
		else if (refUgcCardGroupAttributeReached.ID == refUgcCardGroupAttributeCapableReach.ID) {
			state = 2;
		} else {
			state = 3;
		}

		switch (state) 
		{
		case 1:
			DisplayNullState (refUgcCardGroupAttributeCapableReach);
			break;
		case 2:
			DisplayMaxState(refUgcCardGroupAttributeReached);
			break;
		case 3:
			DisplayUnNullUnMaxState(refUgcCardGroupAttributeReached, refUgcCardGroupAttributeCapableReach);
			break;
		}
	}

	public override void DoFirstToLast ()
	{
		base.DoFirstToLast ();
		// Runs after the base moves this item from the first slot to the last, so it shows the
		// state now entering at the bottom.
		UGCCardCollectBonusScrollRect.CardCollectState nextState = cardCollectBonusScrollRect.GetNext ();
		DisplayContent (nextState.type, nextState.condition);
	}

	public override void DoLastToFirst ()
	{
		base.DoLastToFirst ();
		UGCCardCollectBonusScrollRect.CardCollectState nextState = cardCollectBonusScrollRect.GetLast ();
		DisplayContent (nextState.type, nextState.condition);
	}

	private void DisplayNullState (RefUgcCardGroupAttribute _next)
	{
		goNull.SetActive (true);
		goNowCondition.SetActive (false);
		goNowAttribute.SetActive (false);
		goNextCondition.SetActive (true);
		goNextAttribute.SetActive (true);
		goMax.SetActive (false);
		// Appends progress to the goal text; for example, a count of 3 against a target of 5 adds
		// "(3/5)".
		txtContentNext.text = StringUtil.StringBuild(GameMessage.GetLang (_next.ReachDes, _next.ReachCondition), string.Format("({0}/{1})", condition, _next.ReachCondition));

		// Rows beyond AttrList.Count are hidden; ValueList is read at the same index, so it must
		// be at least as long as AttrList. Types above 21 display as percentages.
		for (int i = 0; i < propertyNext.Length; i++) {
			if (i < _next.AttrList.Count) {
				propertyNext [i].SetActive (true);
				propertyNext [i].DislplayProperty (_next.AttrList [i], _next.ValueList [i], (int)_next.AttrList[i] > 21);
			} else {
				propertyNext[i].SetActive(false);
			}
		}

	}

	private void DisplayMaxState(RefUgcCardGroupAttribute _now)
	{
		goNull.SetActive (false);
		goNowCondition.SetActive (true);
		goNowAttribute.SetActive (true);
		goNextCondition.SetActive (false);
		goNextAttribute.SetActive (false);
		goMax.SetActive (true);
		txtContentNow.text = GameMessage.GetLang (_now.ReachDes, _now.ReachCondition);

		for (int i = 0; i < propertyNow.Length; i++) {
			if (i < _now.AttrList.Count) {
				propertyNow [i].SetActive (true);
				propertyNow [i].DislplayProperty (_now.AttrList [i], _now.ValueList [i], (int)_now.AttrList[i] > 21);
			} else {
				propertyNow[i].SetActive(false);
			}
		}

	}

	private void DisplayUnNullUnMaxState(RefUgcCardGroupAttribute _now, RefUgcCardGroupAttribute _next)
	{
		goNull.SetActive (false);
		goNowCondition.SetActive (true);
		goNowAttribute.SetActive (true);
		goNextCondition.SetActive (true);
		goNextAttribute.SetActive (true);
		goMax.SetActive (false);
		txtContentNow.text = GameMessage.GetLang (_now.ReachDes, _now.ReachCondition);
		txtContentNext.text = StringUtil.StringBuild(GameMessage.GetLang (_next.ReachDes, _next.ReachCondition), string.Format("({0}/{1})", condition, _next.ReachCondition));
		
		for (int i = 0; i < propertyNow.Length; i++) {
			if (i < _now.AttrList.Count) {
				propertyNow [i].SetActive (true);
				propertyNow [i].DislplayProperty (_now.AttrList [i], _now.ValueList [i], (int)_now.AttrList[i] > 21);
			} else {
				propertyNow[i].SetActive(false);
			}
		}
		
		for (int i = 0; i < propertyNext.Length; i++) {
			if (i < _next.AttrList.Count) {
				propertyNext [i].SetActive (true);
				propertyNext [i].DislplayProperty (_next.AttrList [i], _next.ValueList [i], (int)_next.AttrList[i] > 21);
			} else {
				propertyNext[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Finds five attribute rows per side, Go_Attribute0 to Go_Attribute4 under Go_Before (reached
	/// tier) and Go_After (next tier), plus the section roots and the condition labels.
	/// </summary>
	private void BindController()
	{
		propertyNow = new PropertyPanel[5];
		for (int i = 0; i < propertyNow.Length; i++) {
			propertyNow[i] = new PropertyPanel();
			propertyNow[i].BindController(transform.Find(string.Format("Go_Before/Go_AttributeList/Go_Attribute{0}", i)).gameObject);
		}
		
		propertyNext = new PropertyPanel[5];
		for (int i = 0; i < propertyNext.Length; i++) {
			propertyNext[i] = new PropertyPanel();
			propertyNext[i].BindController(transform.Find(string.Format("Go_After/Go_AttributeList/Go_Attribute{0}", i)).gameObject);
		}
		
		goNull = transform.Find ("Go_Before/Go_Null").gameObject;
		goNowCondition = transform.Find ("Go_Before/Go_Condition").gameObject;
		goNowAttribute = transform.Find ("Go_Before/Go_AttributeList").gameObject;
		goNextCondition = transform.Find ("Go_After/Go_Condition").gameObject;
		goNextAttribute = transform.Find ("Go_After/Go_AttributeList").gameObject;
		goMax = transform.Find ("Go_After/Go_Max").gameObject;
		txtContentNow = gameObject.GetChildControl<Text> ("Go_Before/Go_Condition/Txt_Condition");
		txtContentNext = gameObject.GetChildControl<Text> ("Go_After/Go_Condition/Txt_Condition");

		bindController = true;
	}
}
