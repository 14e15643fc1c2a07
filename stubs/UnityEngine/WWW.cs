// Stand-in for the Unity engine's WWW and WWWForm. There is no network here: a request is handed,
// a frame later, to the in-process server that the host or a test plugged into WWW.Server; with
// none plugged in, or for an address the server does not answer, the request ends with an error.
// Own code, written from what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>What a plugged-in server answers: a status code and the body.</summary>
    public class WWWResponse
    {
        public int Status = 200;
        public byte[] Body = new byte[0];
        public WWWResponse() { }
        public WWWResponse(int status, string body) { Status = status; Body = Encoding.UTF8.GetBytes(body); }
    }

    public class WWW
    {
        /// <summary>The server the requests go to: (url, form fields or null for a GET) → response, or null when it does not serve that address.</summary>
        public static Func<string, Dictionary<string, string>, WWWResponse> Server;
        static readonly List<WWW> pending = new List<WWW>();
        public static int PendingCount { get { return pending.Count; } }

        public readonly string url;
        readonly Dictionary<string, string> form;
        byte[] m_Bytes = new byte[0];
        readonly int createdFrame = Time.frameCount;

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            this.form = form == null ? null : new Dictionary<string, string>(form.fields);
            pending.Add(this);
        }

        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get { return m_Bytes; } }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public Texture2D texture { get { return new Texture2D(1, 1); } }

        internal static void Process()
        {
            foreach (WWW w in pending.ToArray())
            {
                if (Time.frameCount < w.createdFrame + 2) continue;
                pending.Remove(w);
                w.Complete();
            }
        }

        void Complete()
        {
            WWWResponse r = null;
            try { r = Server == null ? null : Server(url, form); }
            catch (Exception e) { Debug.LogException(e); r = new WWWResponse(500, "Internal Server Error"); }
            if (r == null) error = "Couldn't connect to server";
            else if (r.Status >= 400) { error = r.Status + " " + Encoding.UTF8.GetString(r.Body); m_Bytes = r.Body; }
            else m_Bytes = r.Body;
            isDone = true;
        }

        internal static void Reset() { pending.Clear(); }
    }

    public class WWWForm
    {
        internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public void AddField(string fieldName, string value) { fields[fieldName] = value ?? string.Empty; }
    }
}
