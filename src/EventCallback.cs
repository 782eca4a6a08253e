/// <summary>
/// Callback base whose empty virtual Call subclasses override.
/// </summary>
public class EventCallback
{
	public EventCallback()
	{
		
	}
	
	public virtual void Call()
	{
	}
}
