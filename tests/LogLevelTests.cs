/*
 * Checks how LogLevel and VerboseAll follow the LogLevel, DebugEnabled and TraceEnabled values
 * under the Vdm key, reading each case through Probe.
 */
using System;
using Microsoft.Extensions.Logging;
using Xunit;

namespace EvteTo.Elbelix.Client.Preferences.Tests
{
    /// <summary>
    /// The log level is read once per process by GroupPolicies' static constructor, so each case
    /// creates GroupPolicies in a new AppDomain, where that constructor runs fresh.
    /// </summary>
    public class LogLevelTests : PolicyRegistry
    {
        /// <summary>
        /// As a MarshalByRefObject, Probe runs Read inside the other domain, and only the returned
        /// tuple crosses back.
        /// </summary>
        public class Probe : MarshalByRefObject
        {
            public (LogLevel, bool) Read()
            {
                var policies = new GroupPolicies();
                return (policies.LogLevel, policies.VerboseAll);
            }
        }

        private static (LogLevel level, bool verbeAll) ReadFresh()
        {
            // The new domain reuses this one's setup so it can load the test assembly, and it is
            // unloaded even when Read throws.
            var domain = AppDomain.CreateDomain("log level", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var probe = (Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName);
                return probe.Read();
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void LevelByNameOrNumberLoweredByTraceOrDebug()
        {
            // The level in this domain is already fixed, so writing Fatal leaves it unchanged;
            // Clear then removes that value.
            var level = new GroupPolicies().LogLevel;
            Set(CU, Vdm, "LogLevel", "Fatal");
            Assert.Equal(level, new GroupPolicies().LogLevel);
            Clear();

            Assert.Equal((LogLevel.Information, false), ReadFresh());
            Set(LM, Vdm, "LogLevel", "Warn");
            Assert.Equal((LogLevel.Warning, false), ReadFresh());
            // The HKCU number 6 beats the HKLM Warn and gives Error. DebugEnabled and then
            // TraceEnabled lower the level further, and the name All gives -1 with VerboseAll
            // true.
            Set(CU, Vdm, "LogLevel", 6);
            Assert.Equal((LogLevel.Error, false), ReadFresh());
            Set(LM, Vdm, "DebugEnabled", 1);
            Assert.Equal((LogLevel.Debug, false), ReadFresh());
            Set(CU, Vdm, "TraceEnabled", 1);
            Assert.Equal((LogLevel.Trace, false), ReadFresh());
            Set(CU, Vdm, "LogLevel", "All");
            Assert.Equal(((LogLevel)(-1), true), ReadFresh());
        }
    }
}
