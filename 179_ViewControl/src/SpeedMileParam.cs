/*
 * Keeps the entries shown in the channel list, one per source signal of each added speed and
 * mileage algorithm. The collection is handed out by reference, so clearing or adding here updates
 * any list bound to it.
 */
using Algorithm;
using System.Collections.ObjectModel;
using Channel;

namespace ViewControl
{
    public class SpeedMileParam
    {
        private ObservableCollection<SpeedMileAnalysis> m_lstSpeedAndMileageAlgorithm;

        public SpeedMileParam()
        {
            m_lstSpeedAndMileageAlgorithm = new ObservableCollection<SpeedMileAnalysis>();
        }

        public void RemoveAll()
        {
            m_lstSpeedAndMileageAlgorithm.Clear();
        }

        /// <summary>
        /// Linear search comparing Signal with ==. It returns the first match, or null when there
        /// is none, for example after the signal's algorithm was dropped from the list.
        /// </summary>
        public SpeedMileAnalysis GetSelectAnalysis(Signal sourceSignal)
        {
            SpeedMileAnalysis analysis = null;
            foreach (SpeedMileAnalysis fftAnalysis in m_lstSpeedAndMileageAlgorithm)
            {
                if (fftAnalysis.Signal == sourceSignal)
                {
                    return fftAnalysis;
                }
            }
            return analysis;

        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="analysis"></param>
        public void AddAnalysis(DHAlgorithm analysis)
        {
            // An algorithm with three source signals adds three entries that share the same
            // algorithm object.
            foreach (Signal signal in analysis.SourceSignals)
            {
                SpeedMileAnalysis speedMileAnalysis = new SpeedMileAnalysis();
                speedMileAnalysis.Signal = signal;
                // The name is taken when the entry is added.
                speedMileAnalysis.Name = signal.GetName();
                speedMileAnalysis.SpeedAndMileageAlgorithm = analysis;
                m_lstSpeedAndMileageAlgorithm.Add(speedMileAnalysis);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<SpeedMileAnalysis> GetAllAnalysis()
        {
            return m_lstSpeedAndMileageAlgorithm;
        }

    }

    public class SpeedMileAnalysis
    {
        public string Name
        {
            get;
            set;
        }

        public DHAlgorithm SpeedAndMileageAlgorithm
        {
            get;
            set;
        }

        public Signal Signal
        {
            get;
            set;
        }

    }
}
