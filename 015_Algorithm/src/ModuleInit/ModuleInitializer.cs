/*
 * Initialize has an empty body, so calling it does nothing.
 */
using System.Security.Cryptography;

namespace ModuleInit
{
    #region Kernal

    class ModuleInitializer
    {
        internal static void Initialize()
        {
        }

        private static bool enabled;

    }

    #endregion
}
