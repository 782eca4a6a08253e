/*
 * On Awake, loads the battle manager prefab from Resources and spawns it.
 */
using UnityEngine;

/*
创建BattleManager为了之后进出一艘战船时,不会重新加载战斗脚本		
*/
public class StartUpManager : MonoBehaviour
{
	void Awake()
	{
		Debug.Log ("awake start up");
		var battleManagerPrefab = Resources.Load ("WarFare/_BattleManager");
		Instantiate(battleManagerPrefab);
	}
}
