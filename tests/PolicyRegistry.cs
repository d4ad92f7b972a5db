/*
 * Gives all tests one registry to write to, which is why the assembly attribute turns off parallel
 * runs: otherwise tests would clear and overwrite each other's keys. The static constructor points
 * the machine hive at a fresh folder, each test instance clears the keys when built and disposed,
 * and Set and SetClient write single values.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvteTo.Elbelix.Client.Preferences.Tests
{
    /// <summary>
    /// Writes the values a test needs into Mono's registry and removes the client's keys before and
    /// after each test. HKLM is kept in a folder of this run's own.
    /// </summary>
    public abstract class PolicyRegistry : IDisposable
    {
        public const string Vdm = @"EvteTo, Inc.\EvteTo VDM";
        public const string Client = Vdm + @"\Client";
        public const string Security = Client + @"\Security";
        public const string Policies = @"software\Policies\";
        public const string Software = @"software\";
        public const string GeneralKey = "Elbelix General Test";
        private const string WindowsSystem = @"software\Microsoft\Windows\CurrentVersion\Policies\System";
        private const string ImmersiveShell = @"software\Microsoft\Windows\CurrentVersion\ImmersiveShell";

        public static readonly RegistryHive CU = RegistryHive.CurrentUser, LM = RegistryHive.LocalMachine;

        static PolicyRegistry()
        {
            // The folder is deleted and recreated so that HKLM starts empty on each run, and the
            // variable is set before any test opens a key.
            var machineStore = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "hklm");
            if (Directory.Exists(machineStore))
            {
                Directory.Delete(machineStore, true);
            }
            Directory.CreateDirectory(machineStore);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", machineStore);
        }

        protected PolicyRegistry() => Clear();

        public void Dispose() => Clear();

        public static void Clear()
        {
            foreach (var hive in new[] { CU, LM })
            {
                using var root = RegistryKey.OpenBaseKey(hive, RegistryView.Default);
                // Each tree is removed with throwOnMissingSubKey false, so an absent key is fine.
                // Under the shared Windows keys, only the two test values are deleted, and ?.
                // skips a key that does not exist.
                root.DeleteSubKeyTree(Policies + @"EvteTo, Inc.", false);
                root.DeleteSubKeyTree(Software + @"EvteTo, Inc.", false);
                root.DeleteSubKeyTree(GeneralKey, false);
                root.DeleteSubKeyTree(Software + GeneralKey, false);
                using (var system = root.OpenSubKey(WindowsSystem, true)) system?.DeleteValue("DontDisplayLastUserName", false);
                using (var shell = root.OpenSubKey(ImmersiveShell, true)) shell?.DeleteValue("TabletMode", false);
            }
        }

        /// <summary>Sets a value under software\KEY (or another prefix) of the hive.</summary>
        public static void Set(RegistryHive hive, string key, string name, object value, string prefix = Software)
        {
            // CreateSubKey opens the key or creates the whole path. SetValue stores an int as a
            // DWORD, a string as a string and a string array as a multi-string, so Set(CU, Client,
            // "X", 1) writes a DWORD under software\EvteTo, Inc.\EvteTo VDM\Client.
            using var root = RegistryKey.OpenBaseKey(hive, RegistryView.Default);
            using var subKey = root.CreateSubKey(prefix + key);
            subKey.SetValue(name, value);
        }

        /// <summary>
        /// Writes under the client key, in HKCU unless a hive is given.
        /// </summary>
        public static void SetClient(string name, object value, RegistryHive? hive = null) => Set(hive ?? CU, Client, name, value);
    }
}
