namespace GooglePlayGames.BasicApi.Nearby
{
    /*
     * The Message Listener interface consists of 2 functions.
     * They are are described in details below.
     */
    public interface IMessageListener
    {
        /*
         * When this function is called either as a result
         * of SendMessage() or SendMessageReliable() depends
         * on the exact instance of the implementing service.
         * The sent content itself is serialized binary information,
         * which ideally should get deserialized first before sent
         * to the MessageListener.
         */
        void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);

        /*
         * This function is called when there is a possibility that
         * a certain connected peer has Disconnected
         * More specifically when certain actions are not possible to
         * go through. Or simply when a socket gets closed.
         * Disconnection is not limited to this event but
         * this event does signals application about peer disconnection.
         */
        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }
}
