using UnityEngine;

/// <summary>
/// Vertical motion of the player, stepped by PlayerInfo through CheckCollision once per physics
/// step. A jump starts only from the ground (or a ridden platform) at jumpSpeed; letting go of the
/// key while still rising faster than minJumpSpeed cuts the speed to minJumpSpeed, so a tap gives a
/// short jump and holding gives a long one. gravity pulls the body back down to its ground height,
/// where it lands: the height it last stood at on its own feet (the path, not a ridden platform),
/// so a jump off a platform comes down on the path's level. Horizontal motion is left to
/// PlayerInfo.
/// Collisions with tagged colliders are passed to CollisionTagCallback with the way the body moved
/// during the last step (y &lt; 0 when it came down onto the collider from above).
/// </summary>
public class JumpPhysics : MonoBehaviour
{
	// Units per second up at take-off; units per second squared down.
	public float jumpSpeed = 7.0f;
	public float minJumpSpeed = 3.0f;
	public float gravity = 20.0f;

	/// <summary>
	/// Called when a jump really starts.
	/// </summary>
	public System.Action JumpStart;

	/// <summary>
	/// Called on entering a collision with a tagged collider: the body's motion over the last step
	/// and the collider's transform.
	/// </summary>
	public System.Action<Vector3, Transform> CollisionTagCallback;

	public bool IsGrounded
	{
		get { return isGrounded; }
	}

	/// <summary>
	/// Set while the body rides a platform: it stays where the platform carries it, grounded. A
	/// jump clears it.
	/// </summary>
	public bool IsRide { get; set; }

	private bool isGrounded = true;
	private float verticalSpeed = 0f;
	private float groundHeight = 0f;
	private Vector3 lastPosition;

	void Awake ()
	{
		lastPosition = transform.position;
		groundHeight = transform.position.y;
	}

	/// <summary>
	/// The jump key went down: jumps when standing.
	/// </summary>
	public void JumpInputDown (bool isPressed)
	{
		if (isPressed && (isGrounded || IsRide)) {
			if (!IsRide) {
				groundHeight = transform.position.y;
			}
			verticalSpeed = jumpSpeed;
			isGrounded = false;
			IsRide = false;

			if (JumpStart != null) {
				JumpStart ();
			}
		}
	}

	/// <summary>
	/// The jump key came up: a rise still faster than minJumpSpeed is cut to it.
	/// </summary>
	public void JumpInputUp (bool isReleased)
	{
		if (!isReleased) {
			return;
		}

		if (!isGrounded && verticalSpeed > minJumpSpeed) {
			verticalSpeed = minJumpSpeed;
		}
	}

	/// <summary>
	/// One physics step: moves the airborne body under gravity and lands it on its ground height.
	/// </summary>
	public void CheckCollision ()
	{
		lastPosition = transform.position;

		if (IsRide) {
			verticalSpeed = 0f;
			isGrounded = true;
			return;
		}

		if (isGrounded) {
			groundHeight = transform.position.y;
			return;
		}

		float deltaTime = Time.fixedDeltaTime;

		verticalSpeed -= gravity * deltaTime;

		Vector3 pos = transform.position;
		pos.y += verticalSpeed * deltaTime;

		if (verticalSpeed <= 0f && pos.y <= groundHeight) {
			pos.y = groundHeight;
			verticalSpeed = 0f;
			isGrounded = true;
		}

		transform.position = pos;
	}

	void OnCollisionEnter (Collision col)
	{
		if (CollisionTagCallback == null) {
			return;
		}

		foreach (ContactPoint contact in col.contacts) {
			Collider other = contact.otherCollider;

			if (other != null && !string.IsNullOrEmpty (other.tag) && !other.tag.Equals ("Untagged")) {
				CollisionTagCallback (transform.position - lastPosition, other.transform);
				break;
			}
		}
	}
}
