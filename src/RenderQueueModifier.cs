/*
 * Forces every draw call of this object's UIPanel to the depth in queue. It is reapplied on each
 * FixedUpdate, so draw calls the panel adds later get it too.
 */
using UnityEngine;

public class RenderQueueModifier : MonoBehaviour
{
	
	public int queue = 2;
	
	public UIPanel m_target;
	private Renderer[] _renderers;
	private int _lastQueue;
	
	void Start ()
	{
		DoUpdate();
	}
	
	public void DoUpdate()
	{
		m_target  = gameObject.GetComponent<UIPanel>();
		
		if (m_target == null) return;
		
		foreach (UIDrawCall dc in m_target.drawCalls)
		{
			dc.depth = queue;
		}
		
	}
	
	void FixedUpdate()
	{
		DoUpdate();
	}
}
