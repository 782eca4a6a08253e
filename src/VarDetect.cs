public class VarDetect
{
	private SystemDelegate.VoidBoolDelegate detect_;
	private SystemDelegate.BoolDelegate onChange_;
	private bool state_;
	private bool isInit_;

	public VarDetect(SystemDelegate.VoidBoolDelegate detect, SystemDelegate.BoolDelegate onChange)
	{
		detect_ = detect;
		onChange_ = onChange;
	}

	// The first call always reports the state; later calls report only a change.
	public void Update()
	{
		bool state = detect_();
		if (isInit_ && state == state_)
		{
			return;
		}

		isInit_ = true;
		state_ = state;
		if (onChange_ != null)
		{
			onChange_(state);
		}
	}
}
