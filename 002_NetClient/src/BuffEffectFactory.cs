/*
 * Builds a buff effect from a buff config id or config record. Every type, including 1, yields a
 * CommonBuffEffect, and a missing config yields null.
 */
using System;

public class BuffEffectFactory
{
    public static BuffEffect Create(int _refDataId, int skillId)
    {
        RefBuffInfo refData = RefBuffInfo.GetRefData(_refDataId);

        return Create(refData, skillId);
    }

    public static BuffEffect Create(RefBuffInfo _refData, int skillId)
    {
        if (_refData == null)
        {
            return null;
        }
        switch (_refData.Type)
        {
            case 1:
            default:
                return new CommonBuffEffect(_refData , skillId);
        }
    }
}
