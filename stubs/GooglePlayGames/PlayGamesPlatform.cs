// Stand-in for Google Play Games' GooglePlayGames.PlayGamesPlatform and its events client
// (GooglePlayGames.BasicApi.Events) (Google Play is not available here): Activate only marks the
// platform active; event increments are recorded in IncrementedEvents.
using System.Collections.Generic;
using GooglePlayGames.BasicApi.Events;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static readonly List<(string eventId, uint steps)> IncrementedEvents = new List<(string, uint)>();

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static bool Activated { get; private set; }

        public IEventsClient Events { get; } = new EventsClient();

        public static PlayGamesPlatform Activate()
        {
            Activated = true;
            return Instance;
        }

        private class EventsClient : IEventsClient
        {
            public void IncrementEvent(string eventId, uint stepsToIncrement)
            {
                IncrementedEvents.Add((eventId, stepsToIncrement));
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEventsClient
    {
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
