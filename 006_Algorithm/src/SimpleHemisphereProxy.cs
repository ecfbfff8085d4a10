/*
 * Keeps the hemisphere proxy's ID and area rule unchanged and overrides only the name, using the
 * same text ID 8134.
 */
using TalveDor;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

using Algorithm;

namespace Algorithm
{
    public class SimpleHemisphereProxy : ProjectHemisphereProxy
    {
        protected override void InitializeName()
        {
            name = ObdeVio.MultiLanguage.GetText(8134);
        }
    }
}
