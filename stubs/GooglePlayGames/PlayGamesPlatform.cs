// Stand-in for Google Play Games' GooglePlayGames.PlayGamesPlatform and its events client
// (GooglePlayGames.BasicApi.Events) (Google Play is not available here): Activate and event increments
// are accepted.
using GooglePlayGames.BasicApi.Events;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public IEventsClient Events { get; } = new EventsClient();

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        private class EventsClient : IEventsClient
        {
            public void IncrementEvent(string eventId, uint stepsToIncrement)
            {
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
