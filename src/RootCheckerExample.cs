/*
 * Immediate-mode GUI sample: a full-width button runs RootChecker.IsRootedDevice, and the label
 * shows Unknown until the first press, then Rooted or NotRooted.
 */
using UnityEngine;
using Dordevel;

public class RootCheckerExample : MonoBehaviour
{
	enum Result { Unknown, Rooted, NotRooted}

	Result _lastResult = Result.Unknown;

	void OnGUI()
	{
		GUI.skin.button.fontSize = 32;
		if (GUI.Button (new Rect (0, 0, Screen.width, 200), "Check is device rooted")) {
			this._lastResult = RootChecker.IsRootedDevice () ? Result.Rooted : Result.NotRooted;
		}

		GUI.skin.label.fontSize = 32;
		GUI.Label (new Rect (50, 250, Screen.width, 100), this._lastResult.ToString());
	}
}
