/// <summary>
/// HeroHall copies the lucky-draw model's activity state into isInActivityLuckDraw. It re-raises
/// the model's change as its own ActivityLuckDrawStateChangeEvent, so listeners attach to the
/// building instead of the model. It also answers two unlock checks from other singletons: whether
/// the configured unlock stage has any stars, and whether the VIP level meets the soul box unlock.
/// </summary>
public class HeroHall : UnStableBuilding
{
    private LuckDrawModel luckDrawModel;

    private HeroSoulBoxModel heroSoulBoxModel;

	public  delegate void HeroHallHandler();

    public event HeroHallHandler ActivityLuckDrawStateChangeEvent;

    private bool m_isInActivityLuckDraw=false;

    public HeroHall(BuildingData _data):base(_data)
    {   
        luckDrawModel = Singleton<PersistentMgr>.Instance.GetInterface<LuckDrawModel>();
        heroSoulBoxModel = Singleton<PersistentMgr>.Instance.GetInterface<HeroSoulBoxModel>();
        // The state is copied at construction, so the property is right before the first change
        // event.
        isInActivityLuckDraw = luckDrawModel.isInActivityLuckDraw;
        luckDrawModel.ActivityLuckdrawStateChangeEvent += OnActivityLuckDrawStateChange;

    }
    ~HeroHall()
    {
        luckDrawModel.ActivityLuckdrawStateChangeEvent -= OnActivityLuckDrawStateChange;
    }

    public bool isInActivityLuckDraw
    {
        get { return m_isInActivityLuckDraw; }
        private set
        {
            m_isInActivityLuckDraw = value;
        }
    }
    //星撼抽卡是否达到开始星撼抽卡的关卡
    public bool isConditionalStageReached
    {
        get
        {
            ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            // The stage counts as reached once its star count is above zero.
            return (chapterModel.GetChallengeStarData(Singleton<GeneralDefine>.Instance.LuckdrawUnLockStageCondition)>0);
        }
    }

    public bool IsHeroSoulBoxAcitivited()
    {
        return Singleton<CharacterMgr>.Instance.VipLevel.Value >= heroSoulBoxModel.heroSoulBoxVipUnlock;
    }

    private void OnActivityLuckDrawStateChange()
    {
        // The property is updated before the event is raised, so handlers read the new state.
        isInActivityLuckDraw = luckDrawModel.isInActivityLuckDraw;
        if (ActivityLuckDrawStateChangeEvent != null)
        {
            ActivityLuckDrawStateChangeEvent();
        }
    }
}
