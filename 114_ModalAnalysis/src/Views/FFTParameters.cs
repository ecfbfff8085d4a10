using System;
using Algorithm;
using ObdeVio;

namespace ModalAnalysis.Views
{
    /// <summary>
    /// Spectrum settings shared by the spectrum proxies (SpectrumXProxy): FFT size, window, overlap,
    /// average and the algorithm that picks the result rows. Changing a setting calls ResetFFTParameters,
    /// which drops whatever was computed with the old settings.
    /// </summary>
    public class FFTParameters : NotifyPropertyChanged
    {
        private static readonly int[] avaliableFFTSizes = { 512, 1024, 2048, 4096, 8192 };
        private static readonly string[] avaliableFFTWindows = {
            MultiLanguage.GetText(19566),
            MultiLanguage.GetText(19567),
            MultiLanguage.GetText(19568)};
        private static readonly int[] avaiableOverlaps = { 0, 25, 50, 75 };

        private int fftSize = avaliableFFTSizes[0];
        private string fftWindow = avaliableFFTWindows[0];
        private int overlap = avaiableOverlaps[0];
        private int algorithm;

        public int[] AvaliableFFTSizes { get { return avaliableFFTSizes; } }

        public string[] AvaliableFFTWindows { get { return avaliableFFTWindows; } }

        public int[] AvaiableOverlaps { get { return avaiableOverlaps; } }

        public int FFTSize
        {
            get { return fftSize; }
            set
            {
                if (value != fftSize)
                {
                    fftSize = value;
                    OnPropertyChanged("FFTSize");
                    ResetFFTParameters();
                }
            }
        }

        public string FFTWindow
        {
            get { return fftWindow; }
            set
            {
                if (value != fftWindow)
                {
                    fftWindow = value;
                    OnPropertyChanged("FFTWindow");
                    ResetFFTParameters();
                }
            }
        }

        /// <summary>Overlap in percent.</summary>
        public int Overlap
        {
            get { return overlap; }
            set
            {
                if (value != overlap)
                {
                    overlap = value;
                    OnPropertyChanged("Overlap");
                    ResetFFTParameters();
                }
            }
        }

        /// <summary>0: auto/cross spectrum rows, otherwise the frequency-response rows.</summary>
        public int Algorithm
        {
            get { return algorithm; }
            set
            {
                if (value != algorithm)
                {
                    algorithm = value;
                    OnPropertyChanged("Algorithm");
                    ResetFFTParameters();
                }
            }
        }

        public AVERAGE_TYPE Average
        {
            get { return AVERAGE_TYPE.AVERAGE_MODE_LINEAR; }
        }

        /// <summary>The window chosen by its display text; text matching none falls back to rectangular.</summary>
        internal WIN_TYPE UserSelectedWinType
        {
            get
            {
                if (fftWindow.Equals(avaliableFFTWindows[1]))
                {
                    return WIN_TYPE.WIN_TYPE_HANNING;
                }
                if (fftWindow.Equals(avaliableFFTWindows[2]))
                {
                    return WIN_TYPE.WIN_TYPE_FORCE;
                }
                return WIN_TYPE.WIN_TYPE_RECTANGLE;
            }
        }

        /// <summary>Called after a setting changed; derived proxies drop their results here.</summary>
        protected virtual void ResetFFTParameters()
        {
        }
    }
}
