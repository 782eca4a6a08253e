/*
 * Spawns prefabs by passing this transform to HTUtility.BuildPrefab. While isTriggle_ is set and
 * fewer than genTimes_ bursts have fired, a countdown refilled from generatCD_ fires a burst of
 * random size, using either prefab or a random entry of prefabs. Reset rearms it so the next frame
 * fires again.
 */
using UnityEngine;

public class BJPrefabGenerator : MonoBehaviour
{
    public GameObject prefab;
    public GameObject[] prefabs;
    public bool isRandom_ = false;
    public float generatCD_ = 1.0f;
    public int genCount_ = 1;
    public int genTimes_ = 1;
    public bool isTriggle_ = true;

    private float cd_;
    private int curGenTimes_;
	// Use this for initialization
	void Awake () {
        cd_ = generatCD_;
	}
	
	// Update is called once per frame
	void Update () {

        if (!isTriggle_)
        {
            return;
        }

        if (genTimes_ <= curGenTimes_)
        {
            return;
        }

        // Integer Random.Range excludes its upper bound, so genCount_ 4 gives 1 to 3 per burst and
        // genCount_ 1 gives exactly 1.
        int count = UnityEngine.Random.Range(1, genCount_);

        cd_ -= Time.deltaTime;
        if (cd_ < 0)
        {
            cd_ = generatCD_;
            for (int i = 0; i < count; i++)
            {
                if (!isRandom_)
                {
                    HTUtility.BuildPrefab(prefab, transform);
                }
                else
                {
                    HTUtility.BuildPrefab(prefabs[UnityEngine.Random.Range(0, prefabs.Length)], transform);
                }
            }
            curGenTimes_ ++;
        }
	}

    public void Reset()
    {
        curGenTimes_ = 0;
        cd_ = 0;
    }

}
