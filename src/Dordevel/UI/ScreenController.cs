using UnityEngine;
using UnityEngine.Events;

namespace Dordevel.UI
{
    public static class ScreenController
    {
        public class ScreenEvent : UnityEvent<IScreen> { }
        public static ScreenEvent CurrentScreenChanged = new ScreenEvent();
        public static IScreen GetCurrentScreen() { return null; }
        public static void GoBack() { }
        public static void Init<T>(object[] args) where T : MonoBehaviour, IScreen { }
        public static void Show<T>(object[] args = null) where T : MonoBehaviour, IScreen { }
    }
}
