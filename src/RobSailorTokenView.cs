/*
 * Shows a sailor token by setting its icon sprite, renaming the view object after the icon number,
 * and replacing the star prefab under starPointObj with one chosen by the token's star count.
 */
using UnityEngine;
public class RobSailorTokenView : MonoBehaviour
{

    public Transform iconTrans;
    public GameObject starPointObj;
    public GameObject sailorTokenView;
    protected SailorTokenInfo tokenInfo_;
    GameObject starObject_;

    public void RefreshToken(SailorTokenInfo tokenInfo)
    {
        tokenInfo_ = tokenInfo;
        NGUIUtility.SetSprite(tokenInfo_.GetIcon(), iconTrans);
        sailorTokenView.name = tokenInfo_.GetIcon().ToString();
        
        // The previous star object is destroyed first, so repeated refreshes leave only one star
        // child.
        if (starObject_ != null)
        {
            Destroy(starObject_);
        }

        starObject_ = (GameObject)Instantiate(Resources.Load(GlobalConfig.GetSailorStarPrefab(tokenInfo_.GetStar())));
        NGUIUtility.SetParent(starObject_, starPointObj);
    }

    public void SetActive(bool isActive)
    {
        sailorTokenView.SetActive(isActive);
    }
}
