/*
 * Plain holder bundling a world position, a rotation and a color into one object.
 */
using UnityEngine;

public class Pozicija {
	public Vector3 position;
	public Quaternion rotation;
	public Color boja;
	public Pozicija(Vector3 position, Quaternion rotation, Color color)
	{
		this.position = position;
		this.rotation = rotation;
		boja = color;
	}
}
