using UnityEngine;

/// <summary>
/// Start and Update are empty, so this component has no effect at runtime.
/// </summary>
public class BattleEnemyFinder : MonoBehaviour {

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start () {

    }
    
    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update () {
    
    }
}
