/*
 * Builds two grids of sailor models, with player units of type 1 under m_matrix and enemy units of
 * type 0 under e_matrix. Each column becomes a Stack<Transform> whose top is that column's front
 * unit. Start registers the static Instance, listens for DeathEvent and ReachEvent, and starts a
 * coroutine that sets IsFighting and broadcasts "fire" once the two roots are close enough. It
 * then pairs the front units of each column through AttackEvent. A death pops and destroys a
 * column's top unit. A reach makes the fronts of the two matching columns attack each other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class BattleController : MonoBehaviour
{
    /// <summary>
    /// Bundles side type, parent Transform and the list to fill, so one BuildPlayer call serves
    /// either side.
    /// </summary>
    private class MatrixData
    {
        public int type;
        public Transform matrixTrans;
        public List<Stack<Transform>> matrixContainer;
    }

    /// <summary>
    /// The M_matrix.
    /// </summary>
    public Transform m_matrix;

    /// <summary>
    /// The E_matrix.
    /// </summary>
    public Transform e_matrix;

    /// <summary>
    /// The is fighting.
    /// </summary>
    private bool isFighting = false;
    
    /// <summary>
    /// The fire line.
    /// </summary>
    public float fireLine = 3f;

    /// <summary>
    /// The column count.
    /// </summary>
    public int columnCount = 5;

    /// <summary>
    /// The row count.
    /// </summary>
    public int rowCount = 5;

    /// <summary>
    /// The X interval.
    /// </summary>
    public float xInterval = 2.4f;

    /// <summary>
    /// The Z interval.
    /// </summary>
    public float zInterval = 2.4f;

    /// <summary>
    /// My battle unit matrix.
    /// </summary>
    private List<Stack<Transform>> m_battleMatrix = new List<Stack<Transform>>();

    /// <summary>
    /// Enemy battle unit matrix.
    /// </summary>
    private List<Stack<Transform>> e_battleMatrix = new List<Stack<Transform>>();

    /// <summary>
    /// The s_instance.
    /// </summary>
    private static BattleController s_instance;

    /// <summary>
    /// The pre tip obj.
    /// </summary>
    public GameObject preTipObj;

    /// <summary>
    /// Gets a value indicating whether this <see cref="BattleController"/> is fighting.
    /// </summary>
    /// <value><c>true</c> if is fighting; otherwise, <c>false</c>.</value>
    public bool IsFighting
    {
        get { return isFighting; }
    }

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static BattleController Instance
    {
        get { return s_instance; }
    }

    /// <summary>
    /// Builds the player.
    /// </summary>
    /// <param name="data">Data.</param>
    void BuildPlayer(MatrixData data)
    {
        int type = data.type;
        Transform matrix = data.matrixTrans;

        // create colum's node
        for (int i = 0; i < columnCount; i++)
        {
            Stack<Transform> queue = new Stack<Transform>();
            GameObject go = NGUITools.AddChild(matrix.gameObject);
            go.name = "column";
            Vector3 pos = go.transform.localPosition;
            pos.x = xInterval * i;
            go.transform.localPosition = pos;
            // j counts down, so the j = 0 unit is pushed last and becomes the stack top that Pop
            // and Peek reach first.
            for (int j = rowCount - 1; j >= 0; j--)
            {
                GameObject model = NGUITools.AddChild(go, SailorModelFactory.GetInstance().RandomSailorModel());
                BattleUnit node = model.AddComponent<BattleUnit>();

                // Example: type 1, column i = 2, row j = 0 gives 100 + 30 + 1 = 131. Ids stay
                // distinct only while columnCount and rowCount are at most 9.
                int id = type * 100 + (i + 1) * 10 + j + 1;

                node.id = id;
                node.type = type;
                node.colum = i;
                node.tipPerfab = preTipObj;
                Vector3 localPos = node.transform.localPosition;
                // With rowCount 5 and zInterval 2.4, the player's j = 0 unit sits at z 9.6 and the
                // enemy's at z 0. Enemy units face -z, so on both sides the stack top is the unit
                // furthest in its facing direction.
                if (type == 1)
                {
                    localPos.z = zInterval * (rowCount - 1 - j);
                }
                else
                {
                    localPos.z = zInterval * j;
                }
                node.transform.localPosition = localPos;
                Vector3 loaclAngle = node.transform.localEulerAngles;
                if (type != 1)
                {
                    loaclAngle.y = -180f;
                }
                node.transform.localEulerAngles = loaclAngle;
                model.name = id.ToString();
                queue.Push(node.transform);
            }
            data.matrixContainer.Add(queue);
        }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // Instance stays null until this Start runs; BattleUnit.DeathHandler reads it.
        s_instance = this;

        Stack<Transform> queue01 = new Stack<Transform>();
        Stack<Transform> queue02 = new Stack<Transform>();
        Stack<Transform> queue03 = new Stack<Transform>();
        Stack<Transform> queue04 = new Stack<Transform>();
        Stack<Transform> queue05 = new Stack<Transform>();
        Stack<Transform> queue06 = new Stack<Transform>();

        MatrixData data = new MatrixData();
        data.type = 1;
        data.matrixTrans = this.m_matrix;
        data.matrixContainer = m_battleMatrix;
        // The player side is built first; type 1 selects m_battleMatrix in GetColumQueue and
        // GetUnit, while type 0 selects e_battleMatrix.
        BuildPlayer(data);

        data = new MatrixData();
        data.type = 0;
        data.matrixTrans = this.e_matrix;
        data.matrixContainer = e_battleMatrix;
        BuildPlayer(data);

        EventNotificationCenter.GetInstance().AddListener<int, BattleUnitParams>("DeathEvent", OnDeathEventHandler);
        EventNotificationCenter.GetInstance().AddListener<int,int>("ReachEvent", OnReachEventHandler);
        // StartCoroutine runs Fire up to its first yield right away, so the first distance check
        // happens in this frame.
        Wait();

        //broadcast event
        for (int i = 1; i <= columnCount; i++)
        {
            // For column i, 100 + i*10 + 1 is the player's front unit and i*10 + 1 is the enemy's,
            // matching BuildPlayer's i + 1. Example i = 1: 111 attacks 11 and 11 attacks 111.
            // Sending both directions makes each unit target the other.
            EventNotificationCenter.GetInstance().Broadcast<int, int>("AttackEvent", 100 + i * 10 + 1,i * 10 + 1);
            EventNotificationCenter.GetInstance().Broadcast<int, int>("AttackEvent", i * 10 + 1,100 + i * 10 + 1);
        }
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<int, BattleUnitParams>("DeathEvent", OnDeathEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener<int, int>("ReachEvent", OnReachEventHandler);
    }

    void Wait()
    {
        StartCoroutine(_Wait());
    }

    IEnumerator _Wait()
    {
        yield return StartCoroutine(Fire());
    }

    /// <summary>
    /// Fire this instance.
    /// </summary>
    IEnumerator Fire()
    {
        // Checked once per frame until the world distance between the two roots drops below
        // fireLine (default 3). Setting isFighting ends this loop after its yield and stops the
        // mouse-driven movement in both controllers.
        while (!isFighting)
        {
            if (Vector3.Distance(m_matrix.position, e_matrix.position) < fireLine)
            {
                isFighting = true;
                EventNotificationCenter.GetInstance().Broadcast("fire");
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Raises the death event handler event.
    /// </summary>
    /// <param name="arg">Argument.</param>
    void OnDeathEventHandler(int deathId, BattleUnitParams arg)
    {
        Transform child = null;
        int type = arg.type;
        int colum = arg.colum;

        // Side and column come from the params, not from deathId.
        Stack<Transform> queue = GetColumQueue(colum, type);

        Debug.Log("queue count is " + queue.Count);
        if (queue.Count == 0)
        {
            return;
        }

        // Removes whichever unit is on top of the stack; deathId is not compared.
        child = queue.Pop();
        if (null != child)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Raises the reach event handler event.
    /// </summary>
    /// <param name="colum">Colum.</param>
    /// <param name="type">Type.</param>
    void OnReachEventHandler(int colum, int type)
    {
        Stack<Transform> myQueue = GetColumQueue(colum, type);
        // Type 0 maps to 1 and any other value maps to 0.
        Stack<Transform> enemyQueue = GetColumQueue(colum, type == 0 ? 1 : 0);
        // An empty column on either side means there is no pair left to attack.
        if (myQueue.Count == 0 || enemyQueue.Count == 0)
        {
            return;
        }
        BattleUnit myUnit = myQueue.Peek().gameObject.GetComponent<BattleUnit>();
        BattleUnit enemyUnit = enemyQueue.Peek().gameObject.GetComponent<BattleUnit>();
        int myId = myUnit.id;
        int enemyId = enemyUnit.id;
        // Sends both directions, as in Start, so each front unit targets the other.
        EventNotificationCenter.GetInstance().Broadcast<int, int>("AttackEvent", myId, enemyId);
        EventNotificationCenter.GetInstance().Broadcast<int, int>("AttackEvent", enemyId, myId);
    }

    /// <summary>
    /// Gets the colum queue.
    /// </summary>
    /// <returns>The colum queue.</returns>
    /// <param name="colum">Colum.</param>
    /// <param name="type">Type.</param>
    Stack<Transform> GetColumQueue(int colum, int type)
    {
        // Type 0 reads the enemy list and any other value reads the player list. A column at or
        // beyond Count returns null.
        Stack<Transform> queue = null;
        if (type == 0)
        {
            if (e_battleMatrix.Count <= colum)
            {
                return null;
            }

            queue = e_battleMatrix[colum];
        }
        else
        {
            if (m_battleMatrix.Count <= colum)
            {
                return null;
            }

            queue = m_battleMatrix[colum];
        }
        return queue;
    }

    /// <summary>
    /// Gets the unit.
    /// </summary>
    /// <returns>The unit.</returns>
    /// <param name="colum">Colum.</param>
    /// <param name="type">Type.</param>
    /// <param name="id">Identifier.</param>
    public Transform GetUnit(int colum, int type, int id)
    {
        // Here type 1 selects the player list and anything else the enemy list. Unlike
        // GetColumQueue, colum is not range-checked, so it must be a valid index.
        List<Stack<Transform>> battleMatrix = null;
        if (type == 1)
        {
            battleMatrix = m_battleMatrix;
        }
        else
        {
            battleMatrix = e_battleMatrix;
        }
        Stack<Transform> queue = battleMatrix[colum];
        if (null == queue)
            return null;

        Debug.Log(id + " colum ==" + colum + " type ==" + type + "can die");
        // Walks the stack from top to bottom and returns null if no unit in that column has the
        // id, for example after it was popped.
        foreach (Transform t in queue)
        {
            if (t.gameObject.GetComponent<BattleUnit>().id == id)
            {
                return t;
            }
        }
        return null;
    }
}
