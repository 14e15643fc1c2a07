// Stand-in for the Unity engine's Input and Social sign-in entry point. Touches come from the host's
// typed commands (the stand-in for the touch screen): Input.Feed queues one pointer state per frame.
// Own code, written from what the game's scripts call.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Queue<KeyValuePair<bool, Vector3>> feed = new Queue<KeyValuePair<bool, Vector3>>();
        static bool down, wasDown;
        static Vector3 position;

        /// <summary>Queues the pointer state of one coming frame: pressed or not, at a screen point.</summary>
        public static void Feed(bool pressed, Vector3 screenPoint) { feed.Enqueue(new KeyValuePair<bool, Vector3>(pressed, screenPoint)); }
        public static int FeedCount { get { return feed.Count; } }

        internal static void NextFrame()
        {
            wasDown = down;
            if (feed.Count > 0)
            {
                KeyValuePair<bool, Vector3> next = feed.Dequeue();
                down = next.Key;
                position = next.Value;
            }
        }
        internal static void Clear() { feed.Clear(); down = wasDown = false; }

        public static Vector3 mousePosition { get { return position; } }
        public static bool GetMouseButton(int button) { return button == 0 && down; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down && !wasDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !down && wasDown; }
    }

    /// <summary>The social platform front: sign-in goes to whichever platform is active.</summary>
    public static class Social
    {
        public static ISocialPlatform Active;
        public static ILocalUser localUser { get { return Active == null ? null : Active.localUser; } }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string id { get; }
        string userName { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }
}
