using System;

/// <summary>
/// Values are explicit, so members can be reordered, but existing numbers must not change.
/// </summary>
public enum PerformerActionType
{
	Talk = 0,    //说话
	Move = 1,    //移动
	Action = 2,    //动作
    MoveToPos = 3,    //移动到位置
    Show = 4,    //显示
    Hide = 5,    //隐藏
	ScreenDialogue = 6,    //全屏对话
    Action2 = 7,
    PlayEffect = 8,    //播放特效
    OpenCage = 9,    //打开牢笼
}
