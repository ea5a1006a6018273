using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Dordevel.UI
{
    /// <summary>
    /// Opens screens and panels by type: one found in the scene, else one made from the prefab
    /// Prefab/Hungar/&lt;TypeName&gt;, else a new object. Screens (AbstractScreen) form a history for GoBack;
    /// panels (AbstractPanel) are only shown. A scene load starts afresh.
    /// </summary>
    public static class ScreenController
    {
        public const string PrefabFolder = "Prefab/Hungar/";

        public class ScreenEvent : UnityEvent<IScreen> { }
        public static ScreenEvent CurrentScreenChanged = new ScreenEvent();

        static readonly Dictionary<Type, MonoBehaviour> screens = new Dictionary<Type, MonoBehaviour>();
        static readonly List<IScreen> history = new List<IScreen>();

        static ScreenController()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            screens.Clear();
            history.Clear();
            CurrentScreenChanged.RemoveAllListeners();
        }

        public static IScreen GetCurrentScreen()
        {
            history.RemoveAll(s => (s as MonoBehaviour) == null);
            return history.Count > 0 ? history[history.Count - 1] : null;
        }

        /// <summary>Opens T: a panel is shown; a screen replaces the current one, or goes back to it if it is in the history.</summary>
        public static void Show<T>(object[] args = null) where T : MonoBehaviour, IScreen
        {
            T screen = Get<T>();
            if (!(screen is AbstractScreen))
            {
                screen.Show(args);
                return;
            }
            IScreen current = GetCurrentScreen();
            int index = history.IndexOf(screen);
            if (index >= 0)
                history.RemoveRange(index + 1, history.Count - index - 1);
            else
                history.Add(screen);
            if (current != (IScreen)screen)
                Hide(current);
            screen.Show(args);
            // Show may open another screen itself, which then reports the change.
            if (current != (IScreen)screen && GetCurrentScreen() == (IScreen)screen)
                CurrentScreenChanged.Invoke(screen);
        }

        /// <summary>Starts the history at T: the screens open so far are closed and there is no going back from T.</summary>
        public static void Init<T>(object[] args) where T : MonoBehaviour, IScreen
        {
            T screen = Get<T>();
            IScreen current = GetCurrentScreen();
            history.Clear();
            history.Add(screen);
            if (current != (IScreen)screen)
                Hide(current);
            screen.Show(args);
            if (GetCurrentScreen() == (IScreen)screen)
                CurrentScreenChanged.Invoke(screen);
        }

        /// <summary>Closes the current screen and returns to the one before it; nothing happens at the start of the history.</summary>
        public static void GoBack()
        {
            IScreen current = GetCurrentScreen();
            if (history.Count < 2)
                return;
            history.RemoveAt(history.Count - 1);
            Hide(current);
            IScreen previous = history[history.Count - 1];
            ((AbstractScreen)previous).Return();
            if (GetCurrentScreen() == previous)
                CurrentScreenChanged.Invoke(previous);
        }

        static void Hide(IScreen screen)
        {
            AbstractScreen s = screen as AbstractScreen;
            if (s != null)
                s.Hide();
        }

        static T Get<T>() where T : MonoBehaviour, IScreen
        {
            MonoBehaviour known;
            if (screens.TryGetValue(typeof(T), out known) && known != null)
                return (T)known;
            T screen = UnityEngine.Object.FindObjectOfType<T>();
            if (screen == null)
            {
                GameObject prefab = Resources.Load<GameObject>(PrefabFolder + typeof(T).Name);
                // Screens live in the scene's root object, as on the scene's canvas.
                var roots = UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects();
                Transform canvas = roots.Length > 0 ? roots[0].transform : null;
                if (prefab != null)
                    screen = UnityEngine.Object.Instantiate(prefab, canvas).GetComponentInChildren<T>(true);
                else
                {
                    var go = new GameObject(typeof(T).Name);
                    go.transform.SetParent(canvas, false);
                    screen = go.AddComponent<T>();
                }
            }
            screens[typeof(T)] = screen;
            AbstractScreen s = screen as AbstractScreen;
            if (s != null)
                s.Init();
            return screen;
        }
    }
}
