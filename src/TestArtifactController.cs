/*
 * Opens a test panel from the Resources prefab GUI/ArtifactPanel. Awake runs during Instantiate,
 * before Create calls Init. It connects the panel's UIComponent "End" event to EndOfPanel and the
 * close button to a confirmation dialog. Confirming calls End on that component.
 */
using UnityEngine;

// need the gameObject component UIComponent
[RequireComponent (typeof(UIComponent))]
public class TestArtifactController : MonoBehaviour
{
    public GameObject closeBtn;

    private static string GUI_PATH = "GUI/ArtifactPanel";

    private UIComponent root_;
    private bool isOpenMask_ = false;

    public TestArtifactController()
    {
    }

    public static TestArtifactController Create()
    {
        GameObject panel = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        TestArtifactController uiChooseStoryController = panel.GetComponent<TestArtifactController>();
        uiChooseStoryController.Init();
        return uiChooseStoryController;
    }

    private void Awake()
    {
        root_ = gameObject.GetComponent<UIComponent>();
        // The listener is registered under this instance's id as its key.
        root_.AddEventListener("End", EndOfPanel, GetInstanceID().ToString());
        UIEventListener.Get(closeBtn).onClick = OnClose;
    }

    private void Init()
    {
        // Other screens and the 3D camera stay off while this panel is open; EndOfPanel turns the
        // screens and the camera back on.
        UIManager.GetInstance().EnableScreens(false);
        UIManager.GetInstance().Enable3DCamera(false);
        isOpenMask_ = false;
        // The mask layer is hidden too; EndOfPanel shows it again only when isOpenMask_ is set.
        UIManager.GetInstance().HideMaskLayer();
    }

    private void OnClose(GameObject go)
    {
        string text = "close it?";
        // Confirm leads to EndConfirm and cancel to EndCancle, which leaves the panel open.
        ConfirmDlg.CreateConfirm(EndConfirm, EndCancle, text, false);
    }

    private void EndConfirm(GameObject go)
    {
        root_.End();
    }

    private void EndCancle(GameObject go)
    {
    }

    private void EndOfPanel(GameObject go)
    {
        UIManager.GetInstance().EnableScreens(true);
        UIManager.GetInstance().Enable3DCamera(true);
        if (isOpenMask_)
        {
            UIManager.GetInstance().ShowMaskLayer();
        }
    }
}
