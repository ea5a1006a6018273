/// <summary>
/// Tells the player that a mode is not available yet.
/// </summary>
public static class NotAwaibleWindow
{
    public static void Show()
    {
        PopupWindow.Show(Localizator.s("not_available"), Localizator.s("not_available_message"));
    }
}
