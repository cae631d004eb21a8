/*
 * Creates n copies of thing at startup, each at a random point in a cube of half-width range and
 * given a random velocity of up to maxspeed per axis.
 */
using UnityEngine;

[System.Serializable]
public class spawner : MonoBehaviour
{
	public int n = 10;

	public float range = 10.0f;

	public GameObject thing;

	public float maxspeed = 10.0f;

	public void Start()
	{
		int i = 0;

		while (i < n)
		{
			GameObject newthing = (GameObject)Instantiate(thing, transform.position, transform.rotation);
			// Positions are world coordinates around the origin, not around the spawner. Each copy
			// needs a rigidbody.
			newthing.transform.position = new Vector3(Random.Range(-range, range), Random.Range(-range, range), Random.Range(-range, range));
			newthing.rigidbody.velocity = new Vector3(Random.Range(-maxspeed, maxspeed), Random.Range(-maxspeed, maxspeed), Random.Range(-maxspeed, maxspeed));
			i++;
		}
	}

	public void Update()
	{
	}
}
