/// <summary>
/// SDK callback type codes, each given an explicit int so that an incoming number maps straight
/// onto a member by cast. The values run from 0 to 38 with one hole at 22. Several entries cover
/// the same area in more than one form, such as the two game-message codes and the three Google
/// Play inventory codes.
/// </summary>
public enum SDKCallBackType
{	
    /// <summary>
    /// Every value is written out, so inserting a member never shifts existing codes; C# accepts
    /// duplicate enum values silently, so a new code must be checked by hand for uniqueness.
    /// </summary>
    SDKCALLBACK_INIT_FINISH             =   0,          //初始化回调
    SDKCALLBACK_VERSION_UPDATE_FINISH   =   1,      //版本更新回调
    SDKCALLBACK_LOGIN                   =   2,                  //登陆回调
    SDKCALLBACK_LOGOUT                  =   3,                 //击登出按钮回调
    SDKCALLBACK_SHOW_GAME_MSG           =   4,             //显示游戏小信(旧)  
    SDKCALLBACK_PAY_ORDERID             =   5,            //获取订单ID回调
    SDKCALLBACK_USERCENTER_LIST         =   6,        //用户中心列表回调
    SDKCALLBACK_CHECK_PROCESS           =   7,          //SDK检测龙卷风进程
    SDKCALLBACK_GET_UDID                =   8,               //获取UDID
    SDKCALLBACK_YAYA                    =   9,               //YaYa相关
    SDKCALLBACK_OPEN_PHP_SIGN_LOGIN     =   10,    //sohupass特殊需求：登陆游戏
    SDKCALLBACK_SDCARD_MEMORY_SIZE      =   11,     //获取SDCard内存大小
    SDKCALLBACK_SHOW_GAME_LOADING       =   12,      //显示游戏loading,隐藏sdk Tip
    SDKCALLBACK_RETURN_GAME             =   13,            //返回游戏
    SDKCALLBACK_GAME_CLEAR_TOKEN        =   14,       //游戏清除TOKEN
    SDKCALLBACK_PLATFORM_INFO           =   15,          //获取当前支持的平台功能列表
    SDKCALLBACK_SAVE_LOCAL_FILE         =   16,        //保存数据到本地文件
    SDKCALLBACK_DELET_LOCAL_FILE        =   17,       //删除本地文件数据
    SDKCALLBACK_Purchased_Items1        =   18,      //安卓GooglePlay库存查询回调(查询消耗品库存)
    SDKCALLBACK_Purchased_Items2        =   19,      //安卓GooglePlay库存查询回调(查询非消耗品库存)
    SDKCALLBACK_Assits_Copy_Finish      =   20,    //助手拷贝资源完成
    SDKCALLBACK_Purchased_Items3        =   21,      //GooglePlay库存完成
    /// <summary>
    /// 22 is unassigned between 21 and 23, so an incoming 22 cast to this enum has no name and
    /// fails Enum.IsDefined.
    /// </summary>
    SDKCALLBACK_GET_AndroidSign         =   23,       //获取Android 包SIGN
    SDKCALLBACK_GET_Android_DEVICETYPE  =   24,       //获取Android 设备类型(H/M/L)
    SDKCALLBACK_GET_Role_CreateTime     =   25,   //获取角色创建时间
    SDKCALLBACK_SHOW_DOWNLOADTIP        =   26,        //显示下载Tip
    SDKCALLBACK_JalriZoAPI              =   27,      //通过JalriZoApi直接打开网页
    SDKCALLBACK_LoginUserInfo           =   28,      //登陆用户信息
    SDKCALLBACK_RefresUserCenterWin     =   29,    //刷新用户中心界面
    SDKCALLBACK_AccountBindState        =   30,       //账号绑定状态
    SDKCALLBACK_BindFailTips            =   31,           //绑定账号失败提示
    SDKCALLBACK_SHOW_GAME_MESSAGE       =   32,      //显示游戏小消息
    SDKCALLBACK_IsHaveBindTask          =   33,         //获取是否有绑定任务
    SDKCALLBACK_YouMi                   =   34,                  //油米视频
    SDKCALLBACK_En_RestAPI              =   35,             //REST API回调
    SDKCALLBACK_PayCallBack             =   36,            //付款回调
    SDKCALLBACK_LemonTapjoyPushState    =   37,   //检察Lemon是否已安装
    SDKCALLBACK_SHOWSDKTIP              =   38,            //显示SDKTip
}
