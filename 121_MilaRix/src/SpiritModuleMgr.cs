/*
 * Keeps the excitation set-up the sweep reads: the modal shape, main mode index and frequency,
 * exciter and response counts, sorted node list, modes marked deleted, and projects with a chosen
 * project and exciter. ModalSystemMgr.SetSpiritModule fills it in order. SetSpiritProject must
 * come before SetSpiritCfgIdx, because the latter marks IsMain inside the chosen project. The
 * chosen project is the one whose GetProjectIndex equals m_SpiritProjectIdx, which starts at 0,
 * the same default SpiritProject gives its index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelviFen;
using ObdeVio;

namespace MilaRix
{
    public class SpiritModuleMgr
    {
        private ModalShape m_ModalShape;
        private int m_MainModelIdx;
        private int m_ExciterNum;
        private int m_SpiritProjectIdx, m_SpiritCfgIdx;
        private int m_ResponseNum;
        private float m_MainFreq;
        private List<int> m_AllMeaNode;
        /// <summary>
        /// Mode numbers hidden from GetExistSingleShape, matched against ModalSingleShape.Model
        /// rather than list position.
        /// </summary>
        private List<int> m_LstDelModelIndex;
        private List<SpiritProject> m_lstSpiritProject;

        public SpiritModuleMgr()
        {
            ShapeName = "";
            ProjectPath = "";
            m_ExciterNum = 0;
            m_LstDelModelIndex = new List<int>();
            m_lstSpiritProject = new List<SpiritProject>();
            m_SpiritProjectIdx = 0;
            m_SpiritCfgIdx = 0;
            m_ResponseNum = 0;
            m_MainFreq = 0;
            m_AllMeaNode = new List<int>();
        }

        public void SetMainModel(int idx)
        {
            m_MainModelIdx = idx;
        }

        public int GetMainModel()
        {
            return m_MainModelIdx;
        }

        public string ShapeName { get; set; }

        public string ProjectPath { get; set; }

        public float GetMainFreq()
        {
            return m_MainFreq;
        }

        public void SetMainFreq(float MainFreq)
        {
            m_MainFreq = MainFreq;
        }

        public int GetExciterNum()
        {
            return m_ExciterNum;
        }

        public void SetExciterNum(int count)
        {
            m_ExciterNum = count;
        }

        public int GetResponseNum()
        {
            return m_ResponseNum;
        }

        public void SetResponseNum(int count)
        {
            m_ResponseNum = count;
        }

        public void SetModalShape(ModalShape shape)
        {
            m_ModalShape = shape;
            ShapeName = shape.ShapeName;
            // A new shape clears the hidden modes, since those numbers belonged to the previous
            // shape.
            m_LstDelModelIndex.Clear();
        }

        public ModalShape GetModalShape()
        {
            return m_ModalShape;
        }

        public List<int> GetLstDelModelIndex()
        {
            return m_LstDelModelIndex;
        }

        /// <summary>
        /// Rebuilt on each call from the current shape, skipping hidden modes; throws if no shape
        /// has been set.
        /// </summary>
        public List<ModalSingleShape> GetExistSingleShape()
        {
            List<ModalSingleShape> myRet = new List<ModalSingleShape>();

            for (int idx = 0; idx < m_ModalShape.GetShapeCount(); ++idx)
            {
                var iter = m_ModalShape.GetShape(idx);
                if (!m_LstDelModelIndex.Contains(iter.Model))
                {
                    myRet.Add(iter);
                }
            }

            return myRet;
        }

        /// <summary>
        /// Adding an already hidden mode number again has no effect.
        /// </summary>
        public void RemoveModalSingleShape(int index)
        {
            if (!m_LstDelModelIndex.Contains(index))
            {
                m_LstDelModelIndex.Add(index);
            }
        }

        public void SetSpiritProject(List<SpiritProject> _project)
        {
            // Stores the caller's list itself, so later changes to it show through here.
            m_lstSpiritProject = _project;
        }

        public List<SpiritProject> GetAllSpiritProject()
        {
            return m_lstSpiritProject;
        }

        public void SetAllMeaNode(List<int> lstNode)
        {
            // Sorts the caller's list in place before copying it, so the stored nodes are always
            // ascending.
            lstNode.Sort();
            m_AllMeaNode.Clear();

            foreach (var node in lstNode)
            {
                m_AllMeaNode.Add(node);
            }
        }

        public List<int> GetAllMeaNode()
        {
            return m_AllMeaNode;
        }

        /// <summary>
        /// Unlike SetSpiritCfgIdx, this sets both indices without re-marking IsMain.
        /// </summary>
        public void SetPlanIdx(int index, int spiritCfgIdx)
        {
            m_SpiritProjectIdx = index;
            m_SpiritCfgIdx = spiritCfgIdx;
        }

        public int GetPlanIdx()
        {
            return m_SpiritProjectIdx;
        }

        public void SetSpiritCfgIdx(int index)
        {
            m_SpiritCfgIdx = index;
            SetSpiritCfgMain();
        }

        private void SetSpiritCfgMain()
        {
            // Requires a project matching m_SpiritProjectIdx and m_SpiritCfgIdx within its list
            // range, otherwise this throws. All exciters are cleared first so that exactly one
            // ends up marked main.
            var myColl = GetChosenSpiritProject().SpiritCfgItems;
            foreach (var myCfg in myColl)
            {
                myCfg.IsMain = false;
            }

            myColl[m_SpiritCfgIdx].IsMain = true;
        }

        public int GetSpiritCfgIdx()
        {
            return m_SpiritCfgIdx;
        }

        public SpiritProject GetChosenSpiritProject()
        {
            SpiritProject mySpiritProject = null;

            foreach (var iter in m_lstSpiritProject)
            {
                if (iter.GetProjectIndex() == m_SpiritProjectIdx)
                {
                    mySpiritProject = iter;
                    break;
                }
            }

            return mySpiritProject;
        }

        /// <summary>
        /// Matches the exciter by SpiritIndex, not by list position; in SetSpiritModule SpiritIndex
        /// equals the position, so both agree there. Returns null if nothing matches.
        /// </summary>
        public SpiritCfg GetChosenSpiritCfg()
        {
            SpiritCfg mySpiritCfg = null;
            foreach (var iter in m_lstSpiritProject)
            {
                if (iter.GetProjectIndex() == m_SpiritProjectIdx)
                {
                    foreach (var iter1 in iter.SpiritCfgItems)
                    {
                        if (iter1.SpiritIndex == m_SpiritCfgIdx)
                        {
                            mySpiritCfg = iter1;
                            break;
                        }
                    }
                }
            }
            return mySpiritCfg;
        }

        public float GetMainRatio()
        {
            // Throws if GetChosenSpiritCfg finds no match.
            return GetChosenSpiritCfg().Ratio;
        }

        public int[] GetPlanArrangement()
        {
            int[] planArrangement = new int[m_ExciterNum];
            for (int i = 0; i < m_ExciterNum; ++i)
            {
                // Turns node ids into zero-based values, so node 5 gives 4. The chosen project
                // must hold at least m_ExciterNum entries.
                planArrangement[i] = GetChosenSpiritProject().SpiritCfgItems[i].MeaNodeID - 1;
            }

            return planArrangement;
        }

        //激励力比。
        public List<float> GetForceRatio()
        {
            List<float> myRet = new List<float>();
            var lstSpiritRatio = GetChosenSpiritProject().SpiritCfgItems;
            foreach (var iter in lstSpiritRatio)
            {
                myRet.Add(iter.Ratio);
            }
            return myRet;
        }
    }
}
