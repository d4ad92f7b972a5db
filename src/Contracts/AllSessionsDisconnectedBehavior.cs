namespace EvteTo.Elbelix.Client.Contracts
{
    /// <summary>
    /// What the client does once all its sessions are disconnected; read by member name, any case.
    /// </summary>
    public enum AllSessionsDisconnectedBehavior
    {
        Logoff,
        Quit
    }
}
