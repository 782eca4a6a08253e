/*
 * Serializable data for one battle effect: a name, id, type and a set of stages. Each stage holds
 * a model path and a time, and the cannon stage adds shot delay, count, gravity and shoot time.
 */
using UnityEngine;

[System.Serializable]
public class EffectStageContent
{
    //初期化用
    public string modelPath;
 
    public float time_ = 1.2f;

    /// <summary>
    /// A stage counts as empty when its model path is null or empty.
    /// </summary>
    public bool IsNull()
    {
        return modelPath == null || modelPath == string.Empty;
    }
}

[System.Serializable]
public class CannonEffectContent : EffectStageContent
{
    public float shotDelay_;
    public int count_ = 4;
    public float gravityY_ = -3;
    public float shootTime_ = 1.5f;
}

[System.Serializable]
public class EffectConfig
{
    public string name_;
    public int id_;
    public BattleEffectType type_ = BattleEffectType.magic;
    /// <summary>
    /// Every stage is created up front, so an unused stage has an empty path rather than a null
    /// reference.
    /// </summary>
    public EffectStageContent fire_ = new EffectStageContent();
    public CannonEffectContent cannon_ = new CannonEffectContent();
    public EffectStageContent process_ = new EffectStageContent();
    public EffectStageContent hit_ = new EffectStageContent();
    public EffectStageContent buffMount_ = new EffectStageContent();
    public EffectStageContent buffUnmount_ = new EffectStageContent();
    public EffectStageContent buffPlay_ = new EffectStageContent();
    public GameObject preBuffLoop_;
    public bool isShow_;
}
