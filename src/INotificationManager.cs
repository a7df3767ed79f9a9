/// <summary>
/// Contract to cancel or schedule local notifications, set up push with key, secret and alias, and
/// push between user ids.
/// </summary>
public interface INotificationManager
{
    void cancelAllLocalNotifications();
    void scheduleLocalNotification( int secondsFromNow, string text, string action, int badgeCount, int channelId );
    void initUA( string appKey, string appSecret, string alias );
    void initPush();
    void push( int toUserID, int fromUserID, int msgType );
}
