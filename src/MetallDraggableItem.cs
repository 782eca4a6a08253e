/*
 * Lets an element slot spawn a draggable copy when the player swipes within a set angle range,
 * moves that copy with the touch, and reports its final world position on release. OnDrag creates
 * the copy through InSeleted once the swipe is both inside the angle range and longer than the
 * slot's width. UnSeleted, called from OnPress on release, destroys the copy. The static DragItem
 * holds the single live copy shared by every instance, so only one drag runs at a time.
 */
using UnityEngine;
using System;

// 根据材料拖动出的原料
public class MetallDraggableItem : MonoBehaviour
{
    // 拖动出界面后，original有鼠标点击方向，中下方向
    public delegate void DragFinishDelegate(GameObject original, Vector3 dragGlobalVc3);
    // 触发拖动行为
    public delegate void InSeletedDelegate(GameObject original, GameObject drag);

    public DragFinishDelegate onDragFinish;
    public InSeletedDelegate onSeleted;

    [System.Serializable]
    public class DragAngle
    {
        public float startAngle;
        public float endAngle;
    }

    public UIDraggablePanel dragPanel;
    
    public GameObject parentObj;
    /// <summary>
    /// Local z given to the dragged copy, in parentObj space, after each move.
    /// </summary>
    public float dragItemZorder = 0;
    public DragAngle dragAngle;
    

    Camera camera_;
    Vector3 downPosiVc3_;
    /// <summary>
    /// Scroll scale saved in Awake and restored when a drag ends.
    /// </summary>
    Vector3 dragPanelScale_;
    bool enabledDrag_ = true; // 允许拖动

    // 带到熔炼炉中的原料，该原料为拖动前元素的复制品
    public static MetallDraggableItem DragItem = null;

    void Awake()
    {
        camera_ = UIManager.GetInstance().GetUICamera().camera;
        if (dragPanel)
        {
            dragPanelScale_ = dragPanel.scale;
        }
    }

    // 可以用来控制是否可以拖动，比如，当前点击的背包项目，原料已经满足且前放置的是同类时，不允许拖出的情况
    public void SetDragEnabled(bool enabled)
    {
        enabledDrag_ = enabled;
    }

    /// <summary>
    /// Returns the delta's direction in degrees, from -180 to 180; a straight downward delta (0,
    /// -1) gives -90.
    /// </summary>
    private float GetAngle(Vector2 delta)
    {
        //弧度转角度 （弧度 - > 角度 ） * 180 / 3.1415927f);
        return (float)(Mathf.Atan2(delta.y, delta.x) * 180 / 3.1415927f);
    }

    void OnPress(bool isDown)
    {
        if (isDown)
        {
            downPosiVc3_ = camera_.ScreenToWorldPoint(UICamera.lastTouchPosition);
        }
        else
        {
            UnSeleted();
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (!enabledDrag_)
        {
            return;
        }

        // Both angle bounds are exclusive.
        bool validAngle = GetAngle(delta) > dragAngle.startAngle && GetAngle(delta) < dragAngle.endAngle;
        Vector3 curUiter = camera_.ScreenToWorldPoint(UICamera.lastTouchPosition);
        bool mouseMoveSuffice = Vector3.Distance(curUiter, transform.position) > transform.lossyScale.x;  // lossyScale为世界坐标中的全局比例
        // 手势向下滑动大于该物体宽度时，进入实际拖动阶段
        if (!DragItem && validAngle && mouseMoveSuffice)
        {
            InSeleted();
        }
        // Once a copy exists, every drag event moves it to the touch point while keeping its local
        // z at dragItemZorder.
        if (DragItem)
        {
            Vector3 vector = camera_.ScreenToWorldPoint(UICamera.lastTouchPosition);
            DragItem.transform.position = vector;
            DragItem.transform.localPosition = new Vector3(DragItem.transform.localPosition.x, DragItem.transform.localPosition.y, dragItemZorder);
        }
    }

    void InSeleted()
    {
        if (DragItem != null) { return; }

        // The clone carries this component too; its UIDragPanelContents are removed below so that
        // dragging it does not scroll the list.
        GameObject go = (GameObject)Instantiate(gameObject);
        DragItem = go.GetComponent<MetallDraggableItem>();
        if (onSeleted != null)
        {
            onSeleted(gameObject, DragItem.gameObject);
        }
        NGUIUtility.SetParent(go, parentObj);
        DragItem.transform.position = camera_.ScreenToWorldPoint(UICamera.lastTouchPosition);
        DragItem.transform.localPosition = new Vector3(DragItem.transform.localPosition.x, DragItem.transform.localPosition.y, dragItemZorder);
        // 父元素带UI组件，子元素可以不带
        go.AddComponent("UIPanel");
        // 去除拖动滚动视图的脚本及相关特性
        foreach (UIDragPanelContents each in DragItem.gameObject.GetComponentsInChildren<UIDragPanelContents>())
        {
            DestroyImmediate(each);
        }
        if (dragPanel)
        {
            // Zeroing the scroll scale keeps the list from moving while the copy is dragged.
            dragPanel.scale = new Vector3(0, 0, 0);
        }
    }

    void UnSeleted()
    {
        if (DragItem == null) { return; }
        if (onDragFinish != null)
        {
            onDragFinish(gameObject, DragItem.transform.position);
        }
        // Destroy is deferred to the end of the frame, so the copy is detached now to leave
        // parentObj's children at once.
        DragItem.transform.parent = null;
        Destroy(DragItem.gameObject);
        DragItem = null;
        downPosiVc3_ = Vector3.zero;
        if (dragPanel)
        {
            dragPanel.scale = dragPanelScale_;
        }
    }
}
