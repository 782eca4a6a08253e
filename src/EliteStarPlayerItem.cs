/*
 * Shows one enemy of an elite star with its icon, its localized name colored by its star count,
 * its level and a star prefab. EliteStarController makes one per enemy through Create, which
 * builds the prefab under the given slot and then calls Init.
 */
using UnityEngine;

public class EliteStarPlayerItem : MonoBehaviour{

    public UISprite headIcon;
    public UILabel nameLabel;

    public GameObject starPoint;
    public UILabel levelTxt;

    public GameObject preDragObject;

    
    private GameObject starObject_;


    private int index_;

    private StarEnemy starEnemy_;

    private EliteStarController eliteStarController_;

    private GameObject dragObject_;

    public static EliteStarPlayerItem Create(GameObject prePlayerItem, EliteStarController eliteStarController, Transform parent, int index, StarEnemy starEnemy)
    {
        GameObject obj = HTUtility.BuildPrefab(prePlayerItem, parent);

        EliteStarPlayerItem ctrl = obj.GetComponent<EliteStarPlayerItem>();

        ctrl.Init(eliteStarController, index, starEnemy);

        return ctrl;
    }

    public void Init(EliteStarController eliteStarController, int index, StarEnemy starEnemy)
    {
        this.index_ = index;
        this.starEnemy_ = starEnemy;
        this.eliteStarController_ = eliteStarController;

        GUIHelpManager.GetInstance().SetIcon(starEnemy_.GetIcon(), this.headIcon.transform);

        this.nameLabel.text = LanguageManager.GetInstance().GetText(starEnemy_.GetLocalName());

        // The enemy's star count indexes sailorQualityColors, so it must lie within that array.
        this.nameLabel.color = ColorsFactory.GetInstance().sailorQualityColors[starEnemy_.GetStar()];

        this.levelTxt.text = starEnemy_.GetLevel().ToString();

        AddStar(starEnemy_.GetStar());
    }

    /// <summary>
    /// The old star object is unparented first because Destroy only takes effect at the end of the
    /// frame. This removes the object from the star point at once.
    /// </summary>
    private void AddStar(int star)
    {
        if (this.starObject_ != null)
        {
            this.starObject_.transform.parent = null;
            Destroy(this.starObject_);
        }

        starObject_ = (GameObject)GameObject.Instantiate(Resources.Load(GlobalConfig.GetSailorStarPrefab(star)));
        NGUIUtility.SetParent(starObject_, this.starPoint);
    }

}
