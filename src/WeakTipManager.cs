/*
 * Queues short notices (currency changes, item changes and text tips) and shows them one after
 * another. Each Add or Dec method enqueues a WeakTip and calls Display, which starts the chain
 * only if none is running. NextTipCallback dequeues one tip, creates the matching controller and
 * passes itself as that controller's callback, so the chain continues only when that controller
 * invokes it. isDisplay_ returns to false once the queue runs dry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeakTipManager : MonoBehaviour 
{
	static private WeakTipManager instance_;
	/// <summary>
	/// Keeps Display from starting a second chain; Clear and an empty queue reset it.
	/// </summary>
	public bool isDisplay_;
	/// <summary>
	/// When true, item tips use the fish variant of the knapsack tip.
	/// </summary>
	private bool isFishState_;
	private Queue<WeakTip> currentQueue_ = new Queue<WeakTip>();

	void Awake()
	{
		if (instance_) 
		{
			Debug.LogError("Constructor twice!!!");
		}
		instance_ = this;
	}

	static public WeakTipManager GetInstance() 
	{
		return instance_;
	}

	/// <summary>
	/// Drops pending tips and resets the flag. A tip already showing stays on screen, and its
	/// callback later takes whatever is queued at that moment.
	/// </summary>
	public void Clear()
	{
		currentQueue_ .Clear();
		isDisplay_ = false;
	}

	public void SetIsFishState(bool isFishState)
	{
		isFishState_ = isFishState;
	}

	/// <summary>
	/// Starts the chain at most once; while a tip is showing, new tips only wait in the queue. The
	/// null fills NextTipCallback's unused GameObject parameter.
	/// </summary>
	protected void Display()
	{
		if(isDisplay_)
		{
			return;
		}

		isDisplay_ = true;
		NextTipCallback(null);
	}

	/// <summary>
	/// Every Add and Dec method follows this enqueue-then-Display pattern. Only the WeakType
	/// differs, and the value is passed unchanged.
	/// </summary>
	public void AddCoin(int val)
	{
		AddTip(new WeakTip(val, WeakTip.WeakType.AddCoin));
		Display();
	}
	
	public void AddMoney(int val)
	{
		AddTip(new WeakTip(val, WeakTip.WeakType.AddMoney));
		Display();
	}

	public void AddRepute(int val)
	{
		AddTip(new WeakTip(val, WeakTip.WeakType.AddRepute));
		Display();
	}

	public void AddPhysicalPower(int val)
	{
		AddTip(new WeakTip(val, WeakTip.WeakType.AddEng));
		Display();
	}
	
	public void AddScore(int val)
	{
		AddTip(new WeakTip(val, WeakTip.WeakType.AddScore));
		Display();
	}

	public void AddFame(int val)
	{
		AddTip(new WeakTip(val, WeakTip.WeakType.AddFame));
		Display();
	}

	public void DecCoin(int val)
	{
		AddTip(new WeakTip(val, WeakTip.WeakType.DecCoin));
		Display();
	}

	public void DecMoney(int val)
	{
		AddTip(new WeakTip(val, WeakTip.WeakType.DecMoney));
		Display();
	}

	public void DecRepute(int val)
	{
		AddTip(new WeakTip(val, WeakTip.WeakType.DecRepute));
		Display();
	}

	public void DecPhysicalPower(int val)
	{
		AddTip(new WeakTip(val, WeakTip.WeakType.DecEng));
		Display();
	}

	/// <summary>
	/// Score and fame decreases use the Cost types, not Dec types.
	/// </summary>
	public void DecScore(int val)
	{
		AddTip(new WeakTip(val, WeakTip.WeakType.CostScore));
		Display();
	}

	public void DecFame(int val)
	{
		AddTip(new WeakTip(val, WeakTip.WeakType.CostFame));
		Display();
	}

	public void AddPirateCoin(int val)
	{
		AddTip(new WeakTip(val, WeakTip.WeakType.AddPirateCoin));
		Display();
	}

	public void DecPirateCoin(int val)
	{
		AddTip(new WeakTip(val, WeakTip.WeakType.DecPirateCoin));
		Display();
	}

	public void AddTipMessage(string val)
	{
		AddTip(new WeakTip(val, WeakTip.WeakType.Tip));
		Display();
	}

	public void AddKnapsackItem(KnapsackItem k)
	{
		AddTip(new WeakTip(k, WeakTip.WeakType.AddKnapsackItem));
		Display();
	}

	public void DecKnapsackItem(KnapsackItem k)
	{
		AddTip(new WeakTip(k, WeakTip.WeakType.DecKnapsackItem));
		Display();
	}

	/// <summary>
	/// Called first by Display and then by each tip controller it creates. The go argument is
	/// ignored.
	/// </summary>
	public void NextTipCallback(GameObject go)
	{
		if(currentQueue_.Count <= 0)
		{
			isDisplay_ = false;
			return;
		}

		WeakTip tip = currentQueue_.Dequeue();
		// Text tips go to WeakTipController with their description, item tips to a knapsack
		// controller, and every other type to CurrencyTipController.
		if(tip.GetWeakType() == WeakTip.WeakType.Tip)
		{
			WeakTipController.Create(tip.GetDesc(), NextTipCallback);
		}
		else if(tip.GetWeakType() == WeakTip.WeakType.AddKnapsackItem || tip.GetWeakType() == WeakTip.WeakType.DecKnapsackItem)
		{
			// The fish state is read when each item tip is shown, not when it was queued.
			if(isFishState_)
			{
				FishKnapsackTipController.CreateFish(tip, NextTipCallback);
			}
			else
			{
				KnapsackTipController.Create(tip, NextTipCallback);
			}
		}
		else
		{
			CurrencyTipController.Create(tip, NextTipCallback);
		}
	}

	protected void AddTip(WeakTip tip)
	{
		currentQueue_.Enqueue(tip);
	}
}
