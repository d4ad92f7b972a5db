/*
 * Reads one registry value, or the values under a subkey, by walking an ordered list of hive and
 * path locations and returning the first hit, then converts it to the type the caller asks for.
 * Scope limits which hives are consulted, and IsGeneralRegistry swaps the policies-then-software
 * list for the bare hive roots. The typed getters all go through TryGetValue, which stores the
 * first converted result in Data and Present, and through TryCastValue. GetValues skips that cache
 * and reads the registry on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Security;


namespace EvteTo.Elbelix.Client.Preferences
{
    public class GroupPolicy
    {
        /// <summary>
        /// Flag values combine, so ALL (3) lets both the CurrentUser and LocalMachine entries of a
        /// location list be consulted.
        /// </summary>
        [Flags]
        public enum RegScope
        {
            HKCU = 1,
            HKLM = 2,
            ALL = HKCU | HKLM
        }

        // checks policies then software.  checks hkcu then hklm.  checks 64 and then 32 if procees is 64 bit
        private static (RegistryHive hive, string path, bool includeRegistry32)[] policyLocations =
        {
            (RegistryHive.CurrentUser, @"software\Policies\", false),           // turbo locations, skip the 64/32 bit
            (RegistryHive.LocalMachine, @"software\Policies\", false),
            (RegistryHive.CurrentUser, @"software\", Environment.Is64BitProcess),
            (RegistryHive.LocalMachine, @"software\", Environment.Is64BitProcess)
        };

        // checks hkcu then hklm, 64 bit view only
        private static (RegistryHive hive, string path, bool includeRegistry32)[] generalLocations =
        {
            (RegistryHive.CurrentUser, "", false),                          // turbo locations, skip the 64/32 bit
            (RegistryHive.LocalMachine, "", false)
        };

        public RegScope Scope;

        /// <summary>
        /// Null until the first TryGetValue; after that, TryGetValue returns Data without touching
        /// the registry or converting again.
        /// </summary>
        public bool? Present { get; private set; }
        public object Data { get; private set; }
        public bool IsGeneralRegistry { get; set; }
        public string KeyName { get; private set; }
        public string ValueName { get; private set; }

        public GroupPolicy(string keyName, string valueName, RegScope scope = RegScope.ALL)
        {
            KeyName = keyName;
            ValueName = valueName;
            Scope = scope;
        }

        //
        // gets the value of the registry item at any of the known locations
        //
        private object GetRegistryValue()
        {
            // Each tuple names one hive, so at most one of the two Scope checks below applies to
            // it, and the list order decides which location wins.
            foreach (var (hive, path, includeRegistry32) in IsGeneralRegistry ? generalLocations : policyLocations)
            {
                if (Scope.HasFlag(RegScope.HKCU) && hive == RegistryHive.CurrentUser)
                {
                    // The Default view is tried first; the 32-bit view is tried only for software\
                    // entries when the process is 64-bit, so a value found only in the 32-bit view
                    // is still returned.
                    if (GetRegistryValue(hive, path, RegistryView.Default, out var value) ||
                        (includeRegistry32 && GetRegistryValue(hive, path, RegistryView.Registry32, out value)))
                    {
                        return value;
                    }
                }


                if (Scope.HasFlag(RegScope.HKLM) && hive == RegistryHive.LocalMachine)
                {
                    if (GetRegistryValue(hive, path, RegistryView.Default, out var value) ||
                        (includeRegistry32 && GetRegistryValue(hive, path, RegistryView.Registry32, out value)))
                    {
                        return value;
                    }
                }
            }
            // Null means no permitted location held the value.
            return null;
        }

        /// <summary>
        /// Reports success only for a non-null value; any exception while opening or reading, such
        /// as a denied key, is swallowed and counts as not found. For example, "software\Policies\"
        /// + "Foo" opens software\Policies\Foo and reads ValueName from it.
        /// </summary>
        private bool GetRegistryValue(RegistryHive hive, string path, RegistryView view, out object value)
        {
            value = null;
            RegistryKey baseKey = null, regKeyValue = null;
            try
            {
                baseKey = RegistryKey.OpenBaseKey(hive, view);
                if (baseKey != null)
                {
                    regKeyValue = baseKey.OpenSubKey(path + KeyName);
                    if (regKeyValue != null)
                    {
                        value = regKeyValue.GetValue(ValueName, null);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Both keys are closed even when opening or reading threw partway through.
                regKeyValue?.Close();
                baseKey?.Close();
            }
            return value != null;
        }

        /// <summary>
        /// Get multiple values
        /// </summary>
        private bool GetRegistryValues<T>(RegistryHive hive, string path, RegistryView view, out List<T> values)
        {
            values = null;
            RegistryKey baseKey = null, regKeyValue = null;
            try
            {
                baseKey = RegistryKey.OpenBaseKey(hive, view);
                if (baseKey != null)
                {
                    // Here ValueName names a subkey under KeyName, and every value inside that
                    // subkey becomes one list item.
                    regKeyValue = baseKey.OpenSubKey(path + KeyName + @"\" + ValueName);
                    if (regKeyValue != null)
                    {
                        values = new List<T>();

                        foreach (string itemName in regKeyValue.GetValueNames())
                        {
                            object itemValue = regKeyValue.GetValue(itemName);
                            // Items that fail conversion or convert to null are skipped without
                            // affecting the rest.
                            if (TryCastValue<T>(itemValue, out object value) && value != null)
                            {
                                values.Add((T)value);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                regKeyValue?.Close();
                baseKey?.Close();
            }
            // Returns true once the subkey exists, even when the list is empty.
            return values != null;
        }

        public bool TryGetValue<T>(out object value)
        {
            if (Present != null)
            {
                value = Data;
                return true;
            }

            // A missing value gives null, which TryCastValue accepts as a successful conversion,
            // so this returns true with a null value.
            bool isConverted = TryCastValue<T>(GetRegistryValue(), out value);

            Data = value;
            // Present is false both when nothing was found and when conversion failed, since a
            // failed conversion leaves value null.
            Present = Data != null;
            return isConverted;
        }

        public bool TryCastValue<T>(object obj, out object value)
        {

            Type targetType = typeof(T);
            value = null;
            bool valueSet = false;
            try
            {
                if (obj == null)
                {
                    valueSet = true;
                    // leave null
                }
                else if (obj.GetType() == targetType)
                {
                    valueSet = true;
                    value = obj;
                }
                else if (targetType.IsAssignableFrom(obj.GetType()))
                {
                    valueSet = true;
                    value = obj;
                }
                else if (targetType.IsEnum)
                {
                    // A name match is tried first, then an integer. For example, a DWORD of 2
                    // gives "2", which is not an enum name, so it is parsed and becomes the member
                    // with value 2.
                    string s = obj.ToString();
                    if (Enum.IsDefined(targetType, s))
                    {
                        valueSet = true;
                        value = Enum.Parse(targetType, s);
                    }
                    else
                    {
                        if (int.TryParse(s, out int i))
                        {
                            valueSet = true;
                            value = Enum.ToObject(targetType, i);
                        }
                    }
                }

                // Also reached when an enum could not be resolved. For a target such as int, a
                // string "1" becomes 1, while "abc" throws, and that ends in false.
                if (!valueSet && targetType.GetInterface("System.IConvertible") != null)
                {
                    valueSet = true;
                    value = Convert.ChangeType(obj, targetType);
                }
                else if (!valueSet && targetType == typeof(SecureString))
                {
                    SecureString secureValue = new SecureString();
                    // The SecureString is filled one character at a time from the value's string
                    // form.
                    obj.ToString().ToList().ForEach(c => secureValue.AppendChar(c));
                    valueSet = true;
                    value = secureValue;
                }
            }
            catch
            {
                return false;
            }
            // False when no rule matched, for example a string[] target with a plain string value.
            return valueSet;
        }

        public T? GetValue<T>(T? defaultValue = null) where T : struct
        {
            // A missing value, a failed conversion and a null result all fall back to
            // defaultValue.
            if (!TryGetValue<T>(out object policyValue) || policyValue == null)
            {
                return defaultValue;
            }

            // policyValue holds a boxed T here, so the unboxing cast to T? succeeds.
            return (T?)policyValue;
        }

        public string GetValue()
        {
            if (TryGetValue<string>(out object policyValue))
            {
                // An absent value comes back as "" rather than null.
                return (string)policyValue ?? "";
            }
            return "";
        }

        public string[] GetMultiStringValue()
        {
            if (TryGetValue<string[]>(out object policyValue))
            {
                return (string[])policyValue;
            }
            // Null covers both a failed conversion and a value that cannot be read as string[].
            return null;
        }

        public SecureString GetSecureValue()
        {
            if (TryGetValue<SecureString>(out object policyValue))
            {
                return (SecureString)policyValue;
            }
            // Null when the conversion threw or no rule matched.
            return null;
        }

        public IEnumerable<T> GetValues<T>()
        {
            // Uses the same location order and view fallback as the single-value lookup but caches
            // nothing. The first location whose subkey exists wins even if it yields no items, and
            // null is returned when no location has the subkey.
            foreach (var (hive, path, includeRegistry32) in IsGeneralRegistry ? generalLocations : policyLocations)
            {
                if (Scope.HasFlag(RegScope.HKCU) && hive == RegistryHive.CurrentUser)
                {
                    if (GetRegistryValues<T>(hive, path, RegistryView.Default, out var values) ||
                        (includeRegistry32 && GetRegistryValues<T>(hive, path, RegistryView.Registry32, out values)))
                    {
                        return values;
                    }
                }


                if (Scope.HasFlag(RegScope.HKLM) && hive == RegistryHive.LocalMachine)
                {
                    if (GetRegistryValues<T>(hive, path, RegistryView.Default, out var values) ||
                        (includeRegistry32 && GetRegistryValues<T>(hive, path, RegistryView.Registry32, out values)))
                    {
                        return values;
                    }
                }
            }
            return null;
        }
    }
}
