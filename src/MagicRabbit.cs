/*
 * Drives a physics-moved creature that teases and flees from the player. Start caches the player,
 * guardian and Globals from the GameController object, records the spawn height, banishes the
 * creature and schedules LFUpdate at a random first delay of up to one period, which refreshes the
 * shared horizontal player offset. Each frame, Update either runs the scared state or picks luring
 * (progress above 0 and below 0.5 while advancing), scaring (full progress with a nonzero glowbug
 * center) or play. All of these states move the body by adding forces through moveTowards or
 * moveAwayFromPlayer. At full progress the creature banishes itself once its body is off camera or
 * beyond the fog end distance.
 */
using UnityEngine;

public class MagicRabbit : MonoBehaviour {

	// Public
	public float safeDistance = 25;

	// Modules
	private GameObject player;
	private GameObject guardian;
	private Globals globals;

	// Properties
	private float maxSpeed = 1800;
	/// <summary>
	/// Set by banish and cleared only by restore; while true, none of the lure or play movement
	/// runs.
	/// </summary>
	public bool isBanished = true;
	/// <summary>
	/// Kept because banish moves the body to y = -100, and restore needs the spawn height back.
	/// </summary>
	private float originalY;
	public bool isScared = false;

	// Private
	private Vector3 randomPoint = Vector3.zero;
	/// <summary>
	/// Player-to-creature offset with y zeroed; refreshed only by updatePlayerDistance, so between
	/// LFUpdate calls it and playerDistance can be one period stale.
	/// </summary>
	private Vector3 playerDiffVector;
	private float playerDistance;

	// Initialize
	public void Start () {

		// Modules
		GameObject controller = GameObject.Find("GameController");
		globals = (Globals) controller.GetComponent(typeof(Globals));
		player = globals.getPlayer();
		guardian = globals.getGuardian();

		// Properties
		originalY = transform.position.y;

		// Banish
		banish();

		// Low frequency update
		InvokeRepeating("LFUpdate", Random.value * globals.getLFR(), globals.getLFR());
	}

	// Low frequency update
	public void LFUpdate () {
		updatePlayerDistance();
	}

	// Get scared on impact
	public void OnCollisionEnter(Collision theCollision) {
		if(theCollision.gameObject.layer == 8
			|| theCollision.gameObject.layer == 9) {

			// Hit
			isScared = true;

			// Audio
			audio.time = 0;
			// Rewinding to zero restarts the clip even if it is already playing.
			audio.Play();
		}
	}

	//
	// Loop
	//

	// Update states
	public void Update () {

		// ----- States ----- //

		if(!isScared) {

			// Lure Sequence

			if(globals.getTotalProgress() > 0
				&& globals.getTotalProgress() < 0.5f
				&& globals.getAdvancing()) {

				// Restore if necessary
				if(isBanished && !((MagicMother) guardian.GetComponent(typeof(MagicMother))).getProtective()) {
					// The creature only returns while the guardian's MagicMother is not
					// protective.
					restore();
				}

				// Tease
				if(!isBanished) {
					tease();
				}

			} else if(globals.getTotalProgress() == 1 && globals.getGlowbugCenter() != Vector3.zero) {
				
				// Scare
				if(!isScared && !isBanished) {
					isScared = true;
				}
			
			// Main Game

			} else {
				if(!isBanished) {
					play();
				}
			}
			
			// ----- Head Focus ----- //
			// Look at stuff
			if(isFacingPlayer()) {
				// Facing means within 80 degrees of the direction to the player.
				setLookFocus(player);
			} else {
				lookAhead();
			}

			
		} else {
			scared ();
		}

		// This check runs in every state, so a scared creature is also removed at full progress
		// once unseen or past the fog.
		if(globals.getTotalProgress() == 1) {
			if(!bodyIsVisible() || playerDistance > RenderSettings.fogEndDistance) {
				banish ();
			}
		}


		// Collider Magnification
		updateCollider();
	}
	
	//
	// Tracking
	//

	// Player distance
	public void updatePlayerDistance () {
		playerDiffVector = transform.position - player.transform.position;
		playerDiffVector.y = 0;
		playerDistance = playerDiffVector.magnitude;
	}

	//
	// States
	//

	// Scared
	public void scared () {
		if(isScared) {

			// Flees only early in the game and within 20 units; otherwise it runs to a point twice
			// the fog distance from the player, on the side away from the guardian.
			if(globals.getTotalProgress() < 0.5f && playerDistance < 20) {
				moveAwayFromPlayer(200, maxSpeed * 2f);
			}else{
				moveTowards(getLurePoint(RenderSettings.fogEndDistance * 2f), maxSpeed * 2f);
			}

			// Calming down needs the same condition as the full-progress banish check, so a
			// creature that leaves view stops fleeing.
			if(!bodyIsVisible() || playerDistance > RenderSettings.fogEndDistance) {
				isScared = false;
			}
		}
	}
	
	// Tease
	public void tease () {
			
		// See if the player is looking at me
		if(playerIsFacingMe() && bodyIsVisible()) {

			// Player is looking at me

			// Try to keep safe distance
			if(playerDistance > safeDistance - 5 && playerDistance < safeDistance) {
				// With safeDistance 25, a distance between 20 and 25 counts as in position: the
				// creature faces the player and may squeak.
				turnTowards(player.transform.position);
				squeak();
			} else if(playerDistance > 10) {
				// Between 10 units and the band, it heads for a point safeDistance from the player
				// on the far side from the guardian.
				moveTowards(getLurePoint(safeDistance), maxSpeed);
			} else {
				moveAwayFromPlayer(safeDistance, maxSpeed);
			}
		} else {
			// Player is not looking at me

			// Try to get close and pounce!
			approachPlayer();

		}
	}

	// Play
	public void play () {

		if(playerIsFacingMe() && bodyIsVisible()) {

			// During play any distance beyond safeDistance is held, not just a 5-unit band.
			if(playerDistance > safeDistance) {
				turnTowards(player.transform.position);
				squeak();
			} else if(playerDistance > 10) {
				moveTowardsRandomPoint();
			} else {
				moveAwayFromPlayer(safeDistance, maxSpeed);
			}
			
		} else {

			// Player is not looking at me
			approachPlayer();
		}
	}

	public void squeak () {
		// Roughly a 1% chance per frame, so squeaks come at random while the creature holds its
		// position.
		if(Random.value < 0.01) {
			audio.time = 0;
			audio.Play();
		}
	}

	//
	// Actions
	//

	// Approach
	public void approachPlayer () {
		Vector3 target = transform.position - player.transform.position;
		target.y = 0;
		target = Vector3.Normalize(target);
		// The goal is 4 units short of the player on the creature's own side.
		moveTowards(player.transform.position + (target * 4f), maxSpeed);
	}

	// Turn
	public void turnTowards (Vector3 target) {
		target.y = transform.position.y;
		Vector3 targetDirection = target - transform.position;
		targetDirection = targetDirection.normalized;
		// Skips rotating when the flattened direction is zero, where LookRotation has no heading;
		// otherwise it turns a quarter of the way each frame.
		if(targetDirection != Vector3.zero) {
			Quaternion targetRotation = Quaternion.LookRotation(targetDirection);
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 0.25f);
		}
	}

	// Avoid player
	public void moveAwayFromPlayer (float distance, float speed) {
		turnTowards(transform.position + (playerDiffVector * 25));
		// Force fades with distance: for distance 25 and a gap of 10, (25 - 10) / 25 = 0.6 of
		// speed; at or beyond distance it is 0.
		float adjustment = Mathf.Clamp((distance - playerDiffVector.magnitude) / distance, 0, 1) * speed;
		rigidbody.AddForce(transform.forward * Time.deltaTime * adjustment);
	}

	// Move towards
	public void moveTowardsRandomPoint () {

		// Create random point if necessary
		if(randomPoint == Vector3.zero) {
			// Vector3.zero marks "no point yet".
			setNewRandomPoint();
		}

		// Check useful distance
		Vector3 distance = transform.position - randomPoint;
		distance.y = 0;
		float magnitude = distance.magnitude;
		if(magnitude < 5) {
			setNewRandomPoint();
		} else {
			moveTowards(randomPoint, maxSpeed);
		}
		
	}

	// Create a new random point
	public void setNewRandomPoint () {
		// A point 50 units away at a random heading, at the creature's current height.
		float angle = Random.Range(-Mathf.PI, Mathf.PI);
		randomPoint = new Vector3(
			Mathf.Sin(angle) * 50,
			0,
			Mathf.Cos(angle) * 50
		);
		randomPoint += transform.position;
		
	}

	// Move towards
	public void moveTowards (Vector3 target, float max) {
		Vector3 distance = transform.position - target;
		float magnitude = distance.magnitude;
		if(magnitude > 2) {
			turnTowards(target);
			// Force scales with the gap: 5 units gives half of max, 10 or more gives full; within
			// 2 units the body is stopped instead.
			rigidbody.AddForce(transform.forward * Time.deltaTime * Mathf.Clamp(magnitude / 10, 0, 1) * max);
		} else {
			turnTowards(target);
			allStop();
		}
	}

	// Scale the collider to current velocity
	public void updateCollider () {
		float speedIntensity = rigidbody.velocity.magnitude * 2f;
		// Speed 5 gives intensity 10, length 12 and z offset 3; at rest intensity clamps to 1,
		// giving length 3 and offset -1.5.
		speedIntensity = Mathf.Clamp (speedIntensity, 1, 30);
		float desiredLength = speedIntensity + 2;
		Vector3 scale = transform.Find ("Pruner").transform.localScale;
		scale.z = desiredLength;
		transform.Find ("Pruner").transform.localScale = scale;
		float desiredPosition = speedIntensity / 2f - 2;
		Vector3 position = transform.Find ("Pruner").transform.localPosition;
		position.z = desiredPosition;
		transform.Find ("Pruner").transform.localPosition = position;
	}

	// Stop
	public void allStop () {
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
	}

	// Get position to lure
	public Vector3 getLurePoint (float distance) {
		Vector3 result = guardian.transform.position - player.transform.position;
		result.y = 0;
		result = Vector3.Normalize(result);
		// The minus sign puts the point on the opposite side of the player from the guardian.
		result *= -1 * Mathf.Abs(distance);
		return (player.transform.position + result);
	}

	// Check if body is visible
	public bool bodyIsVisible () {
		// Visibility is judged on the sibling "Body" object under the parent, not on this
		// transform.
		return globals.isObjectOnCamera(transform.parent.Find ("Body").gameObject);
	}

	// Check if player is facing me
	public bool playerIsFacingMe () {
		float angle = Vector3.Angle (playerDiffVector, player.transform.forward);
		return (angle > 90 ? false : true);
	}

	// Check if rabbit is facing player
	public bool isFacingPlayer () {
		float angle = Vector3.Angle (transform.forward, -1f * playerDiffVector);
		return (angle > 80 ? false : true);
	}

	//
	// Requests
	//

	// Check if banished
	public bool getBanished () {
		return isBanished;
	}

	//
	// Operations
	//

	// Banish
	public void banish () {
		isBanished = true;
		Vector3 position = transform.position;
		// Dropped far below ground so it stays out of sight while banished.
		position.y = -100;
		transform.position = position;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
	}

	// Restore
	public void restore () {
		isBanished = false;
		// Reappears 100 units behind the player, out of view.
		transform.position = (player.transform.position + player.transform.forward * -100);
		Vector3 position = transform.position;
		position.y = originalY;
		transform.position = position;
		// Refreshed now so the state checks in the next frame use the new position, not the
		// pre-restore distance.
		updatePlayerDistance();
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
	}

	// Look at target
	public void setLookFocus (GameObject target) {
		((HeadFocus) transform.Find ("Neck").GetComponent(typeof(HeadFocus))).setTarget(target);
	}

	public void lookAhead () {
		((HeadFocus) transform.Find ("Neck").GetComponent(typeof(HeadFocus))).lookAhead();
	}

	// Scare
	public void scare () {
		isScared = true;
	}
}
