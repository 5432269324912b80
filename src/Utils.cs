/// <summary>
/// Shared helper types
/// </summary>
public static class Utils
{
    /// <summary>
    /// Parameterless callback, used for events and GUI callbacks
    /// </summary>
    public delegate void CallBack();
}
