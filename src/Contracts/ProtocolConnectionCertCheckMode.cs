namespace EvteTo.Elbelix.Client.Contracts
{
    /// <summary>
    /// How the display protocol connection checks its certificate; the registry number is cast straight to it.
    /// </summary>
    public enum ProtocolConnectionCertCheckMode
    {
        Disabled = 0,
        ThumbprintVerification = 1,
        PkiVerification = 2
    }
}
