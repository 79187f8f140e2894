// Stand-in for Steamworks.NET's SteamAPI, Callback<T> and CallResult<T>: results and callbacks are queued and dispatched before each frame's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;

        public SteamAPICall_t(ulong value)
        {
            m_SteamAPICall = value;
        }
    }

    public static class SteamAPI
    {
        static readonly List<Action> pending = new List<Action>();
        static readonly Dictionary<ulong, Action<object>> awaiting = new Dictionary<ulong, Action<object>>();
        internal static readonly Dictionary<Type, List<Delegate>> Listeners = new Dictionary<Type, List<Delegate>>();
        static ulong lastCall;

        static SteamAPI()
        {
            EngineLoop.BeforeUpdate += RunCallbacks;
            EngineLoop.OnReset += () =>
            {
                pending.Clear();
                awaiting.Clear();
                Listeners.Clear();
            };
        }

        public static void RunCallbacks()
        {
            Action[] now = pending.ToArray();
            pending.Clear();
            foreach (Action a in now)
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public static void Post<T>(T data)
        {
            pending.Add(() =>
            {
                if (Listeners.TryGetValue(typeof(T), out List<Delegate> list))
                {
                    foreach (Delegate d in list.ToArray())
                    {
                        ((Callback<T>.DispatchDelegate)d)(data);
                    }
                }
            });
        }

        internal static SteamAPICall_t NewCall()
        {
            return new SteamAPICall_t(++lastCall);
        }

        internal static SteamAPICall_t Complete(SteamAPICall_t call, object result)
        {
            pending.Add(() =>
            {
                if (awaiting.Remove(call.m_SteamAPICall, out Action<object> handler))
                {
                    handler(result);
                }
            });
            return call;
        }

        internal static void Await(SteamAPICall_t call, Action<object> handler)
        {
            awaiting[call.m_SteamAPICall] = handler;
        }

        internal static void Forget(SteamAPICall_t call)
        {
            awaiting.Remove(call.m_SteamAPICall);
        }
    }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        public static Callback<T> Create(DispatchDelegate func)
        {
            if (!SteamAPI.Listeners.TryGetValue(typeof(T), out List<Delegate> list))
            {
                SteamAPI.Listeners[typeof(T)] = list = new List<Delegate>();
            }
            list.Add(func);
            // The returned object holds nothing, so the delegate stays registered until EngineLoop
            // resets. In Steamworks.NET, a Callback can be unregistered.
            return new Callback<T>();
        }
    }

    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        APIDispatchDelegate func;
        SteamAPICall_t call;

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T> { func = func };
        }

        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null)
            {
                this.func = func;
            }
            SteamAPI.Forget(call);
            call = hAPICall;
            // bIOFailure is always false here. In Steamworks.NET, it is true when the call failed
            // at the I/O level.
            SteamAPI.Await(hAPICall, result => this.func?.Invoke((T)result, false));
        }
    }
}
