/*
 * Provides the base behaviour for every cabin on the ship: it holds the cabin data, the brand name
 * object and the local position of a Tip child. Init passes the data to SetInformationSource. That
 * method attaches the brand from the factory and then calls the virtual InitName, so subclasses
 * set up their names while still inside Init.
 */
using UnityEngine;
using MiniJson;

/// <summary>
/// The payload passed through SendMessage to the brand's SetName handler.
/// </summary>
public class CabinNameInfo
{
    public string name;
    public string level;
    public Color clr;

    public CabinNameInfo(string name, string level, Color clr)
    {
        this.name = name;
        this.level = level;
        this.clr = clr;
    }
}

public class CabinBehavior : MonoBehaviour
{
    protected CabinInfo cabinInfo_;
    public GameObject cabinFrame;
    protected Vector3 tipPos_;
    private GameObject name_;

    public virtual void Init(CabinInfo info)
    {
        SetInformationSource(info);
        // tipPos_ keeps its default when the cabin has no child named Tip.
        Transform t = transform.FindChild("Tip");
        if (t != null)
        {
            tipPos_ = t.localPosition;
        }
    }

	#region Getter & Setter

    public void SetName(string name, string level, Color clr)
    {
        name_.SendMessage("SetName", new CabinNameInfo(name, level, clr), SendMessageOptions.DontRequireReceiver);
    }

    public virtual void InitName()
    {

    }

    public virtual void SetInformationSource(CabinInfo info)
    {
        cabinInfo_ = info;
        name_ = CabinFactory.GetInstance().GetBrand(cabinInfo_);
		// Assigning a Unity parent keeps the world position, which would change the local offset.
		// Saving and restoring localPosition keeps the brand's own offset under this cabin.
		Vector3 localPos = name_.transform.localPosition;
        name_.transform.parent = transform;
		name_.transform.localPosition = localPos;
        InitName();
    }

    public CabinInfo GetInformationSource()
    {
        return cabinInfo_;
    }
	#endregion

	public Vector3 GetCabinSize()
    {
        // The size is the collider size scaled per axis. For example, size (2,1,1) with scale
        // (3,1,2) gives (6,1,2).
        BoxCollider boxCollider = (BoxCollider)cabinFrame.collider;
        Vector3 modelSize = new Vector3(boxCollider.size.x * cabinFrame.transform.localScale.x,
            boxCollider.size.y * cabinFrame.transform.localScale.y,
            boxCollider.size.z * cabinFrame.transform.localScale.z);
        return modelSize;
    }

    public void UpdateObjectsVisible(bool isVisible)
    {

    }

    public virtual void Upgrade()
    {

    }

    public virtual void ResetCabin()
    {

    }
}
