/*
 * On Escape release, raises static OnBackClick and sends OnBackClick to this GameObject's
 * components.
 */
using UnityEngine;
using System;

public class BackTracker : MonoBehaviour
{
	public static event Action OnBackClick;

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (OnBackClick != null)
				OnBackClick();

			SendMessage("OnBackClick");
		}
	}

} //class BackTracker
