// Stand-in for the DeltaDNA analytics SDK: events are recorded with their parameters and logged;
// nothing is sent over the network.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DeltaDNA
{
    public class Logger
    {
        public enum Level { DEBUG, INFO, WARNING, ERROR }
    }

    /// <summary>What an event carries: its name and parameters.</summary>
    public abstract class EventBase
    {
        public string Name { get; protected set; }
        public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();
    }

    public class GameEvent<T> : EventBase where T : GameEvent<T>
    {
        public GameEvent(string name) { Name = name; }
        public T AddParam(string key, object value) { Parameters[key] = value; return (T)this; }
    }

    public class GameEvent : GameEvent<GameEvent>
    {
        public GameEvent(string name) : base(name) { }
    }

    public class Product<T> where T : Product<T>
    {
        public readonly List<string> Entries = new List<string>();
        public T AddVirtualCurrency(string name, string type, int amount) { Entries.Add($"{type}:{name}x{amount}"); return (T)this; }
        public T AddItem(string name, string type, int amount) { Entries.Add($"item {type}:{name}x{amount}"); return (T)this; }
        public T SetRealCurrency(string type, int amount) { Entries.Add($"real {type} {amount}"); return (T)this; }

        static readonly string[] noMinorUnits = { "JPY", "KRW", "CLP", "ISK", "VND", "PYG", "UGX" };
        /// <summary>Converts a currency amount to the integer minor units the SDK records.</summary>
        public static int ConvertCurrency(string code, decimal value) =>
            (int)Math.Round(value * (noMinorUnits.Contains(code) ? 1 : 100));
        public override string ToString() => "[" + string.Join(", ", Entries) + "]";
    }

    public class Product : Product<Product> { }

    public class DDNA
    {
        public static DDNA Instance { get; } = new DDNA();
        DDNA() => Engine.OnReset += () => RecordedEvents.Clear();
        public string ClientVersion { get; set; }
        Logger.Level level = Logger.Level.WARNING;
        /// <summary>Every event recorded so far.</summary>
        public readonly List<EventBase> RecordedEvents = new List<EventBase>();

        public void SetLoggingLevel(Logger.Level logLevel) => level = logLevel;

        /// <summary>
        /// environmentKey, collectUrl and engageUrl are ignored here and nothing is started; the
        /// SDK itself uses them to reach its Collect and Engage services.
        /// </summary>
        public void StartSDK(string environmentKey, string collectUrl, string engageUrl)
        {
            Debug.Log("DDNA: started, client version " + ClientVersion);
        }

        public void RecordEvent<T>(T gameEvent) where T : GameEvent<T>
        {
            RecordedEvents.Add(gameEvent);
            if (level == Logger.Level.DEBUG)
                Debug.Log("DDNA: " + gameEvent.Name + " {" + string.Join(", ", gameEvent.Parameters.Select(p => p.Key + "=" + p.Value)) + "}");
        }
    }
}
