using UnityEngine;

namespace Dordevel.UI
{
    public abstract class AbstractPanel : MonoBehaviour, IScreen
    {
        public virtual void Show(object[] args = null) { }
    }
}
