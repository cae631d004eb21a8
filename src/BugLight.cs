/*
 * Moves this light to the centroid of the glowbugs that Globals reports as held, easing its
 * position and brightness toward that point each frame. It switches the light off when no bug is
 * held.
 */
using UnityEngine;

[System.Serializable]
public class BugLight : MonoBehaviour
{
	private Globals globals;

	private Vector3 targetPosition = Vector3.zero;

	private float intensity;

	private float maxIntensity = 0.05f;

	public void Start()
	{
		GameObject controller = GameObject.Find("GameController");
		globals = (Globals)controller.GetComponent(typeof(Globals));
	}

	public void Update()
	{
		bool start = false;

		// A zero target from the previous frame means no bugs were held, so the first valid target
		// snaps the light there instead of sliding in from far away.
		if (targetPosition == Vector3.zero) {
			start = true;
		}
		targetPosition = globals.getGlowbugCenter();

		if (targetPosition != Vector3.zero) {
			if (start) {
				start = false;
				transform.position = targetPosition;
			}
			transform.position = Vector3.Slerp(transform.position, targetPosition, 0.1f);

			intensity = Mathf.Lerp(intensity, maxIntensity, 0.01f);
			light.intensity = intensity;
			light.enabled = true;
		} else {
			light.enabled = false;
			start = true;
			intensity = Mathf.Lerp(intensity, 0, 0.01f);
		}
	}
}
