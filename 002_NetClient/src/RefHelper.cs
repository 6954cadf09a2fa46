namespace CatRef
{
    /// <summary>
    /// Table lookups of the battle preload.
    /// </summary>
    public static class RefHelper
    {
        /// <summary>
        /// The row of a small monster (a Mob) that the stage places itself: the RefActor when the
        /// actor is a Mob listed in the stage's dungeonHeroIds, otherwise null.
        /// </summary>
        public static RefActor GetSmallMonsterData(int _actorId, int _stageId)
        {
            RefNetBattleSeting setting = RefNetBattleSeting.GetRefData(_stageId);
            if (setting == null || setting.dungeonHeroIds == null || !setting.dungeonHeroIds.Contains(_actorId))
            {
                return null;
            }
            RefActor refActor = RefActor.GetRefData(_actorId);
            return refActor != null && refActor.ActorType == EActorType.Mob ? refActor : null;
        }
    }
}
