/*
 * Replays a battle described by BattleParams as a scene. Create stores the params, and OnPostLoad
 * enables the 2D camera, starts battle music and hands the params to BattleManager.DoReplay. When
 * the replay cannot start, an info dialog appears whose confirm sends the player to the
 * ship-outside scene. Unloading pauses music and clears the cached textures of SailFactory.
 */
using UnityEngine;
using MiniJson;

public class BattlePlayerScene : HTScene 
{

    protected JsonValue resultJson_;
    protected BattleParams battleParams_;

    public static BattlePlayerScene Create(BattleParams battleParams) {
        BattlePlayerScene scene = new BattlePlayerScene();
        scene.Init(battleParams);

        return scene;
    }

    public void Init(BattleParams battleParams) {
        base.Init("OnBattle");
		battleParams_ = battleParams;
    }

	public BattleParams GetBattleParam()
	{
		return battleParams_;
	}

    public override void OnPreLoad() {
    }

    public override void OnPostLoad(HTScene lastScene) {
        UIManager.GetInstance().DelayEnable2DCamera();
        // Play battle music
        AudioManager.GetInstance().PlayBattleMusic();
        ReplayImpl();
    }

    public override void OnPreUnLoad(HTScene nextScene) {
        AudioManager.GetInstance().PauseMusic();
        SailFactory.GetInstance().ClearCacheTextures();//清除资源池
    }

    public override void OnPostUnLoad() {
    }

	protected void ReplayImpl() 
	{
    	bool succ = BattleManager.GetInstance().DoReplay(battleParams_);
    	if(succ == false)
    	{
			//战斗播放失败
            ConfirmDlg.CreateInfo(OnConfirmFailPlay, LanguageManager.GetInstance().GetText("arena_info_replay_fail"), true);
    		return ;
    	}
	}

    private void OnConfirmFailPlay(GameObject go)
    {
        GameManager.GetInstance().SceneToShipOutSide();
    }
}
