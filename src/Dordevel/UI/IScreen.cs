/*
 * Contract for a screen that is shown with an optional array of arguments.
 */
namespace Dordevel.UI
{
    public interface IScreen
    {
        void Show(object[] args = null);
    }
}
