/*
 * Spawns a Tips prefab with the given text under parent, or under the GUI root when parent is
 * null. It moves localPosition from from to to with OutCubic easing over time seconds, then
 * destroys the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Model
{
    /// <summary>
    /// 飘字提示
    /// </summary>
    public class TipsManager
    {
        /// <summary>
        /// 提示从from移动到to，用时time秒，然后销毁
        /// </summary>
        public void OpenTips(string text, Vector2 from, Vector2 to, float time, Transform parent = null)
        {
            // Unity's overloaded != sends the tip to the GUI root when the parent has already been
            // destroyed.
            GameObject tips = IO.assetManager.LoadGameObject("Tips", false, true, parent != null ? parent : IO.gui.transform, "UI");
            tips.GetComponent<Text>().text = text;
            tips.transform.localPosition = from;
            DOTween.To(() => tips.transform.localPosition, x => tips.transform.localPosition = x, to, time).SetEase(Ease.OutCubic).OnComplete(delegate
            {
                Object.Destroy(tips);
            });
        }
    }
}
