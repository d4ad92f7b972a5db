namespace EvteTo.Elbelix.Client.Contracts
{
    /// <summary>
    /// How the client verifies a server certificate; GroupPolicies maps the CertCheckMode number to it.
    /// </summary>
    public enum CertificateVerifyMode
    {
        FullSecurity,
        ThumbprintOnly,
        NoSecurity
    }
}
