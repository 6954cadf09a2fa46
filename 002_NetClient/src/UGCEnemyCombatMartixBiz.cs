/*
 * Pairs a combat matrix with an integer index, both set once by the constructor and exposed
 * read-only; it adds no other behaviour.
 */
using UnityEngine;

public class UGCEnemyCombatMartixBiz : CatBizBase
{
    private UGCCombatMartix m_Martix;
    public UGCCombatMartix martix
    {
        get { return m_Martix; }
        private set { m_Martix = value; }
    }

    private int m_Index;
    public int index
    {
        get { return m_Index; }
        private set { m_Index = value; }
    }

    public UGCEnemyCombatMartixBiz(UGCCombatMartix _martix, int _index)
    {
        this.martix = _martix;
        this.index = _index;
    }
}
