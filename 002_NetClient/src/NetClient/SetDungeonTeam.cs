/*
 * Wraps a single DungeonTeam as a protocol body and hands Size, Pack and Unpack to it, so the wire
 * form is exactly the team's own encoding.
 */
namespace NetClient
{
	public class SetDungeonTeam :
		IProtoBody
	{
		public DungeonTeam _dungeon_team = new DungeonTeam();

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				size += _dungeon_team.Size;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			_dungeon_team.Pack(ps);
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				if (!_dungeon_team.Unpack(ps))
				{ return false; }
			}
			catch( ProtoBodyStream.EosException )
			{
				return false;
			}
			return true;
		}

		#endregion
	}
}
