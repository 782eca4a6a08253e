/*
 * Root object that lives across scene loads. In Awake it instantiates the "_Secret" resource and
 * sends it a message. Each frame it quits on Escape or Q, and it passes frame time to GameManager
 * only after the game model has finished initialising.
 */
using UnityEngine;
using MiniJson;
 
public class Main : MonoBehaviour
{
	private const int DELTA_TIME = 1;

	public string version_dev = "20140102_1";//dev version

    void Awake()
    {
		DontDestroyOnLoad(this.gameObject as UnityEngine.Object);
        GameObject secret = (GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("_Secret"));
        // DontRequireReceiver keeps the call from raising an error when no script handles the
        // message.
        secret.SendMessage("InitSeeklet", SendMessageOptions.DontRequireReceiver);
    }

    void Start()
    {
        Init();
		
		Debug.Log("dev no is " + version_dev);
    }

    private void Init()
    {
    }

    void Update()
    {
		// The quit check runs before the initialisation check, so it also works during loading.
		if(Input.GetKeyDown(KeyCode.Escape)||Input.GetKeyDown(KeyCode.Q))
		{
			GamePlatform.GetInstance().Quit();
		}
        // 游戏初始化没有完成时，不执行下面的Update方法
		if(GameManager.GetInstance() == null || !GameManager.GetInstance().IsModelFinishedImpl())
		{
			return;
		}

		GameManager.GetInstance().Update(Time.deltaTime);
    }
	
	// 关闭确认对话框
	private void OnCloseConfirm(GameObject closeObj)
	{
		// 确认放弃
		GamePlatform.GetInstance().Quit();
	}

	public void BuyItemResult(string item)
	{
	}
}
