/*
 * Drives the maze hero as a small state machine: input events from EventNotificationCenter set
 * curStatus, and Update advances the matching step each frame. Turns ease between startForward and
 * to. Walking lerps one grid cell at a time from curPos to nextPos, and landing on a cell checks
 * for the exit. Awake takes the position from the saved doc or from the config start, and Start
 * applies it, sets the facing and saves once. MazeTreasure drives the grab state from outside
 * through CurStatus.
 */
using UnityEngine;

public class MazePlayer : MonoBehaviour
{

    /// <summary>
    /// Raised with true when the exit cell is reached and with false when the time limit runs out.
    /// </summary>
    public delegate void OnPassHandler(bool isSuccess);
    /// <summary>
    /// Raised each time a walk step lands on a new cell, after curPosIndex has been updated.
    /// </summary>
    public delegate void OnNextMoveHandler();

    public event OnPassHandler OnPassEventHandler;
    public event OnNextMoveHandler OnNextMoveEventHandler;

    /// <summary>
    /// Only one state is active at a time; turning, walking and grab each cause new turn and walk
    /// input to be ignored until they end.
    /// </summary>
    public enum Status
    {
        rotateleft,
        rotateright,
        rush,
        forward,
        happy,
        grab,
        normal
    }

    private Status curStatus = Status.normal;
    private Animation anim;

    /// <summary>
    /// Grid cell the hero stands on; x is the row, mapped to negative world z, and y is the column,
    /// mapped to world x.
    /// </summary>
    public Vector2 curPosIndex;
    /// <summary>
    /// World position of curPosIndex, used as the start point of the walk lerp.
    /// </summary>
    public Vector3 curPos;
    public Vector3 curDir;

    public Vector2 nextPosIndex;
    public Vector3 nextPos;

    public Status CurStatus { get { return curStatus; } set { curStatus = value; } }

    /// <summary>
    /// Progress from 0 to 1 of the current cell-to-cell walk; with moveSpeed 1 a cell takes about
    /// one second.
    /// </summary>
    private float percent;
    private float cur;
    /// <summary>
    /// Set when forward is released; the walk then stops only once the current cell is reached.
    /// </summary>
    private bool isUnpressed;
    private float moveSpeed = 1.0f;
    public float MoveSpeed { get { return moveSpeed; } set { moveSpeed = value; } }

    /// <summary>
    /// At 5, a quarter turn finishes in about 0.2 seconds.
    /// </summary>
    private float rotationSpeed = 5.0f;
    private Quaternion to;
    private float rotationPercent;
    private Quaternion startForward;
    private float timeRecord;

    private void Awake()
    {
        // Each listener added here is removed in OnDestroy with the same key and handler.
        EventNotificationCenter.GetInstance().AddListener(EventMazeKey.CLICK_EVENT_LEFT, OnLeftEventHandler);
        EventNotificationCenter.GetInstance().AddListener(EventMazeKey.CLICK_EVENT_RIGHT, OnRightEventHandler);
        EventNotificationCenter.GetInstance().AddListener(EventMazeKey.PRESSED_EVENT_FORWARD, OnPressEventHandler);
        EventNotificationCenter.GetInstance().AddListener(EventMazeKey.UNPRESSED_EVENT_FORWARD, OnUnPressEventHandler);
        EventNotificationCenter.GetInstance().AddListener(EventMazeKey.ITEM_SPRAY_PAINT_EVENT, OnDecalEventHandler);

        // IsEmpty == 0 is treated as a saved game to resume; otherwise the level config's start
        // cell is used.
        if (MazeManager.Instance.Doc.IsEmpty == 0)
        {
            curPosIndex = MazeManager.Instance.Doc.CurPos;
        }
        else
        {
            curPosIndex = MazeManager.Instance.CurConfig.StartPos;
        }

        // Example: index (2, 3) gives world (3 * SIZE, 0, -2 * SIZE).
        curPos = new Vector3(curPosIndex.y * MazeMapBuilder.SIZE, 0, -curPosIndex.x * MazeMapBuilder.SIZE);

        // Sets the turn target to the current rotation before any turn has been made.
        to = transform.rotation;
    }

    private void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener(EventMazeKey.CLICK_EVENT_LEFT, OnLeftEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener(EventMazeKey.CLICK_EVENT_RIGHT, OnRightEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener(EventMazeKey.PRESSED_EVENT_FORWARD, OnPressEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener(EventMazeKey.UNPRESSED_EVENT_FORWARD, OnUnPressEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener(EventMazeKey.ITEM_SPRAY_PAINT_EVENT, OnDecalEventHandler);
    }

    // Use this for initialization
    void Start()
    {
        anim = GetComponentInChildren<Animation>();
        if (null != anim)
        {
            anim[AnimationKeyMaze.stand].wrapMode = WrapMode.Loop;
            anim.CrossFade(AnimationKeyMaze.stand);
        }
        // Applies the cell position computed in Awake, replacing any position MazeSceneBuilder set
        // from the save.
        transform.position = curPos;

        if (MazeManager.Instance.Doc.IsEmpty == 0)
        {
            // A saved game restores its facing; a new game lets InitForward pick an open
            // direction.
            transform.forward = MazeManager.Instance.Doc.CurForward;
        }
        else
        {
            InitForward();
        }
        
        // Saves right after placement, so the doc holds the starting cell and facing.
        MazeDocSaver.Instance.SaveOnce();
    }

    // Update is called once per frame
    void Update()
    {
        // While the game is over or paused only the idle loop plays, and no input state advances.
        if (MazeManager.Instance.IsGameOver || MazeManager.Instance.IsGamePaused)
        {
            if (null == anim)
            {
                return;
            }

            anim[AnimationKeyMaze.stand].wrapMode = WrapMode.Loop;
            anim.CrossFade(AnimationKeyMaze.stand);

            return;
        }

        MazeConfig config = MazeManager.Instance.CurConfig;
        var timeLimit = config.TimeLimit;
        // Checked every frame. Failure is reported only when something subscribes to
        // OnPassEventHandler, and the next frame falls into the game-over branch above.
        if (MazeManager.Instance.tickTime >= timeLimit)
        {
            Debug.Log("gameOver");
            MazeManager.Instance.IsGameOver = true;
            if (null != OnPassEventHandler)
            {
                MazeManager.Instance.IsPass = false;
                OnPassEventHandler(MazeManager.Instance.IsPass);
                return;
            }
        }

        if (curStatus == Status.normal)
        {
            if (null == anim)
            {
                return;
            }

            anim[AnimationKeyMaze.stand].wrapMode = WrapMode.Loop;
            anim.CrossFade(AnimationKeyMaze.stand);
        }
        else if (curStatus == Status.happy)
        {
            if (null == anim)
            {
                return;
            }

            string happyKey = AnimationKeyMaze.happy;
            // Uses the laugh clip when the model has no happy clip.
            if (null == anim[happyKey])
            {
                happyKey = AnimationKeyMaze.laugh;
            }
            anim[happyKey].wrapMode = WrapMode.Loop;
            anim.CrossFade(happyKey);
        }
        else if (curStatus == Status.forward)
        {
            // Turns the facing into a grid step: forward (0,0,1) gives (-1,0), row minus one, and
            // forward (1,0,0) gives (0,1), column plus one.
            var delta = new Vector2(-transform.forward.z, transform.forward.x);
            var nextIndex = curPosIndex;
            nextIndex += delta;

            // A blocked cell ends the walk at once and returns to idle, leaving the hero on its
            // current cell.
            bool canWalk = MazeSceneBuilder.Instance.mapInfo.IsWalkable(nextIndex);
            if (!canWalk)
            {
                Debug.Log("无法通过 " + nextIndex);
                curStatus = Status.normal;
                return;
            }

            anim[AnimationKeyMaze.walk].wrapMode = WrapMode.Loop;
            anim.CrossFade(AnimationKeyMaze.walk);

            // 按住往前移动
            nextPos = new Vector3(nextIndex.y * MazeMapBuilder.SIZE, 0, -nextIndex.x * MazeMapBuilder.SIZE);

            // The lerp uses percent as it was before this frame's increment, so the first frame of
            // a step sits at curPos.
            float x = Mathf.Lerp(curPos.x, nextPos.x, percent);
            float y = Mathf.Lerp(curPos.y, nextPos.y, percent);
            float z = Mathf.Lerp(curPos.z, nextPos.z, percent);

            transform.position = new Vector3(x, y, z);
            percent += Time.deltaTime * moveSpeed;

            // On arrival the target becomes the current cell and percent resets, so a held key
            // starts the next cell on the next frame.
            if (percent >= 1)
            {
                curPosIndex = nextIndex;
                curPos = nextPos;
                percent = 0;

                if (isUnpressed)
                {
                    curStatus = Status.normal;
                }

                if (null != OnNextMoveEventHandler)
                {
                    OnNextMoveEventHandler();
                }

                // Landing on the end cell switches to happy and reports success.
                bool isEnd = MazeSceneBuilder.Instance.mapInfo.IsEnd(curPosIndex);
                if (isEnd)
                {
                    curStatus = Status.happy;
                    if (null != OnPassEventHandler)
                    {
                        MazeManager.Instance.IsPass = true;
                        OnPassEventHandler(MazeManager.Instance.IsPass);
                    }
                }
            }
        }
        else if (curStatus == Status.rotateleft)
        {
            // 左旋转
            transform.rotation = Quaternion.Lerp(startForward, to, rotationPercent);
            // When progress reaches 1 the rotation snaps exactly to the target, so small float
            // errors do not add up over many turns.
            rotationPercent += Time.deltaTime * rotationSpeed;
            if (rotationPercent >= 1)
            {
                transform.rotation = to;
                curStatus = Status.normal;
                rotationPercent = 0;
            }
        }
        else if (curStatus == Status.rotateright)
        {
            // 右旋转
            transform.rotation = Quaternion.Lerp(startForward, to, rotationPercent);
            rotationPercent += Time.deltaTime * rotationSpeed;
            if (rotationPercent >= 1)
            {
                transform.rotation = to;
                curStatus = Status.normal;
                rotationPercent = 0;
            }
        }
        else if (curStatus == Status.grab)
        {
            // 抓取道具
            anim[AnimationKeyMaze.stand].wrapMode = WrapMode.Loop;
            // Grab only holds the idle clip; MazeTreasure sets this state and later sets forward
            // to end it.
            anim.CrossFade(AnimationKeyMaze.stand);
        }
    }


    private void OnLeftEventHandler()
    {
        // Turns are ignored while turning, walking or grabbing.
        if (curStatus == Status.rotateright ||
            curStatus == Status.rotateleft ||
            curStatus == Status.forward ||
            curStatus == Status.grab)
        {
            return;
        }

        startForward = transform.rotation;
        // A quarter turn about up, multiplied on the right so it is taken relative to the current
        // facing.
        to = transform.rotation * Quaternion.AngleAxis(-90, Vector3.up);
        curStatus = Status.rotateleft;
    }

    private void OnRightEventHandler()
    {
        if (curStatus == Status.rotateleft ||
            curStatus == Status.rotateright ||
            curStatus == Status.forward ||
            curStatus == Status.grab)
        {
            return;
        }

        startForward = transform.rotation;
        to = transform.rotation * Quaternion.AngleAxis(90, Vector3.up);
        curStatus = Status.rotateright;
    }

    private void OnPressEventHandler()
    {
        timeRecord = Time.time;

        // The walk clip is cross-faded before the state check, so it plays even when the press
        // itself is ignored.
        anim[AnimationKeyMaze.walk].wrapMode = WrapMode.Loop;
        anim.CrossFade(AnimationKeyMaze.walk);

        if (curStatus == Status.forward ||
            curStatus == Status.rotateleft ||
            curStatus == Status.rotateright ||
            curStatus == Status.grab)
        {
            return;
        }

        curStatus = Status.forward;
        isUnpressed = false;
    }

    private void OnUnPressEventHandler()
    {
        Debug.Log("UNPRESSED_EVENT_FORWARD");
        isUnpressed = true;
    }

    private void OnDecalEventHandler()
    {
        RaycastHit hit;
        var decalPlane = GameObject.Find("DecalPlane");

        /**射线检测是否撞上墙壁**/
        Vector3 decalPos = Vector3.zero;
        bool decalAble = false;
        // Only colliders on layer 16 within 2.5 units ahead are hit.
        int mask = 1 << 16;
        if (Physics.Raycast(transform.position, transform.forward, out hit, 2.5f, mask))
        {
            decalPos = hit.point;
            // Only an object named wall accepts paint.
            if (hit.collider.gameObject.name == "wall")
            {
                decalAble = true;
            }
        }

        if (!decalAble)
        {
            return;
        }

        // Clones the scene object named DecalPlane as the paint mark.
        var decalInstance = (GameObject)Instantiate(decalPlane);

        // The height is always 1, whatever height the ray hit at.
        decalInstance.transform.position = new Vector3(decalPos.x, 1, decalPos.z);

        // Points the clone's forward straight up and turns its up axis back toward the hero.
        Quaternion orientation = Quaternion.LookRotation(Vector3.up, transform.position - decalPos);

        decalInstance.transform.rotation = orientation;
        // Pulls the mark 0.01 toward the hero so it sits just in front of the wall face.
        decalInstance.transform.position -= Vector3.Normalize(decalPos - transform.position) * 0.01f;
    }

    /// <summary>
    /// Runs the same ray and wall-name test as OnDecalEventHandler but places nothing, so callers
    /// can check before painting.
    /// </summary>
    public bool CanDecal
    {
        get {
            int mask = 1 << 16;
            bool able = false;
            RaycastHit hit;
            if (Physics.Raycast(transform.position, transform.forward, out hit, 2.5f, mask))
            {
                if (hit.collider.gameObject.name == "wall")
                {
                    able = true;
                }
            }
            return able;
        }
    }

	/// <summary>
	/// Tries forward, left, right and then back, taking the first whose 2.5-unit ray on layer 16
	/// hits nothing; if all four are blocked, the facing stays unchanged.
	/// </summary>
	void InitForward()
	{
        /**射线检测是否撞上墙壁**/
        RaycastHit hit;
        int mask = 1 << 16;
        Vector3 forward = transform.forward;
        if (!Physics.Raycast(transform.position, transform.forward, out hit, 2.5f, mask))
        {
        	forward = transform.forward;
        }
        else if(!Physics.Raycast(transform.position, -transform.right, out hit, 2.5f, mask))
        {
        	forward = -transform.right;
        }
        else if(!Physics.Raycast(transform.position, transform.right, out hit, 2.5f, mask))
        {
        	forward = transform.right;
        }
        else if(!Physics.Raycast(transform.position, -transform.forward, out hit, 2.5f, mask))
        {
        	forward = -transform.forward;
        }

        transform.forward = forward;
	}

    private void OnCollisionEnter(Collision collision)
    {
        Debug.Log("OnCollisionEnter = " + collision.gameObject.name);
        // Any object that collides with the hero is destroyed.
        Destroy(collision.gameObject);
    }

    private void OnCollisionExit(Collision collisionInfo)
    {
        Debug.Log("OnCollisionExit = " + collisionInfo.gameObject.name);
    }

}
