/*
 * Runs a treasure chest. When the hero enters its trigger, a coroutine sets the hero to grab,
 * plays the chest clip, asks MazeManager to open a box and waits for the reply event. Every chest
 * receives the reply, so the static boxPos names the chest that asked; only the matching chest
 * records its cell in usedPos, saves and sets isSysn. The coroutine then removes the treasure id,
 * sets the hero walking again and destroys the chest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MazeTreasure : MonoBehaviour {

    public string animName = "Take 001";

    /// <summary>
    /// Lets the trigger start the opening sequence only once.
    /// </summary>
    private bool isTriger = true;

    private bool isSysn = false;

    /// <summary>
    /// Shared by all chests; set to the opening chest's position before the request is sent.
    /// </summary>
    private static MazeTreasurePos boxPos = null;

    private void Awake()
    {
        EventNotificationCenter.GetInstance().AddListener<MiniJson.JsonValue>(EventKey.READ_RES_ADD_BOX_MSG.ToString(), OnGrabEventHandler);
    }

    private void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<MiniJson.JsonValue>(EventKey.READ_RES_ADD_BOX_MSG.ToString(), OnGrabEventHandler);
    }

    // Use this for initialization
    void Start () {

        InitForward();
    }

    void OnGrabEventHandler(MiniJson.JsonValue reward)
    {
        MazeTreasurePos curPos = this.GetComponent<MazeTreasurePos>();

        // Matches by grid coordinates, because every chest's handler runs for the same reply.
        if (curPos.x == boxPos.x && curPos.y == boxPos.y)
        {
            Debug.Log("宝箱位置存档");

            MazeManager.Instance.usedPos.Add(new MazeInt2(curPos.x, curPos.y));
            MazeDocSaver.Instance.SaveOnce();

            isSysn = true;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        Debug.Log("OnCollisionEnter = " + collision.gameObject.name);
    }

    private void OnCollisionExit(Collision collisionInfo)
    {
        Debug.Log("OnCollisionExit = " + collisionInfo.gameObject.name);
    }

    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("OnTriggerEnter = " + other.gameObject.name);
        if (isTriger)
        {
            MazePlayer player = other.gameObject.GetComponent<MazePlayer>();
            if (null != player)
            {
                StartCoroutine(show(player));
            }

            isTriger = false;
        }
    }

    IEnumerator show(MazePlayer player)
    {
        yield return null;

        player.CurStatus = MazePlayer.Status.grab;

        this.animation.CrossFade(animName);

        // Checks each frame until the chest clip stops.
        for (; this.animation.IsPlaying(animName);)
            yield return null;

        // With no treasure ids left, the request and the wait for a reply are skipped.
        if (MazeManager.Instance.TreasureIds.Count > 0)
        {
            string cur = MazeManager.Instance.TreasureIds[0];
            boxPos = this.GetComponent<MazeTreasurePos>();
            MazeManager.Instance.SendOpenMazeBoxMsg(cur);

            while (!isSysn)
                yield return null;

            MazeManager.Instance.TreasureIds.Remove(cur);
        }

        // Setting forward resumes walking in MazePlayer's Update.
        player.CurStatus = MazePlayer.Status.forward;
        Destroy(this.gameObject);
    }

    //用于处理宝箱转向
    void InitForward()
    {
        // For forward (0,0,1) and up (0,1,0) this gives (-1,0,0).
        Vector3 right = Vector3.Cross(transform.forward, transform.up);
        right = Vector3.Normalize(right);

        /**射线检测是否撞上墙壁**/
        RaycastHit hit;
        int mask = 1 << 16;
        // Keeps the current facing when its 2.5-unit ray on layer 16 is clear; the later casts
        // pass no mask, so colliders on any layer block them.
        if (!Physics.Raycast(transform.position, transform.forward, out hit, 2.5f, mask))
        {
            return;
        }
        else if (!Physics.Raycast(transform.position, right, out hit, 2.5f))
        {
            transform.forward = right;
        }
        else if (!Physics.Raycast(transform.position, -right, out hit, 2.5f))
        {
            transform.forward = -right;
        }
        else if (!Physics.Raycast(transform.position, -transform.forward, out hit, 2.5f))
        {
            transform.forward = -transform.forward;
        }
    }
}
