/*
 * Runs registered callbacks on shared timers from one hidden, persistent GameObject. Each
 * UpdaterType owns a list of actions and at most one coroutine. AddListener creates the object on
 * first use and starts a type's coroutine when it has none. That coroutine calls every action,
 * waits the type's delay, and ends once the list is empty. An action that throws is dropped:
 * quietly for ActionDisableExeption, with a logged error for anything else.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GlobalUpdater : MonoBehaviour
{
    public delegate void UpdateAction();

    public enum UpdaterType
    {
        Update,
        FixedUpdate,
        Seconds100ms,
        Seconds100msRealtime,
        Seconds1000msRealtime,
    }



    private static GlobalUpdater _instance;

    /// <summary>
    /// One entry per UpdaterType, filled by Init through the casts 0..count-1. This relies on the
    /// enum values running consecutively from 0.
    /// </summary>
    private Dictionary<UpdaterType, PairCoroutineList> _items;


    /// <summary>
    /// An action throws this to unregister itself without an error being logged.
    /// </summary>
    public class ActionDisableExeption : Exception
    { }

    public static void Init()
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("GlobalUpdater");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<GlobalUpdater>();

            int updatersCount = Enum.GetValues(typeof(UpdaterType)).Length;

            _instance._items = new Dictionary<UpdaterType, PairCoroutineList>();
            for (int i = 0; i < updatersCount; i++)
            {
                _instance._items.Add((UpdaterType)i, new PairCoroutineList());
            }
        }
    }

    public static void AddUpdateListener(UpdateAction action)
    {
        AddListener(UpdaterType.Update, action);
    }

    public static void AddFixedUpdateListener(UpdateAction action)
    {
        AddListener(UpdaterType.FixedUpdate, action);
    }

    public static void AddListener(UpdaterType updateType, UpdateAction action)
    {
        // Does nothing after the first call.
        Init();

        _instance._items[updateType].Actions.Add(action);

        // Coroutine is null only before the first listener, or after the list emptied and the loop
        // finished. A type therefore never runs two loops.
        if (_instance._items[updateType].Coroutine == null)
        {
            YieldOrCustomYieldInstruction delay;

            switch (updateType)
            {
                case UpdaterType.Update:
                    // Update listeners run once per frame at the frame's end, not in the regular
                    // Update pass.
                    delay = new YieldOrCustomYieldInstruction(new WaitForEndOfFrame());
                    break;
                case UpdaterType.FixedUpdate:
                    delay = new YieldOrCustomYieldInstruction(new WaitForFixedUpdate());
                    break;
                case UpdaterType.Seconds100ms:
                    // Seconds100ms follows scaled time and stalls while Time.timeScale is 0; the
                    // Realtime types keep ticking.
                    delay = new YieldOrCustomYieldInstruction(new WaitForSeconds(0.1f));
                    break;
                case UpdaterType.Seconds100msRealtime:
                    delay = new YieldOrCustomYieldInstruction(new WaitForSecondsRealtime(0.1f));
                    break;
                case UpdaterType.Seconds1000msRealtime:
                    delay = new YieldOrCustomYieldInstruction(new WaitForSecondsRealtime(1.0f));
                    break;
                default:
                    _instance._items[updateType].Actions.RemoveAt(_instance._items[updateType].Actions.Count - 1);
                    return;
            }
            // StartCoroutine runs the loop at once up to its first yield, so the new action is
            // first called inside this AddListener call.
            _instance._items[updateType].Coroutine = _instance.StartCoroutine(_instance.UpdateCoroutine(delay, _instance._items[updateType]));
        }
    }


    public static void RemoveListener(UpdateAction action)
    {
        if (_instance == null)
            return;

        for (int i = 0; i < _instance._items.Count; i++)
        {
            // Stops at the first type whose list held the action. An action registered under
            // several types loses only its first registration, in enum order.
            if (RemoveListener(_instance._items[(UpdaterType)i], action))
                break;
        }
    }

    public static void RemoveListener(UpdaterType updateType, UpdateAction action)
    {
        if (_instance == null)
            return;

        RemoveListener(_instance._items[updateType], action);
    }

    /// <summary>
    /// List.Remove deletes only the first matching delegate. An action added twice to one type is
    /// called twice per tick until it is removed twice.
    /// </summary>
    private static bool RemoveListener(PairCoroutineList item, UpdateAction action)
    {
        if (item.Actions.Contains(action))
        {
            item.Actions.Remove(action);
            return true;
        }
        return false;
    }

    private IEnumerator UpdateCoroutine(YieldOrCustomYieldInstruction delay, PairCoroutineList item)
    {
        // Checked after each delay. When the list is empty the loop ends and Coroutine is cleared,
        // so the next AddListener starts a fresh loop.
        while (item.Actions.Count > 0)
        {
            for (int a = 0; a < item.Actions.Count; a++)
            {
                try
                {
                    UpdateAction action = item.Actions[a];
                    action();
                    // An action that removed itself (or one before it) shifted the next one into its place.
                    if (a >= item.Actions.Count || item.Actions[a] != action)
                        a--;
                }
                catch (ActionDisableExeption)
                {
                    // Removal shifts later actions down one slot; the decrement makes the loop
                    // revisit this index so none is skipped.
                    item.Actions.RemoveAt(a);
                    a--;

                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    item.Actions.RemoveAt(a);
                    a--;
                }
            }
            // WaitForSecondsRealtime is a CustomYieldInstruction and the other delays are
            // YieldInstructions; the wrapper records which kind it holds.
            if (delay.IsCustom)
                yield return delay.GetCustomYieldInstruction();
            else
                yield return delay.GetYieldInstruction();
        }
        item.Coroutine = null;
    }


    public class YieldOrCustomYieldInstruction
    {
        private object _instruction;
        private bool _isCustom;

        public YieldOrCustomYieldInstruction(YieldInstruction instruction)
        {
            _instruction = instruction;
            _isCustom = false;
        }

        public YieldOrCustomYieldInstruction(CustomYieldInstruction instruction)
        {
            _instruction = instruction;
            _isCustom = true;
        }

        public bool IsCustom { get { return _isCustom; } }

        public YieldInstruction GetYieldInstruction()
        {
            return _instruction as YieldInstruction;
        }

        public CustomYieldInstruction GetCustomYieldInstruction()
        {
            return _instruction as CustomYieldInstruction;
        }
    }

    private class PairCoroutineList
    {
        public Coroutine Coroutine;
        public List<UpdateAction> Actions;

        public PairCoroutineList()
        {
            Coroutine = null;
            Actions = new List<UpdateAction>();
        }
    }
}
