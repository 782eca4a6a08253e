/*
 * Runs the fish mini-game as a scene. Create and CreateContinue differ only in isContinue_, which
 * OnPostLoad uses to pick FishManager.StartGame or ContinueGame with the stored JSON. OnPostLoad
 * first initialises FishManager with the scene id and user id and gives it the rank data, then
 * starts the game and marks WeakTipManager as in fish state. OnPreUnLoad clears that flag, pauses
 * music, clears cached textures and kills every HOTween tween.
 */
using UnityEngine;
using MiniJson;
using Holoville.HOTween;

public class FishScene : HTScene {
    private bool isContinue_;
    private JsonValue json_;
    private int fishSceneId_;

    public static FishScene Create(int fishSceneId, JsonValue json) {
        FishScene scene = new FishScene();
        scene.Init(fishSceneId, json);
        return scene;
    }

    public static FishScene CreateContinue(int fishSceneId, JsonValue json) {
        FishScene scene = new FishScene();
        scene.InitContinue(fishSceneId, json);
        return scene;
    }

    public void Init(int fishSceneId, JsonValue json) {
        base.Init("Fish");
        fishSceneId_ = fishSceneId;
        json_ = json;
        isContinue_ = false;
    }

    public void InitContinue(int fishSceneId, JsonValue json) {
        base.Init("Fish");
        fishSceneId_ = fishSceneId;
        isContinue_ = true;
        json_ = json;
    }

    public override void OnPreLoad() {
    }

    public override void OnPostLoad(HTScene lastScene) {
        FishManager.GetInstance().Init(fishSceneId_, PlayerInfo.GetInstance().GetUserId());
        FishManager.GetInstance().SetRankData(FishRankManager.GetInstance().GetRankInfo(fishSceneId_));
        UIManager.GetInstance().DelayEnable2DCamera();
        // Play fish music
        AudioManager.GetInstance().PlayFishMusic();
        // FishManager.Init and SetRankData run above this branch, so both a new and a continued
        // game see the same scene id and rank info.
        if (isContinue_) {
            FishManager.GetInstance().ContinueGame(json_);
        } else {
            FishManager.GetInstance().StartGame(json_);
        }
        
        WeakTipManager.GetInstance().SetIsFishState(true);
    }

    public override void OnPreUnLoad(HTScene nextScene) {
        AudioManager.GetInstance().PauseMusic();
        SailFactory.GetInstance().ClearCacheTextures();//清除资源池  
        HOTween.Kill();
        WeakTipManager.GetInstance().SetIsFishState(false);
    }

    public override void OnPostUnLoad() {
    }

}
