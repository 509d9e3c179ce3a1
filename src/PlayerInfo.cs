/*
 * Moves the player character along a list of waypoints and handles jumping, riding on moving
 * objects and tagged colliders. A coroutine started in Start runs once per physics step. After
 * InitPlayer has set the waypoints, it updates the ground and ride state from JumpPhysics and then
 * calls Move. A jump press passes through StopCheck and RideCheck to JumpPhysics, which calls
 * JumpAction back when the jump begins. Collisions and triggers end the run through StageManager
 * or InfiniteManager, chosen by isInfinite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerInfo : MonoBehaviour {
	public bool isInit {get;set;}
	public bool isMove {get;set;}
	public bool isRide {get;set;}
	public bool isMoveHidden {get; private set;}
	public bool isGameover {get; private set;}

	public bool isGround {get; set;}
	public bool isJumpKey {get; set;}

	public Animator animator {get; set;}
	public GameObject dieParticle;
	public float speed = 1.0f;
	public int particleCount = 30;
	public float minParticleForce = 4.0f;
	public float maxParticleForce = 20.0f;

	public JumpPhysics jumpPhysic;

	/// <summary>
	/// Index of the waypoint being walked toward. It stays -1 until InitPlayer finds at least two
	/// waypoints.
	/// </summary>
	private int currentWayPoint = -1;

	private float totalDistance = 0;
	/// <summary>
	/// Length of path still ahead, measured from the last waypoint reached. Move subtracts or adds
	/// whole segment lengths as waypoints are passed.
	/// </summary>
	private float remainDistance = 0;
	private float moveDistance = 0;

	private List<Transform> wayPoints;
	private Vector3 direction;
	private Vector3 normalDirection;
	private Vector3 target;

	/// <summary>
	/// When true, Move walks the waypoints in descending order. Reverse and the "Start" tag toggle
	/// it and adjust currentWayPoint to match.
	/// </summary>
	private bool isReverse = false;
	private bool isStop = false;
	private bool isLast = false;

	//ジャンプ位置調整用
	private bool isCenter {get;set;}
	private bool isInfinite = false; 

	public Vector3 NormalDirection {
		get { return normalDirection;}
	}

	void OnDestroy()
	{
		dieParticle = null;
		wayPoints = null;
		animator = null;
	}

	// Use this for initialization
	public void Start () {
		Application.targetFrameRate = 60;
		animator = GetComponent<Animator>();

		if(jumpPhysic == null) {
			jumpPhysic = GetComponent<JumpPhysics>();
		}

		if(jumpPhysic != null) {
			// JumpPhysics reports the start of a jump and each collider hit through these
			// delegates, which drives the jump animation, the quest count and riding.
			jumpPhysic.JumpStart = JumpAction;
			jumpPhysic.CollisionTagCallback = CustomCollisionCheck;
		}

		// Starting grounded means the first physics step after InitPlayer sets isMove, so walking
		// begins without a jump.
		isGround = true;

		// Started by string name so StopCoroutine("CheckControl") can find it; MatchStart stops this
		// one before starting it again.
		StartCoroutine("CheckControl");
	}

	void Update () {
		if(Input.GetButtonDown("Submit")) {
			JumpKey();
		} else if(Input.GetButtonUp("Submit")) {
			JumpKeyOut();
		}
	}

	/// <summary>
	/// Runs after every physics step for the life of the object. It does nothing until isInit is
	/// true and does nothing once isGameover is set.
	/// </summary>
	IEnumerator CheckControl() {
		while(true) {
			if(isInit && !isGameover) {
				rigidbody.WakeUp();
				if(isRide && jumpPhysic != null) {
					jumpPhysic.IsRide = isRide;
				}

				if(jumpPhysic != null) {
					jumpPhysic.CheckCollision();
				}

				if(!isGround && jumpPhysic !=null) {
					isGround = jumpPhysic.IsGrounded;
				}

				if(isGround && !isMove) {
					isMove = true;
				}

				Move();
			}
			yield return new WaitForFixedUpdate();
		}
	}

	public void Move() {
		if(!isMove || isStop) {
			return;
		}

		// While riding, the player is pulled toward the parent's local origin on x and z at one
		// unit per second. The "Stop" trigger fires once when both reach zero, guarded by
		// isCenter, which Ride resets.
		if(isRide) {
			if(transform.localPosition.x != 0 || transform.localPosition.z != 0) {
				Vector3 pos = transform.localPosition;
				pos.z = 0;
				pos.x = 0;
				transform.localPosition = Vector3.MoveTowards(transform.localPosition, pos, Time.fixedDeltaTime);

				if(transform.localPosition.x == 0) {
					if(transform.localPosition.z == 0 && !isCenter) {
						isCenter = true;
						if(animator != null) {
							animator.SetTrigger("Stop");
						}
					}
				}
			}
			return;
		}

		if(isGround) {
			if(currentWayPoint >= 0 && currentWayPoint < wayPoints.Count) {
				target = wayPoints[currentWayPoint].position;
				target.y = transform.position.y;
				direction = target - transform.position;

				normalDirection = direction.normalized;
				normalDirection.y = 0;

				// Within 0.1 units the waypoint counts as reached and the index steps on. Example
				// going forward with 10-unit segments and remainDistance 30: arriving at index 1
				// subtracts the 0 to 1 length, leaving 20, and targets index 2. On the last stage
				// the index wraps back to 2 after the final waypoint.
				if(direction.magnitude <= 0.1f) {
					if(!isReverse) {
						if(currentWayPoint > 0) {
							remainDistance -= Vector3.Distance(wayPoints[currentWayPoint-1].position, wayPoints[currentWayPoint].position);
						}
						currentWayPoint++;
						if(isLast && currentWayPoint >= wayPoints.Count) {
							currentWayPoint = 2;
						}
					} else {
						if(currentWayPoint > 0) {
							remainDistance += Vector3.Distance(wayPoints[currentWayPoint-1].position, wayPoints[currentWayPoint].position);
						}
						currentWayPoint--;
					}
				} else {
					if (direction != Vector3.zero){
						Quaternion rotation = Quaternion.LookRotation(direction);
						
						transform.rotation = rotation;
					}

					transform.position = Vector3.MoveTowards(transform.position, target, Time.fixedDeltaTime * speed);
				}
			}
		} else {
			// While airborne the player keeps moving along its own forward axis at walking speed.
			transform.Translate(Vector3.forward * Time.fixedDeltaTime * speed);
		}
	}

	public void MoveTo(Vector3 position) {
		direction = position - transform.position;

		if (direction != Vector3.zero){
			Quaternion rotation = Quaternion.LookRotation(direction);			
			transform.rotation = rotation;
		}
		
		
		transform.position = Vector3.MoveTowards(transform.position, position, Time.fixedDeltaTime * speed);		
	}

	public void SetOtherPlayer() {
		collider.enabled = false;
	}

	public void MatchStart() {
		StopCoroutine("CheckControl");
		StartCoroutine("CheckControl");
	}

	void EnableRagdoll() {
		rigidbody.isKinematic = false;
		rigidbody.detectCollisions = true;
	}

	void DisableRagdoll() {
		rigidbody.isKinematic = true;
		rigidbody.detectCollisions = false;
	}

	public void JumpKey() {
		if(isGameover) {
			return;
		}

		// A press while stopped only resumes walking. A press while riding first detaches the
		// player, then the jump input is passed on.
		if(StopCheck()) {
			return;
		}

		RideCheck();

		if(jumpPhysic != null) {
			jumpPhysic.JumpInputDown(true);
		}
	}

	public void JumpKeyOut() {
		if(jumpPhysic != null) {
			jumpPhysic.JumpInputUp(true);
		}
	}

	/// <summary>
	/// Clears the ground state and drops pitch so only yaw remains. It then plays the jump
	/// animation and reports a Jump quest event, with the stage number only outside infinite mode.
	/// </summary>
	public void JumpAction () {
		isGround = false;

		Vector3 rotEuler = transform.localRotation.eulerAngles;
		rotEuler.x = 0;
		transform.localRotation = Quaternion.Euler(rotEuler);

		if(animator != null) {
			animator.SetTrigger("Jump");
		}
		if(QuestManager.Instance != null) {
			if(!isInfinite) {
				QuestManager.Instance.QuestCheck(eQuestType.Jump, StageManager.Instance.currentStage);
			} else {
				QuestManager.Instance.QuestCheck(eQuestType.Jump);
			}
		}
	}

	public void Ride(Transform target)
	{
		if(target != null) {
			transform.parent = target;
			Vector3 rotEuler = transform.localRotation.eulerAngles;
			rotEuler.x = 0;
			transform.localRotation = Quaternion.Euler(rotEuler);
			isCenter = false;
			isRide = true;
		}
	}

	public void RideCheck()
	{
		if(isRide) {
			isRide = false;

			if(StageManager.Instance != null) {
				transform.parent = StageManager.Instance.transform;
			} else {
				transform.parent = null;
			}
			Move();
		}
	}

	public void Reverse ()
	{
		// Flipping direction also moves the index one step, so the new target is the waypoint just
		// passed rather than the one ahead.
		isReverse = !isReverse;

		if(!isReverse) {
			currentWayPoint ++;
		} else {
			currentWayPoint --;
		}

	}

	public void Stop()
	{
		isStop = true;

		if(animator != null) {
			animator.SetTrigger("Stop");
		}
	}

	public bool StopCheck()
	{
		// Consumes a stop: it clears the flag, sets isJumpKey and switches the animator to
		// walking. It returns true so JumpKey skips the jump.
		if(isStop) {
			isStop = false;
			isJumpKey = true;

			if(animator != null) {
				animator.SetTrigger("Walk");
			}
			return true;
		}
		return false;
	}

	public bool GetReverse ()
	{
		return isReverse;
	}

	public void InitPlayer(List<Transform> _wayPoints, bool LastStage, bool _isInfinite = false) {
		wayPoints = _wayPoints;
		isLast = LastStage;
		isInfinite = _isInfinite;

		// With fewer than two waypoints isInit stays false, so the coroutine never moves the
		// player. Otherwise the player is placed on the first waypoint.
		if(wayPoints != null) {
			if(wayPoints.Count > 1) {
				currentWayPoint = 0;
				transform.position = wayPoints[currentWayPoint].position;
				isInit = true;
			} else {
				Debug.LogWarning("Need more waypoints.");
			}
		}

		InitDistance();
	}

	void InitDistance() {
		if(wayPoints != null) {
			for(int i = 1; i < wayPoints.Count; ++i) {
				totalDistance += Vector3.Distance(wayPoints[i-1].position, wayPoints[i].position);
			}
			remainDistance = totalDistance;
		}
	}

	/// <summary>
	/// Returns tenths of the path done, from 0 to 10 rounded down. Example with three 10-unit
	/// segments (total 30) at index 1 going forward, 5 units past waypoint 0: remain 30, move 5,
	/// and 10 - (25/30)*10 = 1.67, so it returns 1. At waypoint 1 (remain 20, move 0) it returns 3.
	/// </summary>
	public int CalcPercentage () {
		if(isLast || currentWayPoint < 1) {
			return 0;
		} else {
			Vector3 pos = transform.position;

			if(!isReverse) {
				pos = wayPoints[currentWayPoint-1].position;	
			} else {
				pos = wayPoints[currentWayPoint].position;	
			}
			pos.y = transform.position.y;
			moveDistance = Vector3.Distance(pos, transform.position);
			return (int)(10 - (remainDistance - moveDistance) / totalDistance * 10);
		}
	}

	void DieEffect() {
		if(!isInfinite) {
			StageManager.Instance.DieEffect();
		} else {
			InfiniteManager.Instance.DieEffect();
		}

		// Spawns the death particle and passes it, with GameOver, to the manager's CheckObjects.
		// Without a particle prefab, GameOver is called directly.
		if(dieParticle != null) {
			List<GameObject> objs = new List<GameObject>();
			GameObject par = Instantiate(dieParticle, transform.position, transform.rotation) as GameObject;
			par.SetActive(true);
			objs.Add(par);

			if(!isInfinite) {
				StageManager.Instance.CheckObjects(objs, StageManager.Instance.GameOver);
			} else {
				InfiniteManager.Instance.CheckObjects(objs, InfiniteManager.Instance.GameOver);
			}
		} else {
			if(!isInfinite) {
				StageManager.Instance.GameOver();
			} else {
				InfiniteManager.Instance.GameOver();
			}
		}
	}

	void DeadZoneEffect(GameObject deadZone, Vector3 position) {
		if(!isInfinite) {
			StageManager.Instance.DieEffect();
		} else {
			InfiniteManager.Instance.DieEffect();
		}

		if(deadZone != null) {
			DeadZone dead = deadZone.GetComponent<DeadZone>();

			if(dead != null) {
				// The dead zone shows its own effect and returns the spawned object, if any. That
				// object is then handled like the death particle in DieEffect.
				dead.ShowDead(position, delegate(GameObject par) {
					if(par != null) {
						List<GameObject> objs = new List<GameObject>();

						objs.Add(par);

						if(!isInfinite) {
							StageManager.Instance.CheckObjects(objs, StageManager.Instance.GameOver);
						} else {
							InfiniteManager.Instance.CheckObjects(objs, InfiniteManager.Instance.GameOver);
						}
					} else {
						if(!isInfinite) {
							StageManager.Instance.GameOver();
						} else {
							InfiniteManager.Instance.GameOver();
						}
					}
				});
			} else {
				if(!isInfinite) {
					StageManager.Instance.GameOver();
				} else {
					InfiniteManager.Instance.GameOver();
				}
			}
		} else {
			if(!isInfinite) {
				StageManager.Instance.GameOver();
			} else {
				InfiniteManager.Instance.GameOver();
			}
		}
	}

	public void CustomCollisionCheck(Vector3 direct, Transform target) {
		if(!isRide && target.tag.Equals("Ride") && direct.y < 0) {
			Debug.Log("Ride !!!!!!!!!!!!!!! -> " + direct);
			Ride(target);
			return;
		}
	}

	public void OnCollisionEnter (Collision col) {
		if(isGameover || isMoveHidden) {
			return;
		}

		foreach (ContactPoint contact in col.contacts) {
			if(contact.otherCollider.tag.Equals("Start")) {
				if(isReverse) {
					isReverse = false;
					currentWayPoint ++;
				}
				break;
			}

			if(contact.otherCollider.tag.Equals("End")) {
				Clear();
				break;
			}

			// Damage and dead zones set isGameover and deactivate the player before the effect
			// runs. This stops the per-step coroutine, and later collision and trigger calls
			// return early.
			if(contact.otherCollider.tag.Equals("Damage")) {
				isGameover = true;
				gameObject.SetActive(false);
				DieEffect();
				break;
			}

			if(contact.otherCollider.tag.Equals("HiddenFlower")) {
				// Hides the player and sets isMoveHidden, which blocks further collision handling,
				// then asks the flower's HiddenStage, if present, to show itself.
				isMoveHidden = true;
				gameObject.SetActive(false);

				HiddenStage hidden = contact.otherCollider.gameObject.GetComponent<HiddenStage>();

				if(hidden != null) {
					hidden.ShowHidden();
				}
				break;
			}

			if(contact.otherCollider.tag.Equals("DeadZone")) {
				isGameover = true;
				gameObject.SetActive(false);
				DeadZoneEffect(contact.otherCollider.gameObject, contact.point);
				break;
			}

			if(contact.otherCollider.tag.Equals("Reverse")) {
				Reverse();
				break;
			}

			if(contact.otherCollider.tag.Equals("Stop")) {
				if(!isStop) {
					Stop();
				}
				break;
			}
		}
	}

	/// <summary>
	/// Follows the same tag rules as OnCollisionEnter, but for trigger colliders. The differences
	/// are that "End" also sets isGameover and hides the player before Clear, and "Stop" calls Stop
	/// even when already stopped.
	/// </summary>
	public void OnTriggerEnter (Collider Other) {
		if(isGameover || isMoveHidden) {
			return;
		}

		if(Other.gameObject.tag.Equals("Start")) {
			if(isReverse) {
				isReverse = false;
				currentWayPoint ++;
			}
			return;
		}

		if(Other.gameObject.tag.Equals("End")) {
			isGameover = true;
			gameObject.SetActive(false);
			Clear();
			return;
		}

		if(Other.gameObject.tag.Equals("Damage")) {
			isGameover = true;
			gameObject.SetActive(false);
			DieEffect();
			return;
		}
		
		if(Other.gameObject.tag.Equals("HiddenFlower")) {
			isMoveHidden = true;
			gameObject.SetActive(false);
			
			HiddenStage hidden = Other.gameObject.GetComponent<HiddenStage>();
			if(hidden != null) {
				hidden.ShowHidden();
			}
			return;
		}
		
		if(Other.gameObject.tag.Equals("DeadZone")) {
			isGameover = true;
			gameObject.SetActive(false);
			DeadZoneEffect(Other.gameObject, transform.position);
			return;
		}

		if(Other.gameObject.tag.Equals("Reverse")) {
			Reverse();
			return;
		}

		if(Other.gameObject.tag.Equals("Stop")) {
			Stop();		
			return;
		}
	}

	void Clear() {
		isInit = false;

		if(!isInfinite) {
			StageManager.Instance.Clear();
		} else {
			InfiniteManager.Instance.Clear();
		}
	}
}
