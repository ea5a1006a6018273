using UnityEngine;

namespace Dordevel.UI
{
    /// <summary>An overlay (e.g. the top bar): shown by ScreenController, never part of its history.</summary>
    public abstract class AbstractPanel : MonoBehaviour, IScreen
    {
        public virtual void Show(object[] args = null)
        {
            gameObject.SetActive(true);
        }
    }
}
