/*
 * Runs a five-slot carousel of ship models. Left, center and right are shown, while left2 and
 * right2 stay hidden and serve only as off-screen start poses. PlayMovingAction moves each model
 * into a neighbouring slot's stored pose, and the model on the far side wraps round through the
 * hidden slot. Completion comes from the center model's position tween: it restores slot
 * visibility and calls the stored finish callback. PlayReplaceAction shrinks the center model,
 * then grows it back.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class UIShipArea : MonoBehaviour
{
    public UIShipContainer leftShip_;
    public UIShipContainer centerShip_;
    public UIShipContainer rightShip_;
    public UIShipContainer left2Ship_;
    public UIShipContainer right2Ship_;
    public float playSpeed_ = 1.0f;
    public float startScale_ = 0.1f;
    public float playScaleSpeed_ = 0.5f;
    public EaseType scaleEaseType_;
    /// <summary>
    /// Stored by PlayMovingAction and called by OnComplete. A second call before the first finishes
    /// overwrites it.
    /// </summary>
    private EventCallback finishCallback_;

    public void Init()
    {
        leftShip_.gameObject.SetActive(true);
        centerShip_.gameObject.SetActive(true);
        rightShip_.gameObject.SetActive(true);
        right2Ship_.gameObject.SetActive(false);
        left2Ship_.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows only the center slot and clears every lock, for viewing a single ship.
    /// </summary>
    public void InitForShow()
    {
        centerShip_.gameObject.SetActive(true);
        leftShip_.gameObject.SetActive(false);
        rightShip_.gameObject.SetActive(false);
        right2Ship_.gameObject.SetActive(false);
        left2Ship_.gameObject.SetActive(false);

        SetShipLocks(false, false, false);
    }

    public void PlayMovingAction(bool isLeft, EventCallback finishCallback)
    {
        // Example with isLeft false: the center model tweens to the right slot's pose and the left
        // model tweens to the center. The right model snaps to left2's pose and then tweens to the
        // left slot's pose, so everything shifts right.
        UIShipContainer playShip = rightShip_;
        UIShipContainer forwardShip = leftShip_;
        UIShipContainer startShip = left2Ship_;
        if (isLeft)
        {
            playShip = leftShip_;
            forwardShip = rightShip_;
            startShip = right2Ship_;
        }

        finishCallback_ = finishCallback;
        
        PlayShipAction(centerShip_, playShip, OnComplete);
        PlayShipAction(forwardShip, centerShip_, OnNullComplete);

		// The model is snapped to the hidden slot before its tweens start, so it enters from
		// outside the view instead of crossing the center.
		playShip.GetShipModel().position = startShip.GetPosition();
		playShip.GetShipModel().localScale = startShip.GetScale();
		playShip.GetShipModel().localRotation = startShip.GetRotation();
        HOTween.To(playShip.GetShipModel(), playSpeed_, new TweenParms().Prop("position", forwardShip.GetPosition())).Play();        
        HOTween.To(playShip.GetShipModel(), playSpeed_, new TweenParms().Prop("localScale", forwardShip.GetScale())).Play();        
        HOTween.To(playShip.GetShipModel(), playSpeed_, new TweenParms().Prop("localRotation", forwardShip.GetRotation())).Play();

        SetShipLocks(false, false, false);
    }

    private void PlayShipAction(UIShipContainer ship, UIShipContainer forwardShip, TweenDelegate.TweenCallback completeFun)
    {
        // Only the position tween carries the callback, so each call fires it once. All three
        // tweens share playSpeed_, so they end together.
        HOTween.To(ship.GetShipModel(), playSpeed_, new TweenParms().Prop("position", forwardShip.GetPosition()).OnComplete(completeFun)).Play();        
        HOTween.To(ship.GetShipModel(), playSpeed_, new TweenParms().Prop("localScale", forwardShip.GetScale())).Play();        
        HOTween.To(ship.GetShipModel(), playSpeed_, new TweenParms().Prop("localRotation", forwardShip.GetRotation())).Play();
    }

    public void PlayReplaceAction(TweenDelegate.TweenCallback disapearFun, TweenDelegate.TweenCallback completeFun)
    {
        StartCoroutine(PlayReplaceActionImpl(disapearFun, completeFun));
    }

    IEnumerator PlayReplaceActionImpl(TweenDelegate.TweenCallback disapearFun, TweenDelegate.TweenCallback completeFun)
    {
        // Example: with startScale_ 0.1 and a stored scale of (2,2,2), the model shrinks to
        // (0.2,0.2,0.2) over playScaleSpeed_ seconds.
        Vector3 startScaleVec = centerShip_.GetScale() * startScale_;
        HOTween.To(centerShip_.GetShipModel(), playScaleSpeed_, new TweenParms().Prop("localScale", startScaleVec).OnComplete(disapearFun)).Play();

        // Waits the same length as the shrink tween, then snaps the scale so the grow tween starts
        // from the exact small size.
        yield return new WaitForSeconds(playScaleSpeed_);

        centerShip_.GetShipModel().localScale = startScaleVec;
        HOTween.To(centerShip_.GetShipModel(), playScaleSpeed_, new TweenParms().Prop("localScale", centerShip_.GetScale()).OnComplete(completeFun).Ease(scaleEaseType_)).Play();
    }

    /// <summary>
    /// Completion for the model moving into the center. The center model's own callback already
    /// handles the finish.
    /// </summary>
    private void OnNullComplete()
    {
        
    }

    /// <summary>
    /// Puts slot visibility back to the three-slot layout before notifying the caller.
    /// </summary>
    private void OnComplete()
    {
        leftShip_.gameObject.SetActive(true);
        centerShip_.gameObject.SetActive(true);
        rightShip_.gameObject.SetActive(true);
        right2Ship_.gameObject.SetActive(false);
        left2Ship_.gameObject.SetActive(false);

        if (finishCallback_ != null)
        {
            finishCallback_.Call();
        }
    }

    public UIShipContainer GetLeftShip()
    {
        return leftShip_;
    }

    public UIShipContainer GetRightShip()
    {
        return rightShip_;
    }

    public UIShipContainer GetCenterShip()
    {
        return centerShip_;
    }

    public void SetCenterShip(GameObject centerShip)
    {
        centerShip_.SetShipBehaviour(centerShip);
    }

    public void DestroyShips()
    {
        leftShip_.DestroyShip();
        rightShip_.DestroyShip();
        centerShip_.DestroyShip();
    }

    public void SetShips(GameObject leftShip, GameObject centerShip, GameObject rightShip)
    {
        leftShip_.SetShipBehaviour(leftShip);
        rightShip_.SetShipBehaviour(rightShip);
        centerShip_.SetShipBehaviour(centerShip);
    }

    public void SetShipLocks(bool leftShipLock, bool centerShipLock, bool rightShipLock)
    {
        leftShip_.ActiveLock(leftShipLock);
        centerShip_.ActiveLock(centerShipLock);
        rightShip_.ActiveLock(rightShipLock);
    }
}
