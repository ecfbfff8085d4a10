/*
 * Records one tuning result: index, modal shape and single mode, a private copy of the exciter
 * configs, the main exciter index, maximum purity and an accept flag. TuneModuleCfgMgr collects
 * these and picks the first accepted one.
 */
using System.Collections.Generic;
using PelviFen;

namespace MilaRix
{
    public class TuneInfo
    {
        private int m_Index;
        private ModalShape m_ModalShape;
        private ModalSingleShape m_ModalSingleShape;
        private int m_SpiritCfgIdx;
        private List<SpiritCfg> m_SpiritCfg;
        private float m_MainForce;
        private float m_MaxPurity;
        private bool m_IsAccept;

        public TuneInfo()
        {
            m_SpiritCfg = new List<SpiritCfg>();
            m_Index = 0;
            m_SpiritCfgIdx = 0;
            m_IsAccept = false;
        }

        public void SetIndex(int index)
        {
            m_Index = index;
        }

        public int GetIndex()
        {
            return m_Index;
        }

        public void SetIsAccept(bool _IsAccept)
        {
            m_IsAccept = _IsAccept;
        }

        public bool GetIsAccept()
        {
            return m_IsAccept;
        }

        public void SetModalShape(ModalShape _ModalShape)
        {
            m_ModalShape = _ModalShape;
        }

        public ModalShape GetModalShape()
        {
            return m_ModalShape;
        }

        public void SetModalSingleShape(ModalSingleShape _ModalSingleShape)
        {
            m_ModalSingleShape = _ModalSingleShape;
        }

        public ModalSingleShape GetModalSingleShape()
        {
            return m_ModalSingleShape;
        }

        public void SetSpiritCfgIdx(int _ChosenSpiritCfg)
        {
            m_SpiritCfgIdx = _ChosenSpiritCfg;
        }

        public int GetSpiritCfgIdx()
        {
            return m_SpiritCfgIdx;
        }

        public void SetMaxPurity(float _MaxPurity)
        {
            m_MaxPurity = _MaxPurity;
        }

        public float GetMaxPurity()
        {
            return m_MaxPurity;
        }

        /// <summary>
        /// Returns the internal list itself, so changes made by a caller alter this record.
        /// </summary>
        public List<SpiritCfg> GetSpiritCfg()
        {
            return m_SpiritCfg;
        }

        public float GetMainRatio()
        {
            // m_SpiritCfgIdx is used as a list position here, and this throws if it is out of
            // range or no configs were set.
            return GetSpiritCfg()[m_SpiritCfgIdx].Ratio;
        }

        //激励力比
        public List<float> GetForceRatio()
        {
            List<float> myRet = new List<float>();

            var myLst = GetSpiritCfg();
            foreach (var iter in myLst)
            {
                myRet.Add(iter.Ratio);
            }
            return myRet;
        }

        /// <summary>
        /// Clears and then clones each entry, so repeated calls replace the list and later changes
        /// to the source configs (such as IsMain flags) do not reach this record.
        /// </summary>
        public void SetSpiritCfg(List<SpiritCfg> lstSPC)
        {
            m_SpiritCfg.Clear();
            for (int i = 0; i < lstSPC.Count; i++)
            {
                m_SpiritCfg.Add(lstSPC[i].Clone());
            }
        }
    }
}
