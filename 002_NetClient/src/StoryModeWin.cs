/*
 * Plays a scripted story dialogue in a UI window over a separate 3D story scene. It spawns the
 * speaking actors on the left or right, blends their emote clips on an animator layer, and stacks
 * up to two typed speech bubbles. OnAfterOpen loads the entries and clips, then FirstEnter runs
 * after 0.3 s, and DelayFirst makes the first actor speak 1.5 s later. Each DialogueComplete
 * message arms a 1.2 s countdown in Update, which then calls DelayNext, then ShowContent,
 * ShowActor and StarTalk for the next entry. After the last entry, ReplyInfo slides the actors
 * out, destroys them and closes the window; index, CurStrotyInfoData, the two side slots and the
 * swapping CurDialog/SpareDialog pair are the shared state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class StoryModeWin : UIBaseWindow,IPointerClickHandler,IEscapeClickHandler {
	// Define Variable
	private int EmoteLayerIndex = 1;
	/// <summary>
	/// X scale of -1 mirrors a bubble background for a right-side speaker, and 1 keeps it as is for
	/// the left; SortDialogBox writes these to Img_Bg.localScale.
	/// </summary>
	private Vector3 rightdown = new Vector3 (-1,1,1);
	private Vector3 rightup = new Vector3 (-1,1,1);
	private Vector3 leftdown = new Vector3(1,1,1);
	private Vector3 leftup = new Vector3(1,1,1);
	// a button
	private UnityEngine.UI.Button Btn_Back;
	// a button
	private UnityEngine.UI.Button Btn_FastForward;
	// define ActorDialogMegL	
	private GameObject ActorDialogMegL;
	// define ActorDialogMegR			
	private GameObject ActorDialogMegR;
	/// <summary>
	/// Position in StorySataList of the entry on screen; only DelayNext advances it, and FirstEnter
	/// resets it to 0.
	/// </summary>
	private int index = 0;
	/// <summary>
	/// Seconds Update waits after a line finishes before advancing; a click may set it negative so
	/// the next frame advances at once.
	/// </summary>
	private float nextTime = 1.2f;
	/// <summary>
	/// True while the countdown is idle; StartDialogue clears it and Update sets it again right
	/// after calling DelayNext, so each completed line advances once.
	/// </summary>
	private bool IsClickNext = true;
	/// <summary>
	/// Story entries in chapter order, rebuilt by GetTalkInfo on each open.
	/// </summary>
	private List<RefStoryMode> StorySataList = new List<RefStoryMode>();
	//define HeroStroy
	private GameObject HeroStroy;
	// define HeroStroycamera
	private Camera HeroStroycamera;
	//define StoryLight
	private Light  StoryLight;
	// define Hero_Position
	private GameObject Hero_Position;
	// define AnimationClipDict
	private Dictionary<int, Dictionary<Emotion,AnimationClip>> AnimationClipDict = new Dictionary<int, Dictionary<Emotion, AnimationClip>>();
	// define LeftData
	private StrotyInfoData LeftData;
	// define RightData
	private StrotyInfoData RightData;
	//define AniList
	private List<AnimationClip> _aanimList = new List<AnimationClip>();
	//define UpDialog
	private DialogData UpDialog;
	//define DownDialog
	private DialogData DownDialog;

	/// <summary>
	/// Side slot (LeftData or RightData) of the current speaker; DelayFirst and DelayCutActor act
	/// on whatever it holds when they resume.
	/// </summary>
	private StrotyInfoData CurStrotyInfoData;
	private GameObject Go_WinMask;
	private Animator Go_WinMaskAni;
	private StoryWinBiz Biz;
	private int quickenCharsPerSecond;
	private bool isClickSkip;
	private bool isSkipByPlot = false;
	/// <summary>
	/// -1 means fast-forward is not active; any other value is the time scale that OnPreClose
	/// restores.
	/// </summary>
	private float timeScaleBeforeFastForward = -1f;
	private AnimationClip _anim;
	/// <summary>
	/// Actors enter and leave by sliding 3 units along X: left-side actors travel between
	/// pos+OffSet and pos, right-side ones between pos-OffSet and pos.
	/// </summary>
	private Vector3 OffSet = new Vector3(3,0,0);
	/// <summary>
	/// Base local position of the newest bubble; its Y is raised by the extra-line offset from
	/// GetContentLength.
	/// </summary>
	private Vector3 CurPos = new Vector3(169f,-200,0);
	private Vector3 SparePos = new Vector3(169f,120,0);
	// define isnewactor
	private bool isnewactor =false;
	// define CurDialog
	private DialogData CurDialog;
	// define SpareDialog
	private DialogData SpareDialog;
	// define offset
	private float offset;

	// the init gui
	protected override void OnInitGUI()
	{
		base.OnInitGUI ();
		Btn_Back=UGUITool.GetChildControl<Button>(gameObject,"Go_WinMask/Btn_Back");
		Btn_FastForward = UGUITool.GetChildControl<Button>(gameObject,"Go_WinMask/Btn_FastForward");
		// find the ActorDialogMegL Panel
		ActorDialogMegL = transform.Find("ActorDialogMegL").gameObject;
		LeftData = new StrotyInfoData();
		// find the ActorDialogMegR Panel
		ActorDialogMegR=transform.Find("ActorDialogMegR").gameObject;
		RightData = new StrotyInfoData ();

		// UpDialog wraps the left panel and DownDialog the right one; OnPreOpen starts with
		// DownDialog as current, and SortDialogBox swaps the two roles each time it fills the
		// spare.
		UpDialog = new DialogData(ActorDialogMegL);
		DownDialog = new DialogData(ActorDialogMegR);
		Go_WinMask = transform.Find("Go_WinMask").gameObject;
		Go_WinMaskAni = Go_WinMask.GetComponent<Animator> ();
		// Typing speed the current bubble switches to when the window is clicked.
		quickenCharsPerSecond=RefGeneral.GetIntValue("StoryQuickenCharsPerSecond");
	}

	// get the talk info
	private void GetTalkInfo()
	{
		// Cleared first so reopening the window does not append the chapter a second time.
		StorySataList.Clear ();
		Btn_Back.gameObject.SetActive (false);
		for (int i = 0; i < Biz.ChapterList.Count; i++) {
			RefStoryMode sinfo =RefStoryMode.GetRefData (Biz.ChapterList[i]);
			int actormodeid = RefActor.GetRefData (sinfo.ActorID).ModelId;
			StorySataList.Add (sinfo);
			// Clips are cached per model id and then per emotion, so entries sharing a model and a
			// Face load the clip once; a failed load is stored as null and SetAnimClip falls back
			// for it.
			if (!AnimationClipDict.ContainsKey (actormodeid)) {
				Dictionary<Emotion,AnimationClip> dic = new Dictionary<Emotion, AnimationClip>();
				AnimationClipDict.Add (actormodeid,dic);
			}
			if (!AnimationClipDict[actormodeid].ContainsKey (sinfo.Face)) {
				_anim = Singleton<LocalAssetMgr>.Instance.Load_AnimationClip(actormodeid, sinfo.AnimationClipName);
				AnimationClipDict[actormodeid].Add (sinfo.Face, _anim);
			}
		}
	}

	// create the actor
	private void CreateActor(StrotyInfoData _Info)
	{
		// PosLeftorRight 0 selects the left slot and its left position and rotation; any other
		// value selects the right.
		RefActor actorinfodata = RefActor.GetRefData (_Info.RefInfo.ActorID);
		RefStoryActorInfo storyinfodata = RefStoryActorInfo.GetRefData (_Info.RefInfo.ActorID);
		GameObject Actor = Singleton<LocalAssetMgr>.Instance.Load_Actor(actorinfodata.ModelId,false);
		Vector3 pos = _Info.RefInfo.PosLeftorRight == 0 ? storyinfodata.LeftPos : storyinfodata.RightPos;
		Vector3 angle = _Info.RefInfo.PosLeftorRight == 0 ? storyinfodata.LeftRotate : storyinfodata.RightRotate;
		GameObject TempActor =  Instantiate(Actor,Vector3.zero,Quaternion.identity);
		// A fresh animator starts with this clip name as the one SetAnimClip overrides, so its
		// first override targets "NoneEmotes".
		_Info.DefaultClip = "NoneEmotes";
		if (TempActor != null) {
			_Info.HeroActor = UGUITool.AddMissingComponent<Actor> (TempActor) as Actor;
			_Info.HeroAnimator = _Info.HeroActor.Animator;
			 UGUITool.AddMissingComponent<TrailEventController> (TempActor);
			_Info.HeroActor.Exhibition (true, actorinfodata, ActorMatType.InGame);
			// Body and weapon go on StoryLayer so the story camera renders them.
			_Info.HeroActor.BodyRender.gameObject.layer = Layer.StoryLayer;
			if (_Info.HeroActor.WeaponRender != null) _Info.HeroActor.WeaponRender.gameObject.layer = Layer.StoryLayer;
			// Disabling the Actor component stops its Unity update callbacks; this window and
			// iTween alone move the model.
			_Info.HeroActor.enabled =false;
			_Info.HeroActor.gameObject.SetActive (true);
			_Info.HeroActor.transform.SetParent (Hero_Position.transform);
			// The actor starts 3 units off its slot and tweens onto pos over 0.4 s. For example, a
			// left pos of (0,0,0) starts at (3,0,0).
			_Info.HeroActor.transform.localPosition =_Info.RefInfo.PosLeftorRight == 0? pos + OffSet : pos - OffSet;
			_Info.HeroActor.transform.localScale = storyinfodata.Sacle;
			_Info.HeroActor.transform.localEulerAngles = angle;
			_Info.ActorData = actorinfodata;
			iTween.MoveTo(_Info.HeroActor.gameObject,iTween.Hash("position",pos,"EaseType",iTween.EaseType.linear,"time",0.4f,"islocal",true));
		}
	}

	// start dialogue
	private void StartDialogue(params object[] _objs)
	{
		// Looping emotes stay on until the line is fully typed, so their layer weight is faded
		// back to 0 here; non-looping ones were already faded by StopAnim.
		if (StorySataList [index].PosLeftorRight == 0) {
			if (LeftData.RefInfo.IsLoop) {
				LeftData.AimVale = 0;
				StartCoroutine ("FusionAnim", LeftData);
			}
		} else {
			if (RightData.RefInfo.IsLoop) {
				RightData.AimVale = 0;
				StartCoroutine ("FusionAnim", RightData);
			}
		}
		nextTime = 1.2f;
		IsClickNext = false;
	}

	// delay to start next
	private void DelayNext ()
	{
		// Once the last entry has played, the next completion closes the window instead of
		// advancing.
		if (index < StorySataList.Count - 1) {
			index++;
			ShowContent (StorySataList [index]);
		} else {
			StartCoroutine ("ReplyInfo");
		}
	}

	// first enter
	private void FirstEnter()
	{
		Go_WinMask.SetActive (true);
		Go_WinMaskAni.Play ("Open");
		// With no entries the window closes right after opening.
		if (StorySataList.Count == 0) {
			StartCoroutine ("ReplyInfo");
			return;
		}
		// There is one slot per side, so when the first two entries share a side only the first
		// actor is spawned. Otherwise both sides are filled and both actors are visible from the
		// start.
		if (StorySataList.Count >= 2) {
			if(StorySataList [0].PosLeftorRight == StorySataList[1].PosLeftorRight){
				FirsCreate (StorySataList [0]);
			}
			else{
				FirsCreate (StorySataList [0]);
				FirsCreate (StorySataList [1]);
			}
		} else {
			FirsCreate (StorySataList [0]);
		}
		CurStrotyInfoData = StorySataList [0].PosLeftorRight == 0 ? LeftData : RightData;
		index = 0;
		// The 1.5 s wait covers the 0.3 s Invoke margin and the 0.4 s slide-in before the first
		// line starts.
		StartCoroutine ("DelayFirst");
	}

	// the first create
	private void FirsCreate(RefStoryMode _storyInfo)
	{
		if (_storyInfo.PosLeftorRight == 0) {
			LeftData.RefInfo = _storyInfo;
			CreateActor (LeftData);
		} else {
			RightData.RefInfo = _storyInfo;
			CreateActor (RightData);
		}
	}

	// delay
	private IEnumerator DelayFirst()
	{
		yield return  new WaitForSeconds (1.5f);
		StarTalk(CurStrotyInfoData);
	}

	// set the anim clip
	private void SetAnimClip(StrotyInfoData _Info)
	{
		AnimationClip clip = null;
		// Looks up the clip by model and Face; when none is cached it falls back to the model's
		// Idle_1, then to CombatIdle_1.
		AnimationClipDict [_Info.ActorData.ModelId].TryGetValue (_Info.RefInfo.Face,out clip);
		if (clip == null) {
			CatDebugger.Log ("缺少动画资源" + _Info.RefInfo.Face);
			clip = Singleton<LocalAssetMgr>.Instance.Load_AnimationClip(_Info.ActorData.ModelId, "Idle_1");
			if(clip == null) clip
				= Singleton<LocalAssetMgr>.Instance.Load_AnimationClip(_Info.ActorData.ModelId, "CombatIdle_1");
		}
		// Returns early when the clip is already on this actor; a fresh actor still marked
		// "NoneEmotes" treats Idle_1 as already playing.
		if (_Info.DefaultClip == clip.name || (_Info.DefaultClip =="NoneEmotes" && clip.name == "Idle_1")) return;
		AnimatorOverrideController animatorcontroller = new AnimatorOverrideController ();
		animatorcontroller.runtimeAnimatorController = _Info.HeroAnimator.runtimeAnimatorController;
		// The override is keyed by DefaultClip, the clip name last placed on this actor;
		// DefaultClip is set to the new name at the end so the next call replaces this clip.
		animatorcontroller[_Info.DefaultClip] = clip;
		_Info.HeroAnimator.runtimeAnimatorController = animatorcontroller;
		// Target weight 0.8 makes FusionAnim ramp the emote layer from 0 to 0.8. For non-looping
		// emotes, StopAnim ramps it back to 0 after one second.
		_Info.AimVale = 0.8f;
		StartCoroutine ("FusionAnim", _Info);
		if (!_Info.RefInfo.IsLoop) {
			StartCoroutine ("StopAnim", _Info);
		}
		_Info.DefaultClip = clip.name;
	}

	// stop anim
	private IEnumerator StopAnim(StrotyInfoData _Info)
	{
		// Fixed one-second hold before a non-looping emote fades out.
		yield return new WaitForSeconds(1);
		_Info.AimVale = 0;
		StartCoroutine ("FusionAnim", _Info);
	}

	// fusional anim to dest anim 
	private IEnumerator FusionAnim(StrotyInfoData _Info)
	{
		// The start weight is inferred from the target: a target of 0.8 starts from 0, and any
		// other target (0 here) starts from 0.8.
		float timeCount = _Info.AimVale!=0.8f ? 0.8f : 0f;
		float delTwo = 0;
		while (delTwo < 1f) {
			// Weight advances 0.05 of the way per frame, about 20 frames per blend. Fading out,
			// the first frame gives Lerp(0.8, 0, 0.05) = 0.76; Mathf.Lerp clamps t, so overshoot
			// stops at the target.
			delTwo += 0.05f;
			float resultValue = Mathf.Lerp(timeCount, _Info.AimVale, delTwo);
			_Info.HeroAnimator.SetLayerWeight (EmoteLayerIndex, resultValue);
			yield return null;
		}
	}

	// show content
	private void ShowContent(RefStoryMode _data)
	{
		// The entry replaces the side slot's RefInfo, while HeroActor and ActorData still describe
		// the actor on screen; ShowActor compares the two.
		if (_data.PosLeftorRight == 0) {
			CurStrotyInfoData = LeftData;
			LeftData.RefInfo = _data;
			ShowActor (LeftData);
		}else {
			CurStrotyInfoData = RightData;
			RightData.RefInfo = _data;
			ShowActor (RightData);
		}
	}

	// show actor
	private void ShowActor(StrotyInfoData _Info)
	{
		// StartCoroutine runs NewActorDelay up to its first yield right away, so it reads
		// isnewactor as true before the reset below. A newly created actor therefore waits 1 s to
		// finish sliding in.
		if (_Info.HeroActor == null) {
			isnewactor = true;
			CreateActor(_Info);
		}
		// A different actor on the same side slides out 3 units over 0.3 s, and its bubbles are
		// hidden. DelayCutActor then swaps the model; when the actor is unchanged, it speaks
		// without a swap.
		if (_Info.ActorData.Id != _Info.RefInfo.ActorID) {
			Vector3 pos = _Info.RefInfo.PosLeftorRight == 0? _Info.HeroActor.transform .localPosition + OffSet : _Info.HeroActor.transform .localPosition - OffSet;
			iTween.MoveTo (_Info.HeroActor.gameObject, iTween.Hash ("position", pos, "EaseType", iTween.EaseType.linear, "time", 0.3f, "islocal", true));
			// The current bubble stays visible only when it sits on the other side from the new
			// speaker; the spare one also needs its name text to equal ActorData.Name, which still
			// belongs to the outgoing actor here.
			CurDialog.ActorDialogMeg.SetActive(!(_Info.RefInfo.PosLeftorRight == CurDialog.LeftorRight));
			SpareDialog.ActorDialogMeg.SetActive(_Info.RefInfo.PosLeftorRight!=SpareDialog.LeftorRight && SpareDialog.Txt_ActorName.text == _Info.ActorData.Name);
			StartCoroutine ("DelayCutActor");
		} else {
			StartCoroutine ("NewActorDelay", _Info);
		}
		isnewactor = false;
	}

	//delay effect to show new actor
	private IEnumerator NewActorDelay(StrotyInfoData _Info)
	{
		float Stime = isnewactor ? 1f : 0;
		yield return new WaitForSeconds(Stime);
		StarTalk (_Info);
	}

	// delay cut actor
	private IEnumerator DelayCutActor()
	{
		// The 0.3 s wait matches the slide-out tween. CreateActor then reads the slot's new
		// RefInfo and loads the new actor, and the 0.5 s wait covers its 0.4 s slide-in.
		yield return  new WaitForSeconds (0.3f);
		Destroy(CurStrotyInfoData.HeroActor.gameObject);
		CreateActor(CurStrotyInfoData);
		yield return  new WaitForSeconds (0.5f);
		StarTalk(CurStrotyInfoData);
	}

	// satr talk
	private void StarTalk(StrotyInfoData _Info)
	{
		SetAnimClip (_Info);
		SortDialogBox (_Info);
	}

	// get content lenght
	private int GetContentLength(string _content)
	{
		// Glyphs must be requested into the font texture before GetCharacterInfo can report their
		// widths.
		CurDialog.Txt_Dialog.font.RequestCharactersInTexture (_content, CurDialog.Txt_Dialog.fontSize, FontStyle.Normal);
		float count = 0f;
		for (int i = 0; i < _content.Length; i++) {
			CharacterInfo info;
			CurDialog.Txt_Dialog.font.GetCharacterInfo (_content [i], out info, CurDialog.Txt_Dialog.fontSize);
			count += info.width;
		}
		// Widths are summed and divided by 800 and truncated, giving the number of lines beyond
		// the first. For example, 40 glyphs of width 25 give 1000/800 = 1, which SortDialogBox
		// turns into a 50-unit offset.
		return (int)(count / 800f);
	}

	// sort dialog box
	private void SortDialogBox(StrotyInfoData _Info)
	{
		// There are three cases: no bubble in use, only the current one in use, or both in use. In
		// each, the new line gets minHeight 50+offset and Y of -200+offset, so a 50 offset puts it
		// at -150. X is -100 for the left side and 169 for the right.
		if (!CurDialog.Isuse) {
			CurDialog.ActorDialogMeg.SetActive (true);
			CurDialog.Typewriter.Startalk (GameMessage.GetLang (_Info.RefInfo.LanguageKeys));
			int offset = GetContentLength(GameMessage.GetLang (_Info.RefInfo.LanguageKeys)) * 50;
			CurDialog.Txt_Dialog.GetComponent<LayoutElement>().minHeight = 50 + offset;
			CurDialog.ActorDialogMeg.transform.localPosition = CurPos.SetY(CurPos.y + offset);
			if (_Info.RefInfo.PosLeftorRight == 0) {
				CurDialog.Img_Bg.transform.localScale = leftdown;
				CurDialog.ActorDialogMeg.transform.localPosition = CurDialog.ActorDialogMeg.transform.localPosition.SetX (-100);
				CurDialog.LeftorRight = 0;
			} else {
				CurDialog.Img_Bg.transform.localScale = rightdown;
				CurDialog.ActorDialogMeg.transform.localPosition = CurDialog.ActorDialogMeg.transform.localPosition.SetX (169);
				CurDialog.LeftorRight = 1;
			}
			CurDialog.Txt_ActorName.text = GameMessage.GetLang (_Info.ActorData.Name);
			if (_Info.RefInfo.Valuables != 0) {
				ShowValuables (_Info.RefInfo.Valuables);
			}
			CurDialog.Isuse = true;
			return;
		}
		// The new line fills the spare bubble at the bottom, and the older current bubble is
		// pushed up above it; the roles then swap so CurDialog always holds the newest line.
		if (CurDialog.Isuse && !SpareDialog.Isuse) {
			SpareDialog.ActorDialogMeg.SetActive (true);
			SpareDialog.Typewriter.Startalk (GameMessage.GetLang (_Info.RefInfo.LanguageKeys));
			int offset = GetContentLength(GameMessage.GetLang (_Info.RefInfo.LanguageKeys)) * 50;
			SpareDialog.Txt_Dialog.GetComponent<LayoutElement>().minHeight = 50 + offset;
			SpareDialog.ActorDialogMeg.transform.localPosition = CurPos.SetY(CurPos.y + offset);
			// The older bubble's RectTransform height is the stacking gap, so it sits directly
			// above the new one.
			Vector2 ySize = CurDialog.ActorDialogMeg.GetComponent<RectTransform> ().sizeDelta;
			float CurOffset = ySize.y;
			CurDialog.ActorDialogMeg.transform.localPosition = SpareDialog.ActorDialogMeg.transform.localPosition.SetY (SpareDialog.ActorDialogMeg.transform.localPosition.y + CurOffset);
			if (_Info.RefInfo.PosLeftorRight == 0) {
				SpareDialog.ActorDialogMeg.transform.localPosition = SpareDialog.ActorDialogMeg.transform.localPosition.SetX (-100);
				SpareDialog.Img_Bg.transform.localScale = leftdown;
				SpareDialog.LeftorRight = 0;
			} else {
				SpareDialog.ActorDialogMeg.transform.localPosition = SpareDialog.ActorDialogMeg.transform.localPosition.SetX (169);
				SpareDialog.Img_Bg.transform.localScale = rightdown;
				SpareDialog.LeftorRight = 1;
			}
			if (CurDialog.LeftorRight == 0) {
				CurDialog.Img_Bg.transform.localScale = leftup;
				CurDialog.ActorDialogMeg.transform.localPosition = CurDialog.ActorDialogMeg.transform.localPosition.SetX (-100);
			} else {
				CurDialog.Img_Bg.transform.localScale = rightup;
				CurDialog.ActorDialogMeg.transform.localPosition = CurDialog.ActorDialogMeg.transform.localPosition.SetX (169);
			}
			SpareDialog.Txt_ActorName.text = GameMessage.GetLang (_Info.ActorData.Name);
			if (_Info.RefInfo.Valuables != 0) {
				ShowValuables (_Info.RefInfo.Valuables);
			}
			SpareDialog.Isuse = true;
			DialogData TempDialog = CurDialog;
			CurDialog = SpareDialog;
			SpareDialog = TempDialog;
			return;
		}
		// With both bubbles in use, the older spare bubble is hidden, repositioned and reused for
		// the new line. The current one moves up and the roles swap as above.
		if (CurDialog.Isuse && SpareDialog.Isuse) {
			int offset = GetContentLength(GameMessage.GetLang (_Info.RefInfo.LanguageKeys)) * 50;
			SpareDialog.Txt_Dialog.GetComponent<LayoutElement>().minHeight = 50 + offset;
			SpareDialog.ActorDialogMeg.SetActive (false);
			SpareDialog.ActorDialogMeg.transform.localPosition = CurPos.SetY(CurPos.y + offset);
			float CurOffset =CurDialog.ActorDialogMeg.GetComponent<RectTransform> ().sizeDelta.y;
			CurDialog.ActorDialogMeg.transform.localPosition = SpareDialog.ActorDialogMeg.transform.localPosition.SetY (SpareDialog.ActorDialogMeg.transform.localPosition.y + CurOffset);
			if (CurDialog.LeftorRight == 0) {
				CurDialog.Img_Bg.transform.localScale = leftup;
				CurDialog.ActorDialogMeg.transform.localPosition = CurDialog.ActorDialogMeg.transform.localPosition.SetX (-100);
				CurDialog.LeftorRight = 0;
			} else {
				CurDialog.Img_Bg.transform.localScale = rightup;
				CurDialog.ActorDialogMeg.transform.localPosition = CurDialog.ActorDialogMeg.transform.localPosition.SetX (169);
				CurDialog.LeftorRight = 1;
			}
			if (_Info.RefInfo.PosLeftorRight == 0) {
				SpareDialog.ActorDialogMeg.transform.localPosition = SpareDialog.ActorDialogMeg.transform.localPosition.SetX (-100);
				SpareDialog.Img_Bg.transform.localScale = leftdown;
				SpareDialog.LeftorRight = 0;
			} else {
				SpareDialog.ActorDialogMeg.transform.localPosition = SpareDialog.ActorDialogMeg.transform.localPosition.SetX (169);
				SpareDialog.Img_Bg.transform.localScale = rightdown;
				SpareDialog.LeftorRight = 1;
			}
			SpareDialog.ActorDialogMeg.SetActive (true);
			SpareDialog.Txt_ActorName.text = GameMessage.GetLang (_Info.ActorData.Name);
			if (_Info.RefInfo.Valuables != 0) {
				ShowValuables (_Info.RefInfo.Valuables);
			}
			SpareDialog.Typewriter.Startalk (GameMessage.GetLang (_Info.RefInfo.LanguageKeys));
			SpareDialog.Isuse = true;
			DialogData TempDialog = CurDialog;
			CurDialog = SpareDialog;
			SpareDialog = TempDialog;
			return;
		}
	}

	/// <summary>
	/// Opens the item display window for a nonzero Valuables id; OnPreClose closes it if it is
	/// still open.
	/// </summary>
	private void ShowValuables(int _item)
	{
		ValuablesShowBiz Biz = new ValuablesShowBiz (_item, true);
		Singleton<UIWindowController>.Instance.OpenWindow ("ValuablesShowWin",Biz);
	}
	// reply to dialog
	private IEnumerator ReplyInfo()
	{
		// Stops the pending delays so no actor spawns or speaks during closing; stopping by name
		// affects only coroutines started by name, as these are.
		StopCoroutine ("DelayFirst");
		StopCoroutine ("DelayCutActor");
		StopCoroutine ("NewActorDelay");
		StopCoroutine ("DelayNext");
		Go_WinMaskAni.Play ("Closed");
		SpareDialog.ActorDialogMeg.SetActive (false);
		CurDialog.ActorDialogMeg.SetActive (false);
		SpareDialog.Typewriter.isActive = false;
		CurDialog.Typewriter.isActive = false;
		if(LeftData.HeroActor !=null){
			// Each remaining actor slides 3 units back the way it entered over 0.3 s; the 0.4 s
			// wait lets the tween finish before the models are destroyed.
			Vector3 OutOffset = LeftData.HeroActor.transform .localPosition + OffSet;
			iTween.MoveTo (LeftData.HeroActor.gameObject, iTween.Hash ("position",OutOffset , "EaseType", iTween.EaseType.linear, "time", 0.3f, "islocal", true));
		}
		if(RightData.HeroActor !=null){
			Vector3 OutOffset = RightData.HeroActor.transform .localPosition - OffSet;
			iTween.MoveTo (RightData.HeroActor.gameObject, iTween.Hash ("position",OutOffset , "EaseType", iTween.EaseType.linear, "time", 0.3f, "islocal", true));
		}
		yield return  new WaitForSeconds (0.4f);
		if(LeftData.HeroActor != null) Destroy (LeftData.HeroActor.gameObject);
		if(RightData.HeroActor != null) Destroy (RightData.HeroActor.gameObject);
		Go_WinMask.SetActive (false);
		Singleton<UIWindowController>.Instance.CloseWindow("StoryModeWin",true);
	}

	private void OnBtnBack()
	{
		// A Back or Escape during a plot-opened story records the skip so OnPreClose runs the
		// close callback.
		if (Biz.isOpenByPlot) {
			isSkipByPlot = true;
		}
		StartCoroutine("ReplyInfo");
	}

	private void Btn_FastForwardOnClick()
	{
		// The time scale is saved only on the first click, so repeated clicks cannot overwrite the
		// original with 2.
		if (timeScaleBeforeFastForward < 0f) timeScaleBeforeFastForward = Time.timeScale;
		Time.timeScale = 2f;
	}

	// for open window
	protected override void OnPreOpen ()
	{
		base.OnPreOpen ();
		isSkipByPlot = false;
		// Loads the story scene, then finds its parts by name; a "HeroStroy" object with these
		// children must exist.
		Singleton<UIWindowController> .Instance.LoadHeroStroy();
		HeroStroy = GameObject.Find ("HeroStroy");
		StoryLight = HeroStroy.transform.Find("StoryLight").GetComponent<Light>();
		HeroStroycamera = HeroStroy.transform.Find("HeroCamera").GetComponent<Camera> ();
		Hero_Position = HeroStroy.transform.Find("Hero_Position").gameObject;
		HeroStroycamera.enabled = true;
		StoryLight.gameObject.SetActive (true);
		Go_WinMask.SetActive (false);
		// Every opening starts with the right-hand bubble as current and no bubble marked in use
		// by this code.
		CurDialog = DownDialog;
		SpareDialog = UpDialog;
	}

	// add delegate
	protected override void AddSubscribe ()
	{
		base.AddSubscribe ();
		Biz = windowBiz as StoryWinBiz;
		// A supplied cache is shared by reference, so entries GetTalkInfo loads and the Clear in
		// OnPreClose also affect Biz.AnimationClipDict.
		if (Biz.AnimationClipDict != null) {
			AnimationClipDict = Biz.AnimationClipDict;
		}
		if (Biz.IsOpenTrigger) {
			HomeCameraMgr.Instance.IsAcceptOperation = false;
		}
		Btn_FastForward.gameObject.SetActive (Biz.isOpenByPlot);
		MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
		// Clicking skips the wait only when the current stage is a MainStage; elsewhere it only
		// speeds the typing.
		isClickSkip = stage != null;
		nextTime = 1.2f;
	}

	// for after open
	protected override void OnAfterOpen ()
	{
		base.OnAfterOpen ();
		WinMsg.RegisterMsg (WinMsgType.DialogueComplete,StartDialogue);
		Btn_Back.onClick.AddListener (OnBtnBack);
		Btn_FastForward.onClick.AddListener (Btn_FastForwardOnClick);
		GetTalkInfo ();
		// The 0.3 s delay lets GetTalkInfo fill the list and clip cache before FirstEnter spawns
		// actors.
		Invoke ("FirstEnter", 0.3f);
	}

	// for clearing operation and after close
	protected override void OnAfterClose ()
	{
		base.OnAfterClose ();
		WinMsg.SendMsg (WinMsgType.StoryOver);
	}

	// for clearing operation and pre cloase
	protected override void OnPreClose ()
	{
		base.OnPreClose ();
		WinMsg.UnregisterMsg (WinMsgType.DialogueComplete,StartDialogue);
		Btn_Back.onClick.RemoveAllListeners ();
		Btn_FastForward.onClick.RemoveAllListeners ();
		// Restores the time scale saved by fast-forward and resets the sentinel for the next
		// opening.
		if (timeScaleBeforeFastForward >= 0f) {
			Time.timeScale = timeScaleBeforeFastForward;
			timeScaleBeforeFastForward = -1f;
		}
		if (Biz.IsOpenTrigger) {
			HomeCameraMgr.Instance.IsAcceptOperation = true;
		}
		HeroStroycamera.enabled = false;
		StoryLight.gameObject.SetActive(false);
		if (Singleton<UIWindowController>.Instance.IsWindowOpened ("ValuablesShowWin")) {
			Singleton<UIWindowController>.Instance.CloseWindow ("ValuablesShowWin",true);
		}
		// Windows opened outside a plot always run the close callback; plot-opened ones run it
		// only when skipped. The callback is cleared so it runs at most once.
		if (!Biz.isOpenByPlot) {
			if (Biz.closeCallback != null) {
				Biz.closeCallback ();
				Biz.closeCallback = null;
			}
		} else{
			if (Biz.closeCallback != null && isSkipByPlot) {
				Biz.closeCallback ();
				Biz.closeCallback = null;
			}
		}
		AnimationClipDict.Clear();
	}

	// for updating
	void Update()
	{
		// Counts down only while armed. When it expires, it advances once and disarms until the
		// next DialogueComplete message.
		if (!IsClickNext)
		{
			if (nextTime > 0)
				nextTime -= Time.deltaTime;
			else {
				DelayNext();
				IsClickNext = true;
			}
		}
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		// Speeds up the newest bubble. A negative nextTime makes an armed countdown expire on the
		// next frame; if it is not armed, StartDialogue later resets it to 1.2.
		CurDialog.Typewriter.charsPerSecond = quickenCharsPerSecond;
		if (isClickSkip) {
			nextTime = -1f;
		}
	}

	public bool OnEscapeClick ()
	{
		// Handles Escape only in the fully opened state, returning true to report it was consumed.
		if (windowState == WindowState.Opened)
		{
			this.OnBtnBack();
			return true;
		}
		return false;
	}
	
}
