/*
 * Keeps a depth-ordered stack of UI screens under one anchor, giving each pushed UIComponent a z
 * value and using that z as its key in a sorted list, so the most negative z is treated as the top
 * screen. Push and pop keep touch enabled on the top screen and disable it on screens below. They
 * also track the mask-input flag and the base panel, and turn the 3D camera back on once at most
 * one screen remains. A mask layer is created on a frame after Start and, when shown, is placed
 * just behind the top screen. The class also serves as a scene-wide singleton set in Awake, with
 * camera, coordinate-conversion and asset-unloading helpers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; a second UIManager logs an error and then replaces the first.
    /// </summary>
    private static UIManager instance_;

    public Camera camera3D_;
    public Camera camera2D_;
    public Transform anchor_;
    public bool isMask_;

    public GameObject fpsObj_;

    /// <summary>
    /// CreateTopLayer places its layer relative to TOP_LAYER_Z.
    /// </summary>
    public static float TOP_LAYER_Z = -800f;
    public static float SECOND_TOP_LAYER_Z = -750f;
    public static float CHATWIDGET_LAYER_Z = -500f;
    /// <summary>
    /// Step added to currentZ for each auto-depth push and taken back for each auto-depth pop;
    /// because it is negative, each newer screen gets a smaller z, e.g. 0, -20, -40.
    /// </summary>
    private static int zInterval = -20;

    public bool showMaskTex_;

    /// <summary>
    /// Keyed by the integer part of each component's z; ascending order puts the smallest z at
    /// Values[0], which the code treats as the top, and the screen beneath it at Values[1].
    /// </summary>
    private SortedList<int, UIComponent> uiStack_ = new SortedList<int, UIComponent>();

    public UIComponent basePanel_;


    public ScreenAdjust screenAdjust_;

    /// <summary>
    /// Z that the next auto-depth push receives.
    /// </summary>
    private float currentZ = 0;

    public float enableWaitTime_ = 0.5f;
    private MaskLayerController maskLayer_;

    private Vector3 originCamera3DPos_;

    /// <summary>
    /// Set once the delayed 2D camera re-enable finishes; FinishRemoveUIComponent checks it.
    /// </summary>
    private bool needScreenshot_;
    private bool hasScreenshot_;

    private UICamera uiCamera_;

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <returns></returns>
    public void Awake()
    {
        // camera2D_ must be assigned before Awake runs, since GetComponent is called on it below.
        if (instance_)
        {
            Debug.LogError("Constructor twice!!!");
        }
        instance_ = this;

        uiCamera_ = camera2D_.GetComponent<UICamera>();

        if( camera3D_ != null )
        {
            // Saved so that ReLocateCamera3D can restore this position later.
            originCamera3DPos_ = camera3D_.transform.position;
        }

        if( fpsObj_ != null )
        {
            fpsObj_.SetActive( SystemConstant.DEVELOP_MODE );
        }
    }
    /// <summary>
    /// 取得实例
    /// </summary>
    /// <returns></returns>
    public static UIManager GetInstance()
    {
        return instance_;
    }

    public static bool HasInstance()
    {
        return instance_ != null;
    }

    
    /// <summary>
    /// Start is called here on the frame when a script is enabled just before any of the Update methods is call the first time.
    /// </summary>
    /// <returns></returns>
    public void Start()
    {
        StartCoroutine(StartImpl());
    }

    public IEnumerator StartImpl()
    {
        // Yielding a plain value defers CreateMaskLayer to a later frame instead of running it
        // inside Start.
        yield return 2;
        CreateMaskLayer();
    }

    public GameObject GetUIAnchor()
    {
        return anchor_.gameObject;
    }

    public void SetIsMaskInput(bool isMask)
    {
        isMask_ = isMask;
    }

    public bool GetIsMaskInput()
    {
        return isMask_;
    }
    
    
    public void EnableFirstTouch(bool isEnable)
    {
        UIComponent topUI = PeakUIComponent();
        if (topUI != null)
        {
            if (!isEnable)
            {
                topUI.DisableTouch();
            }
            else
            {
                topUI.EnableTouch();
            }
        }

    }

    private void DisableSecondTouch()
    {
        // Only the screen directly below the top is disabled; deeper screens keep whatever touch
        // state they already had.
        if (uiStack_.Count > 1)
        {
            uiStack_.Values[1].DisableTouch();
        }
    }

    private void DisableTouchAllExcept(UIComponent topUI)
    {
        foreach (UIComponent component in uiStack_.Values)
        {
            if (component != topUI)
            {
                component.DisableTouch();
            }
        }
    }

    /// <summary>
    /// Returns the screen beneath the top, or the top itself when it is the only one, or null when
    /// the stack is empty.
    /// </summary>
    public UIComponent GetLastUIComponent()
    {
        if (uiStack_.Count > 1)
        {
            return uiStack_.Values[1];
        }
        else if (uiStack_.Count > 0)
        {
            return uiStack_.Values[0];
        }
        else
        {
            return null;
        }
    }

    public int GetUICount()
    {
        return uiStack_.Count;
    }

    public void EnableScreens(bool isEnable)
    {
        // Activates or deactivates the GameObject of every stacked screen; the stack contents stay
        // unchanged.
        for (int index = 0; index < uiStack_.Count; index++)
        {
            UIComponent uiComponent = uiStack_.Values[index];
            uiComponent.gameObject.SetActive(isEnable);
        }
    }

    /// <summary>
    /// 获取UI栈顶的元素
    /// </summary>
    /// <returns></returns>
    public UIComponent PeakUIComponent()
    {
        if (uiStack_.Count > 0)
        {
            return uiStack_.Values[0];
        }
        else
        {
            return null;
        }
    }


    /// <summary>
    /// 添加一个UI到栈
    /// </summary>
    /// <param name="uiComponnent"></param>
    /// <returns></returns>
    public void PushUIComponent(UIComponent uiComponnent)
    {
        // Only the first screen pushed onto an empty stack can become the base panel, and only if
        // it reports itself as root.
        if (uiStack_.Count == 0 && uiComponnent.IsRootUI())
        {
            basePanel_ = uiComponnent;
        }

        uiComponnent.transform.parent = GetAnchor();
        uiComponnent.transform.localScale = new Vector3(1,1,1);

        // Fixed-depth screens use their own depth and do not advance currentZ; if that key is
        // taken they are shifted once by zInterval, e.g. a final depth of -100 with -100 occupied
        // becomes -120.
        if (uiComponnent.IsUseFinalDepth())
        {
            uiComponnent.SetZ(uiComponnent.GetFinalDepth());

            if (uiStack_.ContainsKey((int)uiComponnent.GetZ()))
            {
                uiComponnent.SetZ(uiComponnent.GetZ() + zInterval);
            }
        }
        else
        {
            uiComponnent.SetZ(currentZ);
            currentZ += zInterval;
        }
        
        // If the key still collides, the screen already holding it is popped first, so the Add
        // below never meets a duplicate key.
        if (uiStack_.ContainsKey((int)uiComponnent.GetZ()))
        {
            Debug.Log("[UIManager] UI has same z");
            PopUIComponent(uiStack_[(int)uiComponnent.GetZ()]);
        }

        uiStack_.Add((int)uiComponnent.GetZ(), uiComponnent);

        UIComponent topUI = PeakUIComponent();

        // A screen that lands below the current top, such as an auto-depth screen under a
        // fixed-depth one with a smaller z, loses touch at once.
        if (uiComponnent == topUI)
        {
            DisableSecondTouch();
            SetIsMaskInput(uiComponnent.IsMaskInput());
        }
        else
        {
            uiComponnent.DisableTouch();
        }
    }

    /// <summary>
    /// 移除一个UI栈顶的UI并把下一个UI置为栈顶
    /// </summary>
    /// <param name="uiComponnent"></param>
    /// <returns></returns>
    public void PopUIComponent(UIComponent uiComponnent)
    {

        // Components not in the stack are ignored, so a repeated pop does nothing.
        if (!uiStack_.ContainsValue(uiComponnent))
        {
            return;
        }
        // The top is read before removal so the code can tell afterwards whether the removed
        // screen was the top.
        UIComponent topUI = PeakUIComponent(); 
        // Removal uses the component's current z, so that z must not have changed since the push.
        uiStack_.Remove((int)uiComponnent.GetZ());

        //移除的为栈顶UI， 修改下一个UI为栈顶UI
        if (uiComponnent == topUI)
        {
            topUI = PeakUIComponent();

            if (topUI != null)
            {
                topUI.EnableTouch();
                SetIsMaskInput(topUI.IsMaskInput());

                // Whether the revealed screen gets OnResume depends on the removed screen's flag,
                // not on its own.
                if( uiComponnent.IsNeedCallResume() )
                {
                    topUI.OnResume();
                }

                // Unlike push, which only disables the second screen, this disables every screen
                // except the new top.
                DisableTouchAllExcept(topUI);
            }
        }

        if (!uiComponnent.IsUseFinalDepth())
        {
            // Hands back the z step, e.g. currentZ goes from -40 to -20 after popping an
            // auto-depth screen.
            currentZ -= zInterval;
        }

        if (uiStack_.Count == 0)
        {
            basePanel_ = null;
            SetIsMaskInput(false);
        }

        // With only one screen or none left, the 3D camera is switched back on.
        if (uiStack_.Count <= 1)
        {
            Enable3DCamera(true);
        }
    }

    public void FinishRemoveUIComponent()
    {
        if (camera3D_ == null)
        {
            return;
        }

        // Only after DelayEnable2DCamera has finished and exactly one screen remains;
        // DontRequireReceiver avoids an error when no script on the camera handles ResetMoveState.
        if( needScreenshot_ &&
            uiStack_.Count == 1 )
        {
            camera3D_.gameObject.SendMessage("ResetMoveState", SendMessageOptions.DontRequireReceiver);
        }
    }
    
    public UIComponent GetBasePanel()
    {
        return basePanel_;
    }

    public GameObject GetBasePanelObj()
    {
        if (basePanel_ == null)
        {
            return null;
        }
        else
        {
            return basePanel_.gameObject;
        }
    }

    public Transform GetAnchor()
    {
        return anchor_;
    }

    public Transform GetUICamera()
    {
        return camera2D_.transform;
    }

    public void CreateTopLayer( Transform topLayer )
    {
        topLayer.transform.parent = GetAnchor();
        topLayer.transform.localScale = new Vector3(1, 1, 1);
        // Places the layer at z -798, just above TOP_LAYER_Z.
        topLayer.transform.localPosition = new Vector3(0, 0, TOP_LAYER_Z + 2);
    }

    public void CreateMaskLayer()
    {
        // Runs once; later calls do nothing while the layer exists. The layer starts hidden at z
        // -10 (zInterval + 10), between the first two auto-depth slots 0 and -20.
        if (maskLayer_ == null)
        {
            maskLayer_ = MaskLayerController.Create();
            maskLayer_.ShowMaskTex(showMaskTex_);

            maskLayer_.transform.parent = GetAnchor();
            maskLayer_.transform.localScale = new Vector3(1, 1, 1);
            maskLayer_.transform.localPosition = new Vector3(0, 0, zInterval + 10 );

            maskLayer_.ShowNormalMask();

            HideMaskLayer();
        }
    }

    public void ShowMaskLayer()
    {
        if (maskLayer_ != null)
        {
            maskLayer_.gameObject.SetActive(true);
            UIComponent curComp = PeakUIComponent();
            if (null != curComp)
            {
                // Puts the mask 10 above the top screen's z, between it and the next auto-depth
                // slot; e.g. a top screen at -40 puts the mask at -30, with the screen below at
                // -20.
                maskLayer_.SetMaskPosZ(curComp.transform.localPosition.z + 10);
            }
            else
            {
                maskLayer_.transform.localPosition = NGUIUtility.GetRefineVec( maskLayer_.transform.localPosition, Vector3Flag.z, zInterval + 10);
            }

            // The 3D camera is turned off only when the mask texture is shown and the top screen
            // asks for it.
            if (showMaskTex_ &&
                curComp != null &&
                curComp.isClose3dCamera_)
            {
                Enable3DCamera(false);
            }
        }
    }


    public void HideMaskLayer()
    {
        if (maskLayer_ != null)
        {
            maskLayer_.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Needs CreateMaskLayer to have run first, since maskLayer_ is null before then.
    /// </summary>
    public bool IsOpenMaskLayer()
    {
        return maskLayer_.gameObject.activeSelf;
    }
    

    private MaskLayerController GetMaskLayer()
    {
        return maskLayer_;
    }

    public void Enable3DCamera(bool enable)
    {
        if( camera3D_ != null )
        {
            // Both branches leave camera3D_.enabled equal to enable.
            if (camera3D_.enabled && !enable)
            {
                camera3D_.enabled = false;
            }
            else
            {
                camera3D_.enabled = enable;
            }
        }
    }

    private IEnumerator DelayClose3DCamera()
    {
        yield return 1;
        if( camera3D_ != null )
        {
            camera3D_.enabled = false;
        }
    }

    public Vector3 ToNGUIPoint(Vector3 p)
    {
        // Projects the world point through the 3D camera to screen space, then back through the UI
        // camera; the screen z, the distance from the 3D camera, becomes the depth for
        // unprojecting. Without a 3D camera the UI camera is used both ways.
        if( camera3D_ != null )
        {
            return camera2D_.ScreenToWorldPoint(camera3D_.WorldToScreenPoint(p));
        }

        return camera2D_.ScreenToWorldPoint(camera2D_.WorldToScreenPoint(p));
    }

    public void DelayEnable2DCamera()
    {
        StartCoroutine( DelayEnable2dCameraImpl() );
    }

    private IEnumerator DelayEnable2dCameraImpl()
    {
        // The UI camera stays off for enableWaitTime_ seconds (0.5 by default) before
        // needScreenshot_ is raised.
        camera2D_.enabled = false;

        yield return new WaitForSeconds( enableWaitTime_ );

        camera2D_.enabled = true;

        needScreenshot_ = true;
    }

    public void UnloadUnusedAssets()
    {
        StartCoroutine(UnloadUnusedAssetsCallback());
    }

    private IEnumerator UnloadUnusedAssetsCallback()
    {
        // Unloading and garbage collection each run on a later frame. Because the coroutine
        // belongs to the manager, it keeps running when the caller that asked for it is destroyed.
        yield return 2;

        Resources.UnloadUnusedAssets();

        yield return 2;

        System.GC.Collect();
    }

    public float GetScale()
    {
        // Falls back to a neutral scale of 1 when no ScreenAdjust is assigned; GetCurStdHeight
        // falls back to 0.
        if( screenAdjust_ == null )
        {
            return 1;
        }

        return screenAdjust_.GetScale();
    }

    public ScreenAdjust GetScreenAdjust()
    {
        return screenAdjust_;
    }

    public float GetCurStdHeight()
    {
        if( screenAdjust_ == null )
        {
            return 0;
        }

        return screenAdjust_.GetCurStdHeight();
    }

    public void ReLocateCamera3D()
    {
        if (camera3D_ == null)
        {
            return;
        }
        camera3D_.transform.position = originCamera3DPos_;
    }

    public void CloseAllUI()
    {
        foreach (UIComponent uiComponent in uiStack_.Values)
        {
            if (uiComponent != basePanel_)
            {
                // Detaching removes the screen from the anchor at once, because Destroy only takes
                // effect later in the frame.
                uiComponent.transform.parent = null;
                Destroy(uiComponent.gameObject);
            }
        }

        // Reset so that the re-pushed base panel starts again at z 0 when it uses auto depth.
        currentZ = 0;

        uiStack_.Clear();
        NavigatorManager.GetInstance().ClearUIStatck();
        GetInstance().HideMaskLayer();
        Enable3DCamera(true);

        if (basePanel_ != null)
        {
            basePanel_.EnableTouch();
            // The stack is empty here, so the re-push registers the base panel as the only entry
            // and assigns it as basePanel_ again.
            PushUIComponent(basePanel_);
        }
    }
}
