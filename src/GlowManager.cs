using UnityEngine;

[System.Serializable]
public class GlowManager : MonoBehaviour
{
	private GameObject player;

	private GameObject guardian;

	private Globals globals;

	private float playerDistanceToCheckpoint;

	private float checkpointDistanceFromGuardian;

	public float checkpointSpread = 10.0f;

	public Vector3 checkpoint;

	private int checkpointsCompleted;

	public GameObject[] bugs;

	public void Start()
	{
		GameObject controller = GameObject.Find("GameController");
		globals = (Globals)controller.GetComponent(typeof(Globals));
		player = globals.getPlayer();
		guardian = globals.getGuardian();
		setNewCheckpoint();
		bugs = GameObject.FindGameObjectsWithTag("Bug");
	}

	public void Update()
	{
		updateCheckpoint();
	}

	public void updateCheckpoint()
	{
		//using Y as height, flatten
		Vector3 playerXZ = player.transform.position;
		Vector3 guardianXZ = guardian.transform.position;
		playerXZ.y = 0;
		guardianXZ.y = 0;

		//convert to prevent looping or overshooting
		//barrier to lateral region between player and guardian 
		checkpoint = closestPointOnLine(playerXZ, guardianXZ, checkpoint);

		//set up distances for rubberbanding
		Vector3 differencePtoC = checkpoint - player.transform.position;
		differencePtoC.y = 0;
		playerDistanceToCheckpoint = differencePtoC.magnitude;

		// Reaching within 2 units counts as a hit and the next checkpoint is spread wider.
		if (playerDistanceToCheckpoint < 2.0f) {
			checkpointsCompleted++;
			setNewCheckpoint();
			globals.incrementFireFlyStreak();

			foreach (GameObject bug in bugs) {
				if ((bug.GetComponent(typeof(Glowbug)) as Glowbug).getHitched())
					(bug.GetComponent(typeof(Glowbug)) as Glowbug).upDraft();
			}
		}
		else if (playerDistanceToCheckpoint > (2.0f*checkpointSpread)) {
			//using grand miss to prevent getting stuck, failing to pathfind
			checkpointsCompleted = 0;
			setNewCheckpoint();

			foreach (GameObject bug in bugs) {
				if ((bug.GetComponent(typeof(Glowbug)) as Glowbug).getHitched())
					(bug.GetComponent(typeof(Glowbug)) as Glowbug).poke();
			}
		}
	}

	public void setNewCheckpoint()
	{
		// Grows 2.5 per completed checkpoint, e.g. 4 hits give 25; the cap of 35 is reached after
		// 8.
		checkpointSpread = 15.0f + (checkpointsCompleted * 2.5f);
		checkpointSpread = Mathf.Min(checkpointSpread, 35); //cap spread to 35

		//in line with player and guardian, setting up backwards motion
		Vector3 down = player.transform.position - guardian.transform.position;
		//creates a linear run behind player at same height
		down.y = 0;

		//orients only the direction
		Vector3 creepingOrientation = Vector3.Normalize(down);
		// Places the checkpoint spread units from the player on the guardian's side.
		creepingOrientation *= checkpointSpread * -1; //spread determines distance
		// If player and guardian share an XZ position the direction is zero and the checkpoint
		// lands on the player.
		checkpoint = player.transform.position + creepingOrientation;
		checkpoint.y = player.transform.position.y; //height same as player
	}

	//assuming vA and vB are in the same XZ plane
	public Vector3 closestPointOnLine(Vector3 vA, Vector3 vB, Vector3 vPoint)
	{
		Vector3 vVector1 = vPoint - vA;
		Vector3 vVector2 = (vB - vA).normalized;

		float d = Vector3.Distance(vA, vB);
		float t = Vector3.Dot(vVector2, vVector1);

		// Beyond either end the projection is clamped to that endpoint; t is distance along the
		// segment from vA.
		if (t <= 0)
			return vA;
		if (t >= d)
			return vB;
		Vector3 vVector3 = vVector2 * t;
		Vector3 vClosestPoint = vA + vVector3;
		return vClosestPoint;
	}

	public Vector3 getCheckpoint()
	{
		return checkpoint;
	}
}
