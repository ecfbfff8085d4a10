/*
 * Holds the state shared by the frequency-response grids: the template, a reference voltage, and
 * the first measured value of each signal keyed by its serial number. Derived displayers call
 * FillGrid here first. It stores a signal's value only on that signal's first fill and sets
 * IsFirst accordingly. ClearBuffer empties the store, so the next fill for each signal counts as
 * first again.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Channel;
using ObdeVio;
using Algorithm;
namespace DORVAREN.Demarcate.FreqResponse
{
    abstract class GridDisplayer : AGridDisplayHelper<string, int>
    {
        private DecmarcateTemplate<string, int> m_template = new DecmarcateTemplate<string, int>();
        private float m_revisoryVoltage;
        /// <summary>
        /// Keyed by Signal.GetSerialNumber(); a later fill for the same key never overwrites the
        /// stored value.
        /// </summary>
        protected System.Collections.Generic.Dictionary<string,float> m_firstValue = new System.Collections.Generic.Dictionary<string,float>();
        private bool m_isFirst = false;
        public float RevisoryVoltage
        {
            get { return m_revisoryVoltage; }
            set { m_revisoryVoltage = value; }
        }
        public DecmarcateTemplate<string, int> DemarcateTemplate
        {
            get
            {
                return m_template; 
            }
            set
            {
                m_template = value; 
            }
        }

        /// <summary>
        /// Resets the background of every cell in the row to white, replacing any highlight or
        /// failure colour.
        /// </summary>
        protected void MarkDemarcated(int rowIndex)
        {
            for (int j = 0; j < DataGrid.Columns.Count; j++)
            {
                DataGrid.Rows[rowIndex].Cells[j].Style.BackColor = Color.White;
            }
        }
        public virtual void MarkDemarcating(int machineId,int channelId,bool isBatch )
            {
            }
        public void ClearBuffer()
        {
            m_firstValue.Clear();
        }
        public override  void FillGrid(Signal signal, float measureValue)
        {
            string key = signal.GetSerialNumber();
            m_isFirst = !m_firstValue.ContainsKey(key);
            if (!m_firstValue.ContainsKey(key))
            {
                m_firstValue.Add(key, measureValue);
            }
        }
        protected bool IsFirst
        {
            get { return m_isFirst; }
        }
    }
}
