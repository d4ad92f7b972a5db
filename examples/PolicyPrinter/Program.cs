using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Security;
using EvteTo.Elbelix.Client.Contracts;
using EvteTo.Elbelix.Client.Contracts.Preferences;
using EvteTo.Elbelix.Client.Preferences;

namespace EvteTo.Elbelix.Client.Examples
{
    /// <summary>
    /// Prints the policies that the client would see, read from the registry as a caller of the
    /// library reads them: one `Name = value` line for each property of IGroupPolicies.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            IGroupPolicies policies = new GroupPolicies();
            foreach (var property in typeof(IGroupPolicies).GetProperties())
            {
                try
                {
                    Console.WriteLine($"{property.Name} = {Format(property.GetValue(policies))}");
                }
                catch (TargetInvocationException e)
                {
                    Console.WriteLine($"{property.Name}: {e.InnerException.Message}");
                }
            }
            foreach (Features feature in Enum.GetValues(typeof(Features)))
            {
                Console.WriteLine($"IsFeatureDisabled({feature}) = {policies.IsFeatureDisabled(feature)}");
            }
        }

        // A secret prints its length only, never its characters.
        private static string Format(object value) => value switch
        {
            SecureString secret => $"({secret.Length} characters)",
            string text => text,
            IEnumerable items => string.Join(", ", items.Cast<object>()),
            _ => value?.ToString() ?? "",
        };
    }
}
