/*
 * Moves the player-controlled child. Vertical input pushes it forward or back, horizontal input
 * turns it, and the head is aimed through the HeadFocus on its Neck child. While the guardian's
 * MagicMother reports being protective, steering toward the nearer of the scene's two hands
 * replaces walking. Otherwise forward force uses vForce, which a repeating call refreshes from a
 * boost pool and total progress, and speed is capped at the guardian's when she is within 15
 * units. reportInTree keeps the nearest tree passed to it, which the head turns to when
 * updateLooking finds nothing else.
 */
using UnityEngine;

public class MagicChild : MonoBehaviour {
	
	private float baseVForce = 1100.0f;
	private float baseHForce = 100.0f;
	
	public float vForce;
	public float hForce;
	
	/// <summary>
	/// Boost refills at 250 per second while standing and drains at 50 per second while walking,
	/// kept within 0..500.
	/// </summary>
	private float boostMax = 500;
	private float boost = 500;
	
	private GameObject lure;
	private GameObject guardian;
	private Globals globals;
	
	private float lookClock = 0;
	
	public GameObject closestTree;
	public float closestTreeDistance = 10000;
	
	private bool isScared = false;
	
	public virtual void  Start (){
		GameObject control = GameObject.Find("GameController");
		globals = control.GetComponent(typeof(Globals)) as Globals;
		lure = globals.getLure();
		guardian = globals.getGuardian();
		
		// The random first delay staggers the first call by up to one interval.
		InvokeRepeating( "LFUpdate", Random.value * globals.getLFR(), globals.getLFR() );
	}
	
	public virtual void  LFUpdate (){
		updateMovementPenalties();
	}
	
	public virtual void  Update (){
		// Movement
		float turnInput = Input.GetAxis("Horizontal") * Time.deltaTime;
		float walkInput = Input.GetAxis("Vertical") * Time.deltaTime;
		
		updateLooking();
		
		if(((MagicMother)guardian.GetComponent(typeof(MagicMother))).getProtective()) {
			holdHands();
		} else {
			// Without turn input the spin stops at once instead of drifting.
			if(turnInput == 0)
				rigidbody.angularVelocity = Vector3.zero;
			
			// Releasing forward input stops the child dead, which is also when boost refills.
			if(walkInput == 0) {
				rigidbody.velocity = Vector3.zero;
				
				if(boost < boostMax)
					boost += Time.deltaTime * (boostMax / 2);
			} else {
				if(boost > 0)
					boost -= Time.deltaTime * (boostMax / 10);
			}
			
			boost = Mathf.Clamp(boost, 0, boostMax);
			
			// Backward input gets half the force of forward input.
			if(walkInput > 0)
				rigidbody.AddForce(transform.forward * walkInput * vForce);
			else
				rigidbody.AddForce(transform.forward * walkInput * vForce / 2);
			
			// Example: if the child moves at 6 and the guardian at 4, velocity is scaled by 4/6 to
			// match her.
			if(((MagicMother)guardian.GetComponent(typeof(MagicMother))).getPlayerDistance() < 15) {
				float vel = rigidbody.velocity.magnitude;
				
				if(vel > guardian.rigidbody.velocity.magnitude)
					rigidbody.velocity = rigidbody.velocity * (guardian.rigidbody.velocity.magnitude / vel);
			}
		}
		
		// Turning still applies while holding hands.
		transform.Rotate(new Vector3(0, turnInput * hForce, 0));
	}
	
	public virtual void  updateMovementPenalties (){
		// Example: boost 500 at progress 0.2 gives 1100 + 400 = 1500; at progress 1 the boost adds
		// nothing.
		vForce = baseVForce + (boost * (1.0f-globals.getTotalProgress()));
		
		hForce = baseHForce;
		// Above half progress turning weakens linearly, down to 75 at progress 1.
		if(globals.getTotalProgress() > 0.5f) {
			hForce -= ((globals.getTotalProgress() - 0.5f) / 0.5f) * baseHForce * 0.25f;
		}
	}
	
	public virtual void  updateLooking (){
		// Cleared each frame; only the branch with no glowbug centre sets it, which lets
		// reportInTree aim the head at the nearest tree.
		isScared = false;
		
		if(((MagicMother)guardian.GetComponent(typeof(MagicMother))).getProtective()) {
			if(((MagicMother)guardian.GetComponent(typeof(MagicMother))).getPlayerDistance() > 7) {
				setLookFocus(guardian);
			} else {
				lookAhead();
			}
			
		} else if(((MagicRabbit)lure.GetComponent(typeof(MagicRabbit))).playerIsFacingMe() && !((MagicRabbit)lure.GetComponent(typeof(MagicRabbit))).getBanished()) {
			setLookFocus(lure);
		} else if(globals.getTotalProgress() >= 1.0f) {
			Vector3 point = globals.getGlowbugCenter();
			
			if(point != Vector3.zero)
				setLookFocus(point);
			else
				isScared = true;
		} else {
			lookAhead();
		}
	}
	
	public virtual void  turnTowards ( Vector3 target  ){
		target.y = transform.position.y;
		Vector3 direction = (target - transform.position).normalized;
		Quaternion rotation = Quaternion.LookRotation(direction);
		
		// Turns a quarter of the way toward the target per frame.
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 0.25f);
	}
	
	public virtual void holdHands() {
		Vector3 rightDiff = GameObject.Find("RightHand").transform.position - transform.position;
		Vector3 leftDiff = GameObject.Find("LeftHand").transform.position - transform.position;
		
		rightDiff.y = leftDiff.y = 0;
		
		float rightDist = rightDiff.magnitude;
		float leftDist = leftDiff.magnitude;
		
		float dist = Mathf.Min(rightDist, leftDist);
		
		Vector3 targetPos = new Vector3();
		
		if(leftDist < rightDist)
			targetPos = GameObject.Find("LeftHand").transform.position;
		else
			targetPos = GameObject.Find("RightHand").transform.position;
		
		turnTowards(targetPos);
		// Pull grows with distance and saturates at 10 units: at 5 units it is half strength, 500
		// scaled by the frame time.
		rigidbody.AddForce(transform.forward * Time.deltaTime * Mathf.Clamp(dist / 10, 0, 1) * 1000);
	}
	
	public virtual void reportInTree( GameObject tree ,   float d  ){
		// Refreshing the current tree's distance first lets a nearer tree replace it once it moves
		// away.
		if(tree == closestTree)
			closestTreeDistance = d;
		
		if(d < closestTreeDistance) {
			closestTree = tree;
			closestTreeDistance = d;
			
			if(isScared)
				setLookFocus(closestTree);
		}
	}
	
	public virtual void setLookFocus( GameObject target  ){
		((HeadFocus)transform.Find("Neck").GetComponent(typeof(HeadFocus))).setTarget(target);
	}
	
	public virtual void setLookFocus( Vector3 pos  ){
		((HeadFocus)transform.Find("Neck").GetComponent(typeof(HeadFocus))).setTarget(pos);
	}
	
	public virtual void lookAhead (){
		((HeadFocus)transform.Find("Neck").GetComponent(typeof(HeadFocus))).lookAhead();
	}
}
