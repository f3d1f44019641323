/*
 * A log panel: SetLog stores the text and shows it in logText, and opening or closing shows or
 * hides the container and records the matching state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Hotfix
{
    public class LogInfo:Info
    {
        public LogType type;
        public string log;
        public Text logText;

        /// <summary>
        /// logText must be assigned before this is called, because the label is written directly.
        /// </summary>
        public void SetLog(string log)
        {
            this.log = log;
            logText.text = log;
        }
        
        public override void OpenPanel()
        {
            if (ContainerExist())
            {
                state = InfoState.Open;
                container.SetActive(true);
            }
            else
            {
                // With no container the state is left unchanged and only the log type name is
                // logged.
                Debug.Log(type.ToString()+":null");
            }
        }
        
        public override void ClosePanel()
        {
            if (ContainerExist())
            {
                state = InfoState.Close;
                container.SetActive(false);
            }
            else
            {
                Debug.Log(type.ToString()+":null");
            }
        }
    }

}
