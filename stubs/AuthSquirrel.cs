// Stand-in for the maker's licence and update library, which cannot be had here. No licence or
// update server can be reached, so no update is ever found and no licence is ever valid: every
// check and every key is refused.
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace simAuthSquirrel
{
    public static class AuthSquirrel
    {
        /// <summary>
        /// The running program's assembly version.
        /// </summary>
        public static string VersionNumber => Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? string.Empty;

        public static string LicenceStatus { get; private set; } = "Invalid";

        public static string LicenceMessage { get; private set; } = "No licence server can be reached";

        /// <summary>
        /// Finds no update, so progress is never reported, and answers that the licence is not valid.
        /// </summary>
        public static Task<bool> UpdateAndValidate(Action<int> progress)
        {
            LicenceStatus = "Invalid";
            LicenceMessage = "No licence server can be reached";
            return Task.FromResult(false);
        }

        /// <summary>
        /// Refuses every key.
        /// </summary>
        public static bool Register(string licenceKey)
        {
            LicenceStatus = "Invalid";
            LicenceMessage = "Licence key refused";
            return false;
        }
    }
}
