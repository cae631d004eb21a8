using UnityEngine;

/// <summary>
/// Holds the range, nearest to farthest, from which each tree draws the radius around the child
/// within which it stands.
/// </summary>
public class TreeFarm : MonoBehaviour {

	public Vector2 radiusRange = new Vector2(10, 100);

	public Vector2 getRange () {
		return radiusRange;
	}
}
