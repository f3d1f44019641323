/*
 * A typed panel that shows or hides its container GameObject and sets state to match, logging only
 * the panel type when the container is missing.
 */
using UnityEngine;

namespace Hotfix
{
    public class PanelInfo:Info
    {
        public PanelType type;

        public override void OpenPanel()
        {
            if (ContainerExist())
            {
                state = InfoState.Open;
                container.SetActive(true);
            }
            else
            {
                // State is left as it was when there is no container.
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
