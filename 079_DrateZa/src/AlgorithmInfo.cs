/*
 * Stores the analysis block size settings of one experiment, identified by ExperimentIndex,
 * together with a manual flag, and saves, loads and deep-copies them as XML. Block sizes are kept
 * as AnalysisBlockSizeInfo entries keyed by part index. While m_IsOnlyOneBlockSize is true,
 * AddAnalysisBlockSize keeps only the first entry, CheckPartIndex leaves the list alone, and
 * GetAnalysisBlockSize returns the first entry's size whatever part is asked for. LoadLayOut
 * replaces the list with whatever entries the XML holds, so a loaded object can carry several
 * entries even in that mode. Sort orders instances by ExperimentIndex.
 */
using System.Collections.Generic;
using System.Xml;
using ObdeVio;

namespace DrateZa
{
    /// <summary>
    /// 算法参数信息
    /// </summary>
    public class AlgorithmInfo
    {
        /// <summary>
        /// 参数名
        /// </summary>
        public const string Xml_AlgorithmInfo = "AlgorithmInfo";

        /// <summary>
        /// 实验序列
        /// </summary>
        private const string Xml_ExperimentIndex = "ExperimentIndex";

        /// <summary>
        /// 手动操作
        /// </summary>
        private const string Xml_IsHand = "IsHand";

        /// <summary>
        /// 是否只有一个分析块大小
        /// </summary>
        private bool m_IsOnlyOneBlockSize = true;

        /// <summary>
        /// 每一部分对应的信息</para>
        /// 1: 5轮恒流都有值,其中对应的_AnalysisBlockSize是用户设置的。</para>
        /// 
        /// 2: 把1的值在工作站上点击了确定按钮后就给_SourceAnalysisBlockSize赋值，这样下次再进来也可以做比较</para>
        /// 
        /// 3: 点击RemoveAlgorithm（目前去掉了有的地方的2和3）</para>
        /// 
        /// 4: 故障恢复时，执行的程序</para>
        /// </summary>
        private List<AnalysisBlockSizeInfo> m_AnalysisBlockSizeInfos;

        /// <summary>
        /// 实验序号
        /// </summary>
        public int ExperimentIndex { get; set; }

        /// <summary>
        /// 是否手动操作
        /// </summary>
        public bool IsHand { get; set; }

        /// <summary>
        /// The list starts empty, so GetAnalysisBlockSize returns 1 until an entry is added or
        /// loaded.
        /// </summary>
        public AlgorithmInfo()
        {
            IsHand = false;
            m_AnalysisBlockSizeInfos = new List<AnalysisBlockSizeInfo>();
        }

        /// <summary>
        /// 获取分析块大小
        /// </summary>
        /// <param name="partIndex"></param>
        /// <returns></returns>
        public int GetAnalysisBlockSize(int partIndex)
        {
            // In single-size mode partIndex is ignored: with entries for parts 0 and 2 loaded from
            // XML, asking for part 2 still returns the size of the first entry in the list.
            if (m_IsOnlyOneBlockSize)
            {
                //如果只有一个大小
                if (m_AnalysisBlockSizeInfos.Count > 0)
                {
                    return m_AnalysisBlockSizeInfos[0].AnalysisBlockSize;
                }

                //没找到，有些页面确实没有添加上
                return 1;
            }

            //根据PartIndex比较
            foreach (AnalysisBlockSizeInfo info in  m_AnalysisBlockSizeInfos)
            {
                // If several entries share a part index, the earliest one in the list wins.
                if(info.PartIndex == partIndex)
                {
                    return info.AnalysisBlockSize;
                }
            }
            //没找到，兼容老数据，取第一个值
            if (m_AnalysisBlockSizeInfos.Count > 0)
            {
                // An unknown part falls back to the first entry; e.g. with entries for parts 1 and
                // 2, a request for part 5 returns part 1's size.
                return m_AnalysisBlockSizeInfos[0].AnalysisBlockSize;
            }

            //没找到，有些页面确实没有添加上
            return 1;
        }


        /// <summary>
        /// 添加分析块大小
        /// </summary>
        /// <param name="partIndex"></param>
        /// <param name="analysisBlockSize"></param>
        public void AddAnalysisBlockSize(int partIndex, int analysisBlockSize)
        {
            //如果只有一个大小, 并且已经添加了
            if (m_IsOnlyOneBlockSize)
            {
                // In single-size mode, once an entry exists later calls return without change,
                // even with another part index or size, so the first value added is the one kept.
                if (m_AnalysisBlockSizeInfos.Count > 0)
                {
                    return;
                }
            }

            AnalysisBlockSizeInfo info = new AnalysisBlockSizeInfo();
            info.PartIndex = partIndex;
            info.AnalysisBlockSize = analysisBlockSize;
            // The source size starts equal to the set size; it is a separate property, so later
            // changes to AnalysisBlockSize leave it at the value given here.
            info.SourceAnalysisBlockSize = analysisBlockSize;

            m_AnalysisBlockSizeInfos.Add(info);
        }

        /// <summary>
        /// 检查分析块部分是否存在
        /// </summary>
        /// <param name="lstPartIndex"></param>
        public void CheckPartIndex(List<int> lstPartIndex)
        {
            // In single-size mode the list is never pruned.
            if (m_IsOnlyOneBlockSize)
            {
                return;
            }

            // Entries to drop are gathered first and removed afterwards, because removing inside
            // the index loop would shift later entries down past i and skip them.
            List<AnalysisBlockSizeInfo> lstRemove = new List<AnalysisBlockSizeInfo>();

            for (int i = 0; i < m_AnalysisBlockSizeInfos.Count; i++)
            {
                AnalysisBlockSizeInfo info = m_AnalysisBlockSizeInfos[i];
                // An entry survives only if its part index is in lstPartIndex; an empty
                // lstPartIndex removes every entry.
                if (lstPartIndex.Contains(info.PartIndex) == false)
                {
                    lstRemove.Add(info);
                }
            }

            //删除不存在的值
            foreach (AnalysisBlockSizeInfo removeInfo in lstRemove)
            {
                // AnalysisBlockSizeInfo defines no Equals, so Remove matches by reference and each
                // gathered entry removes exactly itself.
                m_AnalysisBlockSizeInfos.Remove(removeInfo);
            }
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public AlgorithmInfo Clone()
        {
            // MemberwiseClone copies ExperimentIndex, IsHand and the single-size flag, but also
            // the list reference, which is why the list is rebuilt below with cloned entries so
            // edits to the copy never reach the original.
            AlgorithmInfo info = (AlgorithmInfo)this.MemberwiseClone();

            info.m_AnalysisBlockSizeInfos = new List<AnalysisBlockSizeInfo>();
            foreach (AnalysisBlockSizeInfo analysisBlockSizeInfo in m_AnalysisBlockSizeInfos)
            {
                info.m_AnalysisBlockSizeInfos.Add(analysisBlockSizeInfo.Clone());
            }

            return info;
        }

        public void SaveLayOut(XmlElement element)
        {
            // IsHand is written as 1 or 0; LoadLayOut treats only 1 as true.
            element.AddChild(Xml_ExperimentIndex, ExperimentIndex);
            element.AddChild(Xml_IsHand, IsHand ? 1 : 0);

            foreach (AnalysisBlockSizeInfo info in m_AnalysisBlockSizeInfos)
            {
                // Each entry becomes its own child element named
                // AnalysisBlockSizeInfo.Xml_AnalysisBlockSizeInfo directly under element, which is
                // the name and level LoadLayOut selects.
                XmlElement elementAnalysisBlockSizeInfo = element.OwnerDocument.CreateElement(AnalysisBlockSizeInfo.Xml_AnalysisBlockSizeInfo);
                info.SaveLayOut(elementAnalysisBlockSizeInfo);
                element.AppendChild(elementAnalysisBlockSizeInfo);
            }
        }

        public void LoadLayOut(XmlNode node)
        {
            int tmp = 0;
            node.GetValue(Xml_ExperimentIndex, ref tmp);
            ExperimentIndex = tmp;

            int tmpIsHand = 0;
            node.GetValue(Xml_IsHand, ref tmpIsHand);
            IsHand = tmpIsHand == 1;

            // Clearing first makes a load replace the entries rather than append to them.
            m_AnalysisBlockSizeInfos.Clear();
            // A bare element name in SelectNodes matches only direct children of node.
            XmlNodeList nodeList = node.SelectNodes(AnalysisBlockSizeInfo.Xml_AnalysisBlockSizeInfo);
            for (int i = 0; i < nodeList.Count; i++)
            {
                AnalysisBlockSizeInfo info = new AnalysisBlockSizeInfo();
                info.LoadLayOut(nodeList[i]);
                m_AnalysisBlockSizeInfos.Add(info);
            }
        }


        /// <summary>
        /// 按实验序列排序
        /// </summary>
        /// <param name="info1"></param>
        /// <param name="info2"></param>
        /// <returns></returns>
        public static int Sort(AlgorithmInfo info1, AlgorithmInfo info2)
        {
            // Returns -1, 1 or 0 by comparing rather than subtracting, so extreme indexes cannot
            // overflow; the signature fits List<AlgorithmInfo>.Sort as a Comparison, and equal
            // indexes give 0.
            if (info1.ExperimentIndex < info2.ExperimentIndex)
            {
                return -1;
            }
            else if (info1.ExperimentIndex > info2.ExperimentIndex)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// 分析块大小
    /// </summary>
    internal class AnalysisBlockSizeInfo
    {
        /// <summary>
        /// 参数名
        /// </summary>
        public const string Xml_AnalysisBlockSizeInfo = "AnalysisBlockSizeInfo";

        /// <summary>
        /// 部分序列
        /// </summary>
        private const string Xml_PartIndex = "PartIndex";

        /// <summary>
        /// 分析块大小
        /// </summary>
        private const string Xml_AnalysisBlockSize = "AnalysisBlockSize";

        /// <summary>
        /// 1: 5轮恒流都有值,其中对应的_AnalysisBlockSize是用户设置的。</para>
        /// 
        /// 2: 把1的值在工作站上点击了确定按钮后就给_SourceAnalysisBlockSize赋值，这样下次再进来也可以做比较</para>
        /// 
        /// 3: 点击RemoveAlgorithm（目前去掉了有的地方的2和3）</para>
        /// 
        /// 4: 故障恢复时，执行的程序</para>
        /// </summary>
        private const string Xml_SourceAnalysisBlockSize = "SourceAnalysisBlockSize";

        /// <summary>
        /// 部分序列
        /// </summary>
        public int PartIndex { get; set; }

        /// <summary>
        /// 分析块大小
        /// </summary>
        public int AnalysisBlockSize { get; set; }

        /// <summary>
        /// Set equal to AnalysisBlockSize when an entry is created in AddAnalysisBlockSize, and
        /// saved and loaded alongside it.
        /// </summary>
        public int SourceAnalysisBlockSize { get; set; }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="element"></param>
        public void SaveLayOut(XmlElement element)
        {
            element.AddChild(Xml_PartIndex, PartIndex);
            element.AddChild(Xml_AnalysisBlockSize, AnalysisBlockSize);
            element.AddChild(Xml_SourceAnalysisBlockSize, SourceAnalysisBlockSize);
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="node"></param>
        public void LoadLayOut(XmlNode node)
        {
            // Each value is read into a local through GetValue and then assigned, since a property
            // cannot be passed by ref.
            int tmpPartIndex = 0;
            node.GetValue(Xml_PartIndex, ref tmpPartIndex);
            PartIndex = tmpPartIndex;

            int tmpBlockSize = 0;
            node.GetValue(Xml_AnalysisBlockSize, ref tmpBlockSize);
            AnalysisBlockSize = tmpBlockSize;

            // The local starts from the block size just read, so SourceAnalysisBlockSize equals it
            // unless GetValue writes another value.
            int tmpSourceBlockSize = tmpBlockSize;
            node.GetValue(Xml_SourceAnalysisBlockSize, ref tmpSourceBlockSize);
            SourceAnalysisBlockSize = tmpSourceBlockSize;
        }

        public AnalysisBlockSizeInfo Clone()
        {
            // A shallow copy is a full copy here because every member is an int.
            return (AnalysisBlockSizeInfo)MemberwiseClone();
        }
    }
}
