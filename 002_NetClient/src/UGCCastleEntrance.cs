/*
 * Runs the button menu that floats over the castle in the world view and stays turned toward the
 * camera. Awake binds the four buttons and the lock icons of the defend and tile buttons, and
 * InitController places the menu under the HUD canvas and sets its follow target. SetButtonState
 * compares world map progress with the UGCUnlockStep setting, and the defend and tile buttons
 * refuse to open their windows while that lock is on. The lock stays off until SetButtonState is
 * first called.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UGCCastleEntrance : FollowGameObject
{
	private Button btnCastleInfo;

	private Button btnDefend;

	private Button btnTile;

	private Button btnCultivate;

	private GameObject defendlock;

	private GameObject tileLock;

	/// <summary>
	/// One lock shared by the defend and tile buttons; the info and upgrade buttons ignore it.
	/// </summary>
	private bool isLockBtn;

	private void BtnCastleInfo_OnClick()
	{
		UGCHeadquartersInfoBiz model = new UGCHeadquartersInfoBiz();
		Singleton<UIWindowController>.Instance.OpenWindow("HeadquartersInfoWin", model, null);
	}

	private void BtnDefend_OnClick()
	{
		if (this.isLockBtn)
		{
			GameMessage.TipsMessage(GameMessage.GetLang("UgcUnlockTips"), 200f, 1f);
			return;
		}
		UGCDefenseDeployBiz model = new UGCDefenseDeployBiz();
		Singleton<UIWindowController>.Instance.OpenWindow("UGCDefenseDeployWin", model, null);
	}

	private void BtnTile_OnClick()
	{
		if (this.isLockBtn)
		{
			GameMessage.TipsMessage(GameMessage.GetLang("UgcUnlockTips"), 200f, 1f);
			return;
		}
		// All windows close before the tile editor opens, whereas the defend window opens on top
		// of them.
		Singleton<UIWindowController>.Instance.CloseAllWindow();
		UGCTileEditBiz model = new UGCTileEditBiz();
		Singleton<UIWindowController>.Instance.OpenWindow("UGCTileEditWin", model, null);
	}

	private void BtnCultivate_OnClick()
	{
		UGCCardListBiz model = new UGCCardListBiz(UGCCardListBiz.Category.All);
		Singleton<UIWindowController>.Instance.OpenWindow("UGCCardListWin", model, null);
	}

	private void Awake()
	{
		this.btnCastleInfo = base.gameObject.GetChildControl<Button>("Go_BtnList/Btn_Info");
		this.btnDefend = base.gameObject.GetChildControl<Button>("Go_BtnList/Btn_Monster");
		this.btnTile = base.gameObject.GetChildControl<Button>("Go_BtnList/Btn_Trap");
		this.btnCultivate = base.gameObject.GetChildControl<Button>("Go_BtnList/Btn_Upgrade");
		this.defendlock = this.btnDefend.transform.Find("Go_Lock").gameObject;
		this.tileLock = this.btnTile.transform.Find("Go_Lock").gameObject;
		this.btnCastleInfo.onClick.AddListener(new UnityAction(this.BtnCastleInfo_OnClick));
		this.btnDefend.onClick.AddListener(new UnityAction(this.BtnDefend_OnClick));
		this.btnTile.onClick.AddListener(new UnityAction(this.BtnTile_OnClick));
		this.btnCultivate.onClick.AddListener(new UnityAction(this.BtnCultivate_OnClick));
	}

	public void InitController(Transform _target, Vector3 _localOffset)
	{
		if (SingletonMonoBehaviour<HUDRoot>.IsValid())
		{
			// Without a valid HUD root, the object keeps its current parent.
			base.transform.SetParentEx(SingletonMonoBehaviour<HUDRoot>.Instance.canvas01.transform, Vector3.zero, Quaternion.identity, Vector3.one);
		}
		this.followObj = _target;
		this.localOffset = _localOffset;
	}

	public void SetButtonState()
	{
		WorldMapModel worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
		int intValue = RefGeneral.GetIntValue("UGCUnlockStep", 0);
		// Locked while the base island step is below the setting: step 2 with a setting of 3 locks
		// both buttons, and a step equal to it unlocks them.
		this.isLockBtn = (worldMapModel.Baseislandstep < intValue);
		if (this.defendlock.activeSelf != this.isLockBtn)
		{
			this.defendlock.gameObject.SetActive(this.isLockBtn);
		}
		if (this.tileLock.activeSelf != this.isLockBtn)
		{
			this.tileLock.gameObject.SetActive(this.isLockBtn);
		}
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();
		// Copying the camera rotation after the follow update keeps the menu facing the screen.
		base.transform.rotation = CameraManager.MainWorldCamera.transform.rotation;
	}
}
