/*
 * Notification body of a new-stage flag, a stage byte and a Z-terminated UTF-8 text, packed and
 * read in that order.
 */
namespace NetClient{
public class GuildFightStageMarqueeNotify : IProtoBody {
public bool _new_stage;
public byte _stage;
public string _content;
public GuildFightStageMarqueeNotify() {}
 internal override int Size {
    get{
        int _s=0;
        if(_content!=null) {
            _s+=System.Text.Encoding.UTF8.GetByteCount(_content);
        }
        // Flag, stage and the text terminator take one byte each, so text "Go" gives 3+2 = 5.
        _s+=1+1+1;// sizeof string field
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteBool(_new_stage);
        ps.WriteByte(_stage);
        ps.WriteUtf8StringZ(_content);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _new_stage=ps.ReadBool();
        _stage=ps.ReadByte();
        _content=ps.ReadUtf8StringZ();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
