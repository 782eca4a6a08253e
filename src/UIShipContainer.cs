/*
 * A slot that records the pose of a placeholder model, destroys the placeholder, and then places
 * each ship object it is given at that pose. Init runs once, from Start or from the first
 * SetShipBehaviour or DestroyShip, and isInit_ stops a later call from capturing the pose again.
 * Each placed ship moves to the gui layer, and its object is sent to this object through the
 * SelectNewShip message.
 */
using UnityEngine;

public class UIShipContainer : MonoBehaviour
{
    public Transform shipModel_;
    public GameObject lockAnimation_;
    public Transform component_;
    private GameObject shipController_;
    private Vector3 shipModelPos_;
    private Quaternion shipModelRot_;
    private Vector3 shipModelScale_;
    public GameObject shipRotate_;
    private bool isInit_ = false;
	// Use this for initialization
	public void Start () {
		if (!isInit_){
			Init();
		}	
		// If the grandparent of component_ has no Camera, component_ moves up one level.
		if(component_.parent.parent.GetComponent<Camera>() == null)
		{ 
			component_ = component_.parent;
			Debug.Log ("parent is null ----------------------------------");
		}		
	}

    public void Init()
    {
        // The position is captured in world space, but rotation and scale are captured locally.
        // ReplaceShip applies them the same way.
        shipModelPos_ = shipModel_.position;
        shipModelRot_ = shipModel_.localRotation;
        shipModelScale_ = shipModel_.localScale;

        DestroyObject(shipModel_.gameObject);
		// This overrides any value set in the inspector, so SelectNewShip goes to components on
		// this object, such as SuitShipRotate.
		shipRotate_ = gameObject;
        isInit_ = true;
    }

    public Vector3 GetScale()
    {
        return shipModelScale_;
    }

    public void SetScale(Vector3 scale)
    {
        shipModel_.localScale = scale;
    }

    public Vector3 GetPosition()
    {
        return shipModelPos_;
    }

    public Quaternion GetRotation()
    {
        return shipModelRot_;
    }

    public GameObject GetShipBehaviour()
    {
        return shipController_;
    }

    public Transform GetShipModel()
    {
        return shipModel_;
    }

    public void SetShipBehaviour(GameObject shipController)
    {
        if (!isInit_)
        {
            Init();
        }

        shipController_ = shipController;
        // The passed object's transform becomes the model from now on, and the tweens in
        // UIShipArea act on it.
        shipModel_ = shipController.transform;

        ReplaceShip();
    }

    public void DestroyShip()
    {
        if (shipModel_ != null)
        {
            if (!isInit_)
            {
                Init();
            }

            Destroy(shipModel_.gameObject);
            shipModel_ = null;
            shipController_ = null;
        }
    }

    public void ActiveLock(bool isLock)
    {
        // A slot without a lock animation ignores lock requests.
        if (lockAnimation_ == null)
        {
            return;
        }

        if (isLock)
        {
            lockAnimation_.SetActive(true);
            lockAnimation_.SendMessage("PlayAnimation", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            lockAnimation_.SetActive(false);
        }
    }

    void ReplaceShip()
    {
        // The model is parented first so that the local rotation and scale below are relative to
        // this slot.
        shipModel_.parent = transform;
		shipModel_.position = shipModelPos_;
        shipModel_.localRotation = shipModelRot_;
        shipModel_.localScale = shipModelScale_;

        HTUtility.ChangeLayer(shipModel_.gameObject, @"gui", true);
		if(shipRotate_!=null){
        shipRotate_.SendMessage("SelectNewShip", shipModel_.gameObject, SendMessageOptions.DontRequireReceiver);
		}
    }
}
