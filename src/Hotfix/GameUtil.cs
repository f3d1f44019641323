/*
 * Thin wrappers over Unity's object and component calls. A child path given as separate names is
 * joined with "/" for Transform.Find, so GetChildGameObject(go, "A", "B") looks up A/B below go.
 */
using UnityEngine;

namespace Hotfix
{
    /// <summary>
    /// 物体与组件的查找、添加与销毁
    /// </summary>
    public static class GameUtil
    {
        /// <summary>
        /// 按路径查找子物体上的组件
        /// </summary>
        public static T GetChildComponent<T>(GameObject go, params string[] path)
        {
            return GetChildGameObject(go, path).GetComponent<T>();
        }

        /// <summary>
        /// 按路径查找子物体
        /// </summary>
        public static GameObject GetChildGameObject(GameObject go, params string[] path)
        {
            // Find returns null for a path that does not exist, and the .gameObject access then
            // throws, so callers must pass a path that exists.
            return go.transform.Find(string.Join("/", path)).gameObject;
        }

        public static T GetComponent<T>(GameObject go)
        {
            return go.GetComponent<T>();
        }

        public static T AddComponent<T>(GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        public static T AddChildComponent<T>(GameObject go, params string[] path) where T : Component
        {
            return GetChildGameObject(go, path).AddComponent<T>();
        }

        public static void SafeDestroy(GameObject go)
        {
            // Unity's overloaded != also treats an object that was already destroyed as null, so
            // it is skipped as well.
            if (go != null)
            {
                Object.Destroy(go);
            }
        }

        public static GameObject GetGameObjectConvertedToTag(string tag)
        {
            return GameObject.FindWithTag(tag);
        }
    }
}
