/*
 * Drives the camera of the novice hero-selection stage between an overview of three hero models
 * and a close shot of each. Awake finds the models, gives them GUI materials and actor
 * controllers, and places the camera at the overview. LookHero only sets a target pose and a chain
 * of completion callbacks. Update then eases the camera toward the target each frame, and
 * UpdatePos runs the pending callback once the position arrives, which may set the next target.
 * isMoving and a NoviceStageCloseOrOpenCreateRoleWin message (0 when a move starts, 1 when it
 * ends) report the transition to other code.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class NoviceStageCameraMgr : MonoBehaviour
{
	/// <summary>
	/// Camera poses per view. Awake converts the Eul values into the _Rot quaternions for the
	/// starting pose, while LookHero converts them again on every SetCameraPosAndRot call.
	/// </summary>
	public Vector3 Race_111_Pos = new Vector3 (150.87f, 3217.06f, -1065.01f);
	public Vector3 Race_111_Eul = new Vector3 (355.24f, 208f, 354.78f);

	public Vector3 Race_120_Pos = new Vector3 (150.48f, 3217.18f, -1067.66f);
	public Vector3 Race_120_Eul = new Vector3 (357.09f, -217.27f, 4.32f);

	public Vector3 Race_125_Pos = new Vector3 (143.84f, 3217.84f, -1068.18f);
	public Vector3 Race_125_Eul = new Vector3 (11.7f, 122.83f, 9.46f);

	public Vector3 AllHero_Pos = new Vector3 (151.58f, 3216.22f, -1064.03f);
	public Vector3 AllHero_Eul = new Vector3 (342.99f, 194.75f, 353.52f);

	private GameObject Race_111;
	private GameObject Race_120;
	private GameObject Race_125;
	public GameObject CameraGo;
	
	private Quaternion Race_111_Rot;
	private Quaternion Race_120_Rot;
	private Quaternion Race_125_Rot;
	private Quaternion AllHero_Rot;

	/// <summary>
	/// -1 matches no hero id and is not 0, so a first LookHero call with 0, 111, 120 or 125 takes
	/// the branch for leaving a hero view, even though the camera starts on the overview.
	/// </summary>
	private int curHeroId = -1;

	public float moveCameraDamping = 0.3f;
	public Vector3 desPos = new Vector3 ();
	public Quaternion desRot = new Quaternion ();
	/// <summary>
	/// SmoothDamp velocities per component, carried across frames and across successive targets.
	/// </summary>
	private float curPosXVel = 0;
	private float curPosYVel = 0;
	private float curPosZVel = 0;
	private float curRotXVel = 0;
	private float curRotYVel = 0;
	private float curRotZVel = 0;
	private float curRotWVel = 0;

	private bool isMoving = false;
	
	#region AwakeInit

	private void Awake()
	{
		Race_111_Rot = Quaternion.Euler(Race_111_Eul);
		Race_120_Rot = Quaternion.Euler(Race_120_Eul);
		Race_125_Rot = Quaternion.Euler(Race_125_Eul);
		AllHero_Rot = Quaternion.Euler(AllHero_Eul);

		// Each model root must hold a body child and a weapon child with these exact names.
		// transform.Find returns null for a missing child, which makes the .gameObject access
		// throw.
		Race_111 = transform.Find("Race_111").gameObject;
		Race_120 = transform.Find("Race_120").gameObject;
		Race_125 = transform.Find("Race_125").gameObject;

		GameObject Race_111_Body = Race_111.transform.Find("Race_111").gameObject;
		GameObject Race_111_Weapon = Race_111.transform.Find("Race_111_Weapon_2").gameObject;
		GameObject Race_120_Body = Race_120.transform.Find("Race_120").gameObject;
		GameObject Race_120_Weapon = Race_120.transform.Find("Race_120_Weapon_2").gameObject;
		GameObject Race_125_Body = Race_125.transform.Find("Race_125").gameObject;
		GameObject Race_125_Weapon = Race_125.transform.Find("Race_125_Weapon_2").gameObject;
		
		Material fake_Race_111_body_mat = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial("Race_111_GUI");
		Race_111_Body.GetComponent<SkinnedMeshRenderer>().material = fake_Race_111_body_mat;
		Race_111_Weapon.GetComponent<SkinnedMeshRenderer>().material = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial("Race_111_wep_GUI_2");

		Race_120_Body.GetComponent<SkinnedMeshRenderer>().material = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial("Race_120_GUI");
		Race_120_Weapon.GetComponent<SkinnedMeshRenderer>().material = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial("Race_120_wep_GUI_2");
		
		Race_125_Body.GetComponent<SkinnedMeshRenderer>().material = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial("Race_125_GUI");
		Race_125_Weapon.GetComponent<SkinnedMeshRenderer>().material = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial("Race_125_wep_GUI_2");

		CameraGo = transform.Find("SelectionCamera").gameObject;
		// A PhysicsRaycaster lets EventSystem pointer events hit 3D colliders seen through this
		// camera.
		UGUITool.AddMissingComponent<PhysicsRaycaster>(CameraGo);
		
		// Each controller sits on the body's parent, the model root, and is given its hero id.
		NoviceActorCtrl Race_111_Ctrl = UGUITool.AddMissingComponent<NoviceActorCtrl>(Race_111_Body.transform.parent.gameObject);
		Race_111_Ctrl.Init(111);
		NoviceActorCtrl Race_120_Ctrl = UGUITool.AddMissingComponent<NoviceActorCtrl>(Race_120_Body.transform.parent.gameObject);
		Race_120_Ctrl.Init(120);
		NoviceActorCtrl Race_125_Ctrl = UGUITool.AddMissingComponent<NoviceActorCtrl>(Race_125_Body.transform.parent.gameObject);
		Race_125_Ctrl.Init(125);
		
		// Target and actual pose start out equal, so Update moves nothing until LookHero sets a
		// new target.
		desPos = AllHero_Pos;
		desRot = AllHero_Rot;
		CameraGo.transform.position = AllHero_Pos;
		CameraGo.transform.rotation = AllHero_Rot;
	}

	#endregion

	#region Update

	float newPosX;
	float newPosY;
	float newPosZ;
	float newRotX;
	float newRotY;
	float newRotZ;
	float newRotW;
	/// <summary>
	/// Called once when the camera comes within 0.1 of desPos; a callback may set the next step.
	/// </summary>
	private System.Action lookEndFunction;
	
	private void Update()
	{
		UpdatePos ();
		UpdateRot ();
	}
	
	/// <summary>
	/// Stops once within 0.1 units, without snapping onto the target. The callback is copied and
	/// cleared before it runs because the chained callbacks in LookHero assign the next
	/// lookEndFunction from inside themselves; clearing it afterwards would erase that next step.
	/// </summary>
	private void UpdatePos()
	{
		if (Vector3.Distance (CameraGo.transform.position, desPos) < 0.1)
		{
			if(lookEndFunction != null)
			{
				System.Action endFunction = lookEndFunction;
				lookEndFunction = null;
				endFunction();
			}
			return;
		}

		newPosX = Mathf.SmoothDamp(CameraGo.transform.position.x, desPos.x, ref curPosXVel, moveCameraDamping);
		newPosY = Mathf.SmoothDamp(CameraGo.transform.position.y, desPos.y, ref curPosYVel, moveCameraDamping);
		newPosZ = Mathf.SmoothDamp(CameraGo.transform.position.z, desPos.z, ref curPosZVel, moveCameraDamping);

		CameraGo.transform.position = new Vector3 (newPosX, newPosY, newPosZ);
	}
	
	/// <summary>
	/// Eases the four quaternion components separately toward desRot, independently of the position
	/// and of any callback.
	/// </summary>
	private void UpdateRot()
	{
		if (Vector3.Distance (CameraGo.transform.eulerAngles, desRot.eulerAngles) < 0.01)
			return;

		// q and -q describe the same rotation, so flipping the target when the dot product is
		// negative makes the components ease the shorter way round instead of through a half-turn.
		float sign = Quaternion.Dot(CameraGo.transform.rotation, desRot) < 0 ? -1f : 1f;
		newRotX = Mathf.SmoothDamp(CameraGo.transform.rotation.x, desRot.x * sign, ref curRotXVel, moveCameraDamping);
		newRotY = Mathf.SmoothDamp(CameraGo.transform.rotation.y, desRot.y * sign, ref curRotYVel, moveCameraDamping);
		newRotZ = Mathf.SmoothDamp(CameraGo.transform.rotation.z, desRot.z * sign, ref curRotZVel, moveCameraDamping);
		newRotW = Mathf.SmoothDamp(CameraGo.transform.rotation.w, desRot.w * sign, ref curRotWVel, moveCameraDamping);
		
		CameraGo.transform.rotation = new Quaternion (newRotX, newRotY, newRotZ, newRotW);
	}

	#endregion

	private void SetCameraPosAndRot(Vector3 _pos, Vector3 _rot)
	{
		desPos = _pos;
		desRot = Quaternion.Euler(_rot);
	}

	#region ToHero 转向英雄

	/// <summary>
	/// _heroId:
	/// 111、120、125：转向对应英雄
	/// 注：heroId0的话代表无英雄
	/// </summary>
	public void LookHero(int _heroId)
	{
		// From a hero view, moving to another hero takes two legs. First the camera goes to the
		// overview with all three models shown; then the first callback sends it to the chosen
		// hero; finally the second callback hides the other two models, clears isMoving and sends
		// 1. Example: at 120, LookHero(111) passes the overview, reaches 111's pose, then hides
		// 120 and 125. Repeating the current id does nothing.
		if (curHeroId == _heroId)
			return;

		if (curHeroId != 0)//当前是其他英雄视角
		{
			if (_heroId == 111)
			{
				isMoving = true;
				MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin, 0);
				Race_111.SetActive (true);
				Race_120.SetActive (true);
				Race_125.SetActive (true);
				SetCameraPosAndRot (AllHero_Pos, AllHero_Eul);
				lookEndFunction = delegate {
					SetCameraPosAndRot (Race_111_Pos, Race_111_Eul);
					lookEndFunction = delegate {
						Race_125.SetActive (false);
						Race_120.SetActive (false);
						isMoving = false;
						MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin, 1);
					};
				};
			}
			else if (_heroId == 120)
			{
				isMoving = true;
				MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin, 0);
				Race_111.SetActive (true);
				Race_120.SetActive (true);
				Race_125.SetActive (true);
				SetCameraPosAndRot (AllHero_Pos, AllHero_Eul);
				lookEndFunction = delegate {
					SetCameraPosAndRot (Race_120_Pos, Race_120_Eul);
					lookEndFunction = delegate {
						Race_111.SetActive (false);
						Race_125.SetActive (false);
						isMoving = false;
						MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin, 1);
					};
				};
			}
			else if (_heroId == 125)
			{
				isMoving = true;
				MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin, 0);
				Race_111.SetActive (true);
				Race_120.SetActive (true);
				Race_125.SetActive (true);
				SetCameraPosAndRot (AllHero_Pos, AllHero_Eul);
				lookEndFunction = delegate {
					SetCameraPosAndRot (Race_125_Pos, Race_125_Eul);
					lookEndFunction = delegate {
						Race_111.SetActive (false);
						Race_120.SetActive (false);
						isMoving = false;
						MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin, 1);
					};
				};
			}
			else if (_heroId == 0)
			{
				// Going back to the overview cancels any pending callback and reports the end at
				// once, while the camera is still easing back.
				SetCameraPosAndRot (AllHero_Pos, AllHero_Eul);
				lookEndFunction = null;
				Race_111.SetActive (true);
				Race_120.SetActive (true);
				Race_125.SetActive (true);
				isMoving = false;
				MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin, 1);
			}	
		}
		else//当前所有英雄视角
		{
			// From the overview, the camera goes straight to the hero in a single leg, with one
			// callback that hides the other two models.
			isMoving = true;
			MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin, 0);
			if (_heroId == 111)
			{
				SetCameraPosAndRot (Race_111_Pos, Race_111_Eul);
				lookEndFunction = delegate {
					Race_125.SetActive (false);
					Race_120.SetActive (false);
					isMoving = false;
					MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin, 1);
				};
			}
			else if (_heroId == 120)
			{
				SetCameraPosAndRot (Race_120_Pos, Race_120_Eul);
				lookEndFunction = delegate {
					Race_111.SetActive (false);
					Race_125.SetActive (false);
					isMoving = false;
					MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin, 1);
				};
			}
			else if (_heroId == 125)
			{
				SetCameraPosAndRot (Race_125_Pos, Race_125_Eul);
				lookEndFunction = delegate {
					Race_111.SetActive (false);
					Race_120.SetActive (false);
					isMoving = false;
					MsgSender.SendMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin, 1);
				};
			}
		}

		// Recorded at once, before the move finishes, so a call made during a transition picks its
		// branch from the new id.
		curHeroId = _heroId;
	}

	#endregion

	/// <summary>
	/// True from the start of a move toward a hero until its last callback runs. Going back to the
	/// overview clears it immediately.
	/// </summary>
	public bool GetIsMoving()
	{
		return isMoving;
	}
}
