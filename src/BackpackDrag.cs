/*
 * Moves a backpack icon under the pointer and passes it to the main screen on drop. Begin sets the
 * flag and moves the icon under the GUI root before the backpack panel is cleared, then turns on
 * the main panel's mask and node style. Drag follows the mouse only while the flag is set. End
 * clears the flag, hands itself to MainPanel.SetNode and resets the node style.
 */
using UnityEngine;
using Hotfix;
using Model;
using UnityEngine.EventSystems;

public class BackpackDrag : MonoBehaviour
{
    public UserItemDTO data;

    public bool drag;

    public void InitDrag(UserItemDTO data)
    {
        this.data = data;
    }

    public void OnBeginDrag(BaseEventData data)
    {
        drag = true;
        // Reparenting happens first, so the icon is no longer under the backpack panel when that
        // panel is cleared.
        transform.SetParent(Model.IO.gui.transform);
        Hotfix.IO.panelManager.ClearPanel(PanelType.Backpack);
        MainPanel mainPanel = GameUtil.GetComponent<MainPanel>(Hotfix.IO.panelManager.GetPanelInfo(PanelType.Main).container);
        mainPanel.SetMask(drag);
        mainPanel.SetNodeStyle(drag);
    }

    public void OnDrag(BaseEventData data)
    {
        //拖拽
        if (drag && RectTransformUtility.ScreenPointToLocalPointInRectangle(GameUtil.GetComponent<RectTransform>(Model.IO.gui), Input.mousePosition, null, out Vector2 pos))
        {
            // pos is in the GUI root's local space, which matches the icon's new parent.
            transform.localPosition = pos;
        }
    }

    public void OnEndDrag(BaseEventData data)
    {
        drag = false;
        MainPanel mainPanel = GameUtil.GetComponent<MainPanel>(Hotfix.IO.panelManager.GetPanelInfo(PanelType.Main).container);
        mainPanel.SetNode(this);
        mainPanel.SetNodeStyle(drag);
    }
}
