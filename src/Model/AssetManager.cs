/*
 * Loads assets from Resources by a path built from folder names plus the asset name, and can cache
 * them by that path. LoadGameObject then instantiates the prefab under a parent and gives the
 * clone the asset's name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Model
{
    /// <summary>
    /// 资源管理：从Resources加载预制体与资源
    /// </summary>
    public class AssetManager
    {
        readonly Dictionary<string, Object> cacheDic = new Dictionary<string, Object>();

        /// <summary>
        /// 实例化 Resources/path/name 预制体到parent下
        /// </summary>
        /// <param name="cache">保留加载的预制体供下次使用</param>
        /// <param name="logMissing">找不到时输出日志</param>
        public GameObject LoadGameObject(string name, bool cache, bool logMissing, Transform parent, params string[] path)
        {
            GameObject prefab = LoadAssetData<GameObject>(name, ".prefab", cache, logMissing, path);
            if (prefab == null)
            {
                // A missing prefab gives null here, so callers must check the result before using
                // it.
                return null;
            }
            GameObject go = Object.Instantiate(prefab, parent);
            // Instantiate names the copy "<name>(Clone)", and this line sets the plain asset name
            // back so later lookups by name work.
            go.name = name;
            return go;
        }

        /// <summary>
        /// 加载 Resources/path/name 资源（TextAsset、Sprite）
        /// </summary>
        public T LoadAssetData<T>(string name, string extension, bool cache, bool logMissing, params string[] path) where T : Object
        {
            // For example, name "LoginPanel" with path "UI", "Panel" gives "UI/Panel/LoginPanel".
            // Resources.Load takes paths without an extension, so the extension is used only in
            // the missing-asset log.
            string assetPath = string.Join("/", path) + "/" + name;
            if (cacheDic.TryGetValue(assetPath, out Object asset))
            {
                // The cache is keyed by path alone, so an asset cached as one type and requested
                // as an unrelated T fails this cast.
                return (T)asset;
            }
            T data = Resources.Load<T>(assetPath);
            if (data == null && logMissing)
            {
                Debug.Log("missing asset: " + assetPath + extension);
            }
            // Only assets that were found are cached, so a missing asset is looked up again with
            // Resources.Load on every call.
            if (data != null && cache)
            {
                cacheDic[assetPath] = data;
            }
            return data;
        }
    }
}
