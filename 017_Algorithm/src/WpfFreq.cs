/*
 * Holds a numbered frequency entry whose Index and Freq setters raise PropertyChanged only when
 * the stored value actually changes, so bound views refresh without redundant notifications.
 */
using System;

using FlowDesigner;
using Algorithm;
using AnalysisInterface;
using System.Security.Policy;
using System.ComponentModel;


namespace Algorithm
{
    public class WpfFreq : INotifyPropertyChanged
    {
        int _Index;


        /// <summary>
        /// Exposes the zero-based stored index as one-based: a stored 0 reads as 1, and setting 3
        /// stores 2.
        /// </summary>
        public int Index
        {
            get { return _Index + 1; }
            set
            {
                if (_Index != value - 1)
                {
                    _Index = value - 1;
                    OnPropertyChanged("Index");
                }
            }
        }

        double _Freq;
        public double Freq
        {
            get { return _Freq; }
            set
            {
                if (_Freq != value)
                {
                    _Freq = value;
                    OnPropertyChanged("Freq");
                }
            }
        }

        /// <summary>
        /// Takes a zero-based index and defaults the frequency to 50; fields are set directly, so
        /// no notification fires.
        /// </summary>
        public WpfFreq(int idx)
        {
            _Index = idx;
            _Freq = 50;
        }

        public WpfFreq(int idx, double freq)
        {
            _Index = idx;
            _Freq = freq;
        }
            
        #region Property changed
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string name)
        {
            // Skipped when no handler is subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));

        }
        #endregion
    }
}
