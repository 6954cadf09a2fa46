/*
 * Holds a confirm action and a cancel action given at construction and runs one of them when
 * ExcuteConfirm or ExcuteCancel is called, doing nothing for a null action.
 */
using System;
using UnityEngine;
using static HeroModule;
using NetClient;

public class BossInvadeConfirmBiz:CatBizBase
{
    private Action cancelCallBack;
    private Action confirmCallBack;
    public BossInvadeConfirmBiz(Action _confirmCallBack, Action _cancelCallBack)
    {
        confirmCallBack = _confirmCallBack;
        cancelCallBack = _cancelCallBack;
    }

    public void ExcuteConfirm ()
    {
        if (confirmCallBack != null)
        {
            confirmCallBack();
        }
    }

    public void ExcuteCancel ()
    {
        if (cancelCallBack != null)
        {
            cancelCallBack();
        }
    }
}
