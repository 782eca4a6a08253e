/*
 * Drives a three-slot carousel of pet and egg models. Points[0] is the left slot, Points[1] the
 * focused center slot and Points[2] the right slot. SetCache fills IDList, where each entry is a
 * pet key or an egg id prefixed "2001_" or "2002_", and spawns the first models. Loop then rotates
 * the carousel by running Hide, MoveTo and Show coroutines side by side. These coroutines share
 * petDic, the index of the centered entry and the last direction, and onFocusEventHandler fires
 * whenever a model settles in the center. Hatch and free notifications replace or remove the
 * centered model, block input during the animation and then refill the center.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJson;
using JsonData = MiniJson.JsonValue;
using UnityEngine;

/// <summary>
/// 宠物滚动效果
/// </summary>
public class UIPetScroller : MonoBehaviour
{
    /// <summary>
    /// Direction of a rotation; Hide and Show read it to pick which side a model slides out to or
    /// in from.
    /// </summary>
    public enum Arrangement
    {
        Right = 0,
        Left = 1,
    }

    /// <summary>
    /// Egg is chosen for any id containing "2001_" or "2002_"; every other id is treated as a Pet.
    /// </summary>
    public enum ItemType
    {
        Pet = 0, //宠物
        Egg = 1, //普通蛋
        None = 2,
    }

    /// <summary>
    /// Set true when a MoveTo starts its tween and false when it finishes.
    /// </summary>
    public bool isMoving;
    /// <summary>
    /// Expects at least three slots: 0 is left, 1 is the focused center, 2 is right.
    /// </summary>
    public Transform[] Points;
    public GameObject btnRight;
    public GameObject btnLeft;

    public delegate void OnFocusHandler(GameObject go, ItemType type);

    /// <summary>
    /// Being static, it is shared by every instance, and OnDestroy of any instance clears it for
    /// all of them.
    /// </summary>
    public static event OnFocusHandler onFocusEventHandler;

    /// <summary>
    /// Carousel order: pet keys come first, then the egg ids; the center model is IDList[index].
    /// </summary>
    public List<string> IDList = new List<string>();
    public List<int> UnActiveID = new List<int>();
    /// <summary>
    /// Maps an id to its live model; Hide removes the entry at once, so a later Show for the same
    /// id can register a new model.
    /// </summary>
    public Dictionary<string, GameObject> petDic = new Dictionary<string, GameObject>();
    public float dragDelta = 2f;
    /// <summary>
    /// Local x distance Hide slides a model out by and Show slides a model in from.
    /// </summary>
    public float offset = 5f;

    /// <summary>
    /// Position in IDList of the model in the center slot; Loop advances it and FreeOrHatchEffect
    /// re-wraps it.
    /// </summary>
    int index;

    private bool isLeftOver;
    private bool isRightOver;

    private Transform lastHideObj = null;
    private Transform lastShowObj = null;
    private int nextIndex = 2;
    private int step = 3;
    /// <summary>
    /// Duration in seconds of the Hide, MoveTo and Show tweens.
    /// </summary>
    private float len = 0.5f;
    /// <summary>
    /// Stays true until SetCache finds at least one pet or egg; Loop and Start do nothing while it
    /// is true.
    /// </summary>
    private bool isEmpty = true;
    public UIPetDesc desc;
    /// <summary>
    /// Written by Loop and FreeOrHatchEffect before they start coroutines, so the coroutines slide
    /// toward the matching side.
    /// </summary>
    private UIPetScroller.Arrangement dir;

    /// <summary>
    /// Center slot rotation captured in Awake; MoveTo copies it onto its target slot before
    /// reparenting into it.
    /// </summary>
    private Quaternion stratQuater;

    /// <summary>
    /// The egg being broken open by _hatch; OnDisable destroys it if disabling interrupts the
    /// hatch.
    /// </summary>
    private GameObject eggCache = null;

    /// <summary>
    /// The newly hatched pet; OnDisable snaps it to full scale because stopping coroutines can
    /// leave _borth half done.
    /// </summary>
    private GameObject curPetCache = null;

    /// <summary>
    /// Full-screen collider added while a hatch plays and destroyed at the end of _fadeOut.
    /// </summary>
    private GameObject mask;

    void Awake()
    {
        // Captured before any MoveTo assigns rotations to the slots.
        stratQuater = Points[1].rotation;
        EventNotificationCenter.GetInstance().AddListener<string, JsonData>
            (((short) 23400).ToString(), OnHatchSuccessEventHandler);

        EventNotificationCenter.GetInstance().AddListener<string>
            (((short) 23403).ToString(), OnFreeSuccessEventHandler);
    }

    void Start()
    {
        // Because isEmpty starts true, a focus event is raised here only if SetCache has already
        // run and a listener is attached.
        if (null == onFocusEventHandler || isEmpty)
        {
            return;
        }
        if (0 == Points[1].childCount)
        {
            return;
        }
        Transform model = Points[1].GetChild(0);

        if (null == model)
        {
            return;
        }

        // The center model is shown at full scale, while SetCache spawned it at 0.8.
        model.transform.localScale = Vector3.one;

        if (model.name.Contains("2001_") || model.name.Contains("2002_"))
        {
            onFocusEventHandler(model.gameObject, ItemType.Egg);
        }
        else
        {
            onFocusEventHandler(model.gameObject, ItemType.Pet);
        }
    }

    /// <summary>
    /// StopAllCoroutines can cut a hatch short, so this cleans up what the hatch coroutines would
    /// have finished.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();

        if (null != eggCache)
        {
            Destroy(eggCache);
            eggCache = null;
        }

        if (null != curPetCache)
        {
            curPetCache.transform.localScale = Vector3.one;
            curPetCache = null;
        }

        // Restores the button colliders that OnHatchSuccessEventHandler shrank to zero, in case
        // _fadeOut never ran.
        btnRight.GetComponent<BoxCollider>().size = new Vector3(84f, 200f, 0f);
        btnLeft.GetComponent<BoxCollider>().size = new Vector3(84f, 200f, 0f);
    }

    void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<string, JsonData>
            (((short) 23400).ToString(), OnHatchSuccessEventHandler);

        EventNotificationCenter.GetInstance().RemoveListener<string>
            (((short) 23403).ToString(), OnFreeSuccessEventHandler);

        onFocusEventHandler = null;
    }

    /// <summary>
    /// Rotates one step; Left brings the right neighbour into the center and Right brings the left
    /// neighbour in.
    /// </summary>
    public void Loop(Arrangement dir)
    {
        if (isEmpty || IDList.Count <= 0)
        {
            return;
        }
        this.dir = dir;
        int i = 0;
        // A single item has nothing to rotate to.
        if (IDList.Count == 1)
        {
            return;
        }
        else if (IDList.Count == 2)
        {
            if (dir == Arrangement.Left)
            {
                string frontID = string.Empty;
                string curID = string.Empty;
                string behindID = string.Empty;
                if (0 < Points[1].childCount && 0 < Points[2].childCount)
                {
                    curID = Points[1].GetChild(0).name;
                    behindID = Points[2].GetChild(0).name;
                    StartCoroutine(MoveTo(curID, Points[1], Points[0], false));
                    StartCoroutine(MoveTo(behindID, Points[2], Points[1], true));
                }
                else if (0 < Points[0].childCount && 0 < Points[2].childCount)
                {
                    frontID = Points[0].GetChild(0).name;
                    behindID = Points[2].GetChild(0).name;
                    // Hide runs before its first yield and removes frontID from petDic, so the
                    // Show on the next line can register a fresh model for the same id at the
                    // right slot.
                    StartCoroutine(Hide(frontID));

                    StartCoroutine(Show(frontID, Points[2]));
                    StartCoroutine(MoveTo(behindID, Points[2], Points[1], true));
                }
            }
            if (dir == Arrangement.Right)
            {
                string frontID = string.Empty;
                string curID = string.Empty;
                string behindID = string.Empty;
                if (0 < Points[0].childCount && 0 < Points[1].childCount)
                {
                    frontID = Points[0].GetChild(0).name;
                    curID = Points[1].GetChild(0).name;
                    StartCoroutine(MoveTo(frontID, Points[0], Points[1], true));
                    StartCoroutine(MoveTo(curID, Points[1], Points[2], false));
                }
                else if (0 < Points[0].childCount && 0 < Points[2].childCount)
                {
                    frontID = Points[0].GetChild(0).name;
                    behindID = Points[2].GetChild(0).name;
                    StartCoroutine(MoveTo(frontID, Points[0], Points[1], true));
                    StartCoroutine(Hide(behindID));

                    StartCoroutine(Show(behindID, Points[0]));
                }
            }
            return;
        }
        if (dir == Arrangement.Left)
        {
            // With five items and index 0, this hides IDList[4] on the left, moves 0 to the left,
            // moves 1 to the center, shows 2 at the right, and sets index to 1.
            i = GetCurIndex(index - 1);
            StartCoroutine(Hide(IDList[i]));

            i = GetCurIndex(index);
            StartCoroutine(MoveTo(IDList[i], Points[1], Points[0], false));

            i = GetCurIndex(index + 1);
            StartCoroutine(MoveTo(IDList[i], Points[2], Points[1], true));

            // With exactly three items, index+2 and index-1 wrap to the same id, which works only
            // because the Hide above has already removed that id from petDic.
            i = GetCurIndex(index + 2);
            StartCoroutine(Show(IDList[i], Points[2]));

            index = GetCurIndex(index + 1);
        }
        if (dir == Arrangement.Right)
        {
            // Mirror of the Left case: hides the right model, shifts center to right and left to
            // center, then shows index-2 on the left.
            i = GetCurIndex(index + 1);
            StartCoroutine(Hide(IDList[i]));

            i = GetCurIndex(index);
            StartCoroutine(MoveTo(IDList[i], Points[1], Points[2], false));

            i = GetCurIndex(index - 1);
            StartCoroutine(MoveTo(IDList[i], Points[0], Points[1], true));

            i = GetCurIndex(index - 2);
            StartCoroutine(Show(IDList[i], Points[0]));

            index = GetCurIndex(index - 1);
        }
    }

    /// <summary>
    /// Adds or subtracts the count once, so it handles values up to one count outside the range;
    /// with four items, -1 gives 3 and 5 gives 1.
    /// </summary>
    int GetCurIndex(int index)
    {
        int i = index;
        if (index > IDList.Count - 1)
        {
            i -= IDList.Count;
        }
        if (index < 0)
        {
            i += IDList.Count;
        }
        return i;
    }

    public IEnumerator Hide(string id)
    {
        // The entry is removed before the first yield, so code started in the same frame sees the
        // id as free.
        GameObject go = petDic[id];
        petDic.Remove(id);
        if (null == go)
        {
            yield break;
        }

        Vector3 startScale = go.transform.localScale;
        Vector3 endScale = go.transform.localScale*0.5f;

        // Right slides the model offset units toward negative local x, Left toward positive x,
        // while it shrinks to half scale.
        Vector3 endPos = dir == Arrangement.Right ? new Vector3(go.transform.localPosition.x - offset, go.transform.localPosition.y, go.transform.localPosition.z)
            : new Vector3(go.transform.localPosition.x + offset, go.transform.localPosition.y, go.transform.localPosition.z);
        Vector3 startPos = go.transform.localPosition;
        float cur = 0f;
        float percent = 0f;
        while (cur < len)
        {
            percent = cur / len;
            go.transform.localPosition = Vector3.Lerp(startPos, endPos, percent);
            go.transform.localScale = Vector3.Lerp(startScale, endScale, percent);
            cur += Time.deltaTime;
            yield return null;
        }
        // No final snap is needed because the model is destroyed after the tween.
        Destroy(go);
    }

    public IEnumerator MoveTo(string id, Transform fromPoint, Transform toPoint, bool isFocus)
    {
        GameObject go = petDic[id];
        if (null == go)
        {
            yield break;
        }
        toPoint.rotation = stratQuater;
        isMoving = true;
        if (0 == fromPoint.childCount)
        {
            yield break;
        }
        // Assigning parent keeps the world position, so localPosition is now the offset from the
        // new slot, and the tween moves it to the slot origin.
        go.transform.parent = toPoint;
        go.transform.localRotation = Quaternion.identity;
        Vector3 endPos = Vector3.zero;
        Vector3 startPos = go.transform.localPosition;

        Vector3 startScale = go.transform.localScale;
        // The centered model ends at full scale and side models at 0.8, matching the scales
        // SetCache uses.
        Vector3 endScale = isFocus ? Vector3.one : Vector3.one * 0.8f;

        float cur = 0f;
        float percent = 0f;
        while (cur < len)
        {
            percent = cur / len;
            go.transform.localPosition = Vector3.Lerp(startPos, endPos, percent);
            go.transform.localScale = Vector3.Lerp(startScale, endScale, percent);
            cur += Time.deltaTime;
            yield return null;
        }
        // The loop stops before percent reaches 1, so the end values are applied explicitly.
        go.transform.localPosition = endPos;
        go.transform.localScale = endScale;
        go.transform.localRotation = Quaternion.identity;

        // Only a move that lands in the center slot announces focus.
        if ((null != onFocusEventHandler
            && 0 < Points[1].childCount
            && toPoint == Points[1]))
        {
            GameObject target = go;
            if (target.name.Contains("2001_") || target.name.Contains("2002_"))
            {
                onFocusEventHandler(target, ItemType.Egg);
            }
            else
            {
                onFocusEventHandler(target, ItemType.Pet);
            }
        }
        isMoving = false;
    }

    public IEnumerator Show(string id, Transform point)
    {
        if (0 == IDList.Count)
        {
            yield break;
        }
        GameObject go = null;
        go = CreateModel(id, point);
        GameObject old;
        // If the id is already registered, the old entry is kept and the new model is not tracked
        // in petDic.
        if (!petDic.TryGetValue(id, out old))
        {
            petDic.Add(id, go);
        }

        if (null != go)
        {
            go.name = id;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.identity;

            // Grows from 0.4 to 0.8 scale, which is the side-slot size.
            Vector3 startScale = go.transform.localScale*0.4f;
            Vector3 endScale = Vector3.one;
            endScale = endScale * 0.8f;

            // Right enters from +offset and Left from -offset, then eases to the slot origin.
            Vector3 startPos = dir == Arrangement.Right ? new Vector3(offset, 0f, 0f) : new Vector3(-offset, 0f, 0f);
            Vector3 endPos = Vector3.zero;
            float cur = 0f;
            float percent = 0f;
            while (cur < len)
            {
                percent = cur / len;
                go.transform.localPosition = Vector3.Lerp(startPos, endPos, percent);
                go.transform.localScale = Vector3.Lerp(startScale, endScale, percent);
                cur += Time.deltaTime;
                yield return null;
            }
            go.transform.localPosition = endPos;
            go.transform.localScale = endScale;
            go.transform.localRotation = Quaternion.identity;

            // Egg models loop their "shake" clip and pets loop "stand".
            if (id.Contains("2001_") || id.Contains("2002_"))
            {
                Animation anim = go.GetComponentInChildren<Animation>();
                if (null != anim)
                {
                    anim["shake"].wrapMode = WrapMode.Loop;
                    anim.CrossFade("shake");
                }
            }
            else
            {
                Animation anim = go.GetComponentInChildren<Animation>();
                if (null != anim)
                {
                    anim["stand"].wrapMode = WrapMode.Loop;
                    anim.CrossFade("stand");
                }
            }
        }
    }

    public void SetCache()
    {
        // Pets are listed before eggs; each egg count becomes ids such as "2001_0", "2001_1" and
        // so on.
        foreach (KeyValuePair<string,PetInfo> kvp in PetManager.Instance.PetsCache)
	    {
            IDList.Add(kvp.Key);
	    }
        KnapsackItem ku = KnapsackManager.GetInstance().Get(KnapsackType.PetEgg);
        KnapsackItem ku2 = KnapsackManager.GetInstance().Get(KnapsackType.AdvancedPetEgg);

        int num = ku.GetNum();
        for (int i = 0; i < num; i++)
        {
            IDList.Add("2001_" + i);
        }
        num = ku2.GetNum();
        for (int i = 0; i < num; i++)
        {
            IDList.Add("2002_" + i);
        }

        //加载前三个
        int count = 0;
        GameObject go = null;
        foreach (string id in IDList)
        {
            // With fewer than three items, the slots that are left empty are the ones the two-item
            // branch of Loop checks for.
            if (count >= 3)
            {
                break;
            }
            if (0 == count)
            {
                go = CreateModel(id, Points[1]);
                NGUITools.SetLayer(go, Points[1].gameObject.layer);
                petDic.Add(id, go);
            }
            else if (1 == count)
            {
                go = CreateModel(id, Points[2]);
                NGUITools.SetLayer(go, Points[2].gameObject.layer);
                petDic.Add(id, go);
            }
            else if (2 == count)
            {
                // The third model is the last entry, not IDList[2], so it acts as the center's
                // left neighbour after wrapping.
                go = CreateModel(IDList[IDList.Count - 1], Points[0]);
                NGUITools.SetLayer(go, Points[0].gameObject.layer);
                petDic.Add(IDList[IDList.Count - 1], go);
            }
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one * 0.8f;
            go.transform.localRotation = Quaternion.identity;

            PetAnimationAuto.Get(go.transform.GetChild(0).gameObject);
            count++;
        }

        index = 0;

        // Counts the sources directly, so isEmpty is false when there is at least one pet or egg.
        if (0 < (ku.GetNum() + ku2.GetNum() + PetManager.Instance.PetsCache.Count))
        {
            isEmpty = false;
        }
        else
        {
            isEmpty = true;
        }
        if (isEmpty)//没有宠物蛋也没有宠物
        {
            desc.gameObject.SetActive(false);
        }
        else
        {
            desc.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Egg ids map to fixed prefabs; a pet's prefab path comes from the PetModelID in its config,
    /// looked up through its PetsCache entry.
    /// </summary>
    GameObject CreateModel(string id, Transform par)
    {
        GameObject go = null;
        if (id.Contains("2001_"))
        {
            go = HTUtility.BuildPrefab("Pet/Models/2001", par);
        }
        else if (id.Contains("2002_"))
        {
            go = HTUtility.BuildPrefab("Pet/Models/2002", par);
        }
        else
        {
            PetConfig pet = null;
            int modelid = 101;
            if (PetManager.Instance.PetConfigTable.TryGetValue(PetManager.Instance.PetsCache[id].PetID, out pet))
            {
                modelid = pet.PetModelID;
                go = HTUtility.BuildPrefab("Pet/Models/" + modelid, par);
            }
        }
        go.name = id;
        return go;
    }

    private void OnHatchSuccessEventHandler(string id, JsonData jsonData)
    {
        GameObject go = null;
        // An empty id means the egg produced no pet; the center egg leaves both collections, and
        // after the break animation the center is refilled.
        if (string.IsNullOrEmpty(id))//孵空蛋
        {
            if (0 < Points[1].childCount)
            {
                go = Points[1].GetChild(0).gameObject;
                petDic.Remove(go.name);
                IDList.Remove(go.name);
                StartCoroutine(_emptyHatch(go, jsonData));
            }
        }
        else
        {
            int t_petId = PetManager.Instance.PetsCache[id].PetID;
            if (0 < Points[1].childCount)
            {
                go = Points[1].GetChild(0).gameObject;
                // The center entry is replaced in place by the new pet id, so list order stays the
                // same and index points at the center.
                index = IDList.IndexOf(go.name);
                IDList[index] = id;
                petDic.Remove(go.name);
                StartCoroutine(_hatch(go, t_petId, id));
            }
        }

        // Zeroes the arrow colliders and adds a large collider to block input until _fadeOut
        // restores them.
        btnRight.GetComponent<BoxCollider>().size = Vector3.zero;
        btnLeft.GetComponent<BoxCollider>().size = Vector3.zero;

        mask = NGUITools.AddChild(gameObject);
        mask.AddComponent<BoxCollider>().size = new Vector3(10000f, 10000f, -1999f);
    }

    private IEnumerator _emptyHatch(GameObject go, JsonData jsonData)
    {
        // Waits for the whole break animation before pausing and refilling the center slot.
        yield return StartCoroutine(_hatch(go,-1,string.Empty,jsonData));

        yield return new WaitForSeconds(0.3f);

        FreeOrHatchEffect();
    }

    /// <summary>
    /// Plays the egg's "broken" clip. Halfway through, it either spawns the hatched pet in the
    /// center or, when petId is -1, processes the currency result and broadcasts a refresh.
    /// Afterwards it fades the egg out.
    /// </summary>
    IEnumerator _hatch(GameObject go, int petId, string id,JsonData jsonData = null)
    {
        eggCache = go;
        Animation anim = go.GetComponentInChildren<Animation>();
        anim["broken"].wrapMode = WrapMode.Once;
        anim.CrossFade("broken");
        float len = anim["broken"].length;
        float cur = 0f;

        bool isbegin = false;
        while (null != anim && anim.IsPlaying("broken"))
        {
            // With a 1.2 second clip, the spawn happens on the first frame at or after 0.6
            // seconds; isbegin keeps it to one time.
            if (cur >= len*0.5f && !isbegin)
            {
                isbegin = true;

                if (petId != -1)
                {
                    PetConfig pc = PetManager.Instance.PetConfigTable[petId];
                    int model = pc.PetModelID;

                    GameObject newGo = HTUtility.BuildPrefab("Pet/Models/" + model, Points[1]);
                    curPetCache = newGo;
                    petDic.Add(id, newGo);
                    newGo.name = id;
                    newGo.transform.localPosition = Vector3.zero;
                    // Starts at half scale; _borth then grows it to full scale.
                    newGo.transform.localScale = Vector3.one*0.5f;
                    StartCoroutine(_borth(newGo));
                    newGo.transform.localRotation = Quaternion.identity;
                    NGUITools.SetLayer(newGo, Points[1].gameObject.layer);
                    Animation petAnim = newGo.GetComponentInChildren<Animation>();
                    petAnim["stand"].wrapMode = WrapMode.Loop;
                    petAnim.CrossFade("stand");
                }
                else
                {
                    NetUtility.ProcessCurrency(jsonData, true);

                    EventNotificationCenter.GetInstance().Broadcast("event_delay_refresh_pet_egg");
                }
            }
            cur += Time.deltaTime;
            yield return null;
        }
        yield return new WaitForSeconds(0.2f);
        // Started without waiting, so _emptyHatch can refill the center while the egg is still
        // fading.
        StartCoroutine(_fadeOut(go));
    }

    /// <summary>
    /// Grows the model from its current scale to one over 0.5 seconds.
    /// </summary>
    IEnumerator _borth(GameObject go)
    {
        yield return new WaitForSeconds(0.01f);
        Vector3 startScale = go.transform.localScale;
        Vector3 endScale = Vector3.one;
        float len = 0.5f;
        float cur = 0f;
        float percent = 0f;
        while (cur < len)
        {
            // Stops if the model was destroyed while growing.
            if (null == go)
            {
                yield break;
            }
            percent = cur / len;
            go.transform.localScale = Vector3.Lerp(startScale, endScale, percent);
            cur += Time.deltaTime;
            yield return 0;
        }
        if (null != go)
        {
            go.transform.localScale = endScale;
        }
    }

    IEnumerator _fadeOut(GameObject go)
    {
        if (null != go)
        {
            // Fades every skinned mesh toward transparent, starting from the first renderer's
            // color.
            SkinnedMeshRenderer[] renders = go.GetComponentsInChildren<SkinnedMeshRenderer>();
            if (null != renders && renders.Length > 0)
            {
                Color startColor = renders[0].material.color;
                Color endColor = new Color(startColor.r, startColor.g, startColor.b, 0);
                float len = 0.8f;
                float cur = 0f;
                float percent = 0f;
                while (cur < len)
                {
                    percent = cur / len;
                    for (int i = 0; i < renders.Length; i++)
                    {
                        if (null != renders[i])
                        {
                            renders[i].material.color = Color.Lerp(startColor, endColor, percent);
                        }
                    }
                    // Time advances twice as fast, so the 0.8 second tween takes about 0.4
                    // seconds.
                    cur += 2f * Time.deltaTime;
                    yield return 0;
                }
            }
            DestroyImmediate(go);
        }

        // Reopens input once the egg is gone, undoing what OnHatchSuccessEventHandler set.
        btnRight.GetComponent<BoxCollider>().size = new Vector3(84f, 200f, 0f);
        btnLeft.GetComponent<BoxCollider>().size = new Vector3(84f, 200f, 0f);
        Destroy(mask);
    }

    /// <summary>
    /// Destroys the released model, drops its id from both collections and refills the center.
    /// </summary>
    private void OnFreeSuccessEventHandler(string freeID)
    {
        GameObject go = petDic[freeID];
        DestroyImmediate(go);

        petDic.Remove(freeID);
        IDList.Remove(freeID);

        FreeOrHatchEffect();
    }

    /// <summary>
    /// Fills the center slot after an item has been removed.
    /// </summary>
    void FreeOrHatchEffect()
    {
        int i = 0;
         if (IDList.Count == 0)
        {
            return;
        }

        // A single remaining item moves in from whichever side slot still holds a model.
        if (IDList.Count == 1)
        {
            if (0 < Points[0].childCount)
            {
                dir = Arrangement.Right;
                StartCoroutine(MoveTo(IDList[0], Points[0], Points[1], true));
            }
            else
            {
                dir = Arrangement.Left;
                StartCoroutine(MoveTo(IDList[0], Points[2], Points[1], true));
            }
            return;
        }

        else if (IDList.Count == 2)
        {
            // With two items, the entry at index moves from the right slot into the center.
            dir = Arrangement.Left;
            i = GetCurIndex(index);
            StartCoroutine(MoveTo(IDList[i], Points[2], Points[1], true));
            return;
        }
        dir = Arrangement.Left;
        IDList.TrimExcess();

        // After a removal, index can equal Count; re-wrapping it turns that into 0.
        index = GetCurIndex(index);
        i = GetCurIndex(index + 1);
        // For [a,b,c,d] with b freed from the center, index 1 now names c, which sat on the right.
        // The Show on this line puts d on the right, and the MoveTo below moves c, found by id in
        // petDic, into the center.
        StartCoroutine(Show(IDList[i], Points[2]));

        i = GetCurIndex(index);
        StartCoroutine(MoveTo(IDList[i], Points[2], Points[1], true));
    }
}
