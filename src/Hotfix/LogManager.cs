/*
 * Shows one log panel per LogType. The panel is built from the prefab UI/Panel/<type>Panel on
 * first use and reused while its container exists. ClearLog destroys the panel and drops its
 * entry, so the next OpenLog builds it again.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Hotfix
{
    /// <summary>
    /// 日志管理：日志为预制体 UI/Panel/类型Panel，挂同名脚本
    /// </summary>
    public class LogManager
    {
        readonly Dictionary<LogType, LogInfo> logDic = new Dictionary<LogType, LogInfo>();

        /// <summary>
        /// 显示日志
        /// </summary>
        public void OpenLog(LogType type, string log)
        {
            // A cached entry whose container no longer exists is rebuilt and replaces the old
            // entry.
            if (!logDic.TryGetValue(type, out LogInfo logInfo) || !logInfo.ContainerExist())
            {
                logInfo = new LogInfo { type = type };
                logInfo.container = Model.IO.assetManager.LoadGameObject(type + "Panel", false, true, Model.IO.gui.transform, "UI", "Panel");
                logInfo.logText = GameUtil.GetChildComponent<Text>(logInfo.container, "Text");
                // The script type is found by the same "<type>Panel" name that the prefab uses.
                logInfo.container.AddComponent(Type.GetType(type + "Panel"));
                logDic[type] = logInfo;
            }
            // The text is set before the panel is shown.
            logInfo.SetLog(log);
            logInfo.OpenPanel();
        }

        /// <summary>
        /// 销毁日志
        /// </summary>
        public void ClearLog(LogType type)
        {
            if (logDic.TryGetValue(type, out LogInfo logInfo))
            {
                GameUtil.SafeDestroy(logInfo.container);
                logDic.Remove(type);
            }
        }
    }
}
