using UnityEngine;
/// <summary>
/// 角色资源名集合：预制体、动画控制器、各状态材质（UI、游戏、冰冻、死亡）、三套武器材质，以及音效库名称。
/// </summary>
public class ActorResString : object
{
    public string actor_prefab;// 人物或者怪物的prefab
    /// <summary>
    /// 动画所在的 AssetBundle 名称，战斗和展示各用一个动画控制器。
    /// </summary>
    public string actor_animator_ab;
    public string actor_battle_animator_controller;
    public string actor_exhibition_animator_controller;
    public string actor_gui_mat;// UI 材质
    public string actor_game_mat;// 游戏 材质
    public string actor_ice_mat;// 冰冻 材质
    public string actor_dead_mat;     // 死亡材质                      

    public string actor_wep_gui_mat_1; // 武器 UI 材质
    public string actor_wep_gui_mat_2; // 武器  UI 材质 
    public string actor_wep_gui_mat_3; // 武器 UI 材质

    public string actor_wep_game_mat_1;// 武器 游戏 材质
    public string actor_wep_game_mat_2;// 武器 游戏 材质
    public string actor_wep_game_mat_3;// 武器 游戏 材质

    public string actor_wep_ice_mat_1;  // 武器冰冻材质
    public string actor_wep_ice_mat_2;  // 武器冰冻材质
    public string actor_wep_ice_mat_3;  // 武器冰冻材质

    public string actor_wep_dead_mat_1;  // 武器死亡材质
    public string actor_wep_dead_mat_2;  // 武器死亡材质
    public string actor_wep_dead_mat_3;  // 武器死亡材质

    public string bank_name;//音效名称
}
