/*
 * Schedules a local notification and records an event through A, but lets at most one through per
 * hour, measured from the last one sent. A default DateTime in lastPush means nothing has been
 * sent yet, and the forced variant resets it to that value to bypass the hourly limit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LocalNotificationHelper {
	public static DateTime lastPush;
	private static  int pushFlagCount = 0;

	public static void PushLocalForced(int timeTill, string txt, string action, int channelId)
	{
		lastPush = new DateTime();
		PushLocal(timeTill,txt, action, channelId);
	}
    public static void PushLocal ( int timeTill  , string txt  , string action, int channelId ){
		if (lastPush == new DateTime ()) {

				
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("text", txt);
			dict.Add("scheduled_time", timeTill);
			A.addEvent("push_notification_fired", dict);
			pushFlagCount ++;
			Notifications.scheduleLocalNotification(timeTill,txt,action,1,channelId);
			lastPush = DateTime.Now;
	    
		} else {
			DateTime now = DateTime.Now;
			TimeSpan span = now - lastPush ;
			// For example, a push 59 minutes after the last one is dropped.
			if(span.TotalSeconds>=(60*60)) {
				Dictionary<string, object> dict = new Dictionary<string, object>();
				dict.Add("text", txt);
				dict.Add("scheduled_time", timeTill);
				A.addEvent("push_notification_fired", dict);
				pushFlagCount ++;
				Notifications.scheduleLocalNotification(timeTill,txt,action,1,channelId);
				lastPush = DateTime.Now;
			}
		}
	
	}
}
