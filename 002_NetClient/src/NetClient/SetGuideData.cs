/*
 * Sends a length-prefixed list of raw bytes: Pack writes a 16-bit count and then each byte, and
 * Unpack reads the count and appends that many bytes.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class SetGuideData :
		IProtoBody
	{
		public List<byte> _guide = new List<byte>();

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				size += _guide.Count;
				// Two bytes are for the count and each entry is one byte, so five entries give 5+2
				// = 7.
				size += 2;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			ps.WriteUInt16( (ushort)_guide.Count );
			for ( int _guide_i = 0; _guide_i < _guide.Count; ++_guide_i)
			{
				ps.WriteByte( _guide[_guide_i] );
			}
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				ushort _guide_size = ps.ReadUInt16();
				for ( int _guide_i = 0; _guide_i < _guide_size; ++_guide_i)
				{
					_guide.Add(ps.ReadByte());
				}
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
