namespace EvteTo.Elbelix.Client.Contracts
{
    /// <summary>
    /// The window layout of a desktop session, as set by the DesktopLayout policy.
    /// </summary>
    public enum DesktopLayout
    {
        FullScreen,
        MultiMonitor,
        WindowLarge,
        WindowSmall,
        Custom
    }
}
