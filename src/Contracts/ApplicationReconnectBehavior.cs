namespace EvteTo.Elbelix.Client.Contracts
{
    /// <summary>
    /// What the client does with application sessions on reconnect; read by member name, any case.
    /// </summary>
    public enum ApplicationReconnectBehavior
    {
        Ask,
        Always,
        Never
    }
}
