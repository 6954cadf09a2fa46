/*
 * Stores a guild icon id set by command and maps it to an icon string.
 */
using UnityEngine;

public class GuildIconChangeBiz : CatBizBase
{
	GuildBaseData guildBaseData;

	public GuildIconChangeBiz()
	{
	}

	public string guildIcon
	{
		// Looked up on each read, so it reflects the latest UpdateGuildIconId call.
		get{return GuildBaseData.GetIconById(guildBaseData.Icon);}
	}

	//Command
	public void UpdateGuildIconId(int _iconId)
	{
		guildBaseData.Icon = _iconId;
	}
	
}
