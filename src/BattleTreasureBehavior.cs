/*
 * Handles a clickable treasure in battle. The first click plays the click animation, hides linked
 * objects, sends a non-blocking socket request carrying the treasure id and starts the surf and
 * destroy timers. The response callbacks only store or clear the reply JSON. DelayDestroy shows
 * the opening effect once the animation ends, grants rewards when a reply is present, waits the
 * particle duration, then grants them or shows the empty-treasure tip and destroys the object.
 * isOver_ makes reward processing happen at most once.
 */
using UnityEngine;
using System.Collections;

using MiniJson;

public class BattleTreasureBehavior : MonoBehaviour
{
	private BattleTreasureInfo treasureInfo_;

    public string animClickName_;
    public GameObject[] disappearObjects_;
    /// <summary>
    /// 关联的Surf对象，海面浪涛动画，击损时提前消失
    /// </summary>
    public GameObject surfObject_;

    /// <summary>
    /// 宝箱打开时的特效
    /// </summary>
    public GameObject openBoxEffect_;
    public GameObject treasureBox_;

    private JsonValue successJson_;
    /// <summary>
    /// Set by ProcessCurrency so the two calls in DelayDestroy grant rewards only once.
    /// </summary>
    private bool isOver_ = false;
    /// <summary>
    /// Ignores further clicks while the click animation runs.
    /// </summary>
    private bool isSelect_ = false;
    public float delaySurfDisappear_ = 0.6f;

    private SocketNetCommand command_;

    public void Start()
    {
        openBoxEffect_.SetActive(false);
    }

    public void OnClickSelect(object touchInfoObj)
    {
        if (isSelect_)
        {
            return;
        }
        isSelect_ = true;
        animation.Play(animClickName_);

        foreach (GameObject disappearObj in disappearObjects_)
        {
            disappearObj.SetActive(false);
        }

		// On success the reply JSON is stored; on failure it is cleared, which leads DelayDestroy
		// to show the empty-treasure tip.
		command_ = new SocketNetCommand(this, 20011, new CSharpCallbackFun(OnResponseTreasure), new CSharpCallbackFun(OnResponseTreasureFail));
		command_.AddField("id", treasureInfo_.GetId());
		command_.SetIsBlock(false);
		command_.SetDoGlobalHandle(false);
		SocketManager.GetInstance().Send(command_);


		StartCoroutine(DelayDestroy());
        StartCoroutine(DelayDisappearSurf());
    }

	public void OnResponseTreasure(JsonValue json)
	{
		successJson_ = json;
	}

	public void OnResponseTreasureFail(JsonValue json)
	{
		successJson_ = null;
	}

    private IEnumerator DelayDisappearSurf()
    {
        yield return new WaitForSeconds(delaySurfDisappear_);
        surfObject_.SetActive(false);
    }

	public IEnumerator DelayDestroy()
	{
        // Waits for the length of the click animation clip.
        yield return new WaitForSeconds(animation[animClickName_].length);

        openBoxEffect_.SetActive(true);
        treasureBox_.SetActive(false);
        isSelect_ = false;
        // A reply that arrived during the animation is granted now; otherwise it gets a second
        // chance after the particle duration.
        if (successJson_ != null && !successJson_.IsNull())
        {
            ProcessCurrency();
        };

        yield return new WaitForSeconds(openBoxEffect_.particleSystem.duration);

        if (successJson_ == null || successJson_.IsNull())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_treasure_null"));
        }
        else
        {
            ProcessCurrency();
        }

		// Marks the pending command for destruction before the object goes away.
		if(command_ != null)
		{
			command_.SetDestroy(true);
		}

		Destroy(gameObject);
	}

	private void ProcessCurrency()
	{
		if (isOver_)
		{
			return;
		}

		// Empty rewards still show a tip and still set isOver_.
		RewardInfo rewardInfo = NetUtility.ProcessCurrency(successJson_, true);
        if (!rewardInfo.HasReward())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_treasure_null"));
		}

		isOver_ = true;
	}

	public void Init(BattleTreasureInfo treasureInfo, Vector3 worldPos)
	{
		treasureInfo_ = treasureInfo;
		transform.position = worldPos;
	}
}
