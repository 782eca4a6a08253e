/// <summary>
/// Base manager: Init and Clear do nothing here, and InitConfig just calls the virtual Init.
/// </summary>
public class RootManager
{
	public virtual void Init()
	{
	}

	public virtual void Clear()
	{
	}

	public virtual void InitConfig()
	{
		Init();
	}
}
