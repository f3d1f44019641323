/*
 * Keeps one PanelInfo per PanelType. OpenPanel instantiates UI/Panel/<type>Panel under the GUI
 * root on first use, or again when the old container is gone, and attaches a script of the same
 * name when that type exists. ClosePanel only hides the panel, while ClearPanel destroys it and
 * forgets it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hotfix
{
    /// <summary>
    /// 面板管理：面板为预制体 UI/Panel/类型Panel，挂同名脚本
    /// </summary>
    public class PanelManager
    {
        readonly Dictionary<PanelType, PanelInfo> panelDic = new Dictionary<PanelType, PanelInfo>();

        /// <summary>
        /// 打开面板，已存在则直接显示
        /// </summary>
        public PanelInfo OpenPanel(PanelType type)
        {
            if (!panelDic.TryGetValue(type, out PanelInfo panelInfo) || !panelInfo.ContainerExist())
            {
                panelInfo = new PanelInfo { type = type };
                panelInfo.container = Model.IO.assetManager.LoadGameObject(type + "Panel", false, true, Model.IO.gui.transform, "UI", "Panel");
                panelDic[type] = panelInfo;
                // Type.GetType with a name that is not assembly-qualified searches only the
                // calling assembly and the core library. A panel whose script is not found there
                // simply gets no script.
                Type script = Type.GetType(type + "Panel");
                if (script != null)
                {
                    panelInfo.container.AddComponent(script);
                }
            }
            panelInfo.OpenPanel();
            return panelInfo;
        }

        /// <summary>
        /// 隐藏面板
        /// </summary>
        public void ClosePanel(PanelType type)
        {
            // For a type that has never been opened, GetPanelInfo gives null and nothing happens.
            GetPanelInfo(type)?.ClosePanel();
        }

        /// <summary>
        /// 销毁面板
        /// </summary>
        public void ClearPanel(PanelType type)
        {
            PanelInfo panelInfo = GetPanelInfo(type);
            if (panelInfo != null)
            {
                GameUtil.SafeDestroy(panelInfo.container);
                panelDic.Remove(type);
            }
        }

        public void ClearAllPanels()
        {
            // ToList copies the keys first, because ClearPanel removes entries, and changing the
            // dictionary while looping over Keys would throw.
            foreach (PanelType type in panelDic.Keys.ToList())
            {
                ClearPanel(type);
            }
        }

        public PanelInfo GetPanelInfo(PanelType type)
        {
            // The result is null when the type is not registered.
            panelDic.TryGetValue(type, out PanelInfo panelInfo);
            return panelInfo;
        }
    }
}
