/*
 * Keeps a current hero id and builds skill view data for it. The previous and next calls first
 * move the stored id through HeroModule.BizHero.GetNeighbor with -1 or 1, so repeated calls step
 * through heroes.
 */
using UnityEngine;
public class HeroSkillInfoBiz: CatBizBase
{
    public int ActorId;
    public HeroSkillInfoBiz(int _actorId)
    {
        ActorId = _actorId;
    }

    //英雄技能数据
    public SkillViewInfo GetCurHeroSkillViewInfo()
    {
        return GetHeroSkillViewInfo(ActorId);
    }

    public SkillViewInfo GetLastHeroSkillViewInfo()
    {
        // Overwrites ActorId, so later current-hero calls return this neighbor.
        ActorId = HeroModule.BizHero.GetNeighbor(ActorId, -1);
        return GetHeroSkillViewInfo(ActorId);
    }

    public SkillViewInfo GetNextHeroSkillViewInfo()
    {
        ActorId = HeroModule.BizHero.GetNeighbor(ActorId, 1);
        return GetHeroSkillViewInfo(ActorId);
    }

    private SkillViewInfo GetHeroSkillViewInfo(int _actorId)
    {
        SkillViewInfo info = null;
        // Builds a new instance on every call; nothing is cached.
        info = new SkillViewInfo(_actorId);
        return info;
    }

    
    public class SkillViewInfo
    {
        public int ActorId;
        public string HeroIconKey;
        public string HeroName;
        public SkillViewInfo(int _actorId)
        {
            ActorId = _actorId;
            RefActor refActor = RefActor.GetRefData(ActorId);
            HeroIconKey = refActor.HeadIcon;
            // The stored name is a text key, turned into display text by GameMessage.GetLang.
            HeroName = GameMessage.GetLang(refActor.Name);
        }
    }
}
