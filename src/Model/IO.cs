/*
 * Static slots for the GUI root and the base managers. Launcher.Awake fills them, and any code
 * that reads them must run after that.
 */
using UnityEngine;

namespace Model
{
    /// <summary>
    /// 底层管理器入口
    /// </summary>
    public static class IO
    {
        /// <summary>
        /// 界面根节点
        /// </summary>
        public static GameObject gui;
        public static AssetManager assetManager;
        public static TipsManager tipsManager;
        public static AdManager adManager;
        public static LoadSceneManager loadSceneManager;
    }
}
