/*
 * Carries one JSON text as a single UTF-8 string. Size is its encoded byte count plus one, and a
 * null _json sizes to just that one byte.
 */
using System;
using System.Text;

namespace NetClient
{
	public class JsonNotify : IProtoBody
	{
		public String _json;
		
		public JsonNotify()
		{
		}
		
		override internal int Size
		{
			get
			{
				int size = 0;
				if (_json != null) {
					size += Encoding.UTF8.GetByteCount(_json);
				}
				size += 1;
				return size;
			}
		}
	
		override internal void Pack(ProtoBodyStream ps)
		{
			ps.WriteUtf8StringZ(_json);
		}
	
		override internal bool Unpack(ProtoBodyStream ps)
		{
			try {
				_json = ps.ReadUtf8StringZ();
			} catch (ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}
	};

}
