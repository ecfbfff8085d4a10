/*
 * Keeps one cepstrum parameter set for the whole group and pushes each setting change to every
 * cepstrum algorithm in the group, so the group's copy and its members' copies stay in step. Each
 * setter first writes the group's own parameter object and then loops over Algorithms, skipping
 * entries that are not CepstrumAlgorithm. New algorithms start from a clone of the group
 * parameters, whether created directly, by type code or by auto-linking signals. Loading and
 * saving handle the group parameters on the same XML node before handing the node to the base
 * group.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    ///倒谱分组
    /// </summary>
    //倒谱分组，其中含一倒谱算法
    public class CepstrumGroup : Group
    {
        //倒谱算法参数
        public CepstrumAlgParam m_algParam;

        /// <summary>
        /// Group type 11 is the same code that CreateDHAlgorithm accepts for building a cepstrum
        /// algorithm.
        /// </summary>
        public CepstrumGroup()
        {
            m_GroupType = 11;
            m_algParam = new CepstrumAlgParam();
        }
        //倒谱算法参数（公共的）
        public static CepstrumAlgParam m_StaticParam;
        /// <summary>
        /// 设置（包含的倒谱）FACT状态
        /// </summary>
        /// <param name="_fact">倒谱的FACT状态 true,启用FACT false 不启用FACT</param>
        public void Setfact(System.Boolean _fact)
        {
            // The group copy is updated first, so algorithms created later by
            // CreateCepstrumAlgorthm clone the new value too.
            m_algParam.m_fact = _fact;
            for (int a = 0; a < Algorithms.Count; a++)
            {
                // Entries that are not CepstrumAlgorithm give null here and are silently left
                // unchanged.
                CepstrumAlgorithm t = Algorithms[a] as CepstrumAlgorithm;
                if (t != null)
                {
                    t.SetFactStatus(_fact);
                }
            }
            // The three flag setters end with UpdateGroup, while SetAnalysisBlockSize and
            // SetWindowType do not.
            UpdateGroup();
        }

        /// <summary>
        /// 设置（包含的倒谱）重复状态
        /// </summary>
        /// <param name="_duplicate">重复状态 true,启用重复 false 不启用重复</param>
        public void Setduplicate(System.Boolean _duplicate)
        {
            m_algParam.m_duplicate = _duplicate;
            for (int a = 0; a < Algorithms.Count; a++)
            {
                CepstrumAlgorithm t = Algorithms[a] as CepstrumAlgorithm;
                if (t != null)
                {
                    t.SetDupStatus(_duplicate);
                }
            }
            UpdateGroup();
        }

        /// <summary>
        /// 设置（包含的倒谱）是否启用降噪
        /// </summary>
        /// <param name="_iduplicate">true启用降噪 false 不启用降噪</param>
        public void Setiduplicate(System.Boolean _iduplicate)
        {
            m_algParam.m_iduplicate = _iduplicate;
            for (int a = 0; a < Algorithms.Count; a++)
            {
                CepstrumAlgorithm t = Algorithms[a] as CepstrumAlgorithm;
                if (t != null)
                {
                    t.SetIDupStatus(_iduplicate);
                }
            }
            UpdateGroup();
        }

        /// <summary>
        /// 设置分析长度
        /// </summary>
        /// <param name="nAnalysisSize">长度</param>
        public void SetAnalysisBlockSize(System.Int32 nAnalysisSize)
        {
            // The size is stored and passed on as given, with no range check.
            m_algParam.m_nAnalysisBlockSize = nAnalysisSize;
            for (int a = 0; a < Algorithms.Count; a++)
            {
                CepstrumAlgorithm t = Algorithms[a] as CepstrumAlgorithm;
                if (t != null)
                {
                    t.SetAnalysisBlockSize(nAnalysisSize);
                }
            }
        }

        /// <summary>
        /// 获取分析长度
        /// </summary>
        /// <returns>长度</returns>
        public System.Int32 GetAnalysisBlockSize()
        {
            return m_algParam.m_nAnalysisBlockSize;
        }

        /// <summary>
        /// 设置窗类型
        /// </summary>
        /// <param name="type">windoow_type汉宁窗 矩形窗</param>
        public void SetWindowType(WIN_TYPE type)
        {
            m_algParam.m_WindowParam.m_nWinType = type;
            for (int a = 0; a < Algorithms.Count; a++)
            {
                CepstrumAlgorithm t = Algorithms[a] as CepstrumAlgorithm;
                if (t != null)
                {
                    t.SetWinType(type);
                }
            }
        }

        /// <summary>
        /// 获取窗类型
        /// </summary>
        /// <returns>windoow_type汉宁窗 矩形窗</returns>
        public WIN_TYPE GetWindowType()
        {
            return m_algParam.m_WindowParam.m_nWinType;
        }

        /// <summary>
        ///清空所有倒谱算法
        /// </summary>
        public void DelAllSignal()
        {
            // Each algorithm gets DelAlgorithm before the list is cleared; an empty list only
            // clears and updates.
            for (int a = 0; a < Algorithms.Count; a++)
            {
                Algorithms[a].DelAlgorithm();
            }
            Algorithms.Clear();
            UpdateGroup();
        }

        //删除倒谱算法
        public void DelCepAlg(DHAlgorithm Alg)
        {
            DeleteAlgorithm(Alg);
            UpdateGroup();
        }

        /// <summary>
        /// 根据一个信号删除包含的算法
        /// </summary>
        /// <param name="_signal">信号</param>
        public void DelAlgBySignal(Signal _signal)
        {
            // A null signal returns at once without calling UpdateGroup.
            if (_signal == null)
            {
                return;
            }
            // Walks from the end so that, if DeleteAlgorithm removes the entry from Algorithms,
            // indices still to be visited do not shift.
            for (int m = Algorithms.Count - 1; m >= 0; m--)
            {
                bool bHavesignal = false;
                for (int l = 0; l < Algorithms[m].SourceSignals.Count; l++)
                {
                    // Matches by serial number rather than by reference; an algorithm with several
                    // sources is deleted if any one of them matches.
                    if (Algorithms[m].SourceSignals[l].GetSerialNumber() == _signal.GetSerialNumber())
                    {
                        bHavesignal = true;
                        break;
                    }
                }
                if (bHavesignal)
                {
                    DeleteAlgorithm(Algorithms[m]);
                }
            }
            UpdateGroup();
        }

        //拷贝一个倒谱分组，bnew 为ture 意味着必须新建算法 为 false 只有在不重复的情况下才新建。
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, System.Boolean bNew)
        {
            CepstrumGroup group = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as CepstrumGroup;
            // Gives the copy the result of m_algParam.Clone() in place of whatever parameter
            // object the base clone left on it.
            group.m_algParam = m_algParam.Clone();
            return group;
        }

        //建立一倒谱算法
        public CepstrumAlgorithm CreateCepstrumAlgorthm()
        {
            CepstrumAlgorithm CepAlgorithm = new CepstrumAlgorithm();
            // The new algorithm starts from a clone of the group parameters; it is then
            // initialised and added to the group.
            CepAlgorithm.m_algParam = m_algParam.Clone();
            InitialAlgorithm(CepAlgorithm);
            AddAlgorithm(CepAlgorithm);
            return CepAlgorithm;
        }

        //为分组增加算法
        public override DHAlgorithm CreateDHAlgorithm(System.Int32 t)
        {
            DHAlgorithm newAlg = null;
            int Type = t;
            // Only type 11 builds an algorithm; any other value returns null.
            if (Type == 11)
            {
                newAlg = CreateCepstrumAlgorthm();
            }
            return newAlg;
        }

        //加载一个倒谱分组
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, System.Boolean bNew, System.Boolean bOnLine)
        {
            // Parameters are read before base.LoadGroup, so any algorithms the base load creates
            // through CreateDHAlgorithm clone the loaded values rather than the defaults.
            m_algParam.ReadAlgParamEx(node);
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        //保存一个倒谱分组
        public override void SaveGroup(XmlElement node)
        {
            // The parameters are written onto the same element that the base group then saves
            // into.
            m_algParam.SaveAlgParamEx(node);
            base.SaveGroup(node);
        }

        //判断是否为相同参数的倒谱分组
        public override System.Boolean IsSameParamGroup(Group group)
        {
            // Groups must first match on the base comparison, then be cepstrum groups, and finally
            // have equal cepstrum parameters.
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }
            CepstrumGroup SameParamGroup = group as CepstrumGroup;
            if (SameParamGroup == null)
            {
                return false;
            }
            return SameParamGroup.m_algParam.IsSameParam(m_algParam);
        }

        //判断是否支持视图插值
        public override System.Boolean IsSupportEditMath()
        {
            return true;
        }

        //得到所有目标信号ID
        protected override List<int> GetAllDesSignalID()
        {
            List<int> allDesSignalID = new System.Collections.Generic.List<int>();
            // A fresh list on each call holding exactly the signal types that CepstrumAlgorithm
            // supports.
            allDesSignalID.AddRange(CepstrumAlgorithm.SupportSignalType);
            return allDesSignalID;
        }

        //创建链接信号算法
        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            // CreateCepstrumAlgorthm is passed as the factory, so auto-linked algorithms also
            // start from the group parameters.
            return base.CreateAutoLinkAlgoCommon(notlinkSignals, new Group.AutoCreateAlg(this.CreateCepstrumAlgorthm));
        }
    }
}
