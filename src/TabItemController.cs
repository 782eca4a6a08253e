/*
 * Controls one tab inside a host panel. Create instantiates the prefab under a parent and binds
 * the event cache to the new object. The host then drives the tab through ActiveTab, InActiveTab
 * and IsPermiteSwitch, and each of these fires a named event on that cache. Together, isInit_ and
 * isActive_ decide when NextFrameCoroutine runs, whether the tab is activated before or after
 * Start. A component can be attached, and lookups and closing go to it first.
 */
using UnityEngine;

public class TabItemController : UIRootComponent
{
	public bool isDefaultSelect;

	protected bool isInit_;
	protected bool isActive_;
	protected bool isPermiteSwitch_ = true;
	protected UIRootComponent component_;
	protected SystemDelegate.VoidBoolDelegate closeFun_;

	public static TabItemController Create(GameObject prefab, GameObject parent)
	{
		GameObject go = (GameObject)Instantiate(prefab);
		NGUIUtility.SetParent(go, parent);
		TabItemController controller = go.GetComponent<TabItemController>();
		// The cache gets its object at once, so events raised by an ActiveTab call that comes
		// before Start already have a target.
		controller.AssignGameObject();
		return controller;
	}

	// a tab is a part of its host's panel, not a layer of the UI stack
	public override void Start()
	{
		foreach (UILabel label in startNullLabels)
		{
			label.text = string.Empty;
		}

		if (wordsShift != null)
		{
			wordsShift.Refresh();
		}

		PostStart();

		isInit_ = true;
		// An ActiveTab call before Start only set isActive_, so the frames run here instead.
		if (isActive_)
		{
			NextFrameCoroutine();
		}
	}

	public void AssignGameObject()
	{
		eventCache_.SetGameObject(gameObject);
	}

	public void SetComponent(UIRootComponent component)
	{
		component_ = component;
	}

	public UIRootComponent GetComponent()
	{
		return component_;
	}

	public new Component GetComponent(System.Type type)
	{
		// A held component of the asked type wins over the object's own components; any other type
		// falls back to the object's lookup.
		if (component_ != null && type.IsInstanceOfType(component_))
		{
			return component_;
		}
		return base.GetComponent(type);
	}

	public void TrigerEvent(string eventName)
	{
		eventCache_.TrigerEvent(eventName);
	}

	public virtual void ActiveTab()
	{
		isActive_ = true;
		eventCache_.TrigerEvent("ActiveTab");

		// the first activation is followed up by Start; each later one runs the frames again
		if (isInit_ && gameObject.activeInHierarchy)
		{
			NextFrameCoroutine();
		}
	}

	public virtual void InActiveTab()
	{
		isActive_ = false;
		eventCache_.TrigerEvent("InActiveTab");
	}

	public virtual void Unactive()
	{
		eventCache_.TrigerEvent("Unactive");
	}

	public bool IsActive()
	{
		return isActive_;
	}

	public virtual bool IsDefaultSelect()
	{
		return isDefaultSelect;
	}

	public virtual bool IsNotify()
	{
		return false;
	}

	public virtual bool IsPermiteSwitch()
	{
		// the listeners may forbid the switch, e.g. while an animation runs
		eventCache_.TrigerEvent("preChangeTab");
		return isPermiteSwitch_;
	}

	public void SetPermiteSwitch(bool isPermiteSwitch)
	{
		isPermiteSwitch_ = isPermiteSwitch;
	}

	public void SetCloseFun(SystemDelegate.VoidBoolDelegate closeFun)
	{
		closeFun_ = closeFun;
	}

	public void OnClose()
	{
		// A close function that returns false cancels the close; with none set, the tab closes at
		// once.
		if (closeFun_ != null && !closeFun_())
		{
			return;
		}

		// A held component is ended in place of the tab itself.
		if (component_ != null)
		{
			component_.End();
		}
		else
		{
			End();
		}
	}

	public new void AddNoDataPanel()
	{
		base.AddNoDataPanel();
	}

	public new void RemoveNoDataPanel()
	{
		base.RemoveNoDataPanel();
	}

	// the mask belongs to the panel that hosts the tab
	protected override void OpenMaskLayer()
	{
	}

	protected override void CloseMaskLayer()
	{
	}
}
