namespace Dordevel.UI
{
    public interface IScreen
    {
    }
}
