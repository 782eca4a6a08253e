/*
 * Moves a sailor model around inside a cabin. Init places it at a random spot along the cabin's
 * width, and Update walks it along its local forward, turning it through Adjust near either edge.
 * A countdown runs out and calls SelectAnim, which picks a new looping clip from animNames_. Idle
 * clips face the model out of the cabin, and the lazy clip adds a sleep effect. The model's
 * Animation component sits on the first child.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class SailorController : MonoBehaviour {
	private const string WALK_ANIM_NAME = "walk";
	private const string STAND_ANIM_NAME = "stand";
	private const string HAPPY_ANIM_NAME = "happy";
	private const string LAZY_ANIM_NAME = "lazy";

	public float speed_ = 3;
	
	public float minAnimTime_ = 2;
	public float maxAnimTime_ = 6;

	public float oneSailorOffset_ = 1.5f;

	private Vector3 currentDirection_;
	private float nextAnimTimeRemained_ = 1.5f;
	
	private string curAnimName_;

	private List<string> animNames_ = new List<string>();

	private static Vector3 stdForward = -Vector3.right;
	private static Vector3 stdUp = Vector3.up;
	private static Vector3 stdInward = Vector3.forward;

	protected SailorInfo sailor_;
	private CabinInfo cabin_;

	private Vector3 cabinSize_;

	private GameObject effectObj_;

	private CabinBehavior cabinBehavior_;

	private void Start () {
		//Init
		transform.GetChild(0).animation[WALK_ANIM_NAME].wrapMode = WrapMode.Loop;
		transform.GetChild(0).animation.Play(WALK_ANIM_NAME);

		// Walk is listed four times against one stand, so random picks favor walking;
		// InitAnimations then appends every other clip once.
		string [] animNames = new string[]{STAND_ANIM_NAME, WALK_ANIM_NAME, WALK_ANIM_NAME, WALK_ANIM_NAME, WALK_ANIM_NAME};
		animNames_.AddRange(animNames);
		
		//加入所有动画
		InitAnimations();
	}

	/*
	 * Add available anim states.
	 * */
	private void InitAnimations() {
		// Walk and stand are skipped because Start already added them with their weights.
		Animation anim = transform.GetChild(0).animation;
		foreach(AnimationState state in anim) {
			if(state.name == WALK_ANIM_NAME) {
				continue;
			} else if(state.name == STAND_ANIM_NAME) {
				continue;
			}
			animNames_.Add(state.name);
		}
	}


	public void Init(SailorInfo sailor) {
		sailor_ = sailor;
		
		CabinBehavior cabin;
		if(sailor.IsWorking()) {
			cabin_ = sailor.GetWorkCabin();
			cabin = CabinManager.GetInstance().GetCabin(cabin_);
		} else {
			// An idle sailor goes to a random cabin index below GetCabinGroup().
			int index = Random.Range(0, CabinManager.GetInstance().GetCabinGroup());
			cabin = CabinManager.GetInstance().GetCabin(index);
		}

		if(null == cabin) {
			Debug.Log("[SailorInHomeController] CabinBehavior is Null. Index:" + cabin_.GetIndex());
		}
		
		//Set Parent
		transform.parent = cabin.transform;
		
		cabinSize_ = cabin.GetCabinSize();
		cabinBehavior_ = cabin;
		
		// Starts at the cabin origin, moves oneSailorOffset_ inward along z, then to a random
		// point along -x kept 0.5 inside each half-width; for a cabin 10 wide that is -4.5 to 4.5.
		transform.localPosition = new Vector3(0, 0 , 0);
		
		transform.localPosition += oneSailorOffset_ * stdInward;
		transform.localPosition += Random.Range(-cabinSize_.x / 2 + 0.5f, cabinSize_.x / 2 - 0.5f) * stdForward;

		Adjust();
	}

	public void Select() {
		// Selecting a sailor selects the cabin it belongs to.
		cabinBehavior_.gameObject.SendMessage("Select");
	}
	
	private void SelectAnim() {
		nextAnimTimeRemained_ = Random.Range(minAnimTime_, maxAnimTime_);
		curAnimName_ = animNames_[Random.Range(0, animNames_.Count - 1)];
		
		transform.GetChild(0).animation[curAnimName_].wrapMode = WrapMode.Loop;
		transform.GetChild(0).animation.Play(curAnimName_);

		// Any sleep effect from the previous clip is removed before the next clip starts.
		if(effectObj_ != null) {
			GameObject.Destroy(effectObj_);
		}

		// Non-walking clips face Vector3.right; walking resets to forward and lets Adjust choose
		// which way to go.
		if(curAnimName_ != WALK_ANIM_NAME) {
			transform.forward = Vector3.right;
		} else {
			transform.forward = Vector3.forward;
			Adjust();
		}
		
		if(curAnimName_ == LAZY_ANIM_NAME) {
			effectObj_ = HTUtility.BuildPrefab(SailorModelFactory.GetInstance().GetSleepEffect(),transform);
		} 

		// The chosen duration is rounded up to whole clip loops. A 4.5 s pick with a 2 s clip
		// becomes ceil(2.25)*2 = 6 s. A 5 s clip, longer than the pick, plays once for 5 s.
		float animLength = transform.GetChild(0).animation[curAnimName_].length;
		if(animLength > nextAnimTimeRemained_) {
			nextAnimTimeRemained_ = animLength;
		} else {
			nextAnimTimeRemained_ = Mathf.CeilToInt(nextAnimTimeRemained_ / animLength) * animLength;
		}

	}


	/*
	 * ensure no direction block sailors
	 * */
	public void OnTriggerEnter(Collider collision) {
		// Vector3.Angle between a vector and its negation is 180, so a walking sailor that enters
		// a trigger turns half a circle and walks back.
		if(curAnimName_ == WALK_ANIM_NAME) {
			float angle = Vector3.Angle(transform.forward, -transform.forward);
			if(angle != 0) {
				transform.Rotate(new Vector3(0, -angle, 0));
			}
		}
	}
	
	void Update () {
		nextAnimTimeRemained_ -= Time.deltaTime;
		
		if(curAnimName_ == WALK_ANIM_NAME) {
			// Translate works in local space and currentDirection_ stays at forward, so the sailor
			// moves whichever way it faces.
			transform.Translate(currentDirection_ * Time.deltaTime * speed_);
			
			
			
			float projection = Vector3.Dot(transform.localPosition, stdForward);
			// Adjust turns the sailor once its position along -x comes within 3 units of a cabin
			// edge; for a cabin 20 wide that means outside -7 to 7.
			if( projection < -cabinSize_.x / 2 + 3 || projection > cabinSize_.x / 2 - 3) {
				Adjust();
			}
		}
		
		if(nextAnimTimeRemained_ < 0) {
			SelectAnim();
		}	
	}


	public void OnDestroy(){
		foreach(Transform child in transform){
			// Keeps the child named sailor and destroys the rest, such as the sleep effect.
			if(child.gameObject.name != "sailor"){
				GameObject.DestroyObject(child.gameObject);
			}
		}
	}

	private void Adjust() {
		// A negative projection on -x means the sailor is on the +x side and should head forward;
		// otherwise it heads back. The unsigned angle is always applied as a negative yaw, so
		// facing forward with back as the target rotates by -180.
		float projection = Vector3.Dot(transform.localPosition, stdForward);
		
		if(projection < 0) {
			currentDirection_ = Vector3.forward;
		} else {
			currentDirection_ = -Vector3.forward;
		}

		float dAngle = Vector3.Angle(transform.forward, currentDirection_);
		if(dAngle != 0) {
			transform.Rotate(new Vector3(0, -dAngle, 0));
		}
		
		// The rotation has already pointed the model, so the direction goes back to local forward
		// for Translate in Update.
		currentDirection_ = Vector3.forward;
	}
}
