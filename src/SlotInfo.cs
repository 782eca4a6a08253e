/*
 * Holds the configured slot items and builds the random layout of wheel faces. Init builds a
 * cumulative weight table from the items flagged isWeight. GenItemGroups first gives every item
 * one face, then fills the remaining faces by weighted draws through GetPair. Init must run before
 * GenItemGroups, and each Init call keeps adding to weightCount_.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlotInfo : MonoBehaviour {

    public SlotItemConfig[] itemConfigs;
    private List<SlotProPair> candidateSlots_;
    private int weightCount_;

    public void Init()
    {
        candidateSlots_ = new List<SlotProPair>();
        foreach (SlotItemConfig itemConfig in itemConfigs)
        {
            if (!itemConfig.isWeight)
                continue;
            SlotProPair pair = new SlotProPair();
            candidateSlots_.Add(pair);
            pair.slotId = itemConfig.index;
            // Each pair stores the running total before its own weight, which is the start of its
            // interval. Weights 5, 3 and 2 give starts 0, 5 and 8 and a total of 10.
            pair.weight = weightCount_;
            weightCount_ += itemConfig.weight;
        }
    }

    public SlotGroup[] GenItemGroups(int itemCountPerGroup)
    {
        Dictionary<int,SlotGroup> slotIdToGroup = new Dictionary<int,SlotGroup>();

        List<int> candidateIndex = new List<int>();
        for (int i = 0; i < itemConfigs.Length; i++ )
        {
            candidateIndex.Add(i);
        }
        //must include all slots
        for (int i = 0; i < itemConfigs.Length; i++)
        {
            SlotGroup slotGroup = new SlotGroup();
            // Draws only from indices not used yet, so after this loop each config index owns
            // exactly one face, with id index+1.
            int randomIndex = candidateIndex[UnityEngine.Random.Range(0, itemConfigs.Length - i)];
            slotGroup.slotId = randomIndex + 1;
            slotGroup.places.Add(i);
            slotIdToGroup[slotGroup.slotId] = slotGroup;
            candidateIndex.Remove(randomIndex);
        }
        //others is weight select
        for (int i = 0; i < itemCountPerGroup - itemConfigs.Length; i++)
        {
            SlotGroup slotGroup = new SlotGroup();
            float randomWeight = UnityEngine.Random.Range(0, 1.0f * weightCount_);
            int slotId =  GetPair(randomWeight);
            slotIdToGroup[slotId].places.Add(itemConfigs.Length + i);
        }

        SlotGroup[] resultGroups = new SlotGroup[itemConfigs.Length];
        for (int i = 0; i < itemConfigs.Length; i++)
        {
            // Groups are returned in config order, looked up by each config's index field, so
            // every index must equal one of the assigned ids.
            resultGroups[i] = slotIdToGroup[itemConfigs[i].index];
        }
        return resultGroups;
    }

    /// <summary>
    /// Returns the slot whose interval contains ran: the first start above ran closes the previous
    /// slot's interval. With starts 0, 5 and 8, a draw of 6.2 returns the second slot, and anything
    /// from 8 up falls to the last slot.
    /// </summary>
    private int GetPair(float ran)
    {
        int prevSlotId;
        prevSlotId = candidateSlots_[0].slotId;
        for (int i = 1; i < candidateSlots_.Count; i++ )
        {
            SlotProPair slotPair = candidateSlots_[i];
            if (ran < slotPair.weight)
            {
                prevSlotId = candidateSlots_[i - 1].slotId;
                return prevSlotId;
            }
        }
        return candidateSlots_[candidateSlots_.Count-1].slotId;
    }
}

[System.Serializable]
public class SlotItemConfig
{
    public int weight;
    public bool isWeight;
    public int index;
}
