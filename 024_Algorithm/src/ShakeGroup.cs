/*
 * Groups the shake items and the shake algorithms that use them. InitParam builds one
 * ShakeAlgParam per ShakeType value with its default type, slots and weight, or LoadGroup reads
 * the items from XML. CreateShakeAlgorithm hands each new algorithm the group's block size,
 * averaging type and the very same item list object. The block-size and averaging setters and the
 * Change methods store or forward each new value to every ShakeAlgorithm already in m_Algorithms.
 * SaveGroup, Clone and IsSameParamGroup carry the block size, averaging type and item list
 * alongside the base group data.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Algorithm;

namespace Algorithm {
    public class ShakeGroup : Group
    {
        /// <summary>
        /// Fixes the group type and name; the item list starts empty until InitParam or LoadGroup
        /// fills it.
        /// </summary>
        public ShakeGroup()
        {
            m_GroupType = (int)ShakeGroupType.Shake;
            m_GroupName = "Shake";
        }

        CarOctave co = new CarOctave();
        /// <summary>
        /// The call order for each item matters: UpdateShakeType sets the type that m_WeightType
        /// and UpdateNum then read, and UpdateWeight depends only on the ID. The loop appends
        /// without clearing, so a second call adds a second set with the same IDs, and GetShakeInfo
        /// then finds the first one.
        /// </summary>
        public void InitParam()
        {
            for (int i = (int)ShakeType.Desplacement; i < (int)ShakeType.Cout; ++i)
            {
                ShakeAlgParam param = new ShakeAlgParam();
                param.m_ShakeID = i;
                param.UpdateShakeType();
                param.m_WeightType = param.m_nShakeType;
                param.UpdateNum();
                param.UpdateWeight();
                m_lstShakeParams.Add(param);
            }
        }
        protected int m_AnalysisBlockSize                               = 1024;
        protected int m_AvgType;        //0－恒定计算2-线性平均 3-指数平均 4-峰值保留
        /// <summary>
        /// This list object is shared, not copied, with every algorithm from CreateShakeAlgorithm
        /// and is returned as is by GetAllShakeParam, so a change made through any of them is seen
        /// by all.
        /// </summary>
        protected List<ShakeAlgParam> m_lstShakeParams                  = new List<ShakeAlgParam>();

        public int GetAnalysisBlockSize()
        {
            return m_AnalysisBlockSize;
        }
        /// <summary>
        /// Stores the size for algorithms created later and pushes it to each ShakeAlgorithm
        /// already in the group; algorithms of other kinds are skipped.
        /// </summary>
        public void SetAnalysisBlockSize(int nBlockSize)
        {
            m_AnalysisBlockSize = nBlockSize;

            List<DHAlgorithm> lstAlgorithm = m_Algorithms.FindAll
                (delegate(DHAlgorithm F)
                {
                    return F is ShakeAlgorithm;
                }
                );

            foreach (ShakeAlgorithm algorithm in lstAlgorithm)
            {
                algorithm.SetAnalysisPoint(nBlockSize);
            }
        }

        public int GetAvgType()
        {
            return m_AvgType;
        }
        /// <summary>
        /// Follows the same pattern as SetAnalysisBlockSize, for the averaging type.
        /// </summary>
        public void SetAvgType(int type)
        {
            m_AvgType = type;

            List<DHAlgorithm> lstAlgorithm = m_Algorithms.FindAll
                (delegate(DHAlgorithm F)
                {
                    return F is ShakeAlgorithm;
                }
                );

            foreach (ShakeAlgorithm algorithm in lstAlgorithm)
            {
                algorithm.SetAvgType(type);
            }
        }
        /// <summary>
        /// Returns the first item whose ID equals strID, or null when none matches.
        /// </summary>
        public ShakeAlgParam GetShakeInfo(int strID)
        {
            return m_lstShakeParams.Find
                (delegate(ShakeAlgParam F)
                {
                    return F.m_ShakeID.Equals(strID);
                }
                );
        }
        public List<ShakeAlgParam> GetAllShakeParam()
        {
            return m_lstShakeParams;
        }
        public ShakeAlgorithm GetShakeAlg()
        {
            return m_Algorithms.Find
                (delegate(DHAlgorithm F)
                {
                    return F is ShakeAlgorithm;
                }
                ) as ShakeAlgorithm;
        }

        /// <summary>
        /// Updates the group's own item, then every algorithm. The ID must exist in the list, or
        /// info is null and the assignment throws. The loop casts every entry of m_Algorithms, so
        /// all of them must be ShakeAlgorithm.
        /// </summary>
        public void ChangeShakeType(int strId, int fltNewType)
        {
            ShakeAlgParam info = m_lstShakeParams.Find
                (delegate(ShakeAlgParam F)
                {
                    return F.m_ShakeID == strId;
                }
                );

            info.m_nShakeType = fltNewType;

            foreach (ShakeAlgorithm algorithm in m_Algorithms)
            {
                algorithm.SetShakeType(strId, fltNewType);
            }
        }
        /// <summary>
        /// Only forwards to the shake algorithms; unlike ChangeShakeType, it does not write
        /// m_lstShakeParams itself.
        /// </summary>
        public void ChangeNum(int strId, int numIndex, float fltNewNum)
        {
            List<DHAlgorithm> lstAlgorithm = m_Algorithms.FindAll
                (delegate(DHAlgorithm F)
                {
                    return F is ShakeAlgorithm;
                }
                );

            foreach (ShakeAlgorithm algorithm in lstAlgorithm)
            {
                algorithm.SetNum(strId, numIndex, fltNewNum);
            }
        }
        public void ChangeWeight(int strId, float fltNewNum)
        {
            List<DHAlgorithm> lstAlgorithm = m_Algorithms.FindAll
                (delegate(DHAlgorithm F)
                {
                    return F is ShakeAlgorithm;
                }
                );

            foreach (ShakeAlgorithm algorithm in lstAlgorithm)
            {
                algorithm.SetWeight(strId, fltNewNum);
            }
        }
        public void ChangeWeightType(int strId, int fltNewNum)
        {
            List<DHAlgorithm> lstAlgorithm = m_Algorithms.FindAll
                (delegate(DHAlgorithm F)
                {
                    return F is ShakeAlgorithm;
                }
                );

            foreach (ShakeAlgorithm algorithm in lstAlgorithm)
            {
                algorithm.SetWeightType(strId, fltNewNum);
            }
        }


        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            switch (t)
            {
                case (int)ShakeAlgorithmType.Shake:
                    return CreateShakeAlgorithm();
            }
            return null;
        }

        /// <summary>
        /// Missing elements leave the defaults (block size 1024, averaging type 0), and text that
        /// does not parse gives 0. Items are appended to the current list. All of this is read
        /// before base.LoadGroup, so any algorithm CreateShakeAlgorithm builds after this point
        /// gets the loaded values.
        /// </summary>
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            XmlNode PointNode = node.SelectSingleNode("AnalysisBlockSize");
            if (PointNode != null)
            {
                int.TryParse(PointNode.InnerText, out m_AnalysisBlockSize);
            }
            PointNode = node.SelectSingleNode("Type");
            if (PointNode != null)
            {
                int.TryParse(PointNode.InnerText, out m_AvgType);
            }
            PointNode = node.SelectSingleNode("ShakeAlgParams");
            if (PointNode != null)
            {
                XmlNodeList dhNodesList = PointNode.ChildNodes;
                foreach (XmlNode paramNode in dhNodesList)
                {
                    ShakeAlgParam param = new ShakeAlgParam();
                    param.ReadAlgParam(paramNode);
                    m_lstShakeParams.Add(param);
                }
            }
            
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }
        /// <summary>
        /// Writes the same three elements LoadGroup reads; the Type element holds m_AvgType, not a
        /// shake type.
        /// </summary>
        public override void SaveGroup(XmlElement node)
        {
            XmlElement element = node.OwnerDocument.CreateElement("AnalysisBlockSize");
            element.InnerText = m_AnalysisBlockSize.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement("Type");
            element.InnerText = m_AvgType.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement("ShakeAlgParams");
            foreach (ShakeAlgParam param in m_lstShakeParams)
            {
                param.SaveAlgParam(element);
            }
            node.AppendChild(element);

            base.SaveGroup(node);
        }
        /// <summary>
        /// Relies on base.Clone returning a ShakeGroup, then gives the clone its own copy of each
        /// item, so edits to the clone's items leave this group unchanged.
        /// </summary>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            Group group = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);

            ShakeGroup cloneShakeGroup = group as ShakeGroup;
            foreach (ShakeAlgParam param in m_lstShakeParams)
            {
                cloneShakeGroup.m_lstShakeParams.Add(param.Clone());
            }

            cloneShakeGroup.m_AnalysisBlockSize = m_AnalysisBlockSize;
            cloneShakeGroup.m_AvgType = m_AvgType;

            return cloneShakeGroup;
        }

        /// <summary>
        /// Uses the first algorithm, or creates and registers one when the group has none, so
        /// calling this on an empty group adds an algorithm as a side effect.
        /// </summary>
        public List<Signal> LinkSourceSignal(List<ShakeInfo> shakes)
        {
            ShakeAlgorithm alg = null;
            if(m_Algorithms.Count == 0)
            {
                alg = CreateShakeAlgorithm();
            }
            else
            {
                alg = m_Algorithms[0] as ShakeAlgorithm;
            }

            return alg.LinkSourceSignal(shakes);
        }

        /// <summary>
        /// Sets block size and averaging type before InitialAlgorithm and AddAlgorithm run, and
        /// passes the item list by reference.
        /// </summary>
        public ShakeAlgorithm CreateShakeAlgorithm()
        {
            ShakeAlgorithm alg = new ShakeAlgorithm();
            alg.SetAnalysisPoint(m_AnalysisBlockSize);
            alg.SetAvgType(m_AvgType);

            alg.m_lstShakeAlgParam = m_lstShakeParams;
            InitialAlgorithm(alg);
            AddAlgorithm(alg);
            return alg;
        }

        /// <summary>
        /// Items are compared pairwise by position, so the same items in a different order count as
        /// different; IDs 0,1 against 1,0 already fail at index 0.
        /// </summary>
        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }

            ShakeGroup newShakeGroup = group as ShakeGroup;
            if (newShakeGroup == null)
            {
                return false;
            }
            if (newShakeGroup.m_AnalysisBlockSize != m_AnalysisBlockSize ||
                newShakeGroup.m_AvgType != m_AvgType ||
                newShakeGroup.m_lstShakeParams.Count != m_lstShakeParams.Count)
            {
                return false;
            }

            for (int i = 0; i < m_lstShakeParams.Count; i++)
            {
                if (!m_lstShakeParams[i].IsSameParam(newShakeGroup.m_lstShakeParams[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
