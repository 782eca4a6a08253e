/*
 * Turns the current maze config's cell grid into scene objects under a parent and returns them
 * wrapped in a MazeMapInfo. Each cell value picks a prefab, and BuildPrefab places it using a
 * spacing of SIZE per row and column. The start cell also gets the current sailor's model as a
 * child.
 */
using UnityEngine;

public class MazeMapBuilder
{
	public static int SIZE = 3;
	public static MazeMapInfo NewMap(GameObject parent, MazePrefabs mazePrefabs, int level)
	{
	    Vector3 offset = new Vector3();
	    int[,] datas = MazeManager.Instance.CurConfig.Datas;
	    
	    GameObject player = null;
        GameObject end = null;

	    GameObject tmpObj = null;
	    GameObject[,] gos = new GameObject[datas.GetLength(0),datas.GetLength(1)];
        
	    for (int i = 0; i < datas.GetLength(0); i++)
	    {
	        // Row i runs along negative z and column j along positive x, SIZE units apart. With
	        // SIZE 3, cell [2,1] sits at x=3, z=-6 in parent space.
	        offset.z = -i * SIZE;
	        for (int j = 0; j < datas.GetLength(1); j++)
	        {
	            offset.x = j * SIZE;
	            tmpObj = null;
	            if (datas[i, j] == (int)CellPasss.Wall)
	            {
	                tmpObj = BuildPrefab(mazePrefabs.preWall, parent, offset);
	                tmpObj.name = "wall";
	            }
	            else if (datas[i, j] == (int)CellPasss.Start)
	            {
	                // A second start cell aborts the build and returns null; objects already
	                // created stay under parent.
	                if (player != null)
	                {
	                    Debug.LogError("有两个开始点");
	                    return null;
	                }
	                player = BuildPrefab(Resources.Load("Maze/Prefabs/player") as GameObject, parent, offset);
                    // Requires MazeManager's sailors to be loaded and CurSailorID to be one of
                    // their keys.
                    SailorInfo sailInfo = MazeManager.Instance.Sailors[MazeManager.Instance.CurSailorID];
                    GameObject sailorObj = BuildPrefab(SailorModelFactory.GetInstance().GetSailorModel(sailInfo.GetIcon()), player, Vector3.zero);
                    Transform sailorTran = sailorObj.transform;
                    sailorTran.localScale = new Vector3(0.6f,0.6f,0.6f);
                player.name = "player";
	                tmpObj = player;
	            }
	            else if (datas[i, j] == (int)CellPasss.End)
	            {
	                tmpObj = BuildPrefab(mazePrefabs.preEnd, parent, offset);
	                tmpObj.name = "end";
	                end = tmpObj;
	            }
	            else if (datas[i, j] == (int)CellPasss.Nav)
	            {
	                tmpObj = BuildPrefab(mazePrefabs.preNav, parent, offset);
	                tmpObj.name = "nav";
	            }
				else if (datas[i, j] == (int)CellPasss.Chance)
				{
					MazeTreasurePos treasure = null;
					// When Doc.IsEmpty is 0, MazeManager's used positions and treasure IDs are
					// taken from Doc. A box is then placed only if [i,j] is not in usedPos, where
					// x is compared with the row and y with the column.
					if(MazeManager.Instance.Doc.IsEmpty == 0)
					{
						MazeManager.Instance.usedPos = MazeManager.Instance.Doc.TreasurePoses;
						MazeManager.Instance.TreasureIds = MazeManager.Instance.Doc.TreasureIds;
	
						bool v = false;
						foreach(var pos in MazeManager.Instance.usedPos)
						{
							if(pos.x == i && pos.y == j)
							{
								v = true;
							}
						}
						if(!v)
						{
							tmpObj = BuildPrefab(mazePrefabs.preBox, parent, offset);
							treasure = tmpObj.AddComponent<MazeTreasurePos>();
							treasure.x = i; treasure.y = j;
							tmpObj.name = "box";
						}
					}
					else
					{
						tmpObj = BuildPrefab(mazePrefabs.preBox, parent, offset);
						treasure = tmpObj.AddComponent<MazeTreasurePos>();
							treasure.x = i; treasure.y = j;
						tmpObj.name = "box";
					}
				}
	            // Cells with any other value, and box cells that were skipped, leave null in the
	            // grid.
	            gos[i, j] = tmpObj;
            }
	    }
        
	    MazeMapInfo mapInfo = new MazeMapInfo(gos, player, end);
	    
	    return mapInfo;
	}

	/// <summary>
	/// Setting Transform.parent keeps the world transform and recomputes the local values. The
	/// prefab's own local rotation and scale are therefore saved first and restored after
	/// reparenting, and pos is then applied in parent space.
	/// </summary>
	private static GameObject BuildPrefab(GameObject prefab, GameObject parent, Vector3 pos)
	{
	    GameObject go = MonoBehaviour.Instantiate(prefab) as GameObject;
	    Transform goTransform = go.transform;
	    Vector3 v3 = goTransform.localScale;
	    Quaternion rotation = goTransform.localRotation;
	    goTransform.parent = parent.transform;
	    goTransform.localPosition = pos;
	    goTransform.localRotation = rotation;
	    goTransform.localScale = v3;
	    return go;
	}
}
