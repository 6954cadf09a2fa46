/*
 * Holds a list of TrialGradeStarClient entries and converts it to and from a ProtoBodyStream as a
 * 16-bit count followed by each entry's own encoding. Size predicts the packed length, Pack writes
 * the count and then delegates to each entry, and Unpack reads the count and builds that many
 * entries. Unpack returns false at the first entry that fails, or when the stream raises
 * EosException.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class TrialQueryGradeStarProgressOk : IProtoBody
    {
        public List<TrialGradeStarClient> _grades;
        
        public TrialQueryGradeStarProgressOk()
        {
            this._grades = new List<TrialGradeStarClient>();
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < this._grades.Count; i++)
                {
                    size += this._grades[i].Size;
                }
                // The 2 covers the ushort count prefix. With three entries each reporting Size 5,
                // the result is 15 + 2 = 17.
                return size + 2;
            }
        }
        
        internal override void Pack(ProtoBodyStream ps)
        {
            // The count is written as 16 bits, so the list must hold at most 65535 entries for
            // Unpack to read back the same number.
            ps.WriteUInt16((ushort)this._grades.Count);
            for (int i = 0; i < this._grades.Count; i++)
            {
                this._grades[i].Pack(ps);
            }
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                ushort count = ps.ReadUInt16();
                // Entries are appended to _grades without clearing it first, so an instance that
                // already holds entries keeps them ahead of the new ones.
                for (ushort index = 0; index < count; index += 1)
                {
                    TrialGradeStarClient trialGradeStarClient = new TrialGradeStarClient();
                    if (!trialGradeStarClient.Unpack(ps))
                    {
                        result = false;
                        return result;
                    }
                    this._grades.Add(trialGradeStarClient);
                }
            }
            catch (ProtoBodyStream.EosException)
            {
                result = false;
                return result;
            }
            result = true;
            return result;
        }
    }
}
