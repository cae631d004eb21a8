/*
 * Turns a neck transform toward a world point, or toward a stored pair of local angles when no
 * point is focused, moving a tenth of the way each frame. setTarget with a changed position turns
 * focus on. lookAhead and pickNewRandomArbitPoint turn focus off and set the fallback angles, to
 * zero or to random values within the ranges. When focused, Update aims straight at the point,
 * clamps local pitch to ±15 and yaw to ±60 degrees, then eases from the previous angles toward the
 * clamped ones.
 */
using UnityEngine;

public class HeadFocus : MonoBehaviour {
	public Vector3 target;
	private float damping = 10;
	
	private float xRange = 15;
	private float yRange = 60;

	private bool isFocused = true;
	
	public void setTarget( GameObject tar  ){
		if(tar.transform.position != target) {
			target = tar.transform.position;  
			isFocused = true;
		}
	}
	
	public void setTarget( Vector3 pos  ){
		if(pos != target) {
			target = pos;   
			isFocused = true;
		}
	}
	
	public void clearTarget (){
		target = Vector3.zero;
	}
	
	private float arbitX;
	private float arbitY;
	
	public virtual void  Start (){
		lookAhead();
	}
	
	public void Update (){
		Vector3 ori = this.transform.localEulerAngles;
		
		// A zero vector counts as no target, so clearTarget and a target exactly at the world
		// origin both fall back to the stored angles.
		if(this.target != Vector3.zero && isFocused) {
			
			// A negative target height is replaced with the neck's own height, levelling the look.
			if(!(target.y >= 0))
				target.y = this.transform.position.y;
			
			Quaternion rotation = Quaternion.LookRotation(target - transform.position);
			transform.rotation = rotation;
			
			Vector3 next;
			next.x = ClampAngle(transform.localEulerAngles.x, xRange * -1, xRange);
			next.y = ClampAngle(transform.localEulerAngles.y, yRange * -1, yRange);
			next.z = ClampAngle(transform.localEulerAngles.z, 0, 360);
			
			this.transform.localEulerAngles = smoothInterpolate(ori, next, damping);
			
		} else {
			this.transform.localEulerAngles = smoothInterpolate(ori, new Vector3(arbitX, arbitY, this.transform.localEulerAngles.z), damping);
		}
	}
	
	public void pickNewRandomArbitPoint (){
		arbitX = Random.Range(xRange * -1, xRange);
		arbitY = Random.Range(yRange * -1, yRange);
		isFocused = false;
	}
	
	public void lookAhead (){
		arbitX = 0;
		arbitY = 0;
		isFocused = false;
	}
	
	/// <summary>
	/// Example: 350 becomes -10, stays within ±15 and returns as 350; 300 becomes -60, clamps to
	/// -15 and returns as 345.
	/// </summary>
	public virtual float ClampAngle ( float angle ,   float from ,   float to  ){
		angle = normalizeAngle(angle);
		angle = Mathf.Clamp(angle, from, to);
		
		if(!(angle >= 0))
			angle += 360;
		
		return angle;
	}
	
	public virtual float normalizeAngle ( float angle  ){
		if(!(angle <= 180))
			angle = (360 - angle) * -1;
		
		return angle;
	}
	
	/// <summary>
	/// Moves each angle 1/steps across the signed difference, so with steps 10 a yaw going from 0
	/// to 40 becomes 4 this frame; negatives are wrapped into 0..360.
	/// </summary>
	public virtual Vector3 smoothInterpolate ( Vector3 start ,   Vector3 end ,   float steps  ){
		float xi = normalizeAngle(start.x) + (normalizeAngle(end.x) - normalizeAngle(start.x)) / steps;
		float yi = normalizeAngle(start.y) + (normalizeAngle(end.y) - normalizeAngle(start.y)) / steps;
		float zi = normalizeAngle(start.z) + (normalizeAngle(end.z) - normalizeAngle(start.z)) / steps;
		
		if(!(xi >= 0))
			xi += 360;
		if(!(yi >= 0))
			yi += 360;
		if(!(zi >= 0))
			zi += 360;
		
		return new Vector3(xi, yi, zi);
	}
}
