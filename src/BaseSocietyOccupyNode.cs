/*
 * Empty virtual Start, StartOccupied and Resume for subclasses to override, plus read-only queries
 * over the two protected flags that subclasses are expected to set.
 */
using UnityEngine;

public class BaseSocietyOccupyNode : MonoBehaviour
{
    protected bool IsMySocietyOccupy_;
    protected bool canOccupy_;

    public virtual void Start()
    {

    }

    //一个Node被占领了
    public virtual void StartOccupied(int chapterId)
    {

    }

    public virtual void Resume()
    {
    }

    public bool IsMySocietyOccupy()
    {
        return IsMySocietyOccupy_;
    }

    public bool IsCanOccupy()
    {
        return canOccupy_;
    }

    /// <summary>
    /// Returns true only when canOccupy_ is false and IsMySocietyOccupy_ is true; any other flag
    /// pair gives false.
    /// </summary>
    public bool IsOccupyAdd()
    {
        bool isAdd = false;
        if (!canOccupy_ && IsMySocietyOccupy_)
        {
            isAdd = true;
        }
        Debug.Log("object IsOccupyAdd -----" + isAdd + canOccupy_ + IsMySocietyOccupy_);
        return (!canOccupy_ && IsMySocietyOccupy_);
    }
}
