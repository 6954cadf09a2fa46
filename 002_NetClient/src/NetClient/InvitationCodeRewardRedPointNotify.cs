/*
 * An empty message body: Size is zero, Pack writes nothing, and Unpack reads nothing and always
 * returns true.
 */
namespace NetClient
{
	//推送被邀请人领取邀请码奖励的红点
	public class InvitationCodeRewardRedPointNotify : IProtoBody
    {

        public InvitationCodeRewardRedPointNotify()
        {
        }

        override internal int Size
        {
            get {
                return 0;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            return true;
        }
    };

}
