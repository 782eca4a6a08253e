using UnityEngine;

/// <summary>
/// Societyロゴ設定プレハブのスクリプト
/// </summary>
public class SocietyLogoContent : MonoBehaviour 
{
    /// <summary>
    /// ロゴ選択状態のオブジェクト
    /// </summary>
    public UnityEngine.GameObject selectObj;
    /// <summary>
    /// ロゴリソース
    /// </summary>
    public UITexture logoTex;
    /// <summary>
    /// ロゴのロック表示
    /// </summary>
    public UISprite logoLock;

    /// <summary>
    /// ロゴID
    /// </summary>
    private int id_ = 0;

    /// <summary>
    /// プレハブ生成
    /// </summary>
    /// <param name="preLogoItem"></param>
    /// <param name="parent"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    public static SocietyLogoContent Create(GameObject preLogoItem, GameObject parent, int id)
    {
        // Creates one badge cell from the prefab, puts it under the grid and sets its local z to 0
        // so it renders in the grid's plane whatever z the prefab or parent had.
        GameObject obj = (GameObject)Instantiate(preLogoItem);
        NGUIUtility.SetParent(obj, parent);
        Vector3 pos = obj.transform.localPosition;
        pos.z = 0f;
        obj.transform.localPosition = pos;

        SocietyLogoContent logo = obj.GetComponent<SocietyLogoContent>();
        // The prefab must carry a SocietyLogoContent component, otherwise this call fails.
        logo.SetLogo(id);
        return logo;
    }

	/// <summary>
	/// ロゴを設定する
	/// </summary>
	/// <param name="id"></param>
    public void SetLogo(int id)
    {
        id_ = id;
        SailPartType mData = SailFactory.GetInstance().GetBadgePart(id_);      
        // The texture path comes from the badge part for this id; the loaded asset is cast to
        // Texture.
        logoTex.mainTexture = (Texture)Resources.Load(mData.texturePath_);
    }
	/// <summary>
	/// ロゴが選択中かどうか
	/// </summary>
	/// <param name="isSelect"></param>
    public void SelectItem(bool isSelect)
    {
        if (isSelect)
        {
            selectObj.SetActive(true);
        }
        else
        {
            selectObj.SetActive(false);
        }
    }
	/// <summary>
	/// ロゴがロックされているかどうか
	/// </summary>
	/// <param name="isSelect"></param>
    public void SetItemLock(bool isSelect)
    {
        if (isSelect)
        {
            // True shows the lock overlay; despite the parameter name this is the lock state, not
            // the selection state.
            logoLock.gameObject.SetActive(true);
        }
        else
        {
            logoLock.gameObject.SetActive(false);
        }
    }
	/// <summary>
	/// ロゴIDの取得
	/// </summary>
	/// <returns></returns>
    public int GetId()
    {
        return id_;
    }
}
