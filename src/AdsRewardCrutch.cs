/*
 * Holds a rewarded-ad success callback on a temporary GameObject until the app has focus, runs it
 * once, then destroys the object.
 */
using UnityEngine;
using System;

public class AdsRewardCrutch : MonoBehaviour 
{
	protected Action successCallBack;
	bool actionCompleted;
	bool resultGained;

	public static AdsRewardCrutch CreateAdsRewardCrutch(Action successCallBack)
	{
		GameObject go = new GameObject("AdsRewardCrutch");
		AdsRewardCrutch crutch = go.AddComponent<AdsRewardCrutch>();

		crutch.successCallBack = successCallBack;
		crutch.actionCompleted = false;
		crutch.resultGained = false;

		return crutch;
	}

	public void SetAdsRewardShowed()
	{
		resultGained = true;
		if (Application.isFocused)
			Action();
	}

	/// <summary>
	/// Covers a reward reported while unfocused; actionCompleted keeps the callback from running
	/// twice if both paths fire.
	/// </summary>
	void OnApplicationFocus(bool focus)
	{
		if (focus && resultGained)
			Action();
	}

	void Action()
	{
		if (actionCompleted)
			return;

		actionCompleted = true;

		if (successCallBack != null)
			successCallBack();
		
		Destroy(this.gameObject);
	}
}
