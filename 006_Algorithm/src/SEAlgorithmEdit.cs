/*
 * Wraps one SEAlgorithm for binding. It exposes the algorithm's input signal, lets a view pick a
 * new one from the shared SEProxy.InputSignals list, and gives a display name that falls back to a
 * localized text when no signal is linked.
 */
using System.Collections.Generic;
using ObdeVio;

namespace Algorithm
{
    public class SEAlgorithmEdit : NotifyPropertyChanged
    {
        private SEAlgorithm algo;
        public DHAlgorithm Algo
        {
            get { return algo; }
        }
        public SEAlgorithmEdit(SEAlgorithm algorithm)
        {
            algo = algorithm;
        }
        public void Release()
        {
            // After Release, Algo returns null and SourceSignal throws, because algo is null.
            this.algo = null;
        }
        public List<Signal> AllSignalsEx
        {
            get { return SEProxy.InputSignals; }
        }
        public Signal SourceSignal
        {
            get { return algo.InputSignal; }
            set
            {
                // A null pick is ignored, so a link cannot be cleared through this setter.
                if (null != value)
                {
                    this.algo.LinkSignal(new Signal[] { value });
                    OnPropertyChanged("SourceSignal");
                }
            }
        }
        public string SourceSignalDisplayName
        {
            get 
            {
                if (null != this.SourceSignal)
                {
                    return SourceSignal.GetName();
                }
                else
                {
                    return MultiLanguage.GetText(5757); /*!< 空白*/ 
                }
            }
        }
    }
}
