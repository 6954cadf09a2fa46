// Stand-in for the game's servers: the friend invitations' part of a role (its invitation code, who
// invited it with its level and hero count then, the invitation task tiers it took), kept with the
// rest of players.json.
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerStore
    {
        public partial class Role
        {
            /// <summary>The role's invitation code (empty until first asked for).</summary>
            public string InviteCode = string.Empty;
            /// <summary>The player who invited this role (0: none), and the role's team level and hero count when it entered the code.</summary>
            public uint InvitedBy;
            public int InviteOldLevel;
            public int InviteOldHeroes;
            /// <summary>The reward tiers taken of each invitation task (RefFriendInvite id).</summary>
            public Dictionary<int, int> InviteGained = new Dictionary<int, int>();
        }
    }
}
