/*
 * Root screen that pages a UIDraggablePanel horizontally and pulses two anchor sprites while the
 * panel can scroll. Paging reads the panel's Move offset, turns it into a page index using
 * pageItemWidth * pageItemCount as the page width, and tweens Move to the neighbouring page with
 * HOTween. The pulse is guarded by isShineAnchor_, so repeated DetectDragPanelMove calls start the
 * tweens only once, and StopAnchorAction kills them and hides the sprites.
 */
using UnityEngine;
using Holoville.HOTween;

public class UIRootComponent : UIMaskComponent
{
    /// <summary>
    /// Set by the first PlayAnchorAction even when the anchors are missing, and cleared by
    /// StopAnchorAction.
    /// </summary>
    protected bool isShineAnchor_;

    public  UIDraggablePanel dragPanel;
    
    public UISprite rightAnchor;
    public UISprite leftAnchor;
    public int      pageItemWidth;
    public int      pageItemCount;

    public UILabel[] startNullLabels;

    private static float TIME_MOVE = 0.5f;

    static public UIRootComponent Create(GameObject preObj)
    {
        var obj = (GameObject)Instantiate(preObj);
        // Returns null when the prefab's root has no UIRootComponent.
        var comp = obj.GetComponent<UIRootComponent>();
        return comp;
    }

    public override void Start()
    {
        base.Start();

        foreach( var label in startNullLabels )
        {
            label.text = string.Empty;
        }
    }

    public virtual void OnPrePage()
    {
        if( dragPanel == null )
        {
            return;
        }

        // Either scroll axis allows paging, but only the x of Move is changed.
        if( !dragPanel.shouldMoveHorizontally && !dragPanel.shouldMoveVertically )
        {
            return;
        }

        var vecBeginPos = dragPanel.Move;
        // Example: width 100 and count 4 give a 400-wide page; Move.x of -820 gives 2.05, which
        // rounds to 2; the previous page is 1, clamped at 0, so Move tweens to -400.
        var curPage     = Mathf.RoundToInt( Mathf.Abs( vecBeginPos.x ) / (pageItemWidth * pageItemCount) );
        --curPage;
        curPage = Mathf.Max( curPage, 0 );

        HOTween.To( dragPanel, TIME_MOVE, 
                            new TweenParms().Prop("Move", new Vector3((float)(-curPage * pageItemWidth * pageItemCount), 0, 0))
                         ).Play();
    }

    public virtual void OnNextPage()
    {
        if (dragPanel == null)
        {
            return;
        }

        if (!dragPanel.shouldMoveHorizontally && !dragPanel.shouldMoveVertically)
        {
            return;
        }

        var totalBouds = dragPanel.bounds;
        // Index of the last page: bounds 1000 wide with 400-wide pages give ceil(2.5) - 1 = 2.
        float totalPageCount = Mathf.Ceil( totalBouds.size.x / (pageItemWidth * pageItemCount) ) - 1;

        var vecBeginPos = dragPanel.Move;
        var curPage = Mathf.RoundToInt(Mathf.Abs(vecBeginPos.x) / ( pageItemWidth * pageItemCount) );

        ++curPage;
        // Example: Move.x of -820 is page 2, the next page is 3, which is clamped to 2, so the
        // target is -800.
        curPage = (int)Mathf.Min( curPage, totalPageCount );

        HOTween.To( dragPanel, TIME_MOVE,
                            new TweenParms().Prop("Move", new Vector3((float)(-curPage * pageItemWidth * pageItemCount), 0, 0))
                        ).Play();
    }

    protected override void DestroyImpl()
    {
        base.DestroyImpl();
        
        // The unload runs as a coroutine on the manager, so a UIManager instance must exist.
        UIManager.GetInstance().UnloadUnusedAssets();
    }

    protected void PlayAnchorAction()
    {
        if( isShineAnchor_ )
        {
            return;
        }

        isShineAnchor_ = true;

        if( rightAnchor == null || leftAnchor == null )
        {
            return;
        }

        // The sprites start transparent; tweening their color to white with Loops(-1, Yoyo)
        // repeats without end, swinging alpha between 0 and 1 every 1.5 seconds.
        rightAnchor.alpha = 0.0f;
        leftAnchor.alpha = 0.0f;

        HOTween.To(       rightAnchor, 1.5f, 
                             new TweenParms().Prop("color", Color.white).Loops(-1, LoopType.Yoyo)
                        ).Play();
        
        HOTween.To(       leftAnchor, 1.5f,
                             new TweenParms().Prop("color", Color.white).Loops(-1, LoopType.Yoyo)
                        ).Play();
    }

    protected void StopAnchorAction()
    {
        isShineAnchor_ = false;

        if (rightAnchor == null || leftAnchor == null)
        {
            return;
        }

        // Killing by target stops the endless looping tweens started in PlayAnchorAction.
        HOTween.Kill( rightAnchor );
        HOTween.Kill( leftAnchor );

        ResetShineAnchor();
    }

    protected void ResetShineAnchor()
    {
        // Both anchors must be assigned here.
        rightAnchor.alpha = 0.0f;
        leftAnchor.alpha = 0.0f;
    }

    protected void DetectDragPanelMove()
    {
        // PlayAnchorAction is guarded by its flag, so calling this repeatedly does not restart the
        // tweens; dragPanel must be assigned.
        if (dragPanel.shouldMoveHorizontally || dragPanel.shouldMoveVertically)
        {
            PlayAnchorAction();
        }
        else
        {
            StopAnchorAction();
        }
    }
}
