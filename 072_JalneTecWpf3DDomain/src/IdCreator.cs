/*
 * Makes short identifiers from the first eight hex digits of a new GUID.
 */
using System;

namespace JalneTec.Wpf3D.Domain
{
    public class IdCreator
    {
        public static string CreateId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 8);
        }
    }
}
