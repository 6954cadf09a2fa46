/// <summary>
/// Holds one rob battle's two sides and its outcome. Hero and enemy each carry an actor id, level,
/// battle value, skill id, long-range flag and name through plain get/set properties, and IsWin
/// tells whether the hero side won. RobBattleWin reads these to fill the name, level and power
/// labels, spawn both actors and pick which side attacks.
/// </summary>
public class RobBattleModel {
    public RobPlayerModel hero;
    public RobPlayerModel enemy;

    private bool isWin;

    public bool IsWin
    {
        get { return isWin; }
        set { isWin = value; }
    }

    public class RobPlayerModel
    {
        private int actorId;
        public int GetActorId
        {
            get { return actorId; }
            set { actorId = value; }
        }

        private int level;
        public int GetLevel
        {
            get { return level; }
            set { level = value; }
        }

        private int battleValue;
        public int GetBattleValue
        {
            get { return battleValue; }
            set { battleValue = value; }
        }

        private int skillId;
        public int GetSkillId
        {
            get { return skillId; }
            set { skillId = value; }
        }

        private bool isLongRange;
        public bool IsLongRange
        {
            get { return isLongRange; }
            set { isLongRange = value; }
        }

        private string name;
        public string GetName
        {
            get { return name; }
            set { name = value; }
        }
    }
}
