/*
 * Wraps one opponent's info in a reactive property so a view can subscribe to it.
 */
using UniRx;

public class AsyncArenaTeamInfoBiz : CatBizBase {
    public ReactiveProperty<OpponentInfo> mOpponentInfo = new ReactiveProperty<OpponentInfo>();

    public AsyncArenaTeamInfoBiz(OpponentInfo OpponentInfo) {
         mOpponentInfo.Value = OpponentInfo;
    }
}
