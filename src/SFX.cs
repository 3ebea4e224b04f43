/*
 * Finds the scene's SFX object once and caches it, so other code can reach its AudioSource.
 */
using UnityEngine;

public class SFX : MonoBehaviour
{
	private static SFX _instance;
	public static SFX instance
	{
		get
		{
			if (_instance == null) {

				_instance = FindObjectOfType<SFX>();
			}

			return _instance;
		}
	}

	public AudioSource audio
	{
		get { return GetComponent<AudioSource>(); }
	}
}
