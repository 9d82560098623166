using UnityEngine;

/// <summary>
/// The player's car. Its transform is at the car's middle, and it races along z.
/// </summary>
public class Player : MonoBehaviour
{
	public float length = 4f;

	public Vector3 GetFrontPos()
	{
		Vector3 position = transform.position;
		return new Vector3(position.x, position.y, position.z + length / 2f);
	}
}
