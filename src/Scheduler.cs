public class Scheduler
{
	private float spanTime_;
	private float passTime_;
	private SystemDelegate.VoidDelegate callback_;

	public void SetSpanTime(float spanTime)
	{
		spanTime_ = spanTime;
	}

	public void SetCallback(SystemDelegate.VoidDelegate callback)
	{
		callback_ = callback;
	}

	// Adds the frame's time and reports true once each span has passed.
	public bool IsReady(float deltaTime)
	{
		passTime_ += deltaTime;
		if (passTime_ < spanTime_)
		{
			return false;
		}

		passTime_ = 0;
		return true;
	}

	public void RunCallback()
	{
		if (callback_ != null)
		{
			callback_();
		}
	}
}
