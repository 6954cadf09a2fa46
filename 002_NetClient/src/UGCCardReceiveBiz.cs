/*
 * Builds the card lists for the receive window from raw ids. Each monster id is wrapped in a
 * UGCMonster and each tile id in a UGCTile, with 1 as the second argument. Null id lists leave the
 * matching list empty.
 */
using System.Collections.Generic;

public class UGCCardReceiveBiz : CatBizBase {
    //卡牌数据
    public List<UGCMonster> monsterList = new List<UGCMonster>();
    public List<UGCTile> tileList = new List<UGCTile>();

    //构造函数
    public UGCCardReceiveBiz(List<int> _monsterList, List<int> _tileList) {
        if (_monsterList != null) {
            for (int i = 0; i < _monsterList.Count; i++) {
                monsterList.Add(new UGCMonster(_monsterList[i], 1));
            }
        }

        if (_tileList != null) {
            for (int i = 0; i < _tileList.Count; i++) {
                tileList.Add(new UGCTile(_tileList[i], 1));
            }
        }
    }
}
