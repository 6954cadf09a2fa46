/*
 * A background window with no behaviour beyond UIBaseWindow.
 */
using UnityEngine;

public class ArenaBgWin : UIBaseWindow
{
}
