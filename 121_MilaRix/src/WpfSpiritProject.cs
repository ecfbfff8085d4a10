/*
 * View model that exposes a SpiritProject for WPF binding. It copies each exciter config into a
 * WpfSpiritValue and the purity into a property, and raises change notifications when ProjectIndex
 * or PurityValue is set.
 */
using ObdeVio;
using System.Collections.ObjectModel;

namespace MilaRix
{
    public class WpfSpiritProject : NotifyPropertyChanged
    {
        private int _ProjectIndex;
        private double _PurityValue;

        public WpfSpiritProject(int proIndex, SpiritProject sp)
        {
            ProjectIndex = proIndex;

            SpiritValues = new ObservableCollection<WpfSpiritValue>();

            m_SpiritProject = sp;

            for (int i = 0; i < sp.SpiritCfgItems.Count; i++)
            {
                SpiritCfg mysp = sp.SpiritCfgItems[i];
                // The node id is passed as a float because AddValue takes meaNodeId as float.
                AddValue(proIndex, i, mysp.MeaNodeID, mysp.Ratio);
            }

            PurityValue = sp.GetPurity();
        }

        public SpiritProject m_SpiritProject { get; set; }

        public int ProjectIndex
        {
            // Stored zero-based but shown one-based: index 0 displays as 1.
            get { return _ProjectIndex + 1; }
            set { _ProjectIndex = value; OnPropertyChanged("ProjectIndex"); }
        }

        public ObservableCollection<WpfSpiritValue> SpiritValues { get; set; }

        public double PurityValue
        {
            get { return _PurityValue; }
            set { _PurityValue = value; OnPropertyChanged("PurityValue"); }
        }

        private void AddValue(int proIndex, int spiritIndex, float meaNodeId, double ratio)
        {
            WpfSpiritValue myValue = new WpfSpiritValue(proIndex, spiritIndex, meaNodeId, ratio);
            SpiritValues.Add(myValue);
        }
    }
}
