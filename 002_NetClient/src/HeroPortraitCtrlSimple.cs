/*
 * A cut-down portrait with only the head icon, the class badge and the rank background and frame.
 * Awake binds the child controls by path, and SetContent sets the icon and then the rank.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroPortraitCtrlSimple : MonoBehaviour {

    Image imgBg;
    Image imgIcon;
    Image imgFrame;
    GameObject goClass;
    Image imgClass;
    Image imgClassBg;

    public void SetContent(int _actorId, int _rank)
    {
        SetHeroIcon(_actorId);
        SetRank(_rank);
    }

    public void SetHeroIcon(int _actorId)
    {
        // An id of 0 or below hides the icon and class badge, but SetContent still draws the rank
        // background and frame from the given rank.
        if (_actorId <= 0)
        {
            imgIcon.gameObject.SetActive(false);
            imgClass.gameObject.SetActive(false);
        }
        else
        {
            imgIcon.gameObject.SetActive(true);
            imgClass.gameObject.SetActive(true);
            var refActor = RefActor.GetRefData(_actorId);
            RefIcon.SetSprite(imgIcon, refActor.HeadIcon);
            // Class is 1-based in the actor data, so class 1 reads index 0.
            RefIcon.SetSprite(imgClass, Constant.HeroClassKeySet[refActor.Class - 1]);
        }
    }

    public void SetRank(int _rank)
    {
        // An out-of-range rank is clamped to the first or last key of each set.
        var bgIconKey = Constant.HeroHeadBgKeySet[Mathf.Clamp(_rank, 0, Constant.HeroHeadBgKeySet.Length - 1)];
        var frameIconKey = Constant.HeroHeadFrameKeySet[Mathf.Clamp(_rank, 0, Constant.HeroHeadFrameKeySet.Length - 1)];

        RefIcon.SetSprite(imgBg, bgIconKey);
        RefIcon.SetSprite(imgFrame, frameIconKey);
    }

    #region Unity Event
    void Awake() {
        BindController();
    }
    #endregion

    void BindController()
    {
        imgBg = UnityEngineExtends.GetChildControl<Image>(gameObject, "Img_Bg");
        imgIcon = UnityEngineExtends.GetChildControl<Image>(gameObject, "Img_Icon");
        imgFrame = UnityEngineExtends.GetChildControl<Image>(gameObject, "Img_Frame");
        goClass = transform.Find("Go_Class").gameObject;
        imgClass = UnityEngineExtends.GetChildControl<Image>(gameObject, "Go_Class/Img_Class");
        imgClassBg = UnityEngineExtends.GetChildControl<Image>(gameObject, "Go_Class/Img_ClassBg");
    }
}
