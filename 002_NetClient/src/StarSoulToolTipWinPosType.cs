/// <summary>
/// The window a star soul tooltip opens from, which sets where StarSoulToolTipWin stands.
/// </summary>
public enum StarSoulToolTipWinPosType
{
    StarSoul,       //星魂界面
    StarSoulMain,   //星魂主界面
    UpGrade,        //星魂升级界面
}
