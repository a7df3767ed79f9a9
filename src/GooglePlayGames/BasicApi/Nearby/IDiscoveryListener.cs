namespace GooglePlayGames.BasicApi.Nearby
{
    /*
     * The Discovery Listener interface consists of 2
     * functions. OnEndpointFound and OnEndpointLost
     * They are described in details below.
     */
    public interface IDiscoveryListener
    {
        /*
         * This function is called when the discovery
         * discovers an endpoint.
         */
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        /*
         * This function is called when the discovery
         * looses an endpoint.
         * Depending on the end-user settings either
         * of 2 things will happen after this event:
         * 1) Discovery will restart itself after couple
         * of seconds
         * 2) Discovery will wait for a Stop/Reset command
         */
        void OnEndpointLost(string lostEndpointId);
    }
}
