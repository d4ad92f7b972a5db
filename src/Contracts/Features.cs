namespace EvteTo.Elbelix.Client.Contracts
{
    /// <summary>
    /// Client features that an administrator can turn off by listing their names, separated by ';', in the DisabledFeatures policy.
    /// </summary>
    public enum Features
    {
        AVBuffering,
        LoginScreenLongevity
    }
}
