/*
 * Implements the notification interface: local notifications go through ELANManager, push sends a
 * GET request built from the target user ID and message type, and initUA and initPush do nothing.
 */
using UnityEngine;
public class NotificationManager : INotificationManager
{
    public void cancelAllLocalNotifications(){
        ELANManager.CancelAllNotifications();
    }
    public void scheduleLocalNotification(int secondsFromNow, string text, string action, int badgeCount, int channelId){
        // channelId becomes the notification ID, so scheduling again on the same channel reuses
        // that ID; the delay is secondsFromNow in seconds.
        ELANNotification not = new ELANNotification();
        not.ID = channelId;
        not.title = "Lionheart Tactics";
        not.message = text;
        not.useSound = true;
        not.useVibration = true;
        not.delayTypeTime = EnumTimeType.seconds;
        not.repetitionTypeTime = EnumTimeType.seconds;
        not.delay = secondsFromNow;
        ELANManager.sendParametrizedNotification(not);
    }

    public void initUA(string appKey, string appSecret, string alias)
    {

    }

    public void initPush()
    {
    }

    public void push(int toUserID, int fromUserID, int msgType){
        D.bLog("sending");
        // The request starts when the WWW is constructed; nothing waits for or reads its result.
        WWW www = new WWW("http://push.example/external/test.php?userID="+toUserID+"&msgType="+msgType);
    }
}
