/*
 * Fills a hero portrait widget: a head icon with a class badge, a rank-coloured background and
 * frame, an optional level label and an optional star sprite. Awake resolves every child control
 * by its path once, so the public setters only work after the object has been awakened. SetContent
 * is the usual entry point and sets the four parts in turn. Each setter can also be called alone
 * to refresh one part. Hero data comes from RefActor, and every sprite is applied through RefIcon
 * by key.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroPortraitCtrl : MonoBehaviour {

    Image imgBg;
    Image imgIcon;
    Image imgFrame;
    GameObject goClass;
    Image imgClass;
    Image imgClassBg;
    GameObject goLevel;
    Text txtLevel;
    GameObject goStarLevel;
    Image imgStar;

    public void SetContent(int _actorId, int _rank, int _level, int _starLevel)
    {
        SetHeroIcon(_actorId);
        // Actor id 0 marks an empty slot, which gets the quality-0 background and frame instead of
        // a rank colour.
        if (_actorId == 0)
        {
            SetBlankRank();
        }
        else
        {
            SetRank(_rank);
        }

        SetLevel(_level);
        SetStarLevel(_starLevel);
    }

    public void SetHeroIcon(int _actorId)
    {
        if (_actorId <= 0)
        {
            imgIcon.gameObject.SetActive(false);
            imgClass.gameObject.SetActive(false);
            imgClassBg.gameObject.SetActive(false);
        }
        else
        {
            imgIcon.gameObject.SetActive(true);
            imgClass.gameObject.SetActive(true);
            imgClassBg.gameObject.SetActive(true);
            var refActor = RefActor.GetRefData(_actorId);
            RefIcon.SetSprite(imgIcon, refActor.HeadIcon);
            // Class is 1-based in the actor data, so class 1 reads index 0 of each class key set.
            RefIcon.SetSprite(imgClass, Constant.HeroClassKeySet[refActor.Class - 1]);
            RefIcon.SetSprite(imgClassBg, Constant.HeroClassBgKeySet[refActor.Class - 1]);
        }
    }

    public void SetBlankRank()
    {
        RefIcon.SetSprite(imgBg, "equipQualityBG_0");
        RefIcon.SetSprite(imgFrame, "equipQualityFrame_0");
    }

    public void SetRank(int _rank)
    {
        // Rank is clamped into each key set separately, so an out-of-range rank shows the nearest
        // end: with five keys, rank 7 uses index 4 and rank -1 uses index 0.
        var bgIconKey = Constant.HeroHeadBgKeySet[Mathf.Clamp(_rank, 0, Constant.HeroHeadBgKeySet.Length - 1)];
        var frameIconKey = Constant.HeroHeadFrameKeySet[Mathf.Clamp(_rank, 0, Constant.HeroHeadFrameKeySet.Length - 1)];

        RefIcon.SetSprite(imgBg, bgIconKey);
        RefIcon.SetSprite(imgFrame, frameIconKey);
    }

    public void SetLevel(int _level)
    {
        if (_level <= 0)
        {
            goLevel.SetActive(false);
        }
        else
        {
            goLevel.SetActive(true);
            txtLevel.text = _level.ToString();
        }
    }

    public void SetStarLevel(int _starLevel)
    {
        if (_starLevel <= 0)
        {
            goStarLevel.SetActive(false);
        }
        else
        {
            goStarLevel.SetActive(true);
            // One sprite stands for the whole star count, and star level 1 reads index 0.
            RefIcon.SetSprite(imgStar, Constant.HeroStarKeySet[_starLevel - 1]);
        }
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
        goLevel = transform.Find("Go_Level").gameObject;
        txtLevel = UnityEngineExtends.GetChildControl<Text>(gameObject, "Go_Level/Txt_Level");
        // The same Img_StarLevel node is both the object toggled on and off and the Image that
        // receives the star sprite.
        goStarLevel = transform.Find("Img_StarLevel").gameObject;
        imgStar = UnityEngineExtends.GetChildControl<Image>(gameObject, "Img_StarLevel");
    }
}
