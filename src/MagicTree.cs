using UnityEngine;

/// <summary>
/// Tree that rises within its radius of the player, sinks outside it, and is replanted near the
/// player when it falls out of range or is cut.
/// </summary>
public class MagicTree : MonoBehaviour {

	// Public
	public float radius;

	// Properties
	private float buffer = 5;
	
	// Modules
	private GameObject player;
	private GameObject guardian;
	private GameObject lure;
	private Globals globals;
	private TreeFarm treeFarm;

	// Private
	private float lowPoint;

	// For distance updates
	private int distanceUpdateRate = 10;
	private int distanceUpdateOrder;
	private int distanceUpdatePointer;

	// Status
	private bool cut;

	// Condition
	private float targetHeight;
	private float curRadius;
	public float playerDistance = 1000;
	public float lureDistance = 1000;
	public float guardianDistance = 1000;

	public MagicTree () {
		// Random phase in 0..9 so trees spread their distance checks across frames.
		distanceUpdateOrder = Random.Range (0, distanceUpdateRate);
	}

	// Initialize
	public void Start () {

		// Modules
		GameObject treeManager = GameObject.Find ("TreeManager");
		treeFarm = (TreeFarm) treeManager.GetComponent (typeof(TreeFarm));

		GameObject controller = GameObject.Find ("GameController");
		globals = (Globals) controller.GetComponent (typeof(Globals));
		player = globals.getPlayer ();
		guardian = globals.getGuardian ();
		lure = globals.getLure ();

	}

	// LOOP
	public void Update () {

		// Update player distance ~ 10 frames
		if (distanceUpdatePointer == distanceUpdateOrder) {
			// Runs once every distanceUpdateRate frames, on this tree's own phase.
			updatePlayerDistance ();
		}
		distanceUpdatePointer++;
		distanceUpdatePointer %= distanceUpdateRate;

		// Update target height
		updateTargetHeight();
		if(cut) {
			// A cut tree always sinks, whatever its distance, and past its low point, which a plain
			// lerp to it never crosses, so that it is replanted.
			targetHeight = lowPoint * 2;
		}



		// Check if on camera
		if (globals.isObjectOnCamera (gameObject)) {
			// Collider only on screen, so off-screen trees cannot be cut or block anything.
			collider.enabled = true;
		} else {
			collider.enabled = false;
		}



		// Height interpolation ( to target height )
		if(transform.position.y > lowPoint) {
			renderer.enabled = true;
			interpolateHeight ();
		}else{
			renderer.enabled = false;

			// Still interpolates below lowPoint, so a tree that was replanted under ground rises
			// back to lowPoint.
			interpolateHeight();

			if(cut) {
				// A cut tree is replanted only once fully sunk.
				respawn ();
			}
		}



	}

	//
	// OPERATIONS
	//

	// Move trees
	public void interpolateHeight () {
		if(targetHeight > transform.position.y) {
			// Rising is faster for near trees: at distance 0 the rate is 0.05 per frame, at 100 it
			// is 0.01, and past 100 it drops further.
			float speed = 0.01f + ( 1 - (playerDistance/100) ) * 0.04f;
			float result = Mathf.Lerp (transform.position.y, targetHeight, speed);
			Vector3 position = transform.position;
			position.y = result;
			transform.position = position;
		}else{
			float result = Mathf.Lerp (transform.position.y, targetHeight, 0.1f);
			Vector3 position = transform.position;
			position.y = result;
			transform.position = position;
		}
	}

	// Compare with player position
	public void updatePlayerDistance () {
		if (!player) return;
		playerDistance = getHorizontalDistance (transform.position, player.transform.position);
		((MagicChild) player.GetComponent (typeof(MagicChild))).reportInTree (gameObject, playerDistance);
	}

	// Calculate horizontal distance
	public float getHorizontalDistance (Vector3 posA, Vector3 posB) {
		Vector3 diffVector = posA - posB;
		diffVector.y = 0;
		return diffVector.magnitude;
	}

	// Check if needs reset
	public void updateTargetHeight () {
		if (!player) return;
		if (playerDistance > radius + buffer) {
			// Past radius plus buffer the tree jumps to a fresh spot; between radius and that it
			// just sinks.
			respawn();
		} else if (playerDistance > radius) {
			targetHeight = lowPoint;
		} else {
			targetHeight = 0;
		}
	}
	
	// Reset characteristics
	public void reset () {
		renderer.enabled = false;
		collider.enabled = false;
		cut = false;

		// Radius
		Vector2 radiusRange = treeFarm.getRange ();
		radius = Random.Range (radiusRange.x, radiusRange.y);
		
		// World
		if (Random.value > 0.9f) radius = RenderSettings.fogEndDistance;
		
		// Height
		float scale = Random.Range (0.25f, 1+globals.getTotalProgress());
		
		// -- Slope -- //
		
		// Upright unless the slope below tilts it, so no old tilt is kept
		transform.eulerAngles = Vector3.zero;
		
		// Un-slope
		if (Random.value > 1f - Mathf.Sin (globals.getTotalProgress () * Mathf.PI) * 0.1f) {
			scale = 6;
		}
		// Slope
		else if (scale < 2) {
			// Tilt grows with progress to the tenth power, so it is near zero until late in the
			// game.
			transform.eulerAngles = new Vector3 (Random.Range (-20, 20), Random.Range (0, 360), Random.Range (-20, 20)) * Random.value * Mathf.Pow (globals.getTotalProgress (), 10);
		}
		
		// ------------ //
		
		transform.localScale = new Vector3 (scale, 80, scale);
		
		// Calculate
		lowPoint = ((transform.localScale.y / 2f) * -1) - 1;
		targetHeight = lowPoint;
	}
	
	// Respawn
	public void respawn () {
		
		// Reset characteristics
		reset ();
		
		// Move assignment
		float randomAngle = Random.Range (0, Mathf.PI * 2f);
		// Placed 1 to buffer units outside the new radius and at twice lowPoint, so it starts
		// hidden and rises into place.
		Vector3 moveAssignment = new Vector3 (
			Mathf.Sin (randomAngle) * Random.Range (radius + 1, radius + (buffer)),
			lowPoint * 2,
			Mathf.Cos (randomAngle) * Random.Range (radius + 1, radius + (buffer))
			);
		
		
		// Reposition around player
		transform.position = player.transform.position + moveAssignment;
	}

	// Water me
	public void water () {
		updatePlayerDistance ();
		// Radius set 5 past the current distance, so the tree stays up and is not replanted right
		// away.
		radius = playerDistance + 5;
		Vector3 position = transform.position;
		position.y = 0;
		transform.position = position;
	}

	// Replant me please
	public void OnTriggerEnter(Collider other) {
		// Any trigger cuts the tree; it sinks and is replanted.
		cut = true;
	}
}
