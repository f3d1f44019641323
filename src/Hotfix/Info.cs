using UnityEngine;
using LitJson;
using Model;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Hotfix
{
    public class Info
    {
        /// <summary>
        /// 容器状态
        /// </summary>
        public InfoState state;
        /// <summary>
        /// 容器
        /// </summary>
        public GameObject container;
        
        /// <summary>
        /// 打开容器
        /// </summary>
        public virtual void OpenPanel()
        {
        }
        /// <summary>
        /// 关闭容器
        /// </summary>
        public virtual void ClosePanel()
        {
        }
        /// <summary>
        /// 检查容器是否存在
        /// </summary>
        /// <returns></returns>
        public bool ContainerExist()
        {
            if (container == null)
            {
                return false;
            }
            return true;
        }
    }

}
