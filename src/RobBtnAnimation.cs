/*
 * Slides a group of widgets between a hidden offset position and its laid-out position while
 * fading their alpha. StartImpl records the current local position as the destination and derives
 * the hidden source position from hideOffsetX/Y. It runs once, from Start or from the first play
 * call. PlayAnimation moves source to destination with alpha 0 to 1, PlayRevertAnimation does the
 * reverse, and callers poll IsFinish. With isPanelChange set, OpenPanel moves the object under
 * panelTrans_ (its original parent) during a play, and ClosePanel moves it under that parent's
 * parent.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class RobBtnAnimation : MonoBehaviour
{
    public UIWidget[] btnWidgets;

    public float hideOffsetX;
    public float hideOffsetY;
    public float outTime;
    public float alphaOutTime;
    public EaseType easeType;
    // the begin patn of way is the positon with sorce over is the destPos_
    public bool isAtSource;
    // if the panel change , this value will be true;
    public bool isPanelChange;

    public int waitTurnCount = 2;

    /// <summary>
    /// True while no move tween runs; each play clears it and the move tween's completion callback
    /// sets it again.
    /// </summary>
    private bool isFinish_ = true;
    private Vector3 destPos_;
    private Vector3 sourcePos_;
    private bool isStart_ = false;
    private Transform panelTrans_;

    public RobBtnAnimation()
    {
    }

    public void Start()
    {
        // isStart_ keeps StartImpl from running twice when a play call has already run it before
        // Unity's Start.
        if (!isStart_)
        {
            StartImpl();
        }
    }

    public void StartImpl()
    {
        panelTrans_ = transform.parent;
        // Must run while the object is still at its shown position, because that position becomes
        // the destination.
        destPos_ = transform.localPosition;
        // Example: destination (100, 50, 0) with hideOffsetX 200 and hideOffsetY 0 gives source
        // (-100, 50, 0).
        sourcePos_ = new Vector3(destPos_.x - hideOffsetX, destPos_.y - hideOffsetY, destPos_.z);
        Debug.Log("the beh is " + enabled);
        if (isAtSource)
        {
            transform.localPosition = sourcePos_;
            foreach(UIWidget widget in btnWidgets)
            {
                widget.alpha = 0;
            }
        }
        else
        {
            ClosePanel();
        }
        isStart_ = true;
    }

    public IEnumerator PlayAnimation()
    {
        if (!isStart_)
        {
            StartImpl();
        }
        isFinish_ = false;
        transform.localPosition = sourcePos_;
        OpenPanel();
        foreach(UIWidget widget in btnWidgets)
        {
            widget.alpha = 0;
        }
        yield return waitTurnCount;
        foreach(UIWidget widget in btnWidgets)
        {
            Color color = widget.color;
            color.a = 1;
            // The fade runs outside the sequence, so completion and IsFinish depend only on the
            // move tween's outTime.
            HOTween.To(widget, alphaOutTime, new TweenParms().Prop("color", color)).Play();
        }

        Sequence playAction = new Sequence(new SequenceParms().OnComplete(FinishPlay));
        playAction.Append(HOTween.To(transform, outTime, new TweenParms().Prop("localPosition", destPos_).Ease(easeType)));
        playAction.Play();
    }

    /// <summary>
    /// Jumps straight to the shown state without tweens and calls ClosePanel; isFinish_ is left
    /// unchanged.
    /// </summary>
    public void OpenDirect()
    {
        transform.localPosition = destPos_;
        foreach(UIWidget widget in btnWidgets)
        {
            widget.alpha = 1;
        }
        ClosePanel();
    }

    public void FinishPlay()
    {
        isFinish_ = true;
        ClosePanel();
    }

    public void Finish()
    {
        isFinish_ = true;
    }

    public bool IsFinish()
    {
        return isFinish_;
    }

    private void OpenPanel()
    {
        if (!isPanelChange)
        {
            return;
        }
        HTUtility.WorldAssignParent(transform, panelTrans_);
        // Disabling and re-enabling after reparenting gives the object's components
        // OnDisable/OnEnable calls under the new parent.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    private void ClosePanel()
    {
        if (!isPanelChange)
        {
            return;
        }
        HTUtility.WorldAssignParent(transform, panelTrans_.parent);
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    public IEnumerator PlayRevertAnimation()
    {
        if (!isStart_)
        {
            StartImpl();
        }
        isFinish_ = false;

        OpenPanel();
        foreach(UIWidget widget in btnWidgets)
        {
            widget.alpha = 1;
        }
        yield return waitTurnCount;
        foreach(UIWidget widget in btnWidgets)
        {
            Color color = widget.color;
            color.a = 0;
            HOTween.To(widget, alphaOutTime, new TweenParms().Prop("color", color)).Play();
        }

        // Completion only sets the flag; unlike FinishPlay it does not call ClosePanel, so with
        // isPanelChange the object stays under panelTrans_.
        Sequence playAction = new Sequence(new SequenceParms().OnComplete(Finish));
        playAction.Append(HOTween.To(transform, outTime, new TweenParms().Prop("localPosition", sourcePos_).Ease(easeType)));
        playAction.Play();
    }

}
