/*
 * Builds one label/value detail row: Create loads the row prefab, attaches it under the given
 * parent through NGUIUtility.SetParent and fills both texts through Init.
 */
using UnityEngine;

public class SkillDetailItemController : MonoBehaviour
{
    private const string GUI_PATH = "GUI/Skill/SkillDetailItem";
    private const string LABEL_FORMAT = "{0}:";
    public Transform labelTrans;
    public Transform valueTrans;

    public static SkillDetailItemController Create(string label, string val, GameObject parent)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(obj, parent);
        SkillDetailItemController controller = obj.GetComponent<SkillDetailItemController>();
        controller.Init(label, val);
        return controller;
    }

    public void Init(string label, string val)
    {
        // The label gets a colon appended, e.g. "Damage" becomes "Damage:", while the value is
        // shown as given.
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, label), labelTrans);
        NGUIUtility.SetLabelText(val, valueTrans);
    }
}
