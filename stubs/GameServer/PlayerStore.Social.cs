// Stand-in for the game's servers: the social part of a role's data (the quests, achievements and
// counts the quests read, friends, requests and the blacklist with today's energy gifts, private
// chat lines, mails, the online time and the online rewards taken, the items these gave) and of
// the server's data (the last world chat lines, the next mail id), kept with the rest of
// players.json.
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerStore
    {
        /// <summary>One chat line: who sent it to whom (0: the world), with the sender's face as the client shows it.</summary>
        public class ChatLine
        {
            public uint From;
            public string FromName = string.Empty;
            public int FromIcon;
            public int FromLevel;
            public uint To;
            public string ToName = string.Empty;
            public int ToIcon;
            public int ToLevel;
            public string Content = string.Empty;
            /// <summary>Seconds since 2014-01-01, the game's server time.</summary>
            public uint Time;
        }

        /// <summary>A mail in a role's mailbox; an item is {item id, count}.</summary>
        public class Mail
        {
            public uint Id;
            /// <summary>Seconds since 2014-01-01.</summary>
            public uint Time;
            public string Sender = string.Empty;
            public string Title = string.Empty;
            public string Content = string.Empty;
            public bool Read;
            public List<int[]> Items = new List<int[]>();
        }

        public partial class Role
        {
            /// <summary>The day (days since 1970, this machine's time) the daily parts below belong to.</summary>
            public long SocialDay;
            /// <summary>The server's quest counts (the game's QuestServerCountType) the quests read.</summary>
            public Dictionary<int, uint> QuestCounts = new Dictionary<int, uint>();
            /// <summary>The daily quests completed today, and the liveness point of the last chest taken today.</summary>
            public List<uint> DailyDone = new List<uint>();
            public int DailyChest;
            public List<uint> AchievementsDone = new List<uint>();
            /// <summary>The achievements the client has shown, ';'-joined as it sends them.</summary>
            public string AchievementShow = string.Empty;
            /// <summary>The achievement points of the last point chest taken.</summary>
            public int AchievementChest;
            /// <summary>The quest guide step the client saved (TaskSetGuideData).</summary>
            public uint QuestGuide;

            /// <summary>Player ids: the friends, those who asked to be friends, the blacklist.</summary>
            public List<uint> Friends = new List<uint>();
            public List<uint> FriendRequests = new List<uint>();
            public List<uint> Blacklist = new List<uint>();
            /// <summary>Today's energy gifts: the friends it was sent to, those whose gift waits to be taken, how many were taken.</summary>
            public List<uint> EnergySentTo = new List<uint>();
            public List<uint> EnergyFrom = new List<uint>();
            public int EnergyTaken;

            public List<ChatLine> PrivateChat = new List<ChatLine>();
            public List<Mail> Mails = new List<Mail>();
            public bool WelcomeMailGiven;

            /// <summary>Seconds in the world before the running session, and until when the running one is counted (Unix seconds).</summary>
            public long OnlineSeconds;
            public long OnlineCountedTo;
            /// <summary>The online rewards taken: reward id n is bit n-1.</summary>
            public uint OnlineRewards;
            /// <summary>When the role was last seen in the world (seconds since 2014-01-01).</summary>
            public uint LastSeen;
        }

        public partial class Data
        {
            /// <summary>The last world chat lines, oldest first.</summary>
            public List<ChatLine> WorldChat = new List<ChatLine>();
            public uint NextMailId = 1;
        }

        public List<ChatLine> WorldChat { get { return data.WorldChat; } }

        public uint NewMailId()
        {
            return data.NextMailId++;
        }
    }
}
