/*
 * Moves a matrix of BattleUnit children under left-mouse control until the BattleController on
 * matrixCamera reports a fight. A click raycasts from matrixCamera; a hit whose local z falls on
 * the opposite side of the current facing turns every unit and flips moveSpeed's sign. Holding the
 * button slides the matrix along its forward axis playing walk, and releasing it plays idle1.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class BattleMatrixController : MonoBehaviour
{
    /// <summary>
    /// The units.
    /// </summary>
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
    public Camera matrixCamera;
    BattleController battleController;

    void Awake()
    {
        units = GetComponentsInChildren<BattleUnit>();
        // The BattleController must be on matrixCamera's GameObject; Update reads it every frame.
        battleController = matrixCamera.GetComponent<BattleController>();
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
            Ray ray = matrixCamera.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out info))
            {
                // A missed ray leaves the point at the world origin.
                one = info.point;
            }

            Vector3 localPos = transform.InverseTransformPoint(one);
         
            // Example: a hit at local z 2 means forward; a hit at z 0 or less means backward.
            if (localPos.z > 0)
            {
                if (!isForward)
                {
                    for (int i = 0; i < units.Length; i++ )
                        units[i].RotateSelf(Vector3.forward);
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
            // The Vector4 cast sets w to 0, so only direction is converted; a negative moveSpeed
            // moves backward.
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
