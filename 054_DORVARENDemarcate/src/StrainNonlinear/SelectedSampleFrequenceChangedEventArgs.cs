/*
 * Event data carrying a sample frequency that defaults to 1000.
 */
using System;

namespace DORVAREN.Demarcate.StrainNonlinear
{
    internal class SelectedSampleFrequenceChangedEventArgs : EventArgs
    {
        public float SampleFrequence = 1000.0f;
    }
}
