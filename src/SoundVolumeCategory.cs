/*
 * Holds vehicle and animal volume fields for the inspector, plus private config and audio source
 * references.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SoundVolumeCategory : MonoBehaviour
{
	public float volumeVehicle;
	public float volumeAnimal;

	private CoreConfig coreConfig;	
	private AudioSource audio;
}
