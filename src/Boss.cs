using UnityEngine;

/// <summary>
/// The boss's car. Its transform is at the car's middle, and it races along z.
/// </summary>
public class Boss : MonoBehaviour
{
	public float length = 4f;

	public Vector3 GetBackPos()
	{
		Vector3 position = transform.position;
		return new Vector3(position.x, position.y, position.z - length / 2f);
	}
}
