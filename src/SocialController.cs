/*
 * Shows the platform-specific social icon, hides the whole object when social features are closed,
 * and on feed takes a screenshot and opens the share panel. isSharing_ blocks repeat taps for two
 * seconds per share.
 */
using UnityEngine;
using System.Collections;
public class SocialController : MonoBehaviour
{
    public GameObject velneVia_icon;
    public GameObject garvofen_icon;
    
    bool isSharing_;
    
    
    public void Start()
    {
        if (GamePlatform.GetInstance().IsGarvofenPlatform())
        {
            garvofen_icon.SetActive(true);
            velneVia_icon.SetActive(false);
        }
        else
        {
            garvofen_icon.SetActive(false);
            velneVia_icon.SetActive(true);
        }
        NGUITools.SetActive(gameObject, SessionManager.GetInstance().IsOpenSocial ());
    }
    
    /// <summary>
    /// Repeat taps are ignored while isSharing_ is set. The reset coroutine starts before the
    /// screenshot, so the lock ends two seconds later whether or not the share finishes.
    /// </summary>
    public void OnFeed()
    {
        if (isSharing_)
        {
            return;
        }
        isSharing_ = true;
        OnFeedCallabck();
        ScreenshotManager.GetInstance().TakeScreenshot(new CSharpTextureCallbackFun(new SystemDelegate.TexDelegate(TakeScreenshot)));
    }

    void TakeScreenshot(Texture2D tex)
    {
        // In the OnBattle scene the game is paused while the share panel is open;
        // SocialShareController.EndImpl unpauses it on close.
        if(HTSceneManager.GetInstance().GetCurrentScene().GetName() == "OnBattle")
        {
        	SocialShareController controller = SocialShareController.Create(tex, LanguageManager.GetInstance().GetFBShareText(LanguageSocial.dialog_default_share_in_battle.ToString()));
            
            BattleManager.PauseGame(true);
        }
        else
        {
            SocialShareController controller = SocialShareController.Create(tex, LanguageManager.GetInstance().GetFBShareText(LanguageSocial.dialog_default_share_in_cabin.ToString()));
        }
    }

    void OnFeedCallabck()
    {
        StartCoroutine(RecoverShareStep());
    }
    public IEnumerator RecoverShareStep()
    {
        yield return new WaitForSeconds(2);
        isSharing_ = false;
    }
}
