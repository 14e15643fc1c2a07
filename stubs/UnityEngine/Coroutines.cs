// Stand-in for the Unity engine's coroutine scheduler: yield null/0 (next frame), WaitForSeconds in
// scaled time, WaitForFixedUpdate, WaitForEndOfFrame, nested coroutines, WWW and AsyncOperation.
// Own code, written from what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal bool Done;
    }

    internal class Coroutines
    {
        internal enum Phase { FixedUpdate, Update, EndOfFrame }

        class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public string Name;
            public Coroutine Handle = new Coroutine();
            public object Wait;
            public float WakeAt;
            public int Frame;
            public float FixedTime;
        }

        readonly List<Routine> routines = new List<Routine>();

        public void Clear() { routines.Clear(); }

        public Coroutine Start(MonoBehaviour owner, IEnumerator body, string name)
        {
            if (body == null) return null;
            if (!owner.gameObject.IsLive)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Routine r = new Routine { Owner = owner, Body = body, Name = name };
            routines.Add(r);
            Step(r);
            return r.Handle;
        }

        void Step(Routine r)
        {
            bool more;
            try { more = r.Body.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { Finish(r); return; }
            object w = r.Body.Current;
            if (w is IEnumerator) w = Start(r.Owner, (IEnumerator)w, null);
            r.Wait = w;
            r.Frame = Time.frameCount;
            r.FixedTime = Time.fixedTime;
            if (w is WaitForSeconds) r.WakeAt = Time.time + ((WaitForSeconds)w).Seconds;
        }

        void Finish(Routine r)
        {
            r.Handle.Done = true;
            routines.Remove(r);
        }

        bool Ready(Routine r, Phase phase)
        {
            object w = r.Wait;
            if (w is Coroutine) return ((Coroutine)w).Done;
            if (w is WaitForFixedUpdate) return phase == Phase.FixedUpdate && Time.fixedTime > r.FixedTime;
            if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (phase != Phase.Update) return false;
            if (w is WaitForSeconds) return Time.time >= r.WakeAt - 1e-5f && Time.frameCount > r.Frame;
            if (w is WWW) return ((WWW)w).isDone;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return Time.frameCount > r.Frame;
        }

        public void Resume(Phase phase)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r)) continue;
                if (r.Owner.m_Destroyed) { Finish(r); continue; }
                if (Ready(r, phase)) Step(r);
            }
        }

        public void Stop(MonoBehaviour owner, string name) { StopWhere(r => ReferenceEquals(r.Owner, owner) && r.Name == name); }
        public void StopAll(MonoBehaviour owner) { StopWhere(r => ReferenceEquals(r.Owner, owner)); }
        void StopWhere(Predicate<Routine> match)
        {
            foreach (Routine r in routines.ToArray()) if (match(r)) Finish(r);
        }
    }
}
