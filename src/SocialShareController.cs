/*
 * Share panel that shows a captured texture with an editable message, then posts it as a PNG to FB
 * or, through MobileSDK, to VK or OK. Create loads the prefab and calls Init. Every share or close
 * path ends in EndImpl, which closes the panel and resumes battle if the panel was opened there.
 */
using UnityEngine;

public class SocialShareController : UIRootComponent
{
   
    const string GUI_PATH = "GUI/Global/SocialSharePanel";
    public UITexture shareTex_;
    public float texStdHeight_;
    public UIInput input_;
    public Transform frame_;
    public Transform fShareTrans;
    public Transform vkShareTrans;
    Texture2D tex2D_;
       
    /// <summary>
    /// Loads the panel prefab from Resources, instantiates it and initializes it; the prefab must
    /// carry this component.
    /// </summary>
    public static SocialShareController Create (Texture2D shareTex, string defaultText)
    {
        GameObject go = (GameObject)GameObject.Instantiate ((GameObject)Resources.Load (GUI_PATH));
        SocialShareController controller = go.GetComponent<SocialShareController> ();
        controller.Init (shareTex, defaultText);
        return controller;
    }
    
    public void Init (Texture2D shareTex, string defaultText)
    {
        // The texture is also kept in tex2D_ so the share handlers can encode it.
        shareTex_.mainTexture = shareTex;
        float newWidth = texStdHeight_ * shareTex.width / shareTex.height;
        tex2D_ = shareTex;
        input_.defaultText = LanguageManager.GetInstance ().GetText ("dialog_social_input_default_notify");
        input_.label.text = LanguageManager.GetInstance ().GetText ("dialog_social_input_default_notify");
        // An empty or null default text leaves the placeholder showing at 0.8 alpha; OnTouchInput
        // sets the alpha back to 1.
        if (defaultText == null || defaultText == string.Empty)
        {
            input_.label.alpha = 0.8f;
        }
        else
        {
            input_.text = defaultText;
        }
        
        // The Garvofen platform shows both share buttons; other platforms show only fShareTrans,
        // moved to x 0 with z set to 1.
        if (GamePlatform.GetInstance ().IsGarvofenPlatform ())
        {
            vkShareTrans.active =  true;
            fShareTrans.active =  true;
        }
        else
        {
            fShareTrans.active = true;
            vkShareTrans.active = false;
            fShareTrans.transform.localPosition = new Vector3 (0, fShareTrans.transform.localPosition.y, 1);
        }
        // Final depth is set after setup.
        SetFinalDepth (-1000);
    }
    
    public void OnShare (GameObject shareObj)
    {
        // When logged out, only a login starts and the panel stays open.
        if (!SocialManager.GetInstance ().IsLogined ())
        {
            SocialManager.GetInstance ().Login ();
            return;
        }
        
        byte[] bytes = tex2D_.EncodeToPNG ();
        WWWForm form = new WWWForm ();

        // The image is named from HTUtility.GetStandardFileTime and the message comes from the
        // input label.
        form.AddBinaryData ("image", bytes, string.Format ("{0}.png", HTUtility.GetStandardFileTime ()));
        form.AddField ("message", input_.label.text);
        Debug.Log ("text is " + input_.label.text);
        // The post goes out only when social features are open, but the panel closes in either
        // case.
        if (SessionManager.GetInstance ().IsOpenSocial ())
        {
            SocialManager.GetInstance ().PublishWithPic (form);
        }
        
        EndImpl ();
    }

    public void OnShareByVK (GameObject shareObj)
    {
        ShareHandle (AccountType.VK);
    }

    public void OnShareByOK (GameObject shareObj)
    {
        ShareHandle (AccountType.OK);
    }

    /// <summary>
    /// Initializes the chosen SDK first; if that SDK is logged out, it logs in and leaves the panel
    /// open. Otherwise the PNG is written to share.png and shared with the label text.
    /// </summary>
    void ShareHandle(int sdkType)
    {
        MobileSDK.InitSDK (sdkType);
        if (!MobileSDK.IsLogined ())
        {
            MobileSDK.Login ();
            return;
        }

        byte[] bytes = tex2D_.EncodeToPNG ();
        string filePath = HTUtility.WriteBytesToFile (bytes, "share.png");
        MobileSDK.Share (input_.label.text, filePath);

        EndImpl ();
    }
    
    public void OnTouchInput ()
    {
        input_.label.alpha = 1;
    }
    
    public void OnClose (GameObject closeObj)
    {
        EndImpl ();
    }
    
    void EndImpl ()
    {
        // With more than two UIs open, End runs when the top UI is chat or EndlessSeaPanel(Clone),
        // and EndWithMask runs otherwise; with two or fewer, End runs.
        if (UIManager.GetInstance ().GetUICount () > 2)
        {
            UIComponent component = UIManager.GetInstance ().GetLastUIComponent ();
            if (component != null && component.id == "chat")
            {
                End ();
            }
            else if (component.name == "EndlessSeaPanel(Clone)")
            {
                End ();
            }
            else
            {
                EndWithMask ();
            }
        }
        else
        {
            End (); 
        }

        // Undoes the pause set when the share panel was opened in the OnBattle scene.
        if (HTSceneManager.GetInstance ().GetCurrentScene ().GetName () == "OnBattle")
        {
            BattleManager.PauseGame (false);
        }
    }
}
