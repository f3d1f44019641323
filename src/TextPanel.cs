/*
 * On Start, waits two seconds through the timer manager, then clears logs of the Text type.
 */
using UnityEngine;

public class TextPanel : MonoBehaviour
{
    void Start()
    {
        InitPanel();
    }

    public void InitPanel()
    {
        Hotfix.IO.timerManager.TimerStart(2f, () =>
        {
            Hotfix.IO.logManager.ClearLog(Hotfix.LogType.Text);
        });
    }
}
