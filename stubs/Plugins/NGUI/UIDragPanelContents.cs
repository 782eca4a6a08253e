// Stand-in for the NGUI plug-in: drags on this object scroll the draggable panel above it.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
    // Found up the hierarchy when not set.
    [System.NonSerialized]
    public UIDraggablePanel draggablePanel;

    void OnDrag(Vector2 delta)
    {
        if (draggablePanel == null)
        {
            draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        }
        if (enabled && draggablePanel != null)
        {
            draggablePanel.Drag(delta);
        }
    }
}
