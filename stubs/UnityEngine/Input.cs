// Stand-in for the Unity engine's Input and Social sign-in entry point. Touches come from the host's
// typed commands (the stand-in for the touch screen): Input.Feed queues one pointer state per frame.
// Own code, written from what the game's scripts call.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly Queue<KeyValuePair<bool, Vector3>> feed = new Queue<KeyValuePair<bool, Vector3>>();
        static bool down, wasDown;
        static Vector3 position, lastPosition;

        /// <summary>Queues the pointer state of one coming frame: pressed or not, at a screen point.</summary>
        public static void Feed(bool pressed, Vector3 screenPoint) { feed.Enqueue(new KeyValuePair<bool, Vector3>(pressed, screenPoint)); }
        public static int FeedCount { get { return feed.Count; } }

        internal static void NextFrame()
        {
            wasDown = down;
            lastPosition = position;
            if (feed.Count > 0)
            {
                KeyValuePair<bool, Vector3> next = feed.Dequeue();
                down = next.Key;
                position = next.Value;
                if (!wasDown) lastPosition = position;
            }
        }
        internal static void Clear() { feed.Clear(); down = wasDown = false; }

        public static Vector3 mousePosition { get { return position; } }
        public static bool GetMouseButton(int button) { return button == 0 && down; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down && !wasDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !down && wasDown; }

        public static int touchCount { get { return down || wasDown ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            TouchPhase phase = !wasDown ? TouchPhase.Began : (!down ? TouchPhase.Ended : (position == lastPosition ? TouchPhase.Stationary : TouchPhase.Moved));
            return new Touch { position = position, deltaPosition = position - lastPosition, phase = phase };
        }
        public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new Touch[] { GetTouch(0) }; } }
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
