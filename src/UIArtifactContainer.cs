/*
 * Keeps one artifact model under component_ at a fixed local pose. The pose is captured once from
 * the first model, at Start or the first SetArtifactModel, whichever comes first. Each model later
 * passed to SetArtifactModel is reparented and given that pose.
 */
using UnityEngine;

public class UIArtifactContainer : MonoBehaviour {
    public Transform artifactModel_;
    public Transform component_;

    private GameObject artifactController;
    private Vector3 artifactModePos_;
    private Quaternion artifactModelRot_;
    private Vector3 artifactModelScale_;
    private bool isInit_;
    void Start()
    {
        Init();
    }


    private void Init(){
        // isInit_ keeps the first captured pose, so later models never overwrite it.
        if(!isInit_){
            artifactModePos_ = artifactModel_.localPosition;
            artifactModelRot_ = artifactModel_.localRotation;
            artifactModelScale_ = artifactModel_.localScale;
            isInit_ = true;
        }
    }

    public Vector3 GetScale() {
        return artifactModelScale_;
    }

    /// <summary>
    /// Changes only the stored scale; the current model keeps its scale until the next
    /// SetArtifactModel.
    /// </summary>
    public void SetScale(Vector3 scale) {
        artifactModelScale_ = scale;
    }

    public Vector3 GetPosition() {
        return artifactModePos_;
    }

    public Quaternion GetRotation() {
        return artifactModelRot_;
    }

    public Transform GetArtifactModel() {
        return artifactModel_;
    }

    public void SetArtifactModel(GameObject newArtifact) {
        artifactController = newArtifact;
        artifactModel_ = artifactController.transform;
        Init();
        ReplaceArtifact();
    }

    public void DestroyArtifact() {
        if (artifactModel_ != null) {
            // The reference is cleared at once, so a second call does nothing.
            GameObject.Destroy(artifactModel_.gameObject);
            artifactModel_ = null;
            artifactController = null;
        }
    }

    private void ReplaceArtifact() {
        artifactModel_.parent = component_;
        artifactModel_.localPosition = artifactModePos_;
        artifactModel_.localRotation = artifactModelRot_;
        artifactModel_.localScale = artifactModelScale_;
    }

}
