/*
 * Loads a scene asynchronously in a coroutine and publishes the progress in process as a
 * percentage. The callback, if any, is called once the load is done.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Model
{
    /// <summary>
    /// 异步加载场景
    /// </summary>
    public class LoadSceneManager : MonoBehaviour
    {
        /// <summary>
        /// 加载进度 0~100
        /// </summary>
        public int process;

        public void LoadScene(string sceneName, Action callback, string path)
        {
            StartCoroutine(Load(sceneName, callback, path));
        }

        IEnumerator Load(string sceneName, Action callback, string path)
        {
            process = 0;
            // The scene is addressed as path/sceneName, for example "Scene/Login".
            AsyncOperation operation = SceneManager.LoadSceneAsync(path + "/" + sceneName);
            while (!operation.isDone)
            {
                // Progress from 0 to 1 is scaled and truncated, so 0.456 becomes 45. The value is
                // set to 100 only after the load is done.
                process = (int)(operation.progress * 100);
                yield return null;
            }
            process = 100;
            callback?.Invoke();
        }
    }
}
