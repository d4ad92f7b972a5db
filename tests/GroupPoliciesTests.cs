/*
 * Checks what each GroupPolicies property gives for values written into the test registry: which
 * hive each policy is read from, its default when absent, and how out-of-range or unknown values
 * are handled. Each test writes its values first, then builds a new GroupPolicies, and builds
 * another after further writes, so every assertion sees the registry as it stands at that point.
 */
using System;
using System.Drawing;
using System.IO;
using EvteTo.Elbelix.Client.Contracts;
using Xunit;

namespace EvteTo.Elbelix.Client.Preferences.Tests
{
    /// <summary>
    /// Inheriting PolicyRegistry gives the Set helpers and key paths, and its constructor and
    /// Dispose run Clear. xUnit builds a new instance for each test, so every test starts without
    /// the client's keys.
    /// </summary>
    public class GroupPoliciesTests : PolicyRegistry
    {
        private const string RdpSettings = Client + @"\RDP Settings";

        [Fact]
        public void StringPoliciesAndTheirScopes()
        {
            SetClient("ServerURL", "https://broker.example.test");
            SetClient("MRBroker", "user-broker");
            Set(LM, Client + @"\AuthLabel", "UsernameLabel", "machine label");
            var policies = new GroupPolicies();
            Assert.Equal("https://broker.example.test", policies.ServerURL);
            // MRBroker exists only in HKCU and the label only in HKLM, so both properties are
            // empty: each is read from the other hive alone, as the writes below confirm.
            Assert.Equal("", policies.DefaultServer);
            Assert.Equal("", policies.UsernameLabel);
            SetClient("MRBroker", "machine-broker", LM);
            Set(CU, Client + @"\AuthLabel", "UsernameLabel", "user label");
            policies = new GroupPolicies();
            Assert.Equal("machine-broker", policies.DefaultServer);
            Assert.Equal("user label", policies.UsernameLabel);
        }

        /// <summary>
        /// Named layouts match in any case, and a size needs a positive number on both sides of the
        /// x. Null means nothing is written, and every rejected string, including the bare name
        /// Custom, leaves the property null.
        /// </summary>
        [Theory]
        [InlineData("fullscreen", DesktopLayout.FullScreen)]
        [InlineData("MULTIMONITOR", DesktopLayout.MultiMonitor)]
        [InlineData("windowLarge", DesktopLayout.WindowLarge)]
        [InlineData("windowSmall", DesktopLayout.WindowSmall)]
        [InlineData("1280x800", DesktopLayout.Custom)]
        [InlineData(null, null)]
        [InlineData("", null)]
        [InlineData("tiny", null)]
        [InlineData("3", null)]
        [InlineData("Custom", null)]
        [InlineData("1280x", null)]
        [InlineData("x800", null)]
        [InlineData("0x600", null)]
        [InlineData("-5x10", null)]
        public void DesktopLayoutNamedOrCustomSize(string value, DesktopLayout? expected)
        {
            if (value != null)
            {
                SetClient("DesktopLayout", value);
            }
            Assert.Equal(expected, new GroupPolicies().DesktopLayout);
        }

        [Fact]
        public void LockedScreenSizeNeedsWidthAndHeight()
        {
            // With only the width written, the size stays null; it appears once both values exist.
            SetClient("LockedGuestWidth", 1024);
            Assert.Null(new GroupPolicies().LockedScreenSize);
            SetClient("LockedGuestHeight", 768);
            Assert.Equal(new Size(1024, 768), new GroupPolicies().LockedScreenSize);
        }

        [Fact]
        public void FlagsAndTheirScopes()
        {
            // Defaults with nothing written: AlwaysOnTop is null, TabletMode reads false and
            // UsbVirtualChannelEnabled reads true.
            var policies = new GroupPolicies();
            Assert.Null(policies.AlwaysOnTop);
            Assert.False(policies.TabletMode);
            Assert.True(policies.UsbVirtualChannelEnabled);
            SetClient("AlwaysOnTop", 1);
            SetClient("EnableUsbVirtualChannelOnClient", 0);
            // DisableWallpaper goes to HKLM and EnableFIPSMode to HKCU, the hives these policies
            // do not read, so both stay null below.
            Set(LM, RdpSettings, "DisableWallpaper", 1);
            Set(CU, Security, "EnableFIPSMode", 1);
            Set(LM, @"Microsoft\Windows\CurrentVersion\Policies\System", "DontDisplayLastUserName", 1);
            Set(CU, @"Microsoft\Windows\CurrentVersion\ImmersiveShell", "TabletMode", 1);
            policies = new GroupPolicies();
            Assert.True(policies.AlwaysOnTop);
            Assert.False(policies.UsbVirtualChannelEnabled);
            Assert.Null(policies.RdpDisableWallpaper);
            Assert.Null(policies.EnableFIPSMode);
            Assert.True(policies.DontDisplayLastUserName);
            Assert.True(policies.TabletMode);
            // Moving each value to the other hive makes it count, and a written 0 gives false
            // rather than null.
            Set(CU, RdpSettings, "DisableWallpaper", 0);
            Set(LM, Security, "EnableFIPSMode", 1);
            policies = new GroupPolicies();
            Assert.False(policies.RdpDisableWallpaper);
            Assert.True(policies.EnableFIPSMode);
        }

        /// <summary>
        /// Gathers the six unsigned number policies into one tuple, so a single Assert.Equal
        /// compares them all; DecoderImageCacheSize comes from the value named
        /// DecoderImageCacheSizeKB.
        /// </summary>
        private static (uint, uint, uint, uint, uint, uint) Numbers(GroupPolicies policies) => (policies.BENITTcpConnectCount,
            policies.BENITUdpSendCount, policies.MouseMoveMaxLatencyMsec, policies.BlastCloseTimeoutMsec, policies.DecoderImageCacheSize,
            policies.ProxyFailoverPingTimeoutSec);

        [Fact]
        public void NumbersDefaultsAndRanges()
        {
            var policies = new GroupPolicies();
            // MaxDebugLogs has no default and is null.
            Assert.Equal((1u, 0u, 0u, 2000u, 256000u, 0u), Numbers(policies));
            Assert.Null(policies.MaxDebugLogs);
            // Every value here is accepted as written, giving (20, 1, 50, 0, 1000, 7); the two
            // HKLM writes show that those policies read the machine hive.
            SetClient("BENITTcpConnectCount", 20);
            SetClient("BENITUdpSendCount", 1);
            SetClient("MouseMoveMaxLatencyMsec", 50, LM);
            SetClient("BlastCloseTimeoutMsec", 0);
            SetClient("DecoderImageCacheSizeKB", 1000, LM);
            SetClient("ProxyFailoverPingTimeoutSec", 7);
            Set(LM, Vdm + @"\Log", "MaxDebugLogs", 5);
            Set(CU, Vdm + @"\Dump", "GlobalMaxDumpCount", 3);
            Set(CU, RdpSettings, "ColorDepth", 16);
            policies = new GroupPolicies();
            Assert.Equal((20u, 1u, 50u, 0u, 1000u, 7u), Numbers(policies));
            Assert.Equal((5, 3u, 16), (policies.MaxDebugLogs, policies.GlobalMaxDumpCount, policies.RdpColorDepth));
            // Out-of-range values 21, 21, 51 and 60001 send the first four back to their defaults
            // (1, 0, 0, 2000). DecoderImageCacheSizeKB, now 1000 in both hives, stays 1000, and
            // the proxy timeout keeps 7.
            SetClient("BENITTcpConnectCount", 21);
            SetClient("BENITUdpSendCount", 21);
            SetClient("MouseMoveMaxLatencyMsec", 51, LM);
            SetClient("BlastCloseTimeoutMsec", 60001);
            SetClient("DecoderImageCacheSizeKB", 1000);
            policies = new GroupPolicies();
            Assert.Equal((1u, 0u, 0u, 2000u, 1000u, 7u), Numbers(policies));
        }

        [Theory]
        [InlineData(0, CertificateVerifyMode.FullSecurity)]
        [InlineData(1, CertificateVerifyMode.ThumbprintOnly)]
        [InlineData(2, CertificateVerifyMode.NoSecurity)]
        [InlineData(3, null)]
        public void CertificateVerificationMapsNumbers(int value, CertificateVerifyMode? expected)
        {
            Set(CU, Security, "CertCheckMode", value);
            Assert.Equal(expected, new GroupPolicies().CertificateVerification);
        }

        [Fact]
        public void ModesByNumberOrName()
        {
            var policies = new GroupPolicies();
            Assert.Null(policies.CertificateVerification);
            Assert.Null(policies.ProtocolCertCheckMode);
            Assert.Null(policies.AppReconnectBehavior);
            Assert.Null(policies.AllSessionsDisconnectedBehavior);
            // The number 9 has no enum member, yet it is kept as that cast value, while the two
            // behaviour names match in any case.
            Set(CU, Security, "ProtocolConnectionCertCheckMode", 9);
            SetClient("AppSessionReconnectBehavior", "always");
            SetClient("AllSessionsDisconnectedBehavior", "QUIT");
            policies = new GroupPolicies();
            Assert.Equal((ProtocolConnectionCertCheckMode)9, policies.ProtocolCertCheckMode);
            Assert.Equal(ApplicationReconnectBehavior.Always, policies.AppReconnectBehavior);
            Assert.Equal(AllSessionsDisconnectedBehavior.Quit, policies.AllSessionsDisconnectedBehavior);
            // An unknown name does not fall back to null: the read throws ArgumentException.
            SetClient("AppSessionReconnectBehavior", "sometimes");
            Assert.Throws<ArgumentException>(() => new GroupPolicies().AppReconnectBehavior);
        }

        [Fact]
        public void NtlmFallbackAndServers()
        {
            const string ntlm = Security + @"\NTLMAuthentication";
            // AllowKerberosFallBackToNTLM alone leaves AllowFallBackToNTLM false; it turns true
            // only once AllowNTLMAuthentication is also 1.
            Set(CU, ntlm, "AllowKerberosFallBackToNTLM", 1);
            // The server list is made of this subkey's values; the value name 1 does not appear in
            // it.
            Set(CU, ntlm + @"\ServersAlwaysUseNTLM", "1", "legacy.example.test");
            var policies = new GroupPolicies();
            Assert.False(policies.AllowFallBackToNTLM);
            Assert.Equal(new[] { "legacy.example.test" }, policies.ServersAlwaysUseNTLM);
            Set(CU, ntlm, "AllowNTLMAuthentication", 1);
            Assert.True(new GroupPolicies().AllowFallBackToNTLM);
            // With AllowNTLMAuthentication at 0, the fallback is false and the server list is
            // null, although its subkey still exists.
            Set(CU, ntlm, "AllowNTLMAuthentication", 0);
            policies = new GroupPolicies();
            Assert.False(policies.AllowFallBackToNTLM);
            Assert.Null(policies.ServersAlwaysUseNTLM);
        }

        [Fact]
        public void DisabledFeaturesBySemicolonList()
        {
            var policies = new GroupPolicies();
            Assert.True(policies.CanDisableAVBuffering);
            Assert.True(policies.LoginScreenLongevityEnabled);
            // The list holds an unknown name and an entry with a leading space. Only AVBuffering
            // is reported disabled, the unknown name raises no error, and
            // LoginScreenLongevityEnabled stays true.
            SetClient("DisabledFeatures", "Other;AVBuffering; LoginScreenLongevity");
            policies = new GroupPolicies();
            Assert.True(policies.IsFeatureDisabled(Features.AVBuffering));
            Assert.False(policies.CanDisableAVBuffering);
            Assert.True(policies.LoginScreenLongevityEnabled);
        }

        [Fact]
        public void ErrorFooterTextFromFileCut()
        {
            Assert.Equal("", new GroupPolicies().ErrorFooterText);
            var file = Path.GetTempFileName();
            try
            {
                // A 2100-character file is cut to its first 2048 characters: the 2000 a's and 48
                // of the 100 b's.
                File.WriteAllText(file, new string('a', 2000) + new string('b', 100));
                SetClient("ErrorFooterTextFile", file);
                Assert.Equal(new string('a', 2000) + new string('b', 48), new GroupPolicies().ErrorFooterText);
                // Once the named file is gone, the text is empty again; File.Delete in the finally
                // block does not fail on the missing file.
                File.Delete(file);
                Assert.Equal("", new GroupPolicies().ErrorFooterText);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
