/*
 * Keeps a list of cable parameter records next to the base group's algorithm list, and ties each
 * record to a CableAlgorithm by matching cable serial number. The group-wide block size and unit
 * are pushed to every existing cable algorithm when set, and are seeded into new ones by
 * CreateCableAlgorithm. The per-cable Change methods look up the algorithm by serial number and
 * forward the value, and do nothing when no algorithm matches. LoadGroup, SaveGroup, Clone and
 * IsSameParamGroup extend the base Group versions with the block size, the unit and the parameter
 * list.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Algorithm
{
    public class CableGroup : Group
    {
        /// <summary>
        /// Defaults to 1024 in the constructor and is handed to each cable algorithm through
        /// SetAnalysisPoint.
        /// </summary>
        protected int m_nAalysisBlockSize; //分析数据块大小
        protected string m_strUnit;//分析数据长度单位

        /// <summary>
        /// One record per cable, owned by this group; records are matched to algorithms only
        /// through m_strCableSerialNumber, so serial numbers should be unique and non-null.
        /// </summary>
        protected List<CableAlgParam> m_lstCableParams;

        /// <summary>
        /// Sets defaults that LoadGroup overwrites when the XML holds the matching elements.
        /// </summary>
        public CableGroup()
            : base()
        {
            m_nAalysisBlockSize = 1024;
            m_strUnit = "N"; 
            m_GroupType = (int)GROUPTYPE.GT_Cable;
            m_GroupName = ("Cable");
            m_lstCableParams = new List<CableAlgParam>();
        }

        public int GetAnalysisBlockSize()
        {
            return m_nAalysisBlockSize;
        }


        /// <summary>
        /// 设置缆索数据分析块大小
        /// </summary>
        /// <param name="nBlockSize"></param>
        public void SetAnalysisBlockSize(int nBlockSize)
        {
            m_nAalysisBlockSize = nBlockSize;
            // Filtering by type first means the CableAlgorithm cast in the foreach below cannot
            // fail on other algorithm kinds.
            List<DHAlgorithm> lstAlgorithms = m_Algorithms.FindAll(delegate(DHAlgorithm F) { return F is CableAlgorithm; });
            foreach (CableAlgorithm c in lstAlgorithms)
            {
                if (c != null)
                {
                    c.SetAnalysisPoint(nBlockSize);
                }
            }
        }


        public string GetNUnit()
        {
            return m_strUnit;
        }


        /// <summary>
        /// 设置单位
        /// </summary>
        /// <param name="strUnit"></param>
        public void SetNUnit(string strUnit)
        {
            m_strUnit = strUnit;
            // Existing cable algorithms get the unit through SetCableNUnit, while new ones get it
            // through SetNUnit in CreateCableAlgorithm.
            List<DHAlgorithm> lstAlgorithms = m_Algorithms.FindAll(delegate(DHAlgorithm F) { return F is CableAlgorithm; });
            foreach (CableAlgorithm c in lstAlgorithms)
            {
                c.SetCableNUnit(strUnit);
            }
        }


        /// <summary>
        /// 获取缆索信息
        /// </summary>
        /// <param name="strCableSerialNumber"></param>
        /// <returns></returns>
        public CableAlgParam GetCableInfo(string strCableSerialNumber)
        {
            // Returns the first record whose serial number matches, or null when none does; Equals
            // is called on the stored serial number, so every record needs one set.
            return m_lstCableParams.Find(delegate(CableAlgParam F)
            {
                return F.m_strCableSerialNumber.Equals(strCableSerialNumber);
            });
        }


        /// <summary>
        /// 根据缆索编号获取对应于此缆索信号的分析
        /// </summary>
        /// <param name="strCableSerialNumber"></param>
        public CableAlgorithm GetAssicateCableAlgorithm(string strCableSerialNumber)
        {
            // The foreach casts every entry of Algorithms to CableAlgorithm, so the group is
            // expected to hold only cable algorithms; the first match wins and null means no
            // algorithm exists yet for that cable.
            foreach (CableAlgorithm c in this.Algorithms)
            {
                if (c != null && c.m_CableAlgParam.m_strCableSerialNumber.Equals(strCableSerialNumber))
                {
                    return c;
                }
            }
            return null;
        }


        /// <summary>
        /// 创建新缆索信息
        /// </summary>
        public CableAlgParam CreateNewCableInfo()
        {
            // The new record has no algorithm; one is created only when ChangeSourceSignal is
            // later called with this record's serial number.
            CableAlgParam param = new CableAlgParam();
            m_lstCableParams.Add(param);
            return param;
        }


        /// <summary>
        /// 删除缆索信息和与之关联的分析
        /// </summary>
        /// <param name="strCableSerialNumber"></param>
        public void DelCableInfo(string strCableSerialNumber)
        {
            CableAlgParam cableparam = m_lstCableParams.Find(delegate(CableAlgParam F)
            {
                return F.m_strCableSerialNumber.Equals(strCableSerialNumber);
            });
            // The linked algorithm is removed first; if no record matched, Remove on the null
            // result leaves the list unchanged.
            CableAlgorithm cableOject = GetAssicateCableAlgorithm(strCableSerialNumber);
            if (cableOject != null)
            {
                DeleteAlgorithm(cableOject);
            }
            m_lstCableParams.Remove(cableparam);
        }


        /// <summary>
        /// 清空所有结构信息
        /// </summary>
        public void ClearCableInfo()
        {
            // Only algorithms tied to a listed record are deleted here; an algorithm whose serial
            // number matches no record stays in the group.
            foreach (CableAlgParam param in m_lstCableParams)
            {
                CableAlgorithm cableAlg = GetAssicateCableAlgorithm(param.m_strCableSerialNumber);
                if (cableAlg != null)
                {
                    DeleteAlgorithm(cableAlg);
                }
            }
            m_lstCableParams.Clear();
        }


        /// <summary>
        /// 查询缆索参数组中的缆索
        /// </summary>
        /// <returns></returns>
        public List<CableAlgParam> GetAllCableInfo()
        {
            return m_lstCableParams;
        }


        /// <summary>
        ///  改变缆索名
        /// </summary>
        /// <param name="strCableSerialNumber"></param>
        /// <param name="strNewName"></param>
        public void ChangeCableName(string strCableSerialNumber, string strNewName)
        {
            // Like the other Change methods below, this edits the algorithm's copy of the data,
            // not the record in m_lstCableParams, and silently ignores an unknown serial number.
            CableAlgorithm cableAlg = GetAssicateCableAlgorithm(strCableSerialNumber);
            if (cableAlg != null)
            {
                cableAlg.SetCableName(strNewName);
            }
        }


        /// <summary>
        /// 改变缆索详细信息
        /// </summary>
        /// <param name="strCableSerialNumber"></param>
        /// <param name="strNewDetail"></param>
        public void ChangeCableDetail(string strCableSerialNumber, string strNewDetail)
        {
            CableAlgorithm cableAlg = GetAssicateCableAlgorithm(strCableSerialNumber);
            if (cableAlg != null)
            {
                cableAlg.SetCableDetail(strNewDetail);
            }

        }


        /// <summary>
        /// 改变缆索单位
        /// </summary>
        /// <param name="strCableSerialNumber"></param>
        /// <param name="strNewNUnit"></param>
        public void ChangeCableNUnit(string strCableSerialNumber, string strNewNUnit)
        {
            // Uses SetNUnit on one algorithm, whereas SetNUnit on the group uses SetCableNUnit on
            // all of them.
            CableAlgorithm cableAlg = GetAssicateCableAlgorithm(strCableSerialNumber);
            if (cableAlg != null)
            {
                cableAlg.SetNUnit(strNewNUnit);
            }
        }


        /// <summary>
        /// 改变缆索类型
        /// </summary>
        /// <param name="strCableSerialNumber"></param>
        /// <param name="nCableType"></param>
        public void ChangeCableType(string strCableSerialNumber, int nCableType)
        {
            CableAlgorithm cableAlg = GetAssicateCableAlgorithm(strCableSerialNumber);
            if (cableAlg != null)
            {
                cableAlg.SetCableType(nCableType);
            }

        }


        /// <summary>
        /// 改变缆索ID
        /// </summary>
        /// <param name="strCableSerialNumber"></param>
        /// <param name="ID"></param>
        public void ChangeCableID(string strCableSerialNumber, int ID)
        {
            CableAlgorithm cableAlg = GetAssicateCableAlgorithm(strCableSerialNumber);
            if (cableAlg != null)
            {
                cableAlg.SetCableID(ID);
            }
        }


        /// <summary>
        /// 改变缆索长度
        /// </summary>
        /// <param name="strCableSerialNumber"></param>
        /// <param name="Cablelength"></param>
        public void ChangeCableLength(string strCableSerialNumber, float Cablelength)
        {
            // The length is passed through unchecked, as are the diameter, density and elasticity
            // below.
            CableAlgorithm cableAlg = GetAssicateCableAlgorithm(strCableSerialNumber);
            if (cableAlg != null)
            {
                cableAlg.SetCableLength(Cablelength);
            }
        }



        /// <summary>
        /// 改变缆索直径
        /// </summary>
        /// <param name="strCableSerialNumber"></param>
        /// <param name="fltDia"></param>
        public void ChangeCableDia(string strCableSerialNumber, float fltDia)
        {
            CableAlgorithm cableAlg = GetAssicateCableAlgorithm(strCableSerialNumber);
            if (cableAlg != null)
            {
                cableAlg.SetCableDia(fltDia);
            }
        }


        /// <summary>
        /// 改变缆索密度
        /// </summary>
        /// <param name="strCableSerialNumber"></param>
        /// <param name="fltDensity"></param>
        public void ChangeCableDensity(string strCableSerialNumber, float fltDensity)
        {
            CableAlgorithm cableAlg = GetAssicateCableAlgorithm(strCableSerialNumber);
            if (cableAlg != null)
            {
                cableAlg.SetCableDensity(fltDensity);
            }

        }


        /// <summary>
        /// 改变缆索弹性模量
        /// </summary>
        /// <param name="strCableSerialNumber"></param>
        /// <param name="fltElasticity"></param>
        public void ChangeCableElasticity(string strCableSerialNumber, float fltElasticity)
        {
            CableAlgorithm cableAlg = GetAssicateCableAlgorithm(strCableSerialNumber);
            if (cableAlg != null)
            {
                cableAlg.SetCableElasticity(fltElasticity);
            }
        }


        /// <summary>
        /// 新加缆索和改变分析信号
        /// </summary>
        /// <param name="strCableSerialNumber"></param>
        /// <param name="signal"></param>
        public void ChangeSourceSignal(string strCableSerialNumber, Signal signal)
        {
            // A record must already exist, from CreateNewCableInfo or LoadGroup; if none matches,
            // the signal is dropped. When no algorithm exists yet, one is created with the group's
            // block size and unit, so the first call adds the cable's analysis and later calls
            // only swap its signal.
            CableAlgParam param = GetCableInfo(strCableSerialNumber);
            if (param == null)
            {
                return;
            }
            CableAlgorithm cableAlg = GetAssicateCableAlgorithm(strCableSerialNumber);
            if (cableAlg == null)
            {
                cableAlg = CreateCableAlgorithm();
            }
            // The signal is set on the algorithm before it is linked to the record.
            cableAlg.ChangeSourceSignal(signal);
            //连接信号到缆索参数上
            cableAlg.LinkSourceSignal(signal, param);
        }


        //按类型创建分析
        public override DHAlgorithm CreateDHAlgorithm(int nType)
        {
            // Type 0 is the only type recognised; any other value yields null and adds nothing.
            if (nType == 0)
            {
                return CreateCableAlgorithm();
            }
            return null;
        }


         //加载组信息
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            XmlNode xmlnode = null;
            xmlnode = node.SelectSingleNode("AalysisBlockSize");
            if (xmlnode != null)
            {
                // TryParse sets its out argument to 0 on failure, so text such as "abc" replaces
                // the 1024 default with 0.
                Int32.TryParse(xmlnode.InnerText, out m_nAalysisBlockSize);
            }
            xmlnode = node.SelectSingleNode("Unit");
            if (xmlnode != null)
            {
                m_strUnit = xmlnode.InnerText;
            }
            //载入缆索参数
            xmlnode = node.SelectSingleNode("CableAlgParams");
            if (xmlnode != null)
            {
                // Each child element becomes one record in document order, appended to any records
                // already in the list rather than replacing them.
                XmlNodeList child = xmlnode.ChildNodes;
                foreach (XmlNode childnode in child)
                {
                    CableAlgParam param = null;
                    if (childnode != null)
                    {
                        param = new CableAlgParam();
                        param.ReadAlgParam(childnode);
                    }
                    m_lstCableParams.Add(param);
                }
            }
            // The base group data is read after the cable records.
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }



        //保存组
        public override void SaveGroup(XmlElement node)
        {
            XmlElement e = null;
            // The element names written here, including the spelling "AalysisBlockSize", must
            // match those LoadGroup looks up.
            e = node.OwnerDocument.CreateElement("AalysisBlockSize");
            node.AppendChild(e);
            e.InnerText = m_nAalysisBlockSize.ToString();
            e = node.OwnerDocument.CreateElement("Unit");
            node.AppendChild(e);
            e.InnerText = m_strUnit.ToString();
            //保存缆索参数
            e = node.OwnerDocument.CreateElement("CableAlgParams");
            // Null records are skipped, so a saved and reloaded group can hold fewer records than
            // before.
            foreach (CableAlgParam param in m_lstCableParams)
            {
                if (param != null)
                {
                    param.SaveAlgParam(e);
                }
            }
            // The parameter element is appended only after all records have been written into it.
            node.AppendChild(e);
            base.SaveGroup(node);
        }


    
        //克隆
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // The result of the base clone is cast with as, so this relies on the base returning a
            // CableGroup; otherwise group is null and the loop throws.
            Group xmlgroup = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            CableGroup group = xmlgroup as CableGroup;
            foreach (CableAlgParam param in m_lstCableParams)
            {
                // Each record is cloned, so the copy and this group do not share record objects.
                group.m_lstCableParams.Add(param.Clone());
            }
            group.m_nAalysisBlockSize = this.m_nAalysisBlockSize;
            group.m_strUnit = m_strUnit;
            return group;
        }

          /// <summary>
          /// 创建缆索分析算法
          /// </summary>
        public CableAlgorithm CreateCableAlgorithm()
        {
            // The block size and unit are set before InitialAlgorithm and AddAlgorithm, so the
            // algorithm enters the group already configured with the group-wide values.
            CableAlgorithm alg = new CableAlgorithm();
            alg.SetAnalysisPoint(m_nAalysisBlockSize);
            alg.SetNUnit(m_strUnit);
            InitialAlgorithm(alg);
            AddAlgorithm(alg);
            return alg;
        }


         //与指定组的参数是否相同 
        public override bool IsSameParamGroup(Group group)
        {
            // Checks run from cheap to costly: base data, then type, block size and unit, then
            // record count, then records pairwise.
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }
            CableGroup c = group as CableGroup;
            if (c == null || c.m_nAalysisBlockSize != m_nAalysisBlockSize || c.m_strUnit != m_strUnit)
            {
                return false;
            }
            if (c.m_lstCableParams.Count != this.m_lstCableParams.Count)
            {
                return false;
            }
            // Records are compared by position, so the same records in a different order count as
            // different groups.
            for (int i = 0; i < m_lstCableParams.Count; i++)
            {
                if (!m_lstCableParams[i].IsSameParam(c.m_lstCableParams[i]))
                {
                    return false;
                }
            }
            return true;
        }

    }
}
