/*
 * Steers one glowing bug by pushing its rigidbody each frame, with the behaviour picked in Update.
 * Until Globals reports a total progress of exactly 1, the bug drifts away from the player while
 * visible and is parked at height 1000 once off screen. A parked bug is respawned on a ring around
 * the player whose radius is the fog end. Otherwise handleStates wanders it between nearby local
 * goals until it comes within 10 horizontal units of the player. It then hitches and hovers around
 * the player, and after three reached hover points it starts guiding, hovering around the
 * checkpoint the Manager reports.
 */
using UnityEngine;

public class Glowbug : MonoBehaviour {
	
	public GlowManager Manager;
	
	private GameObject player;
	private Globals globals;
	
	/// <summary>
	/// Length of the random hover offset; its height is capped at half of this, 2.5 units.
	/// </summary>
	private float hoverRadius = 5;
	private float respawnDistance = 100;
	private float speed = 3;
	
	public bool isHitched = false;
	public bool isGuiding = false;
	/// <summary>
	/// Counts hover points reached while hitched; poke and the switch to guiding both reset it.
	/// </summary>
	public int waypointCount = 0;
	
	private Vector3 relativeGoal;
	private Vector3 localGoal;
	
	public virtual void  Start (){
		GameObject control = GameObject.Find("GameController");
		globals = control.GetComponent(typeof(Globals)) as Globals;
		
		player = globals.getPlayer();
	}
	
	public virtual void  Update (){
		// Hibernate if the game state is not appropriate
		if(globals.getTotalProgress() != 1.0f) {
			handleHibernate();
		} else if (transform.position.y == 1000) {
			respawn();
		} else {
			handleStates();
		}
	}
	
	public virtual void  handleHibernate (){
		// Reset all flags
		isHitched = false;
		isGuiding = false;
		if(renderer.isVisible) {
			Vector3 pull = transform.position - player.transform.position;
			pull = pull.normalized;
			// Pushes away from the player with a force of speed/2, 1.5, while the bug is on
			// screen.
			rigidbody.AddForce(pull.normalized * speed / 2);
		} else {
			transform.position = new Vector3(transform.position.x, 1000, transform.position.z);
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}
	}
	
	public virtual void  respawn (){
		// Adjust respawn distance based on fog curtains
		respawnDistance = RenderSettings.fogEndDistance;
		
		// Flat fireflies
		float theta = Random.Range(0, Mathf.PI * 2);
		
		// No height offset, so the bug respawns level with the player.
		Vector3 direction = new Vector3(Mathf.Sin(theta) * respawnDistance, 0, Mathf.Cos(theta) * respawnDistance);
		// Example: with a fog end of 60 and theta 0, the bug lands 60 units along +z from the
		// player, at the player's height.
		transform.position = player.transform.position + direction;
		setLocalGoal();
	}
	
	public virtual void  poke (){
		isGuiding = false;
		waypointCount = 0;
	}
	
	public virtual void  handleStates (){
		// Important variables
		float distance = 0;
		Vector3 point = Vector3.zero;
		
		if(isHitched && isGuiding) {
			point = Manager.getCheckpoint() + relativeGoal;
			// Hover points never sit below the player's height.
			point.y = Mathf.Max(point.y, player.transform.position.y);
			
			distance = flyTowardsWithDistance(point);
			if(distance < 0.25) {
				setRelativeGoal();
			}
		} else if(isHitched) {
			point = relativeGoal + player.transform.position;
			point.y = Mathf.Max(point.y, player.transform.position.y);
			
			distance = flyTowardsWithDistance(point);
			if(distance < 0.25) {
				setRelativeGoal();
				// The third reached point makes the count 3, which the check below turns into
				// guiding.
				waypointCount++;
			}
			
			if(waypointCount > 2) {
				isGuiding = true;
				waypointCount = 0;
				setRelativeGoal();
			}
		} else {
			distance = getPlayerDistanceFromPoint(transform.position);
			
			// Horizontal distance only; a bug more than 20 units past the fog end is put back on
			// the fog-end ring.
			if(distance > RenderSettings.fogEndDistance + 20)
				respawn();
			
			if(distance < 10) {
				isHitched = true;
				upDraft();
				setRelativeGoal();
			} else {
				distance = flyTowardsWithDistance(localGoal);
				
				if(distance < 0.25) {
					setLocalGoal();
				}
			}
		}
	}
	
	public virtual void  upDraft (){
		rigidbody.AddForce(Random.value * 50, 100, Random.value * 50);
	}
	
	/// <summary>
	/// Returns the distance before this frame's push, so arrival tests use where the bug was when
	/// the force was applied.
	/// </summary>
	public virtual float flyTowardsWithDistance(Vector3 point) {
		Vector3 distanceVector = transform.position - point;
		float distance = distanceVector.magnitude;
		
		transform.LookAt(point);
		rigidbody.AddForce(transform.forward * speed);
		
		return distance;
	}
	
	public virtual void  OnCollisionEnter ( Collision collision  ){
		setRelativeGoal();
		setLocalGoal();
	}
	
	public virtual void  setRelativeGoal (){
		// Offset from an anchor (player or checkpoint) at most hoverRadius long, with its height
		// clamped to 0..2.5 so it never points downward.
		relativeGoal = Random.insideUnitSphere;
		relativeGoal *= hoverRadius;
		relativeGoal.y = Mathf.Clamp(relativeGoal.y, 0, hoverRadius / 2);
	}
	
	public virtual void setLocalGoal() {
		// Absolute point within 5 units of the bug, its height held within the band given below.
		localGoal = Random.insideUnitSphere;
		localGoal *= 5;
		
		localGoal += transform.position;
		// Keeps the goal between the player's height and half the hover radius above it.
		localGoal.y = Mathf.Clamp(localGoal.y, player.transform.position.y, player.transform.position.y + hoverRadius / 2);
	}
	
	public virtual float getPlayerDistanceFromPoint(Vector3 point) {
		Vector3 distanceVector = point - player.transform.position;
		distanceVector.y = 0;
		
		float distance = distanceVector.magnitude;
		
		return distance;
	}
	
	public virtual bool getHitched() {
		return isHitched;
	}
}
