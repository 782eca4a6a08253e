/*
 * A single wheel face that shows its slot icon on a private copy of the material and remembers its
 * slot id.
 */
using MiniJson;
using UnityEngine;

public class SlotItemController : MonoBehaviour
{
    private int slotId_;
    private Material mat_;
    public void SetTexture(int slotId)
    {
        slotId_ = slotId;
        
        // Copying the shared material lets each face carry its own texture. OnDestroy destroys the
        // copy.
        Material targetMaterial = new Material(renderer.sharedMaterial);
        targetMaterial.mainTexture = SlotManager.GetInstance().GetSlotIcon(slotId);
        renderer.material = targetMaterial;
        mat_ = targetMaterial;
    }

    public int GetSlotId()
    {
        return slotId_;
    }

    public void OnDestroy()
    {
        if (mat_ == null)
            return;
        DestroyImmediate(mat_);
    }


}
