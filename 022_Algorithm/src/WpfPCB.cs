// Written from its caller (MainPanel): no file of the project holds this item.
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// One rosette row of MainPanel: its number, the strain signals it can choose from and its
    /// chosen x1, x2 and y1 sources, which it writes into its PcbGroup.
    /// </summary>
    public class WpfPCB : ObdeVio.NotifyPropertyChanged
    {
        public PcbGroup m_PcbGroup;

        Signal m_X1Signal;
        Signal m_X2Signal;
        Signal m_Y1Signal;

        public int Index { get; private set; }

        public List<Signal> StrainSignals { get; private set; }

        public Signal X1Signal
        {
            get { return m_X1Signal; }
            set { m_X1Signal = value; UpdateGroup(); OnPropertyChanged("X1Signal"); }
        }

        public Signal X2Signal
        {
            get { return m_X2Signal; }
            set { m_X2Signal = value; UpdateGroup(); OnPropertyChanged("X2Signal"); }
        }

        public Signal Y1Signal
        {
            get { return m_Y1Signal; }
            set { m_Y1Signal = value; UpdateGroup(); OnPropertyChanged("Y1Signal"); }
        }

        void UpdateGroup()
        {
            if (m_PcbGroup != null)
                m_PcbGroup.SetSourceSignals(m_X1Signal, m_X2Signal, m_Y1Signal);
        }

        /// <summary>
        /// Item number index + 1, showing the group's sources x1, x2 and y1.
        /// </summary>
        public static WpfPCB CreateWpfPCB(int index, Signal x1Signal, Signal x2Signal, Signal y1Signal, List<Signal> strainSignals, PcbGroup pcbGroup)
        {
            WpfPCB wpfPCB = new WpfPCB();
            wpfPCB.Index = index + 1;
            wpfPCB.StrainSignals = strainSignals;
            wpfPCB.m_X1Signal = x1Signal;
            wpfPCB.m_X2Signal = x2Signal;
            wpfPCB.m_Y1Signal = y1Signal;
            wpfPCB.m_PcbGroup = pcbGroup;
            return wpfPCB;
        }
    }
}
