/*
 * Resolves the project's named Unity layers to indices and derives a single-bit mask from each,
 * for use wherever Unity takes a layer mask. Every readonly field is set once in the static
 * constructor, on first access to the class. A few masks combine several layers. SetMaskLayer
 * assigns a layer index to a GameObject and, by default, to its whole child hierarchy.
 */
using UnityEngine;

public static class Layer
{	
	/// <summary>
	/// These are mutable statics that the static constructor reads. Any access to Layer, including
	/// a write to one of them, runs that constructor first, so changing them later never affects
	/// UILayer, UI3DLayer, TeamSkillEffectLayer or GameGuideLayer.
	/// </summary>
	public static string UILayerName = "UI";
	public static string GameGuideLayerName = "NewGuide";
	public static string TeamSkillEffectLayerName = "TeamSkillEffect";
	public static string UIThreeLayerName = "3DUI";

	/// <summary>
	/// Each index and mask pair is filled in the static constructor, and a mask is 1 shifted left
	/// by its index, so layer 8 gives 256.
	/// </summary>
	public static readonly int Ground;
	public static readonly int GroundMask ;

	public static readonly int WallLayer;
	public static readonly int WallLayerMask;

	public static readonly int Default;
	public static readonly int Gold;
	public static readonly int DefaultMask;
	public static readonly int DecorationMask;

	public static readonly int TeamMember;
	public static readonly int TeamMemberMask;

	public static readonly int MobLayer;
	public static readonly int MobLayerMask;

	public static readonly int UnitLayer;
	public static readonly int UnitLayerMask;

	public static readonly int PlayerLayer;
	public static readonly int PlayerLayerMask;

	public static readonly int PreviewLayer;
	public static readonly int PreviewLayerMask;

	public static readonly int UIEffectLayer;
	public static readonly int UIEffectLayerMask;

	public static readonly int UILayer;
	public static readonly int UILayerMask;

	public static readonly int GrassLayer;
	public static readonly int GrassLayerMask;

	public static readonly int IngoreCollisionLayer;
	public static readonly int IngoreCollisionLayerMask;

	public static readonly int InteractiveLayerMask;

	public static readonly int MotionBlurMask;

	public static readonly int BreakableLayer;
	public static readonly int BreakableLayerMask;

	public static readonly int LightingLayer;
	public static readonly int LightingLayerMask;

	public static readonly int UI3DLayer;
	public static readonly int UI3DLayerMask;

	public static readonly int TeamSkillEffectLayer;
	public static readonly int TeamSkillEffectLayerMask;

	public static readonly int JoyStickLayer;
	public static readonly int JoyStickLayerMask;

	public static readonly int MainCityLayer;
	public static readonly int MainCityLayerMask;

	public static readonly int LoadingLayer;
	public static readonly int LoadingLayerMask;

	public static readonly int MapTriggerLayer;
	public static readonly int MapTriggerLayerMask;

	public static readonly int EffectHighLayer;
	public static readonly int EffectHighLayerMask;

	public static readonly int HUDLayer;
	public static readonly int HUDLayerMask;

	public static readonly int GameGuideLayer;
	public static readonly int GameGuideLayerMask;

	public static readonly int StoryLayer;
	public static readonly int StoryLayerMask;

	/// <summary>
	/// NameToLayer returns -1 for a name missing from the project's layer settings. C# keeps only
	/// the low five bits of an int shift count, so 1 &lt;&lt; -1 becomes 1 &lt;&lt; 31 and that
	/// mask is int.MinValue rather than 0.
	/// </summary>
	static Layer()
	{
		Layer.Ground = LayerMask.NameToLayer("Ground");
		Layer.GroundMask = 1 << Layer.Ground;

		Layer.WallLayer = LayerMask.NameToLayer("Wall");
		Layer.WallLayerMask = 1 << Layer.WallLayer;

		Layer.Default = LayerMask.NameToLayer("Default");
		Layer.Gold = LayerMask.NameToLayer("Gold");
		// Looks the name up again instead of reusing Default, with the same result. Default is
		// Unity's built-in layer 0, so this is 1.
		Layer.DefaultMask = 1 << LayerMask.NameToLayer("Default");
		// Only half of each pair exists for these two: Decoration keeps no index and Gold no mask.
		Layer.DecorationMask = 1 << LayerMask.NameToLayer("Decoration");

		Layer.TeamMember = LayerMask.NameToLayer("TeamMember");
		Layer.TeamMemberMask = 1 << Layer.TeamMember;

        Layer.MobLayer = LayerMask.NameToLayer("Mob");
        Layer.MobLayerMask = 1 << Layer.MobLayer;

		Layer.UnitLayer = LayerMask.NameToLayer("Unit");
		Layer.UnitLayerMask = 1 << Layer.UnitLayer;

        Layer.PlayerLayer = LayerMask.NameToLayer("Player");
        Layer.PlayerLayerMask = 1 << Layer.PlayerLayer;

		Layer.PreviewLayer = LayerMask.NameToLayer("ModelPreview");
		Layer.PreviewLayerMask = 1 << Layer.PreviewLayer;


		Layer.UIEffectLayer = LayerMask.NameToLayer("UIEffect");
		Layer.UIEffectLayerMask = 1 << Layer.UIEffectLayer;

        Layer.UILayer = LayerMask.NameToLayer(Layer.UILayerName);
        Layer.UILayerMask = 1 << Layer.UILayer;

		Layer.GrassLayer = LayerMask.NameToLayer("Grass");
        Layer.GrassLayerMask = 1 << Layer.GrassLayer;

		// Backed by Unity's built-in TransparentFX layer, index 1, so its mask is 2.
		Layer.IngoreCollisionLayer = LayerMask.NameToLayer("TransparentFX");
		Layer.IngoreCollisionLayerMask = 1 << Layer.IngoreCollisionLayer;

		// Union of the ground and mob bits: with Ground at 8 and Mob at 9 it would be 256 | 512 =
		// 768.
		Layer.InteractiveLayerMask = Layer.GroundMask | Layer.MobLayerMask;

		// Reads masks assigned earlier in this constructor, so these combined masks must stay
		// after those assignments.
		Layer.MotionBlurMask = Layer.DefaultMask | Layer.GroundMask | Layer.MobLayerMask | Layer.TeamMemberMask;

		Layer.BreakableLayer = LayerMask.NameToLayer("Breakable");
		Layer.BreakableLayerMask = 1 << Layer.BreakableLayer;

		Layer.LightingLayer = LayerMask.NameToLayer("Lighting");
		Layer.LightingLayerMask = 1 << Layer.LightingLayer;

		Layer.UI3DLayer = LayerMask.NameToLayer(Layer.UIThreeLayerName);
		Layer.UI3DLayerMask = 1 << Layer.UI3DLayer;

		Layer.TeamSkillEffectLayer = LayerMask.NameToLayer(Layer.TeamSkillEffectLayerName);
		Layer.TeamSkillEffectLayerMask = 1 << Layer.TeamSkillEffectLayer;

		Layer.JoyStickLayer = LayerMask.NameToLayer("Joystick");
		Layer.JoyStickLayerMask = 1 << Layer.JoyStickLayer;

		Layer.MainCityLayer = LayerMask.NameToLayer ("MainCity");
		Layer.MainCityLayerMask = 1 << Layer.MainCityLayer;

		Layer.LoadingLayer = LayerMask.NameToLayer ("Loading");
		Layer.LoadingLayerMask = 1 << Layer.LoadingLayer;
		
		Layer.MapTriggerLayer = LayerMask.NameToLayer("MapTrigger");
		Layer.MapTriggerLayerMask = 1 << Layer.MapTriggerLayer;

		Layer.EffectHighLayer = LayerMask.NameToLayer ("EffectHigh");
		Layer.EffectHighLayerMask = 1 << Layer.EffectHighLayer;

		Layer.HUDLayer = LayerMask.NameToLayer ("HUD");
		Layer.HUDLayerMask = 1 << Layer.HUDLayer;

		Layer.GameGuideLayer = LayerMask.NameToLayer(Layer.GameGuideLayerName);
		Layer.GameGuideLayerMask = 1 << Layer.GameGuideLayer;

		Layer.StoryLayer = LayerMask.NameToLayer("Story");
		Layer.StoryLayerMask = 1 << Layer.StoryLayer;
	}

	/// <summary>
	/// Takes a layer index in Unity's 0 to 31 range, such as UILayer, not one of the Mask fields.
	/// With _recursion true it walks the hierarchy depth-first.
	/// </summary>
	public static void SetMaskLayer(GameObject _obj, int _layer, bool _recursion = true)
	{
		_obj.layer = _layer;
		if (_recursion)
		{
			// Only direct children are looped over here. Each child's own call handles its
			// descendants, so recursion depth equals hierarchy depth.
			int childCount = _obj.transform.childCount;

			for (int i = 0; i < childCount; i++)
			{
				Layer.SetMaskLayer(_obj.transform.GetChild(i).gameObject, _layer, _recursion);
			}
		}
	}
}
