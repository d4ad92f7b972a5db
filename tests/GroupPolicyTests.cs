/*
 * Checks GroupPolicy on its own: where a value is looked up and in which order, how it converts to
 * the requested type, what an absent or unconvertible value gives, and that an instance keeps its
 * first read.
 */
using System.Linq;
using System.Net;
using Microsoft.Win32;
using Xunit;

namespace EvteTo.Elbelix.Client.Preferences.Tests
{
    public class GroupPolicyTests : PolicyRegistry
    {
        /// <summary>
        /// Builds a new GroupPolicy on each call, so it reads the registry as it is now.
        /// </summary>
        private static string Read(GroupPolicy.RegScope scope = GroupPolicy.RegScope.ALL) => new GroupPolicy(Client, "ServerURL", scope).GetValue();

        [Fact]
        public void FirstLocationWinsInOrderWithinScope()
        {
            // The order traced below is HKCU policies, HKLM policies, HKCU software, HKLM
            // software. A Policies value beats any Software value, HKCU beats HKLM within one
            // prefix, and a scope searches only its own hive.
            Assert.Equal("", Read());
            Set(LM, Client, "ServerURL", "lm-software");
            Assert.Equal("lm-software", Read());
            Set(CU, Client, "ServerURL", "cu-software");
            Assert.Equal("cu-software", Read());
            Set(LM, Client, "ServerURL", "lm-policies", Policies);
            Assert.Equal("lm-policies", Read());
            Assert.Equal("cu-software", Read(GroupPolicy.RegScope.HKCU));
            Set(CU, Client, "ServerURL", "cu-policies", Policies);
            Assert.Equal("cu-policies", Read());
            Assert.Equal("lm-policies", Read(GroupPolicy.RegScope.HKLM));
        }

        [Fact]
        public void ConvertsAndDefaults()
        {
            // A DWORD of 1 converts to true, the string 30 to the number 30, and an enum comes
            // from its name or its number.
            SetClient("Flag", 1);
            SetClient("Number", "30");
            SetClient("ModeName", "PkiVerification");
            SetClient("ModeNumber", 1);
            Assert.True(new GroupPolicy(Client, "Flag").GetValue<bool>());
            Assert.Equal(30, new GroupPolicy(Client, "Number").GetValue<int>());
            Assert.Equal(Contracts.ProtocolConnectionCertCheckMode.PkiVerification, new GroupPolicy(Client, "ModeName").GetValue<Contracts.ProtocolConnectionCertCheckMode>());
            Assert.Equal(Contracts.ProtocolConnectionCertCheckMode.ThumbprintVerification, new GroupPolicy(Client, "ModeNumber").GetValue<Contracts.ProtocolConnectionCertCheckMode>());
            // An absent value gives the default passed in, or null without one; an absent string
            // gives empty.
            Assert.Equal(7, new GroupPolicy(Client, "Absent").GetValue<int>(7));
            Assert.Null(new GroupPolicy(Client, "Absent").GetValue<int>());
            Assert.Equal("", new GroupPolicy(Client, "Absent").GetValue());
        }

        [Fact]
        public void FailedConversionGivesDefault()
        {
            SetClient("Number", "thirty");
            var policy = new GroupPolicy(Client, "Number");
            // A string that fails to convert gives false with a null value, and GetValue then uses
            // the default.
            Assert.False(policy.TryGetValue<int>(out var value));
            Assert.Null(value);
            Assert.Equal(5, new GroupPolicy(Client, "Number").GetValue<int>(5));
        }

        [Fact]
        public void FirstReadIsCached()
        {
            SetClient("ServerURL", "first");
            var policy = new GroupPolicy(Client, "ServerURL");
            Assert.Equal("first", policy.GetValue());
            SetClient("ServerURL", "second");
            // The instance keeps its first result; only a new GroupPolicy sees the second value.
            Assert.Equal("first", policy.GetValue());
            Assert.Equal("second", Read());
        }

        [Fact]
        public void SecretBecomesSecureString()
        {
            SetClient("Password", "p@ss wörd");
            // NetworkCredential turns the SecureString back into text for the comparison, keeping
            // the space and the non-ASCII letter.
            Assert.Equal("p@ss wörd", new NetworkCredential("", new GroupPolicies().Password).Password);
            Assert.Null(new GroupPolicy(Client, "Absent").GetSecureValue());
        }

        [Fact]
        public void MultiStringValue()
        {
            SetClient("DeniedMacAddressList", new[] { "00-11-22-33-44-55", "66-77-88-99-AA-BB" });
            Assert.Equal(new[] { "00-11-22-33-44-55", "66-77-88-99-AA-BB" }, new GroupPolicies().DeniedMacAddressList);
        }

        [Fact]
        public void ListFromSubkeyValues()
        {
            Assert.Null(new GroupPolicies().ServersTrustedForDelegation);
            // The HKLM entry drops out once HKCU has entries, so the two hives' lists are not
            // merged; the sort makes the order of values irrelevant.
            Set(LM, Security + @"\BrokersTrustedForDelegation", "1", "lm.example.test");
            Set(CU, Security + @"\BrokersTrustedForDelegation", "a", "one.example.test");
            Set(CU, Security + @"\BrokersTrustedForDelegation", "b", "two.example.test");
            Assert.Equal(new[] { "one.example.test", "two.example.test" }, new GroupPolicies().ServersTrustedForDelegation.OrderBy(s => s));
        }

        [Fact]
        public void GeneralKeyFromHiveRoot()
        {
            // With IsGeneralRegistry the key is looked up at the hive root, so the copy under
            // software\ is not found. This instance keeps that empty first read, so the later
            // checks build new ones.
            var policy = new GroupPolicy(GeneralKey, "Value") { IsGeneralRegistry = true };
            Set(CU, GeneralKey, "Value", "software", Software);
            Assert.Equal("", policy.GetValue());
            Set(LM, GeneralKey, "Value", "lm", "");
            Set(CU, GeneralKey, "Value", "cu", "");
            Assert.Equal("cu", new GroupPolicy(GeneralKey, "Value") { IsGeneralRegistry = true }.GetValue());
            Assert.Equal("lm", new GroupPolicy(GeneralKey, "Value", GroupPolicy.RegScope.HKLM) { IsGeneralRegistry = true }.GetValue());
        }
    }
}
