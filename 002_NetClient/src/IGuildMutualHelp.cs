/*
 * Asks the guild for help with a hero's shards, by hero id.
 */
using System;

public interface IGuildMutualHelp
{
    void GuildRequestHeroShardHelp(int _heroID, Action<bool> _callBack);
}
