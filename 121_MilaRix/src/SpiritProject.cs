/*
 * One excitation project: its index, a purity value and the list of exciter configs. The default
 * index 0 equals SpiritModuleMgr's default chosen index, so the single project built in
 * SetSpiritModule, never given an index, is the chosen one.
 */
using System.Collections.Generic;

namespace MilaRix
{
    public class SpiritProject
    {
        private int m_ProjectIndex;
        /// <summary>
        /// Stored as double although ModalSystemMgr sets it from a float.
        /// </summary>
        private double m_Purity;
        public List<SpiritCfg> SpiritCfgItems{ get; set; }

        public SpiritProject()
        {
            m_ProjectIndex = 0;
            SpiritCfgItems = new List<SpiritCfg>();
            m_Purity = 0;
        }

        public void SetProjectIndex(int index)
        {
            m_ProjectIndex = index;
        }

        public int GetProjectIndex()
        {
            return m_ProjectIndex;
        }

        public void SetPurity(double _Purity)
        {
            m_Purity = _Purity;
        }

        public double GetPurity()
        {
            return m_Purity;
        }
    }
}
