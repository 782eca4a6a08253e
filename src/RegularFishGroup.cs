/*
 * Spawns a random number of fish from random prefabs at preset position markers, deletes the
 * markers, then starts the group's swim through FishGroup.
 */
using UnityEngine;
using System;

public class RegularFishGroup : FishGroup {
    public int min;
    public int max;

    public Transform[] fishPosTrans;
    public GameObject[] preFishs;

    public override void StartSwim(FishPathParam pathParam, float depth, float sceneSpeedRate)
    {
        GenFishs();

        foreach (Transform trans in fishPosTrans) {
            // The markers are destroyed right away; their positions were already copied into the
            // fish.
            GameObject.DestroyImmediate(trans.gameObject);
        }

        base.StartSwim(pathParam, depth, sceneSpeedRate);
    }

    public override int GetEmergeRate()
    {
        // Reads max after any clamp applied by GenFishs, so the value can differ before and after
        // StartSwim.
        return max - min;
    }

    private void GenFishs() {
        // max is clamped to the marker count, and min and max both zero become 0 and 1 so that one
        // fish still spawns. Random.Range on ints excludes max: min 2 and max 5 with four markers
        // gives max 4 and a count of 2 or 3.
        max = Mathf.Min(max, fishPosTrans.Length);
        if (max == min && min == 0) {
            max = 1;
        }
        int lCount = UnityEngine.Random.Range(min, max);
        if (lCount <= 1) {
            CreateFish(fishPosTrans[0].localPosition);
            return;
        }

        // For a count of 3, markers 0 and 1 are filled in order, and the last fish takes marker 2
        // or 3 at random.
        for (int i = 0; i < lCount - 1; i++) {
            CreateFish(fishPosTrans[i].localPosition);
        }

        int index = UnityEngine.Random.Range(lCount - 1, fishPosTrans.Length);
        CreateFish(fishPosTrans[index].localPosition);
    }

    private void CreateFish(Vector3 pos) {
        GameObject go = preFishs[UnityEngine.Random.Range(0 ,preFishs.Length)];
        GameObject item = HTUtility.BuildPrefab(go, transform);
        item.transform.localPosition = pos;
    }
}
