using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Looks up unit GameObjects by string id through m_units.
/// </summary>
public class BattleUnitPools : MonoBehaviour
{
    public float width = 2;
    public float height = 2;

    /// <summary>
    /// The units.
    /// </summary>
    public Dictionary<string, GameObject> m_units = new Dictionary<string, GameObject>();
    
    /// <summary>
    /// The s_instance.
    /// </summary>
    private static BattleUnitPools s_instance;

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static BattleUnitPools Instance
    {
        get { return s_instance; }
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
    }

    void OnLevelWasLoaded()
    {

    }

    /// <summary>
    /// Destroys the by id.
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void DestroyBattleUnitById(string id)
    {

    }

    /// <summary>
    /// Gets the player unit by identifier.
    /// </summary>
    /// <returns>The player unit by identifier.</returns>
    /// <param name="id">Identifier.</param>
    public GameObject GetBattleUnitById(string id)
    {
        GameObject go = null;
        // An empty dictionary returns null without logging. A missing id logs and also returns
        // null, because TryGetValue sets go to null on failure.
        if (m_units.Count == 0)
        {
            return go;
        }
        if (!m_units.TryGetValue(id, out go))
        {
            Debug.Log("cant find target unit");
        }
        return go;
    }

}
