/*
 * Shows an announcement portrait with a speech bubble. Each time the window is about to open, it
 * picks a random portrait id, puts that id's scene material on the portrait mesh and the matching
 * localized line in the bubble. The material is dropped from the mesh again after the window
 * closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AnnouncePortraitWin : UIBaseWindow
{

	#region Interface

	private MeshRenderer meshRenderer;
    private Text txtBubble;

	protected override void OnInitGUI()
	{
		base.OnInitGUI();

		meshRenderer = gameObject.GetChildControl<MeshRenderer>("Character_Portrait");
        txtBubble = gameObject.GetChildControl<Text>("Go_Bubble/Txt_Content");


	}

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        RandomPortrait();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        meshRenderer.material = null;
    }

    /// <summary>
    /// Unity's integer Random.Range excludes its upper bound, so a list of 4 ids gives an index
    /// from 0 to 3. The same id builds both the material name and the language key, so the portrait
    /// and its words always match.
    /// </summary>
    private void RandomPortrait()
    {
        int index = UnityEngine.Random.Range(0, GeneralDefine.AnnouncementPortraitList.Count);
        int portraitId = GeneralDefine.AnnouncementPortraitList[index];

        string materialName = StringUtil.StringBuild("Loading_Character_", portraitId);
        var materail = Singleton<LocalAssetMgr>.Instance.Load_LoadScenesMaterial(materialName);
        meshRenderer.material = materail;

        txtBubble.text = GameMessage.GetLang(StringUtil.StringBuild("AnnouncementWords_", portraitId));
    }

    #endregion

}
