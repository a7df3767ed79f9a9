using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Results arrive through callbacks rather than return values. On failure FetchAllEvents passes
    /// an empty list and FetchEvent passes null, so check ResponseStatus before using either.
    /// stepsToIncrement is unsigned, so negative counts cannot be passed, but callers must still
    /// avoid zero.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Fetches all events occurred related to currently signed in player
        /// </summary>
        /// <param name="source">source indicator that decides whether to favor cache over
        /// network</param>
        /// <param name="callback">Function handle to be called back when events are loaded. Response will
        /// consist the status of the request and an list of event instances, empty list on failure.</param>
        void FetchAllEvents(DataSource source,
            System.Action<ResponseStatus, List<IEvent>> callback);
        
        /// <summary>
        /// Fetches particular event specified by eventId 
        /// </summary>
        /// <param name="source">source indicator that decides whether to favor cache over
        /// network</param>
        /// <param name="eventId">id of particular event to fetch data of</param>
        /// <param name="callback">Function handle to be called back when event is loaded. Response will
        /// consist the status of the request and the event instance, NULL on failure.</param>
        void FetchEvent(DataSource source, string eventId,
            System.Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments the specified event by a number of steps. event.CurrentCount will increase.
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="stepsToIncrement">The amount by which to increment the event (must be greater than 0).</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
