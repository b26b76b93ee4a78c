using UnityEngine;

/// <summary>
/// Holds a position, rotation and colour together.
/// </summary>
public class Pozicija {
	public Vector3 pozition;
	public Quaternion rotation;
	public Color boja;
	public Pozicija(Vector3 position, Quaternion rotation, Color bojja)
	{
		pozition = position;
		this.rotation = rotation;
		boja = bojja;
	}
}
