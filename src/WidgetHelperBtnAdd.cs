using UnityEngine;

/// <summary>
/// Adds a help button under this object and sets the help text key it opens.
/// </summary>
public class WidgetHelperBtnAdd : MonoBehaviour
{

    private static string GUI_PATH = "GUI/WidgetHelper/WidgetHelperBtn";
    private static string FORMAT = "CABIN_{0}";
    /// <summary>
    /// the key of the TXT
    /// </summary>
    public WidgetHelperKey key;

    /// <summary>
    /// the pre object of the helper-btn(in a container)
    /// - hidden need slightly adjust
    /// - help button need big enough
    /// </summary>
    public GameObject preObject;

    private GameObject curObj = null;
    /// <summary>
    /// the position of the helper-btn 
    /// - not regular
    ///  "WidgetHelper prefab needs configured"
    /// </summary>
    public Vector3 posiOfHelperBtn = Vector3.zero;

    ///<summary>
    ///Means position on the Z-axis that need to be changed
    /// default is still do not change,the value may be negative
    /// just now focus for the cabin
    ///</summary>

    public int zOrder = -1;

    /// <summary>
    /// Registers the key on creation, then builds a custom prefab or the default one, parented at z
    /// -1 so it sits in front of its parent.
    /// </summary>
    private void Awake()
    {
        WidgetHelperManager.GetInstance().SetCurKey(key.ToString());

        GameObject sContainerObj = null;
        if (!preObject)
        {
            sContainerObj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        }
        else
        {
            sContainerObj = (GameObject)Instantiate(preObject);
        }
        sContainerObj.transform.parent = gameObject.transform;
        sContainerObj.transform.localScale = new Vector3(1, 1, 1);
       
        sContainerObj.transform.localPosition = new Vector3(0, 0, -1);
        curObj = sContainerObj;
        RePosition();
    }

    public void SetCurKey()
    {
        // A NONE key leaves the manager's current key untouched.
        if (key != WidgetHelperKey.NONE)
        {
            WidgetHelperManager.GetInstance().SetCurKey(key.ToString());
        }
    }
    /// <summary>
    /// for the whole system
    /// </summary>
    private void RePosition()
    {
        // A NONE key hides the button until a cabin id turns it on.
        if (key == WidgetHelperKey.NONE)
        {
            curObj.SetActive(false);
        }
        // -1 means keep the default depth; any other value replaces z.
        if (zOrder != -1)
        {
            Vector3 sVec = curObj.transform.localPosition;
            curObj.transform.localPosition = new Vector3(sVec.x, sVec.y, zOrder);
        }
        WidgetHelperBtn sWidgetHelperBtn = curObj.GetComponent<WidgetHelperBtn>();
        // A zero vector means not configured, so the prefab position is kept. The field is then
        // read back, so it always holds the actual position.
        if (posiOfHelperBtn != Vector3.zero)
        {
            sWidgetHelperBtn.btnObj.transform.localPosition = posiOfHelperBtn;
        }

        posiOfHelperBtn = sWidgetHelperBtn.btnObj.transform.localPosition;

    }

    /// <summary>
    /// get the key 
    /// </summary>
    public void RecieveWidgetHelperKey(int id)
    {
        Debug.Log("RecieveWidgetHelperKey CabinID" + id);
        //returns whether cabin has this id
        if (key == WidgetHelperKey.NONE)
        {
            // For keyless buttons, visibility follows whether a "CABIN_<id>" key exists.
            curObj.SetActive(WidgetHelperManager.GetInstance().IsContainKey(string.Format(FORMAT, id)));
        }
        // The cabin key is always set, even when the button was just hidden.
        WidgetHelperManager.GetInstance().SetCurKey(string.Format(FORMAT, id));


    }
}
