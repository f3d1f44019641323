/*
 * A Button that also fires longClick once when it is held for holdTime seconds. Pointer down
 * records the time, and Update polls the elapsed time while the pointer stays down.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Model
{
    /// <summary>
    /// 长按按钮：按住超过holdTime秒触发longClick
    /// </summary>
    public class LongClickButton : Button, IPointerDownHandler, IPointerUpHandler
    {
        public UnityEvent longClick = new UnityEvent();
        public float holdTime = 1f;
        bool down;
        float downTime;

        public void OnPointerDown(PointerEventData eventData)
        {
            down = true;
            downTime = Time.time;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            down = false;
        }

        void Update()
        {
            // Example: with a press at Time.time 2.0 and holdTime 1, longClick fires on the first
            // Update at or after 3.0. Releasing earlier fires nothing. While the button is not
            // interactable, down stays set, so becoming interactable during the hold can still
            // fire it.
            if (down && interactable && Time.time - downTime >= holdTime)
            {
                // down is cleared before Invoke, so each press fires at most once.
                down = false;
                longClick.Invoke();
            }
        }
    }
}
