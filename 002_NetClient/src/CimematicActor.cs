/*
 * Wraps the Unity Animator on this object so callers can drive a character through animator
 * parameters. Move sets the NormalizeSpeed float and sets the BaseLayerAction integer to 1, and
 * Idle sets that integer to 0. Emote swaps an emotion clip through an override controller and
 * gives layer 1 full weight. The animator is only fetched in Start, so all of these calls need
 * Start to have run first. Whenever Unity calls OnAnimatorMove, the current speed goes to
 * ProcessMove, but only while the base layer is in a state tagged Move.
 */
using UnityEngine;
using System.Collections.Generic;

public class CinematicActor : MonoBehaviour {

	#region FSM references
	public static int IdleAction = 0;
	public static int MoveAction = 1;
	
	private static int BaseLayerIndex = 0;
	private static int EmoteLayerIndex = 1;
	
	private static int NextActionParamterHash = Animator.StringToHash("BaseLayerAction");
	private static int NormalizeSpeedParamterHash = Animator.StringToHash("NormalizeSpeed");
	
	public AnimatorStateInfo AnimatorStateInfo_BaseLayer
    {
        get { return __animator.GetCurrentAnimatorStateInfo(BaseLayerIndex); }
    }
	#endregion
	
	#region member methods for animator
	void Start () 
	{
		__animator = GetComponent<Animator>();		
	}
	
	void OnAnimatorMove()
	{
		// Checking the tag accepts every state tagged Move, and the transition check stops a blend
		// between two states from counting as movement.
		if( AnimatorStateInfo_BaseLayer.IsTag("Move")  && !__animator.IsInTransition(BaseLayerIndex) )
		{			
			//Move_Start_LeftFoot  ----------entering a loop (To be safe, we use tag instead)		
			float moveSpeed = __animator.GetFloat(NormalizeSpeedParamterHash);						
			ProcessMove(moveSpeed);
			
		}
	}
	
	void OnPlayWalkEffect(float _param)
	{

	}
	
	void OnPlayRunEffect(float _param)
	{
		
	}
	
	private int NextBaseLayerAction
	{
		get { return __animator.GetInteger(NextActionParamterHash); }
		set { __animator.SetInteger(NextActionParamterHash,value); }
	}
	
	#endregion
	#region member variables for movement
	private Animator __animator;
	private float __moveSpeed = 0;
	#endregion
	#region member methods for movement
	
	private void ProcessMove(float _moveSpeed)
    {
       
    }
	
	#endregion
	#region exposed API for movement
	public void Move(float _normalizeSpeed)
	{
		__animator.SetFloat(NormalizeSpeedParamterHash,_normalizeSpeed);
		NextBaseLayerAction = MoveAction;
	}
	
	public void Idle()
	{
		NextBaseLayerAction = IdleAction;
	}
	#endregion
	#region member variables for emotion
		public List<AnimationClip> emotionList = new List<AnimationClip>();
		private Emotion __currentEmotion = Emotion.Normal;
	#endregion
	#region exposed API for emotion

	public Emotion CurrentEmotion
	{
		get { return __currentEmotion;}
	}
	
	public void Emote(Emotion _emotion,float _inDuration,float _keepDuration,float _outDuration)
	{
		AnimatorOverrideController overrideController = new AnimatorOverrideController();
		overrideController.runtimeAnimatorController = __animator.runtimeAnimatorController;
		
		// Emotion values index emotionList by their integer value, so the list needs entries for
		// both the current and the requested emotion. For example, going from 0 to 2 makes the
		// slot of emotionList[0] play emotionList[2].
		AnimationClip takeClip = emotionList[((int)_emotion)];
		overrideController[emotionList[(int)__currentEmotion]] = takeClip;
		
		__animator.runtimeAnimatorController = overrideController;
		__animator.SetLayerWeight(EmoteLayerIndex,1);
		
		__currentEmotion = _emotion;
		
	}
	#endregion
}
