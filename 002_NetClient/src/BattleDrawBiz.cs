/*
 * Holds the items gained from a draw battle and a close callback that the view can set.
 */
using System;
using System.Collections.Generic;

public class BattleDrawBiz : CatBizBase
{
    public List<ItemStack> Getitem;

    public Action CloseEvent;
    public BattleDrawBiz(List<ItemStack> _getitem)
    {
        Getitem = _getitem;
    }   
}
