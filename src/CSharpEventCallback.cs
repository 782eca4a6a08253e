/// <summary>
/// Wraps a parameterless delegate as an EventCallback, so Call runs the stored delegate and does
/// nothing when it is null.
/// </summary>
public class CSharpEventCallback : EventCallback
{
	private SystemDelegate.VoidDelegate voidDelegate_;

	public CSharpEventCallback(SystemDelegate.VoidDelegate voidDelegate)
	{
		this.voidDelegate_ = voidDelegate;
	}

	public override void Call()
	{
		if (this.voidDelegate_ != null)
		{
			this.voidDelegate_();
		}
	}
}
