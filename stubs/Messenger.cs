// Stand-in for the Messenger broadcast hub the game's scripts use. Own code, written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

public class ListenerException : Exception
{
    public ListenerException(string message) : base(message) { }
}

public class BroadcastException : Exception
{
    public BroadcastException(string message) : base(message) { }
}

public static class Messenger
{
    static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();
    static readonly HashSet<string> permanentEvents = new HashSet<string>();
    static readonly object gate = new object();

    // Events marked permanent survive Cleanup().
    public static void MarkAsPermanent(string eventType)
    {
        lock (gate) permanentEvents.Add(eventType);
    }

    // Drops every event that is not marked permanent (the engine calls this when a level is loaded).
    public static void Cleanup()
    {
        lock (gate)
        {
            foreach (string key in eventTable.Keys.ToList())
                if (!permanentEvents.Contains(key)) eventTable.Remove(key);
        }
    }

    // ---- listeners ----

    public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
    public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }
    public static void AddListener<T, U>(string eventType, Callback<T, U> handler) { Add(eventType, handler); }
    public static void AddListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Add(eventType, handler); }

    public static void RemoveListener(string eventType, Callback handler) { Remove(eventType, handler); }
    public static void RemoveListener<T>(string eventType, Callback<T> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Remove(eventType, handler); }

    static void Add(string eventType, Delegate handler)
    {
        if (handler == null) return;
        lock (gate)
        {
            Delegate current;
            if (eventTable.TryGetValue(eventType, out current) && current != null)
            {
                if (current.GetType() != handler.GetType())
                    throw new ListenerException("Cannot add a listener of type " + Describe(handler.GetType()) +
                        " to event \"" + eventType + "\": its listeners are of type " + Describe(current.GetType()) + ".");
                eventTable[eventType] = Delegate.Combine(current, handler);
            }
            else eventTable[eventType] = handler;
        }
    }

    static void Remove(string eventType, Delegate handler)
    {
        if (handler == null) return;
        lock (gate)
        {
            Delegate current;
            if (!eventTable.TryGetValue(eventType, out current) || current == null) return;
            if (current.GetType() != handler.GetType())
                throw new ListenerException("Cannot remove a listener of type " + Describe(handler.GetType()) +
                    " from event \"" + eventType + "\": its listeners are of type " + Describe(current.GetType()) + ".");
            Delegate rest = Delegate.Remove(current, handler);
            if (rest == null) eventTable.Remove(eventType);
            else eventTable[eventType] = rest;
        }
    }

    // ---- broadcasting ----

    public static void Broadcast(string eventType)
    {
        Callback c = Listeners<Callback>(eventType);
        if (c != null) c();
    }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        Callback<T> c = Listeners<Callback<T>>(eventType);
        if (c != null) c(arg1);
    }

    public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
    {
        Callback<T, U> c = Listeners<Callback<T, U>>(eventType);
        if (c != null) c(arg1, arg2);
    }

    public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3)
    {
        Callback<T, U, V> c = Listeners<Callback<T, U, V>>(eventType);
        if (c != null) c(arg1, arg2, arg3);
    }

    // The event's listeners as D, null when it has none; throws when they have another signature.
    static D Listeners<D>(string eventType) where D : Delegate
    {
        Delegate current;
        lock (gate)
        {
            if (!eventTable.TryGetValue(eventType, out current) || current == null) return null;
        }
        D typed = current as D;
        if (typed == null)
            throw new BroadcastException("Cannot broadcast event \"" + eventType + "\" as " + Describe(typeof(D)) +
                ": its listeners are of type " + Describe(current.GetType()) + ".");
        return typed;
    }

    static string Describe(System.Type t)
    {
        if (!t.IsGenericType) return t.Name;
        string name = t.Name;
        int tick = name.IndexOf('`');
        if (tick >= 0) name = name.Substring(0, tick);
        return name + "<" + string.Join(", ", t.GetGenericArguments().Select(Describe)) + ">";
    }
}
