/*
 * Shares a newly obtained sailor to social media: SailorShareHelper acts only on sailors above
 * three stars, asks ScreenshotManager for a rendered icon texture, and opens SocialShareController
 * with the sailor's name in the share text. ScreenshotManager is a persistent singleton whose
 * coroutines render a sailor icon, or read the screen, into a Texture2D and pass it to a
 * TextureCallbackFun.
 */
using UnityEngine;
using System.Collections;

public class SailorShareHelper
{
    private SailorInfo rewardSailor_;
    /// <summary>
    /// Private; instances are made only through Share, and each one holds one sailor for its share
    /// flow.
    /// </summary>
    private SailorShareHelper(SailorInfo sailor)
    {
        rewardSailor_ = sailor;
    }

    /// <summary>
    /// A null sailor is ignored; otherwise a fresh helper is made per call, so concurrent shares do
    /// not share state.
    /// </summary>
    public static void Share(SailorInfo sailor)
    {
        if (null == sailor)
        {
            return;
        }
        SailorShareHelper helper = new SailorShareHelper(sailor);
        helper.ShareImpl();
    }

    void ShareImpl()
    {
        // Only sailors with more than three stars are shared; three stars or fewer does nothing.
        if (rewardSailor_.GetStar() > 3)
        {
            SailorInfo info = SailorTokenManager.GetInstance().GetSailorByIcon(rewardSailor_.GetIcon());
            if (null != info)
            {
                // The title is copied from the sailor with the same icon in SailorTokenManager,
                // when there is one, so the shared image shows that title.
                rewardSailor_.SetTitle(info.GetTitle());
            }


            if (SessionManager.GetInstance().IsOpenSocial ())
            {
                // The icon is rendered only when social features are open; the delegate keeps this
                // helper alive until TakeScreenshot runs.
                ScreenshotManager.GetInstance().GetIconTex (rewardSailor_, new CSharpTextureCallbackFun(new SystemDelegate.TexDelegate(TakeScreenshot)));
            }
        }
    }

    void TakeScreenshot(Texture2D tex)
    {
        // The sailor's name fills the first placeholder of the share text.
        SocialShareController controller = SocialShareController.Create(tex, string.Format(LanguageManager.GetInstance().GetFBShareText(LanguageSocial.dialog_default_share_sailor_fetch.ToString()), rewardSailor_.GetName()));
    }
}




public class ScreenshotManager : MonoBehaviour
{
    public UIAtlas iconAtlas;
    /// <summary>
    /// The manager persists across scene loads. A second instance logs an error but still replaces
    /// instance_, so GetInstance returns the newest one.
    /// </summary>
    public void Awake ()
    {
        DontDestroyOnLoad (gameObject);
        if (instance_)
        {
            Debug.LogError ("Constructor twice!!!");
            
        }
        instance_ = this;
    }
    
    public static ScreenshotManager GetInstance ()
    {
        return instance_;
    }
    
    static ScreenshotManager instance_;
    
    public void GetIconTex (SailorInfo sailorInfo, TextureCallbackFun callback)
    {
        StartCoroutine (TakeSailorIconShot (sailorInfo, callback));
    }
    
    /// <summary>
    /// Creates a share panel for the sailor, waits one frame so it can render, copies its render
    /// texture into a Texture2D, and calls back with that texture.
    /// </summary>
    IEnumerator TakeSailorIconShot (SailorInfo sailorInfo, TextureCallbackFun callback)
    {
        SailorShareController sailorShareHandler = SailorShareController.Create (sailorInfo);
        yield return 1;
        RenderTexture renderTex = sailorShareHandler.GetRenderTexture ();
        Texture2D resultTex = RenderTexToTexture2D (renderTex);
        
        callback.Call (resultTex);
        
        
        // Cleanup runs after the callback: the temporary render texture is released and the panel
        // destroyed, while the copied Texture2D stays valid.
        RenderTexture.ReleaseTemporary (renderTex);
        Destroy (sailorShareHandler.gameObject);
    }
    
    public void TakeScreenshot (TextureCallbackFun callback)
    {
        Debug.Log ("take screenshot");
        StartCoroutine(TakeAndroidShot(callback));
    }
    IEnumerator TakeAndroidShot(TextureCallbackFun callback)
    {
        // Waiting for end of frame lets ReadPixels read the finished frame rather than one still
        // being drawn.
        yield return new WaitForEndOfFrame ();
        int width = Screen.width;
        int height = Screen.height;
        // RGB24 without mipmaps covers the full screen; the callback receives the new texture.
        Texture2D tex = new Texture2D (width, height, TextureFormat.RGB24, false);
        tex.ReadPixels (new Rect (0, 0, width, height), 0, 0, false);
        tex.Apply();
        callback.Call(tex);
    }
    /// <summary>
    /// Composes a screenshot from both cameras: the 3D camera renders into its own temporary
    /// texture, which is copied into renderTex, and the 2D camera then draws on top, so the UI
    /// lands over the scene.
    /// </summary>
    IEnumerator TakeAppleShot (TextureCallbackFun callback)
    {
        yield return 1;
        RenderTexture renderTex = RenderTexture.GetTemporary (Screen.width, Screen.height, 16);
        RenderTexture render3dTex = RenderTexture.GetTemporary (Screen.width, Screen.height, 16);
        
        //start 3d
        RenderTexture.active = render3dTex;
        UIManager.GetInstance ().camera3D_.camera.targetTexture = render3dTex;
        UIManager.GetInstance ().camera3D_.camera.Render ();
        // Each camera's targetTexture is set back to null after Render so it draws to the screen
        // again.
        UIManager.GetInstance ().camera3D_.camera.targetTexture = null;
        Graphics.Blit (render3dTex, renderTex);
        
        //blit 2d
        UIManager.GetInstance ().camera2D_.camera.targetTexture =  renderTex;
        UIManager.GetInstance ().camera2D_.camera.Render ();
        UIManager.GetInstance ().camera2D_.camera.targetTexture = null;
        RenderTexture.active = null;

        //get final texture
        Texture2D resulTex = RenderTexToTexture2D (renderTex);
        
        // Both temporary textures are released after their pixels are copied and before the
        // callback.
        RenderTexture.ReleaseTemporary (renderTex);
        RenderTexture.ReleaseTemporary (render3dTex);
        
        callback.Call (resulTex);
    }
    
    /// <summary>
    /// ReadPixels reads from the active render texture, so the source is made active for the copy
    /// and active is set back to null afterwards.
    /// </summary>
    Texture2D RenderTexToTexture2D (RenderTexture renderTex)
    {
        RenderTexture.active = renderTex;
        Texture2D tex = new Texture2D (renderTex.width, renderTex.height, TextureFormat.RGB24, false);
        tex.ReadPixels (new Rect (0, 0, renderTex.width, renderTex.height), 0, 0);
        tex.Apply ();
        RenderTexture.active = null;
        
        return tex;
    }
}
