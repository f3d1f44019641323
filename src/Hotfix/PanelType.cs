namespace Hotfix
{
    /// <summary>
    /// 面板类型
    /// </summary>
    public enum PanelType
    {
        /// <summary>
        /// 加载
        /// </summary>
        Load,
        /// <summary>
        /// 设置
        /// </summary>
        Set,
        /// <summary>
        /// 退出
        /// </summary>
        Quit,
        /// <summary>
        /// 登录
        /// </summary>
        Login,
        /// <summary>
        /// 注册
        /// </summary>
        Register,
        /// <summary>
        /// 创建角色
        /// </summary>
        CreateUser,
        /// <summary>
        /// 离线状态
        /// </summary>
        OfflineInfo,
        /// <summary>
        /// 角色 主界面
        /// </summary>
        Main,
        /// <summary>
        /// 抽卡
        /// </summary>
        Lottery,
        /// <summary>
        /// 市场（物品交易）
        /// </summary>
        Market,
        /// <summary>
        /// 银行
        /// </summary>
        Bank,
        /// <summary>
        /// 商业
        /// </summary>
        Business,
        /// <summary>
        /// 背包
        /// </summary>
        Backpack,
        /// <summary>
        /// 合成界面
        /// </summary>
        Compose,
        /// <summary>
        /// 排行榜
        /// </summary>
        Ranking,
        /// <summary>
        /// 奖励界面
        /// </summary>
        Prize,
    }
}
