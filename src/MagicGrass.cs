/*
 * Keeps a grass tuft within a ring around the player and sinks it by horizontal distance. Within
 * radius 5 its height is half its scale minus scale times (distance/5)², so it rises near the
 * player. Between 5 and 10 it is hidden and parked at height -100. Beyond 10, respawn rescales it
 * and places it 6 to 10 units out, well below the player.
 */
using UnityEngine;

public class MagicGrass : MonoBehaviour {
	
	private float radius = 5;
	private float buffer = 5;
	
	private GameObject player;
	private Globals globals;
	
	public virtual void  Start (){
		player = GameObject.Find("Player");
		
		GameObject control = GameObject.Find("GameController");
		globals = control.GetComponent(typeof(Globals)) as Globals;
	}
	
	public virtual void  Update (){
		Vector3 distanceFrom = transform.position - player.transform.position;
		distanceFrom.y = 0;
		
		float distance = distanceFrom.magnitude;
		
		if(distance > radius + buffer) {
			respawn();
		} else {
			if(distance > radius) {
				renderer.enabled = false;
				transform.position = new Vector3(transform.position.x, -100, transform.position.z);
				return;
			}
			
			renderer.enabled = true;
			
			// Example: scale 0.4 at distance 2.5 gives 0.2 - 0.4 * 0.25 = 0.1; at distance 5 it
			// gives -0.2.
			float next = ((transform.localScale.y * 0.5f) - (transform.localScale.y * Mathf.Pow(distance / radius, 2)));
			
			transform.position = new Vector3(transform.position.x, next, transform.position.z);
		}
	}
	
	public virtual void  reset (){
		// Integer Range excludes the upper bound, so widths run from 1 to 4.
		int s = Random.Range(1, 5);
		transform.localScale = new Vector3(s, Random.Range(0.1f, 0.5f), s);
	}
	
	public virtual void  respawn (){
		reset();
		
		float theta = Random.Range(0, Mathf.PI * 2);
		Vector3 direction = new Vector3(Mathf.Sin(theta), -100, Mathf.Cos(theta)) * Random.Range(radius + 1, radius + buffer);
		transform.position = player.transform.position + direction;
	}
}
