/*
 * On touching a collider tagged sticky, adds a FixedJoint binding this object to the other
 * object's rigidbody.
 */
using UnityEngine;

[System.Serializable]
public class sticky : MonoBehaviour
{
	public void Start()
	{
	}

	public void Update()
	{
	}

	public void OnCollisionEnter(Collision c)
	{
		if (c.collider.tag == "sticky")
		{
			FixedJoint j = gameObject.AddComponent(typeof(FixedJoint)) as FixedJoint;
			j.connectedBody = c.rigidbody;
		}
	}
}
