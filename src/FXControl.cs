/*
 * Hides its own GameObject whenever FXFinished is called on it.
 */
using UnityEngine;

public class FXControl : MonoBehaviour 
{
	private void FXFinished()
	{
		gameObject.SetActive(false);
	}

}
