/*
 * Relays UI pointer enter and exit events from the event system to the OnEnter and OnExit
 * callbacks, doing nothing when a callback is unset.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;

public class MouseEnterCheck : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public System.Action OnEnter;
	public System.Action OnExit;

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (OnEnter != null)
			OnEnter();
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (OnExit != null)
			OnExit();
	}
}
