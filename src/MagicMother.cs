/*
 * Drives the guardian through phases that Update picks from total progress, using a player
 * distance that the repeating LFUpdate refreshes instead of a per-frame value. While protective,
 * which beProtectiveFor sets for a fixed time, she walks toward +z. Below half progress she either
 * closes in on the player or walks +z. Between 0.5 and 0.8 while advancing she is banished below
 * ground, and once that branch stops applying she is restored 500 units from the player. After
 * that she mirrors the player's motion or, when the firefly streak allows, wanders random points
 * or follows the player while paranoid.
 */
using UnityEngine;
using System.Collections;

public class MagicMother : MonoBehaviour {
	public bool isProtective;
	public bool isParanoid;
	public bool isBanished;
	
	private GameObject player;
	private GameObject guardian;
	private Globals globals;
	
	/// <summary>
	/// Serves as the restore radius, the mirroring cutoff and, divided by 3, the wander reach.
	/// </summary>
	private float respawnDistance = 500.0f;
	
	private Vector3 randomPoint = Vector3.zero;
	private Vector3 playerDiffVector;
	/// <summary>
	/// Horizontal distance written only by updatePlayerDistance; it stays 0 until the first
	/// LFUpdate runs.
	/// </summary>
	private float playerDistance;
	private float originalY;
	
	public virtual void  Start (){
		GameObject control = GameObject.Find("GameController");
		globals = control.GetComponent(typeof(Globals)) as Globals;
		player = globals.getPlayer();
		originalY = transform.position.y;
		
		
		InvokeRepeating( "LFUpdate", Random.value * globals.getLFR(), globals.getLFR() );
	}
	
	public virtual void  LFUpdate (){
		updatePlayerDistance();
	}
	
	public virtual void  Update (){
		
		if(isProtective) {
			walkNorth();
			lookAhead();
		} else if(globals.getTotalProgress() >= 0.5f && globals.getTotalProgress() < 0.8f && globals.getAdvancing() == true) {
			banish();
		} else if(globals.getTotalProgress() < 0.5f) {
			
			// Awareness Start
			if(playerDistance> 20.0f) {
				// Once beyond 20 units she stays paranoid until the player comes within 15.
				isParanoid = true;
			}
			
			if(isParanoid) {
				// Beyond 100 units she approaches with a fifth of the usual force, 100 instead of
				// 500.
				if(playerDistance <= 100.0f)
					walkTowardsPlayer();
				else
					walkTowardsPlayer(100);
				
				setLookFocus(player);
				
				if(playerDistance < 15.0f) {
					isParanoid = false;
					((MagicRabbit)globals.getLure().GetComponent(typeof(MagicRabbit))).scare();
					StartCoroutine(beProtectiveFor(10.0f));
				}
			} else {
				walkNorth();
			}
			
			// Awareness End
		} else if(isBanished) {
			// Example: theta 0 places her 500 units along +z from the player before her height is
			// restored.
			float theta = Random.Range(0, Mathf.PI * 2);
			Vector3 direction = new Vector3(Mathf.Sin(theta) * respawnDistance, 0, Mathf.Cos(theta) * respawnDistance);
			transform.position = player.transform.position + direction;
			restore();
			
		} else {
			
			
			// Visibility Start
			if(playerDistance > 100.0f)
				transform.Find("Neck/Head/Face").renderer.enabled = false;
			else
				transform.Find("Neck/Head/Face").renderer.enabled = true;			
			// Visibility End
			
			
			
			
			
			// Awareness Start
			if(playerDistance < 15.0f)
				StartCoroutine(beProtectiveFor(70.0f));
			
			// If the player gets close (and is in front of the mother), follow the player
			if(playerDistance < 50.0f) {
				// Paranoia starts only within 50 units while facing the player; between 50 and 100
				// it keeps its current value.
				if(isFacingPlayer() && !isParanoid)
					isParanoid = true;
			}
			// If the player is far away, chill out (even if looking at the mother)
			else if(playerDistance > 100.0f) {
				isParanoid = false;
			}
			
			// Awareness End
			
			// Wander only while the firefly streak is at least 5 and the player is within respawn distance
			if(globals.getFireFlyStreak() < 5.0f || playerDistance > respawnDistance) {
				// Mirror the player's velocity and rotation
				rigidbody.velocity = player.rigidbody.velocity;
				rigidbody.angularVelocity = player.rigidbody.angularVelocity;
				transform.rotation = player.transform.rotation;
			} else {
				if(isParanoid) {
					walkTowardsPlayer();
					setLookFocus(player);
				} else {
					walkTowardsRandomPoint();
					lookAhead();
				}
			}
		}
	}
	
	public virtual void  walkNorth (){
		turnTowards(transform.position + new Vector3(0, 0, 100));
		rigidbody.AddForce(transform.forward * Time.deltaTime * 500);
	}
	
	public virtual void  walkTowardsPlayer (){
		walkTowardsPlayer(500);
	}
	
	public virtual void  walkTowardsPlayer ( float speed  ){
		turnTowards(player.transform.position);
		
		rigidbody.AddForce(transform.forward * Time.deltaTime * speed);
	}
	
	// Intention: Sufficiently random
	public virtual void  walkTowardsRandomPoint (){
		// A zero vector marks that no point has been chosen yet.
		if(randomPoint == Vector3.zero)
			setNewRandomPoint();
		
		Vector3 distanceVector = transform.position - randomPoint;
		distanceVector.y = 0;
		float distance = distanceVector.magnitude;
		
		// Within 5 horizontal units a new point is chosen, and that frame gets no push.
		if(distance < 5.0f) {
			setNewRandomPoint();
		} else {
			turnTowards(randomPoint);
			rigidbody.AddForce(transform.forward * Time.deltaTime * 200);
		}
	}
	
	public virtual void  setNewRandomPoint (){
		// Points lie about 167 units (500/3) from her current spot, in any horizontal direction.
		float theta = Random.Range(-Mathf.PI, Mathf.PI);
		randomPoint = new Vector3(Mathf.Sin(theta) * respawnDistance / 3, 0, Mathf.Cos(theta) * respawnDistance / 3);
		
		randomPoint += transform.position;
	}
	
	public virtual void  updatePlayerDistance (){
		playerDiffVector = transform.position - player.transform.position;
		playerDiffVector.y = 0;
		
		playerDistance = playerDiffVector.magnitude;
	}
	
	public virtual void  turnTowards ( Vector3 target  ){
		target.y = transform.position.y;
		Vector3 direction = (target - transform.position).normalized;
		Quaternion rotation = Quaternion.LookRotation(direction);
		
		// Turns 10% of the way per frame, slower than the child's 25%.
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 0.1f);
		
	}
	
	/// <summary>
	/// Update checks isProtective before any other branch, so while it holds no branch there starts
	/// another coroutine.
	/// </summary>
	public virtual IEnumerator beProtectiveFor ( float seconds  ){
		isProtective = true;
		yield return new WaitForSeconds(seconds);
		isProtective = false;
	}
	
	public virtual void  banish (){
		isBanished = true;
		// Parks her below ground with motion zeroed; the isBanished branch of Update later moves
		// her back.
		transform.position = new Vector3(transform.position.x, -100, transform.position.z);
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
	}
	
	public virtual void  restore (){
		isBanished = false;
		// Returns her to the height she had when Start ran.
		transform.position = new Vector3(transform.position.x, originalY, transform.position.z);
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
	}
	
	public virtual bool isFacingPlayer() {
		Vector3 direction = player.transform.position - transform.position;
		float angle = Vector3.Angle(direction, transform.forward);
		
		// Anything within 90 degrees of her forward direction counts as facing, a half-space in
		// front of her.
		return (angle > 90 ? false : true);
	}
	
	public virtual bool getProtective(){
		return isProtective;
	}
	
	public virtual float getPlayerDistance(){
		return playerDistance;
	}
	
	public virtual void  setLookFocus ( GameObject target  ){
		((HeadFocus)transform.Find("Neck").GetComponent(typeof(HeadFocus))).setTarget(target);
	}
	
	public virtual void lookAhead (){
		((HeadFocus)transform.Find("Neck").GetComponent(typeof(HeadFocus))).lookAhead();
	}
}
