/*
 * Moves a column of BattleUnit children under left-mouse control until the BattleController on
 * columCamera reports a fight. On a click it raycasts from columCamera and compares the hit point
 * with the current facing. Crossing to the other side turns every unit and flips the sign of
 * moveSpeed. Holding the button slides the column and plays walk, and releasing it plays idle1.
 * Awake subscribes to the "fire" broadcast and OnDestroy removes that listener.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class BattleColumController : MonoBehaviour
{
    public BattleUnit[] units;

    /// <summary>
    /// 移動速度
    /// </summary>
    public float moveSpeed = 100f;

    /// <summary>
    /// 是否向前
    /// </summary>
    public bool isForward = true;

    /// <summary>
    /// The cameras.
    /// </summary>
    public Camera columCamera;
    BattleController battleController;

    void Awake()
    {
        units = GetComponentsInChildren<BattleUnit>();
        // BattleController is fetched from the camera's GameObject, so both must be on one object;
        // Update reads it every frame.
        battleController = columCamera.GetComponent<BattleController>();
        EventNotificationCenter.GetInstance().AddListener("fire", OnFireEventHandler);
    }

    void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener("fire", OnFireEventHandler);
    }

    void OnFireEventHandler()
    {
        Debug.Log("receive fire ==================>");
        if (units == null)
        {
            return;
        }
        BattleUnit temp = units[0];

        for (int i = 0; i < units.Length; i++)
        {
            // The strict > keeps the earlier unit on ties, so temp ends as the first unit with the
            // largest local z.
            if (units[i].transform.localPosition.z > temp.transform.localPosition.z)
            {
                temp = units[i];
            }
        }
    }

    private void Update()
    {
        if (battleController.IsFighting)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            Vector3 one = Vector3.zero;
            RaycastHit info = new RaycastHit();
            Ray ray = columCamera.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out info))
            {
                // On a miss, one stays Vector3.zero, so the side is judged from where the world
                // origin lies relative to the column.
                one = info.point;
            }

            Vector3 localPos = transform.InverseTransformPoint(one);
         
            // Example: a hit 3 units ahead gives z = 3 and means forward; a z of 0 or less counts
            // as behind.
            if (localPos.z > 0)
            {
                if (!isForward)
                {
                    for (int i = 0; i < units.Length; i++ )
                        units[i].RotateSelf(Vector3.forward);
                    // Taking Abs before applying the sign keeps the result right even if moveSpeed
                    // starts out negative.
                    moveSpeed = Mathf.Abs(moveSpeed);
                    isForward = true;
                }
            }
            else
            {
                if (isForward)
                {
                    for (int i = 0; i < units.Length; i++)
                        units[i].RotateSelf(-Vector3.forward);
                    moveSpeed = -Mathf.Abs(moveSpeed);
                    isForward = false;
                }
            }

         
        }


        if (Input.GetMouseButton(0))
        {
            // The Vector4 cast sets w to 0, so the matrix converts forward as a direction.
            // Translate then applies it in Self space, moving along local forward, or backward
            // when moveSpeed is negative.
            transform.Translate(transform.worldToLocalMatrix * (Vector4)transform.forward * moveSpeed * Time.deltaTime);
            for (int i = 0; i < units.Length; i++)
            {
                units[i].Play("walk");
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            for (int i = 0; i < units.Length; i++)
            {
                units[i].Play("idle1");
            }
        }
    }
}
