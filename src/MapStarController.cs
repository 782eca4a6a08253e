/*
 * Shows one sign's map with the stat panel, a per-sign map prefab, and a node and a line for each
 * star. Init marks each star as fight or locked from the player's progress. CreateNode then shows
 * the matching node and line at the star's list position. Each node's parent is renamed to the
 * star's object id, which OnSelectNode uses to find the star. Only the current star then opens the
 * normal, elite or boss panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapStarController : UIRootComponent {

    private static string GUI_PATH = "Divine/MapStarPanel";

    private static int FIRST_STAR_ID = 101;

    public DivinePropView propView;

    public GameObject mapSprite;

    public UILabel titleLabel;

    public GameObject[] starNodes_;

    private List<GameObject> nodes_ = new List<GameObject>();

    private SignMapNodes mapNodes_;

    private int signId_;

    private bool isOpenAll = false;

    public static MapStarController Create(int signId) 
    {
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));

        MapStarController ctrl = obj.GetComponent<MapStarController>();
        // The stat view comes from the same object as this controller.
        ctrl.propView = obj.GetComponent<DivinePropView>();
        ctrl.Init(signId);

        return ctrl;
    }
    
    public void Init(int signId) 
    {
        this.SetSignId(signId);

        SignConfig sign = DivineManager.GetInstance().GetSign(signId);

        this.propView.Refresh(signId);

        // The prefab path is "Divine/Sign_" plus the sign id, for example Divine/Sign_200.
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(this.GetMapPrefab(signId)));
        NGUIUtility.SetParent(obj, this.gameObject);
        this.mapNodes_ = obj.GetComponent<SignMapNodes>();

        int curSignId = PlayerInfo.GetInstance().GetSignId();
        int curStarId = PlayerInfo.GetInstance().GetStarId();

        // Every star of a sign before the player's current sign counts as open.
        if (signId < curSignId)
        {
            this.isOpenAll = true;
        }

        List<StarConfig> list = DivineManager.GetInstance().GetStars(signId);

        int ind = 0;
        foreach (StarConfig item in list)
        {
            if (this.isOpenAll)
            {
                // The type is set on the shared StarConfig held by DivineManager, so it stays set
                // for other readers.
                item.SetFightType();
            }
            else
            {
                // The current star itself and all later ones are marked locked; only stars below
                // the stored id become fight.
                if (item.GetStarId() >= curStarId)
                {
                    item.SetLockType();
                }
                else
                {
                    item.SetFightType();
                }
            }

            this.CreateNode(item, ind);

            ind++;
        }

    }

    public void CreateNode(StarConfig node, int index) {

        GameObject obj;

        // A fight star shows the Pas node and hides the Nor node at this index; other types do the
        // reverse.
        if (node.GetNodeType() == DivineMapNodeType.fight)
        {
            obj = this.mapNodes_.GetPasNode(index);
            obj.SetActive(true);
            this.mapNodes_.GetNorNode(index).SetActive(false);
        }
        else {
            obj = this.mapNodes_.GetNorNode(index);
            obj.SetActive(true);
            this.mapNodes_.GetPasNode(index).SetActive(false);
        }

        if (PlayerInfo.GetInstance().GetStarId() >= node.GetStarId() && GlobalConfig.CalStarIndex(node.GetStarId()) != 1)
        {
            if (GlobalConfig.CalStarIndex(node.GetStarId()) <= 2) {
                this.mapNodes_.GetPasLine(0).SetActive(true);
            }else{
                this.mapNodes_.GetPasLine(GlobalConfig.CalStarIndex(node.GetStarId()) - 2).SetActive(true);
            }
        }
        else if (GlobalConfig.CalStarIndex(node.GetStarId()) <= 1)
        {
            if (node.GetNodeType() == DivineMapNodeType.fight)
            {
                this.mapNodes_.GetNorLine(0).SetActive(false);
            }
            else
            {
                this.mapNodes_.GetNorLine(0).SetActive(true);
            }
        }
        else
        {
            // Unreached later stars light Nor line index - 2.
            this.mapNodes_.GetNorLine(GlobalConfig.CalStarIndex(node.GetStarId()) - 2).SetActive(true);
        }

        // Renaming the parent lets OnSelectNode find the star by the clicked object's name.
        obj.transform.parent.name = node.GetGameObjectId();
    }

    public void OnClose(GameObject obj) {
        EndWithMask();
    }

    public void OnSelectNode(GameObject levelNode) 
    {
        // The clicked object's name must match a star's object id, or the lookup throws.
        StarConfig star = DivineManager.GetInstance().GetStarWithGameObjectId(levelNode.name);


        // Cleared stars and stars beyond the current one only show a tip; just the current star
        // opens a panel.
        if (star.GetStarId() < PlayerInfo.GetInstance().GetStarId())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_lock_success.ToString()));

            return; 
        }

        if (star.GetStarId() > PlayerInfo.GetInstance().GetStarId())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_lock_level.ToString()));

            return;
        }

        // Every level type other than normal and elite opens the boss panel.
        if(star.GetLevelType() == LevelType.normal){
            NormalStarController ctrl = NormalStarController.Create(star);
        }else if(star.GetLevelType() == LevelType.elite){
            EliteStarController.Create(star);
        }else{
            BossStarController.Create(star);
        }

    }

    public string GetMapPrefab(int signId) {
        string ret = "Divine/Sign_" + signId;

        return ret;
    }

    public void SetSignId(int val) {
        this.signId_ = val;
    }

    private void OnClearNodes() {
        foreach (GameObject item in this.nodes_)
        {
            Destroy(item);
        }
    }
}
