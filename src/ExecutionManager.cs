/*
 * A singleton created on first use that holds a list of void delegate tasks; HasTask is true while
 * that list has any entry.
 */
using System.Collections.Generic;

public class ExecutionManager
{
	private static ExecutionManager instance_;

	private List<SystemDelegate.VoidDelegate> tasks_ = new List<SystemDelegate.VoidDelegate>();

	public static ExecutionManager GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new ExecutionManager();
		}
		return instance_;
	}

	public bool HasTask()
	{
		return tasks_.Count > 0;
	}
}
