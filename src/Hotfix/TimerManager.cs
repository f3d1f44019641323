/*
 * Delays a callback by running a coroutine on IO.manager, so that object must exist and be active.
 * WaitForSeconds counts scaled game time, so the delay stretches when timeScale is below 1.
 */
using System.Collections;
using UnityEngine;

namespace Hotfix
{
    /// <summary>
    /// 计时器
    /// </summary>
    public class TimerManager
    {
        /// <summary>
        /// seconds秒后调用callback
        /// </summary>
        public void TimerStart(float seconds, TimerDelegate callback)
        {
            IO.manager.StartCoroutine(Timer(seconds, callback));
        }

        IEnumerator Timer(float seconds, TimerDelegate callback)
        {
            yield return new WaitForSeconds(seconds);
            callback();
        }
    }
}
