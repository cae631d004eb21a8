/*
 * Rocks this object around its z axis on a sine wave whose phase advances with time and with the
 * speed of the rigidbody two parents up.
 */
using UnityEngine;

[System.Serializable]
public class BobbleHead : MonoBehaviour
{
	public float zCounter;

	public float baseWobble = 30.0f;

	public float speedWobble = 30;

	public float amount = 45.0f;

	public void Start()
	{
		zCounter = Random.Range(0, 360);
	}

	public void Update()
	{
		// The faster that grandparent moves, the faster the wobble. The object must have a parent
		// and a grandparent, and the grandparent needs a rigidbody.
		zCounter += transform.parent.transform.parent.rigidbody.velocity.magnitude * Time.deltaTime * speedWobble;

		zCounter += Time.deltaTime * baseWobble;
		float zAngle = Mathf.Sin(zCounter * Mathf.Deg2Rad) * amount; //convert to radians
		Quaternion tempRot = transform.rotation;
		Vector3 tempEuler = tempRot.eulerAngles;
		tempEuler.z = zAngle;
		tempRot.eulerAngles = tempEuler;
		transform.rotation = tempRot;
		// Sin of 360 degrees equals sin of 0, so wrapping the counter keeps it small without a
		// visible jump.
		if (zCounter > 360)
			zCounter = 0;
	}
}
