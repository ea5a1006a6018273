/*
 * Sample UI handlers: one schedules notification id 0 with a 30-second delay and stores the
 * returned id; the others cancel that id, cancel all ids, or clear the notifications already
 * shown.
 */
using UnityEngine;

public class NotificatorExample : MonoBehaviour {

	public Texture2D BigIcon;
	
	private int _notificationId;

	public void NotifyIn1Minute()
	{
		this._notificationId = LocalNotification.SendNotification (0, 30, "NotificatorExample title", "NotificatorExample description", 
			LocalNotification.AndroidSmallIcon.Cat, BigIcon, true, false);
	}

	public void CancelNotification()
	{
		LocalNotification.CancelNotification (this._notificationId);
	}

	public void CancelAllNotification()
	{
		LocalNotification.CancelAllNotifications ();
	}

	public void ClearNotifications()
	{
		LocalNotification.ClearAllNotifications ();
	}
}
