/*
 * Reports a blast at an x/z position for a skill instance, together with the caster id, anger and
 * a list of FSHitResult bodies that may be empty. The fixed fields come first, then a 2-byte count
 * and each hit result's own variable-length encoding. Size therefore sums the nested Size values
 * on top of the fixed part.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class FSMineBlastNotify : IProtoBody
    {
        public float _x;
        public float _z;
        public uint _skill_inst_id;
        public byte _idx;
        public byte _id;
        public ushort _caster_hero_inst_id;
        public ushort _anger;
        public List<FSHitResult> _hit_results = new List<FSHitResult>();// 可空


        public FSMineBlastNotify()
        {
        }

        internal override int Size
        {
            get
            {
				var size = 0;
                for (int i = 0; i < _hit_results.Count; ++i)
                {
					size += _hit_results[i].Size;
                }
				// 20 = 4+4+4+1+1+2+2 for the fixed fields plus 2 for the hit-result count. Two hit
				// results with all lists empty add 77 each, giving 174.
				size += 20;
				return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
			ps.WriteFloat(_x);
			ps.WriteFloat(_z);
			ps.WriteUInt32(_skill_inst_id);
			ps.WriteByte(_idx);
			ps.WriteByte(_id);
			ps.WriteUInt16(_caster_hero_inst_id);
			ps.WriteUInt16(_anger);
			ps.WriteUInt16((ushort)_hit_results.Count);
			for (int i = 0; i < _hit_results.Count; ++i)
			{
			_hit_results[i].Pack(ps);
			}
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
            _x = ps.ReadFloat();
            _z = ps.ReadFloat();
            _skill_inst_id = ps.ReadUInt32();
            _idx = ps.ReadByte();
            _id = ps.ReadByte();
            _caster_hero_inst_id = ps.ReadUInt16();
            _anger = ps.ReadUInt16();
			{
				var len = ps.ReadUInt16();
				for (int i = 0; i < len; ++i)
				{
				var x = new FSHitResult();
				// A hit result that fails to decode stops the read with false, and earlier results
				// stay in _hit_results.
				if (!x.Unpack(ps))
				{
				return false;
                }
				_hit_results.Add(x);
				}
			}
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
