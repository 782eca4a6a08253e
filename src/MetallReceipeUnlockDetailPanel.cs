/*
 * Shows a recipe's unlock details: one progress line per unlock task, the target item's
 * description, and the element counts the recipe needs. Create loads the prefab from Resources,
 * runs Init with the recipe knapsack item, and returns its UIComponent; the close button ends that
 * component.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UIComponent))]
public class MetallReceipeUnlockDetailPanel : MonoBehaviour
{
    public const string UI_PATH = "GUI/Metallurgy/MetallRecipeUnlockDetailPanel";
    public GameObject closeObj;

    // ============粗略区======
    public LanguageMetallTextPair unlockLabel;
    public UILabel unlockTxt;
    // ============中间区=======
    public LanguageMetallTextPair finalKnapsackLabel;
    public UILabel detailTxt;
    // ============精细区=======
    public LanguageMetallTextPair requireElementsLabel;
    private static string FORMAT = "{1}/{0}";
    [System.Serializable]
    public class InnerElementItem
    {
        public GameObject mountObj;
        public UILabel numText;
    }
    public InnerElementItem airMountObj;
    public InnerElementItem fireMountObj;
    public InnerElementItem waterMountObj;
    public InnerElementItem soilMountObj;
    // ======================
    KnapsackItem item_;
    MetallConfig config_;

    public static UIComponent Create(KnapsackItem item)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load(UI_PATH));
        MetallReceipeUnlockDetailPanel panel = go.GetComponent<MetallReceipeUnlockDetailPanel>();
        panel.Init(item);
        return go.GetComponent<UIComponent>();
    }

    private void Init(KnapsackItem item)
    {
        item_ = item;
        unlockLabel.Refresh();

        // Init requires a config for this item in the recipe table.
        config_ = MetallManager.GetInstance().GetConfig(item_.GetID(), true);
        string unlockDesc = string.Empty;
        foreach (MetallRecipeSource source in config_.GetSourceList())
        {
            // Each task's text is a language entry keyed by the task id and used as a format
            // string, with {0} as the current value and {1} as the target, for example current 3
            // and target 5.
            string unlockSource = LanguageManager.GetInstance().GetText(string.Format("recipe_task_id_{0}", source.ID));
            string sourceStr = string.Format(unlockSource, source.CurValue, source.TargetValue);
            // Every line, including the last, ends with a newline.
            unlockDesc += sourceStr + "\n";
        }
        unlockTxt.text = unlockDesc;

        finalKnapsackLabel.Refresh();
        string itemDesc = KnapsackManager.GetInstance().GetItemDesc(item_.GetItemType());
        detailTxt.text = itemDesc;
        requireElementsLabel.Refresh();
        InitElements();

        UIEventListener.Get(closeObj).onClick = OnClose;
    }

    private void InitElements()
    {
        foreach (string str in Enum.GetNames(typeof(MetallElementType)))
        {
            int type = (int)Enum.Parse(typeof(MetallElementType), str);
            KnapsackType item = (KnapsackType)type;
            // The knapsack must hold an item for every element type; the copy is changed here, not
            // the owned item.
            KnapsackItem item2 = KnapsackManager.GetInstance().Get(item).Copy();

            InnerElementItem controller = null;
            switch (item)
            {
                case KnapsackType.MetallAir:
                    controller = airMountObj;
                    break;
                case KnapsackType.MetallFire:
                    controller = fireMountObj;
                    break;
                case KnapsackType.MetallWater:
                    controller = waterMountObj;
                    break;
                case KnapsackType.MetallSoil:
                    controller = soilMountObj;
                    break;
                default:
                    break;
            }
            // Element names without a matching slot field are skipped.
            if (controller == null)
            {
                continue;
            }
            if (config_ != null)
            {
                // The copy's count becomes the required amount, so the slot shows what the recipe
                // needs rather than what is owned.
                item2.SetNum(config_.GetElementNumByKnapsackType(item));
            }
            GameObject detailGo = GUIHelpManager.GetInstance().CreateKnapsackInfoItem(item2, controller.mountObj);
            detailGo.BroadcastMessage("SetNumActive");
            // Colliders are removed so the preview items take no clicks or touches.
            BoxCollider[] boxs = detailGo.transform.GetComponentsInChildren<BoxCollider>();
            foreach (BoxCollider box in boxs)
            {
                if (box != null)
                    Destroy(box);
            }
        }
    }

    void OnClose(GameObject go)
    {
        UIComponent component = gameObject.GetComponent<UIComponent>();
        component.End();
    }

    void Start()
    {
    }
}
