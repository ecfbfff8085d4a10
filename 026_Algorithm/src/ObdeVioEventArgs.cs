using System;

namespace ObdeVio
{
    /// <summary>
    /// Event data of the SpectrumView load handler (SpectrumView.5.xaml.cs); no part holds this type.
    /// </summary>
    public class ObdeVioEventArgs : EventArgs
    {
    }
}
