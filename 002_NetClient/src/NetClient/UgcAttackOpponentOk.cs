/*
 * Carries two strings, _attacker_form_detail and _opponent_form, followed by four ushort seeds.
 * Pack writes the strings first and then the seeds in a fixed order, and Unpack reads them back in
 * exactly that order. All four seeds share one type, so swapping two reads would silently put
 * values in the wrong fields.
 */
using System.Text;

namespace NetClient
{
    public class UgcAttackOpponentOk : IProtoBody
    {
        public string _attacker_form_detail;

        public string _opponent_form;

        public ushort _seed_for_attacker_card;

        public ushort _seed_for_defender_card;

        public ushort _seed_for_attacker_crit_hit;

        public ushort _seed_for_defender_crit_hit;

        public UgcAttackOpponentOk()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                if (this._attacker_form_detail != null)
                {
                    size += Encoding.UTF8.GetByteCount(this._attacker_form_detail);
                }
                if (this._opponent_form != null)
                {
                    size += Encoding.UTF8.GetByteCount(this._opponent_form);
                }
                // 10 = 1 extra byte per string (2) + four 2-byte seeds (8). With forms of 12 and
                // 20 UTF-8 bytes, the total is 12 + 20 + 10 = 42.
                return size + 10;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(this._attacker_form_detail);
            ps.WriteUtf8StringZ(this._opponent_form);
            ps.WriteUInt16(this._seed_for_attacker_card);
            ps.WriteUInt16(this._seed_for_defender_card);
            ps.WriteUInt16(this._seed_for_attacker_crit_hit);
            ps.WriteUInt16(this._seed_for_defender_crit_hit);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                // A read failure at any step leaves the earlier fields updated and the later ones
                // untouched.
                this._attacker_form_detail = ps.ReadUtf8StringZ();
                this._opponent_form = ps.ReadUtf8StringZ();
                this._seed_for_attacker_card = ps.ReadUInt16();
                this._seed_for_defender_card = ps.ReadUInt16();
                this._seed_for_attacker_crit_hit = ps.ReadUInt16();
                this._seed_for_defender_crit_hit = ps.ReadUInt16();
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
