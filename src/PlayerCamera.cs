using UnityEngine;

/// <summary>
/// Main camera that eases toward a point behind and above the player and keeps looking at it:
/// close in state 1, while the child is out on its own, and pulled back in state 2, at the title
/// and on the way home with the guardian.
/// </summary>
public class PlayerCamera : MonoBehaviour {

	// Offsets in the player's own frame: x right, y up, z ahead.
	public Vector3 closeOffset = new Vector3(0, 4, -10);
	public Vector3 farOffset = new Vector3(0, 12, -30);

	// Share of the way to the goal covered each frame.
	public float easing = 0.05f;

	private GameObject player;

	public void Start () {
		GameObject controller = GameObject.Find("GameController");
		Globals globals = (Globals) controller.GetComponent(typeof(Globals));
		player = globals.getPlayer();
	}

	public void updateWithState (int state) {
		Vector3 offset = closeOffset;
		if (state == 2) {
			offset = farOffset;
		}
		Vector3 goal = player.transform.position + player.transform.rotation * offset;
		transform.position = Vector3.Lerp(transform.position, goal, easing);
		transform.LookAt(player.transform.position);
	}
}
