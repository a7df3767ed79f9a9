using UnityEngine;

using taldavio.Local;
using JsonFx.Json;

	public class Notifications
	{
		private static bool active = false;

		static INotificationManager manager = null;
		
		private static void init()
		{
			manager = LocalSettings.getNotificationManager();
			
			if ( manager != null )
			{
				active = true;
			}
		}
		
		public static void initUA( int userID )
		{
			#if !UNITY_EDITOR
			if ( !active ) init();
			
			if ( manager == null ) return;
			
			manager.initUA( "YOUR_UA_APP_KEY", "YOUR_UA_APP_SECRET", "user" + userID );
			#endif
		}
		
		public static void initPush()
		{
			#if !UNITY_EDITOR
			if ( !active ) init();
			
			if ( manager == null ) return;
			
			manager.initPush();
			#endif
		}
		
		public static void cancelAllLocalNotifications()
		{
			#if !UNITY_EDITOR
			if ( !active ) init();
			
			if ( manager != null )
			{
				manager.cancelAllLocalNotifications();
			}
			#endif
		}
		
		/*
		Schedule a local notification
		
		@param secondsFromNow The number of seconds from the current time to display the notification
		@param text The text to include in the notification
		@param action The text to display if the notification contains action buttons
		@param badgeCount The number to set the badge to on a ios device, ignored on android
		*/
		public static void scheduleLocalNotification( int secondsFromNow, string text, string action, int badgeCount, int channelId )
		{

			#if !UNITY_EDITOR
			if ( !active ) init();
			
			//if notification manager doesnt exist, just fail
			if ( manager != null )
			{
				manager.scheduleLocalNotification(secondsFromNow, text, action, badgeCount, channelId);
			}
			#endif
		}

		public static void push( int toUserID, int fromUserID, int msgType)
		{
			D.bLog("p1");
			#if !UNITY_EDITOR
			if ( !active ) init();
			
			if ( manager != null )
			{
				manager.push( toUserID , fromUserID, msgType );
			}
			#endif
		}
		
	}
