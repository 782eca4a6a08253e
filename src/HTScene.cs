/// <summary>
/// Base scene record that holds a name and a load-direct flag. The one-argument Init sets the flag
/// to false. The load and unload hooks do nothing unless a subclass overrides them.
/// </summary>
public class HTScene {

	protected string name_;
	protected bool isLoadDirect_;
	
	public HTScene() {
	}
	
	public virtual void Init (){

	}

	public virtual void Init(string name, bool isLoadDirect) {
		name_ = name;
		isLoadDirect_ = isLoadDirect;
	}
	
	public virtual void Init(string name) {
		Init(name, false);
	}
	
	public virtual string GetName() {
		return name_;
	}
	
	public virtual void OnPreLoad() {

	}
	
	public virtual void OnPostLoad(HTScene lastScene) {

	}
	
	public virtual void OnPreUnLoad(HTScene nextScene) {

	}
	
	public virtual void OnPostUnLoad() {

	}

	public virtual bool IsLoadDirect() {
		return isLoadDirect_;
	}
}
