/*
 * Bindable record for one picked frequency. Each property with a backing field raises
 * PropertyChanged through OnPropertyChanged, but only when the new value differs from the stored
 * one. Mac, MinCorr and MaxCorr also invoke the ParametersChanged callback after that
 * notification, so a listener can tell edits of those three apart from other changes. Index and
 * the four estimate and poly arrays are plain auto-properties that raise nothing.
 */
using System;
using System.ComponentModel;

namespace QUANOFEN
{
    public class FreqencyNode : INotifyPropertyChanged
    {
        private int id;
        /// <summary>
        /// A public delegate field rather than an event: assigning it with = replaces any earlier
        /// handler, and any class can invoke it.
        /// </summary>
        public Action ParametersChanged;
        private double freqency;
        private double damp;
        private double[] corrData;
        private int timeStartIndex;
        private int timeEndIndex;
        private double timeMin;
        private double timeMax;
        /// <summary>
        /// Starting values, kept until the setters below change them.
        /// </summary>
        private float mac = 0.8f;
        private float minCorr = 0.2f;
        private float maxCorr = 0.8f;

        public event PropertyChangedEventHandler PropertyChanged;

        public int ID
        {
            get { return id; }
            set
            {
                if (value != id)
                {
                    id = value;
                    OnPropertyChanged("ID");
                }
            }
        }

        /// <summary>
        /// Sample index the node was picked at; DBDataChat matches nodes by this value, and setting
        /// it raises no notification.
        /// </summary>
        public int Index { get; set; }

        public float Mac
        {
            get { return mac; }
            set
            {
                // NaN never compares equal, so setting NaN again notifies again each time.
                if (value != mac)
                {
                    mac = value;
                    OnPropertyChanged("Mac");
                    // Runs after the PropertyChanged handlers have returned.
                    if (ParametersChanged != null)
                        ParametersChanged();
                }
            }
        }

        public float MinCorr
        {
            get { return minCorr; }
            set
            {
                if (value != minCorr)
                {
                    minCorr = value;
                    OnPropertyChanged("MinCorr");
                    if (ParametersChanged != null)
                        ParametersChanged();
                }
            }
        }

        public float MaxCorr
        {
            get { return maxCorr; }
            set
            {
                if (value != maxCorr)
                {
                    maxCorr = value;
                    OnPropertyChanged("MaxCorr");
                    if (ParametersChanged != null)
                        ParametersChanged();
                }
            }
        }

        public double Freqency
        {
            get { return freqency; }
            set
            {
                if (value != freqency)
                {
                    freqency = value;
                    OnPropertyChanged("Freqency");
                }
            }
        }

        public double Damp
        {
            get { return damp; }
            set
            {
                if (value != damp)
                {
                    damp = value;
                    OnPropertyChanged("Damp");
                }
            }
        }

        public double[] CorrData
        {
            get { return corrData; }
            set
            {
                // Compares references: assigning a new array notifies, while changing elements of
                // the current array does not.
                if (value != corrData)
                {
                    corrData = value;
                    OnPropertyChanged("CorrData");
                }
            }
        }

        public int TimeStartIndex
        {
            get { return timeStartIndex; }
            set
            {
                if (value != timeStartIndex)
                {
                    timeStartIndex = value;
                    OnPropertyChanged("TimeStartIndex");
                }
            }
        }

        public int TimeEndIndex
        {
            get { return timeEndIndex; }
            set
            {
                if (value != timeEndIndex)
                {
                    timeEndIndex = value;
                    OnPropertyChanged("TimeEndIndex");
                }
            }
        }

        public double TimeMin
        {
            get { return timeMin; }
            set
            {
                if (value != timeMin)
                {
                    timeMin = value;
                    OnPropertyChanged("TimeMin");
                }
            }
        }

        public double TimeMax
        {
            get { return timeMax; }
            set
            {
                if (value != timeMax)
                {
                    timeMax = value;
                    OnPropertyChanged("TimeMax");
                }
            }
        }

        /// <summary>
        /// These four arrays raise no PropertyChanged, so bindings to them do not refresh when they
        /// are replaced.
        /// </summary>
        public double[] EstimateXPos { get; set; }
        public double[] EstimateDamp { get; set; }
        public double[] PolyXPos { get; set; }
        public double[] PolyDamp { get; set; }

        public FreqencyNode()
        {
        }

        public void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local first means the null check and the call use the same
            // delegate, even if a handler is removed between them.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
