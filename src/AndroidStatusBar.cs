/// <summary>
/// Remembers how the app wants the Android status bar shown. There is no status bar to change
/// off Android, so only the state is kept.
/// </summary>
public static class AndroidStatusBar
{
    public enum States
    {
        Visible,
        Hidden,
    }

    public static States statusBarState = States.Visible;
}
