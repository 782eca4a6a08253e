/*
 * A popup that compares two ships side by side: the left shows the current ship, its skills and
 * battle stats, the right the budo one, both read from the json passed to Create. Pressing update
 * sends request 24004. On success the reply is kept and a coroutine shrinks the right ship, swaps
 * in the new model when the shrink tween completes, grows it back, and at the end rebuilds the
 * right skill icons and stats from the reply's attacks entry. Closing ends the root with a mask
 * and calls the callback given to SetFinishCallback.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

/// <summary>
/// Awake takes this component, and OnClose uses it to dismiss the popup.
/// </summary>
[RequireComponent(typeof(UIRootComponent))]
public class ViewPropController : MonoBehaviour
{
    /// <summary>
    /// Keeps a built skill icon so that it can be destroyed when its side is rebuilt.
    /// </summary>
    public class SkillViewContent
    {
        public int skillId_;
        public GameObject object_;
        public int level_;
    }

    /// <summary>
    /// Icons are named with this prefix plus their index, such as skill0.
    /// </summary>
    private const string SKILL_PREFIX = "skill";

    /// <summary>
    /// Resources path of the prefab that Create instantiates.
    /// </summary>
    private static string GUI_PATH = "Budo/ViewProPanel";
    public LanguageBudoTextPair currentAttrTxt;
    public LanguageBudoTextPair budoAttrTxt;
    public LanguageBudoTextPair updateAttrTxt;

    public UIShipContainer leftShip_;
    public UIShipContainer rightShip_;

    public PropView leftPropView_;
    public PropView rightPropView_;

    public GameObject updateBtn;
    public GameObject closeBtn;

    /// <summary>
    /// The samples mark layout positions: the offset from sample 1 to sample 2 gives the column
    /// spacing, from sample 1 to sample 3 the row spacing. Init hides them after measuring.
    /// </summary>
    public GameObject leftSkillPreObj_;
    public GameObject leftSkillSample1_;
    public GameObject leftSkillSample2_;
    public GameObject leftSkillSample3_;

    public GameObject rightSkillPreObj_;
    public GameObject rightSkillSample1_;
    public GameObject rightSkillSample2_;
    public GameObject rightSkillSample3_;

    public float playSpeed_;
    /// <summary>
    /// Multiplies the right ship's scale to get the shrink target; for example, 0.2 shrinks it to a
    /// fifth.
    /// </summary>
    public float startScale_;
    /// <summary>
    /// Duration in seconds of each scale tween, and also the wait between the shrink and the
    /// growth.
    /// </summary>
    public float playScaleSpeed_;

    private UIRootComponent root_;
    private float leftSkillInterval_;
    private float leftSkillIntervalY_;
    private float rightSkillInterval_;
    private float rightSkillIntervalY_;
    private SkillViewContent[] leftSkillViewContents_;
    private SkillViewContent[] rightSkillViewContents_;
    /// <summary>
    /// Reply of the last successful update, read later by the tween callbacks.
    /// </summary>
    private MiniJson.JsonValue changeJson_ = null;
    private EaseType scaleEaseType_;
    private SystemDelegate.VoidDelegate finishCallback_;

    private void Awake()
    {
        root_ = gameObject.GetComponent<UIRootComponent>();
    }

    /// <summary>
    /// Instantiates the prefab and initialises it. The json needs currentProp and budoProp arrays,
    /// whose first entries fill the left and right sides.
    /// </summary>
    public static ViewPropController Create(MiniJson.JsonValue json)
    {
        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        ViewPropController ctrl = go.GetComponent<ViewPropController>();
        ctrl.Init(json);
        return ctrl;
    }

    /// <summary>
    /// Spacing is measured from the samples' local positions before they are hidden.
    /// </summary>
    private void Init(MiniJson.JsonValue json)
    {
        // For example, sample 1 at x 0 and sample 2 at x 80 gives a column spacing of 80.
        leftSkillInterval_ = leftSkillSample2_.transform.localPosition.x - leftSkillSample1_.transform.localPosition.x;
        leftSkillIntervalY_ = leftSkillSample3_.transform.localPosition.y - leftSkillSample1_.transform.localPosition.y;
        rightSkillInterval_ = rightSkillSample2_.transform.localPosition.x - rightSkillSample1_.transform.localPosition.x;
        rightSkillIntervalY_ = rightSkillSample3_.transform.localPosition.y - rightSkillSample1_.transform.localPosition.y;

        leftSkillSample1_.SetActive(false);
        leftSkillSample2_.SetActive(false);
        leftSkillSample3_.SetActive(false);
        rightSkillSample1_.SetActive(false);
        rightSkillSample2_.SetActive(false);
        rightSkillSample3_.SetActive(false);

        // 初始化文字
        currentAttrTxt.Refresh();
        budoAttrTxt.Refresh();
        updateAttrTxt.Refresh();

        // Assigning onClick replaces any handler already set on these buttons.
        UIEventListener.Get(updateBtn).onClick = OnUpdateAttr;
        UIEventListener.Get(closeBtn).onClick = OnClose;

        SetLeftLayout(json.Get("currentProp").Get(0));
        SetRightLayout(json.Get("budoProp").Get(0));
    }

    /// <summary>
    /// Rebuilds the left side: the ship model with optional badge and cloth ids, the skill icons
    /// and the battle stats. Null input leaves the side untouched.
    /// </summary>
    private void SetLeftLayout(MiniJson.JsonValue currentJson)
    {
        if (currentJson != null)
        {
            WarShipInfo info = new WarShipInfo();
            MiniJson.JsonValue shipJson = currentJson.Get("ship");
            leftShip_.gameObject.SetActive(true);
            info.Load(shipJson);

            // A missing badgeId or clothId falls back to 0.
            int badgeId = 0;
            if (!shipJson.IsNull() && !shipJson.Get("badgeId").IsNull())
            {
                badgeId = shipJson.Get("badgeId").GetInt();
            }
            int clothId = 0;
            if (!shipJson.IsNull() && !shipJson.Get("clothId").IsNull())
            {
                clothId = shipJson.Get("clothId").GetInt();
            }

            if (leftShip_ != null)
            {
                leftShip_.DestroyShip();
            }

            ShipBehaviour shipBehaviour = ShipFactory.GetInstance().BuildShip(info, badgeId, 0, clothId);
            leftShip_.SetShipBehaviour(shipBehaviour.gameObject);

            MiniJson.JsonValue skills = currentJson.Get("skills");

            // Old icons are destroyed immediately so that they are gone before the new ones are
            // created.
            if (leftSkillViewContents_ != null)
            {
                foreach (SkillViewContent content in leftSkillViewContents_)
                {
                    DestroyImmediate(content.object_);
                }
            }

            leftSkillViewContents_ = new SkillViewContent[skills.GetLength()];
            // PER_ROW_NUM / 2 is 3, so icon i sits at column i % 3 and row i / 3. For example, i =
            // 4 lands at column 1, row 1, offset by one spacing on each axis.
            const int PER_ROW_NUM = 6;

            for (int i = 0; i < skills.GetLength(); ++i)
            {
                int skillId = skills.Get(i).Get("id").GetInt();
                int level = skills.Get(i).Get("level").GetInt();
                leftSkillViewContents_[i] = BuildSkillIcon(skillId, level, leftSkillPreObj_, leftSkillSample1_,
                    leftSkillInterval_ * (i % (PER_ROW_NUM / 2)), leftSkillIntervalY_ * (i / (PER_ROW_NUM / 2)), i);
            }

            BattleInfo battleInfo = new BattleInfo();
            battleInfo.Init(currentJson);
            leftPropView_.Refresh(battleInfo);
        }
    }

    /// <summary>
    /// Same steps as SetLeftLayout, applied to the right-side objects and fed from budoProp.
    /// </summary>
    private void SetRightLayout(MiniJson.JsonValue budoJson)
    {
        if (budoJson != null)
        {
            WarShipInfo info = new WarShipInfo();

            rightShip_.gameObject.SetActive(true);
            MiniJson.JsonValue shipJson = budoJson.Get("ship");
            info.Load(shipJson);

            int badgeId = 0;
            if (!shipJson.IsNull() && !shipJson.Get("badgeId").IsNull())
            {
                badgeId = shipJson.Get("badgeId").GetInt();
            }
            int clothId = 0;
            if (!shipJson.IsNull() && !shipJson.Get("clothId").IsNull())
            {
                clothId = shipJson.Get("clothId").GetInt();
            }

            if (rightShip_ != null)
            {
                rightShip_.DestroyShip();
            }

            ShipBehaviour shipBehaviour = ShipFactory.GetInstance().BuildShip(info, badgeId, 0, clothId);
            rightShip_.SetShipBehaviour(shipBehaviour.gameObject);

            MiniJson.JsonValue skills = budoJson.Get("skills");

            if (rightSkillViewContents_ != null)
            {
                foreach (SkillViewContent content in rightSkillViewContents_)
                {
                    DestroyImmediate(content.object_);
                }
            }

            rightSkillViewContents_ = new SkillViewContent[skills.GetLength()];
            const int PER_ROW_NUM = 6;

            for (int i = 0; i < skills.GetLength(); ++i)
            {
                int skillId = skills.Get(i).Get("id").GetInt();
                int level = skills.Get(i).Get("level").GetInt();
                rightSkillViewContents_[i] = BuildSkillIcon(skillId, level, rightSkillPreObj_, rightSkillSample1_,
                    rightSkillInterval_ * (i % (PER_ROW_NUM / 2)), rightSkillIntervalY_ * (i / (PER_ROW_NUM / 2)), i);
            }

            BattleInfo battleInfo = new BattleInfo();
            battleInfo.Init(budoJson);
            rightPropView_.Refresh(battleInfo);
        }
    }

    /// <summary>
    /// Ends the root with a mask, then runs the finish callback.
    /// </summary>
    public void OnClose(GameObject go)
    {
        root_.EndWithMask();
        finishCallback_();
    }

    /// <summary>
    /// Sends 24004 with the player's user id; nothing on screen changes until the reply.
    /// </summary>
    public void OnUpdateAttr(GameObject go)
    {
        SocketNetCommand packet = new SocketNetCommand(this, 24004,
            new CSharpCallbackFun(OnUpdateSuccess),
            new CSharpCallbackFun(OnUpdateFailed));
        packet.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        SocketManager.GetInstance().Send(packet);
    }

    // 更改预览霸王船属性成功
    private void OnUpdateSuccess(MiniJson.JsonValue json)
    {
        WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.dialog_update_attr_success.ToString()));
        NetUtility.ProcessCurrency(json, true);
        changeJson_ = json;
        // Stores the reply's updatedAt as a long in BudoManager.
        BudoManager.GetInstance().SetUpdateAt(json.Get("updatedAt").GetLong());
        StartCoroutine(PlayReplaceAction());
    }

    /// <summary>
    /// The replacement runs in two steps. First the current model is tweened down to startScale_
    /// times the container scale, and OnDisappearLastShip swaps the model when that tween ends.
    /// After waiting the same duration, the new model is set to the shrunk scale and tweened up to
    /// the container scale, ending in OnPageAnimFinish.
    /// </summary>
    private IEnumerator PlayReplaceAction()
    {
        // 替换
        Vector3 startScaleVec = rightShip_.GetScale();
        startScaleVec *= startScale_;
        Transform trans = rightShip_.GetShipModel();
        HOTween.To(trans, playScaleSpeed_, new TweenParms().Prop("localScale", startScaleVec)
            .OnComplete(OnDisappearLastShip)).Play();
        // Waiting the tween duration lets the swap happen before the growth starts.
        yield return new WaitForSeconds(playScaleSpeed_);

        // 出现
        rightShip_.GetShipModel().localScale = startScaleVec;
        HOTween.To(rightShip_.GetShipModel(), playScaleSpeed_, new TweenParms().Prop("localScale", rightShip_.GetScale())
            .OnComplete(OnPageAnimFinish).Ease(scaleEaseType_)).Play();
    }

    /// <summary>
    /// Builds the replacement ship from attacks[0].ship in the stored reply, puts it at the old
    /// model's local position and keeps it at zero scale until the coroutine resizes it.
    /// </summary>
    private void OnDisappearLastShip()
    {
        MiniJson.JsonValue shipJson = changeJson_.Get("attacks").Get(0).Get("ship");
        Vector3 localPos = rightShip_.GetShipModel().localPosition;
        WarShipInfo info = new WarShipInfo();
        info.Load(shipJson);

        int badgeId = 0;
        if (!shipJson.IsNull() && !shipJson.Get("badgeId").IsNull())
        {
            badgeId = shipJson.Get("badgeId").GetInt();
        }
        int clothId = 0;
        if (!shipJson.IsNull() && !shipJson.Get("clothId").IsNull())
        {
            clothId = shipJson.Get("clothId").GetInt();
        }

        ShipBehaviour shipBehaviour = ShipFactory.GetInstance().BuildShip(info, badgeId, 0, clothId);
        rightShip_.DestroyShip();
        rightShip_.SetShipBehaviour(shipBehaviour.gameObject);
        shipBehaviour.transform.localScale = new Vector3(0, 0, 0);
        shipBehaviour.transform.localPosition = localPos;
    }

    /// <summary>
    /// After the growth ends, rebuilds the right skill icons and stats from attacks[0], using the
    /// same three-per-row layout.
    /// </summary>
    private void OnPageAnimFinish()
    {
        MiniJson.JsonValue skills = changeJson_.Get("attacks").Get(0).Get("skills");

        if (rightSkillViewContents_ != null)
        {
            foreach (SkillViewContent content in rightSkillViewContents_)
            {
                DestroyImmediate(content.object_);
            }
        }

        rightSkillViewContents_ = new SkillViewContent[skills.GetLength()];
        const int PER_ROW_NUM = 6;

        for (int i = 0; i < skills.GetLength(); ++i)
        {
            int skillId = skills.Get(i).Get("id").GetInt();
            int level = skills.Get(i).Get("level").GetInt();
            rightSkillViewContents_[i] = BuildSkillIcon(skillId, level, rightSkillPreObj_, rightSkillSample1_,
                rightSkillInterval_ * (i % (PER_ROW_NUM / 2)), rightSkillIntervalY_ * (i / (PER_ROW_NUM / 2)), i);
        }

        BattleInfo battleInfo = new BattleInfo();
        battleInfo.Init(changeJson_.Get("attacks").Get(0));
        rightPropView_.Refresh(battleInfo);
    }

    private void OnUpdateFailed(MiniJson.JsonValue json)
    {
        // Only codes 3702 and 3718 show a tip; any other failure shows nothing.
        int code = NetUtility.GetStatusCode(json);
        if (code == 3702)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_not_apply.ToString()));
        }
        if (code == 3718)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_no_update_attr.ToString()));
        }
    }

    /// <summary>
    /// Creates one icon at the sample's position plus the offsets, cast to int, and names it by
    /// index, for example skill2.
    /// </summary>
    private SkillViewContent BuildSkillIcon(int skillId, int level, GameObject uiObj, GameObject sample, float offsetX,
        float offsetY, int index)
    {
        SkillViewContent content = new SkillViewContent();
        content.skillId_ = skillId;
        BattleSkillUIContent uiContent = BattleSkillUIContent.Create(uiObj, sample, gameObject, (int)offsetX, (int)offsetY, skillId, level);
        content.object_ = uiContent.gameObject;
        content.object_.name = SKILL_PREFIX + index;
        content.level_ = level;
        return content;
    }

    /// <summary>
    /// OnClose calls this callback, so it should be set before the close button is used.
    /// </summary>
    public void SetFinishCallback(SystemDelegate.VoidDelegate finishCallback)
    {
        finishCallback_ = finishCallback;
    }
}
