/*
 * Shows how a method is stored as a UIEventListener.VoidDelegate: Start gives OnClickHandler to a
 * TestParam, which keeps it without calling it.
 */
using UnityEngine;

public class testDelegate : MonoBehaviour
{

    public class TestParam
    {
        private UIEventListener.VoidDelegate click_;
        public void Init(UIEventListener.VoidDelegate click)
        {
            click_ = click;
        }
    }

    // Use this for initialization
    public void Start()
    {
        var tempParam = new TestParam();

        tempParam.Init(OnClickHandler);
    }

    public void Update()
    {

    }

    void OnClickHandler(GameObject go)
    {
        Debug.Log("hahha");
    }
}
