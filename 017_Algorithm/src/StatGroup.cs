/*
 * Manages a group of statistics algorithms. The group holds the shared settings: a StatAlgParam, a
 * bitmask of enabled statistic items and a block size. Each setter stores the new value on the
 * group first and then passes it to every StatAlgorithm in Algorithms, skipping entries of any
 * other type. New algorithms are built by CreateStatAlgorithm from the group's current settings,
 * so later changes reach them only through those setter loops. LoadGroup and SaveGroup read and
 * write the same three settings under matching XML names before handing off to the base Group.
 * ExportTotalValue writes the algorithms' total values to a text file once several conditions
 * hold.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Runtime.CompilerServices;
namespace Algorithm
{
    public class StatGroup:Group
    {
        /// <summary>
        /// XML element names shared by SaveGroup and LoadGroup. Changing either one stops older
        /// saved groups from loading that value.
        /// </summary>
        public const string XML_BOOLS = "GroupBools";
        public const string XML_BLOCKSIZE = "GroupBlockSize";

        public const int ST_COUNT= 11;//统计阶次个数
        /// <summary>
        /// Fallback sampling rate that GetSampleFreq returns while the group has no algorithms.
        /// </summary>
        public const float SAMPLEFREQ = 1000;

        /// <summary>
        /// Bitmask of enabled statistic items, where bit n is item n as tested by GetStatType. It
        /// is kept on the group, copied into each new algorithm, saved under XML_BOOLS and compared
        /// in IsSameParamGroup.
        /// </summary>
        public int m_bools;
        /// <summary>
        /// Analysis block size, kept on the group rather than inside m_StatParam. For that reason
        /// it is saved and compared separately from the parameter object.
        /// </summary>
        public int m_nBlockSize;
        /// <summary>
        /// Per-group parameter object. Every Get and Set pair except the block size and statistic
        /// bits reads or writes it, and each algorithm receives its own Clone of it.
        /// </summary>
        public StatAlgParam m_StatParam;

        public StatGroup()
        {
            // Matches the type code that CreateDHAlgorithm accepts (t == 9), so this group only
            // builds StatAlgorithm instances.
            m_GroupType = 9;
            // 有共用参数时新组取其副本；缺省统计项与块长同统计算法(最大、最小、平均、有效值，1024点)
            m_StatParam = m_StaticParam != null ? m_StaticParam.Clone() : new StatAlgParam();
            // 263 is 256 + 4 + 2 + 1, which sets bits 0, 1, 2 and 8. So GetStatType(8) returns
            // true and GetStatType(3) returns false for a new group.
            m_bools = 263;
            m_nBlockSize = 1024;
        }
        /// <summary>
        /// Static template shared by every StatGroup. The constructor only reads it, cloning it
        /// when it is non-null, so a group created before it is assigned keeps default parameters.
        /// </summary>
        public static StatAlgParam m_StaticParam;

        #region "自定义参数"
        /*
         * name：GetCalType
         * function：获取统计阶次类型
         * parameter:
         *      no
         * return:
         *      int型
         * others:
         *      no
         */        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public int GetCalType()
        {
            return m_StatParam.m_nCalType;
        }
        /*
       * name：SetCalType
       * function：设置统计阶次类型
       * parameter:
       *      int型
       * return:
       *      no
       * others:
       *      update algorithm
       */ 
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetCalType(int nCalType)
        {
            // Returns early when the type is unchanged, so repeated calls with the same value
            // neither clear nor notify the algorithms.
            if (nCalType != m_StatParam.m_nCalType)
            {
                // The algorithms are cleared when either the old or the new type is TRACK.
                // Switching between two non-TRACK types keeps every algorithm and only notifies
                // them below. This test must run before m_nCalType is overwritten, because it
                // reads the old value.
                if ((m_StatParam.m_nCalType == StatCalType.TRACK) || (nCalType == StatCalType.TRACK))
                {
                    DeleteAllAlgorithm();//切换跟踪计算方式后输入信号不同,应清空所有统计阶次算法
                }
                // Stored only after any clearing, so GetInputSignalTypeIndex reports the new input
                // kind for algorithms created afterwards.
                m_StatParam.m_nCalType = nCalType;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    StatAlgorithm alg = Algorithms[i] as StatAlgorithm;
                    if (alg != null)
                    {
                        alg.SetCalType(nCalType);//阶次类型改变,通知
                    }
                }
            }
        }

        /*
       * name：GetFreqRange
       * function：获取频谱范围类型
       * parameter:
       *      no
       * return:
       *      bool
       * others:
       *      no
       */ 
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool GetFreqRange()
        {
            return m_StatParam.m_bFreqRank;
        }
        /*
       * name：SetFreqRange
       * function：设置频谱范围类型
       * parameter:
       *      bool
       * return:
       *      no
       * others:
       *      update algorithm
       */ 
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetFreqRange(bool isHaveFreqRange)
        {
            // Like the other setters, this updates the group copy first so that algorithms created
            // later by CreateStatAlgorithm inherit the value. Then it pushes the value to existing
            // StatAlgorithm entries; entries that fail the cast are left untouched.
            m_StatParam.m_bFreqRank = isHaveFreqRange;
            for (int i = 0; i < Algorithms.Count; i++)
            {
                StatAlgorithm alg = Algorithms[i] as StatAlgorithm;
                if (alg != null)
                {
                    alg.SetFreqRange(isHaveFreqRange);
                }
            }
        }
        /*
       * name：SetStartFreq
       * function：设置频谱起始频率
       * parameter:
       *      float
       * return:
       *      no
       * others:
       *      update algorithm
       */ 
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetStartFreq(float flt)
        {
            // The start frequency is stored without checking it against the end frequency.
            // ExportTotalValue later uses both values to build the export file name.
            m_StatParam.m_fltStartFreq = flt;
            int nLength = Algorithms.Count;
            for (int i = 0; i < nLength; i++)
            {
                StatAlgorithm alg = Algorithms[i] as StatAlgorithm;
                if (alg != null)
                {
                    alg.SetStartFreq(flt);
                }
            }
        }
        /*
       * name：SetEndFreq
       * function：频谱结尾频率
       * parameter:
       *      float
       * return:
       *      no
       * others:
       *      update algorithm
       */ 
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetEndFreq(float flt)
        {
            m_StatParam.m_fltEndFreq = flt;
            int nLength = Algorithms.Count;
            for (int i = 0; i < nLength; i++)
            {
                StatAlgorithm alg = Algorithms[i] as StatAlgorithm;
                if (alg != null)
                {
                    alg.SetEndFreq(flt);
                }
            }
        }
        /*
       * name：GetStartFreq
       * function：获取频谱的起始频率
       * parameter:
       *      no
       * return:
       *      float
       * others:
       *   
       */ 
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public float GetStartFreq()
        {
            return m_StatParam.m_fltStartFreq;
        }
        /*
       * name：GetEndFreq
       * function：获取频谱的结尾频率
       * parameter:
       *      no
       * return:
       *      float
       * others:
       *   
       */ 
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public float GetEndFreq()
        {
            return m_StatParam.m_fltEndFreq;
        }
        /*
      * name：GetAnalysisBlockSize
      * function：获取窗长
      * parameter:
      *      no
      * return:
      *      int
      * others:
      *   256 512 1024...
      */ 
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public int GetAnalysisBlockSize()
        {
            return m_nBlockSize;
        }
        /*
      * name：SetAnalysisBlockSize
      * function：设置窗长
      * parameter:
      *      int
      * return:
      *      no
      * others:
      *      更新算法的窗长
      */ 
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetAnalysisBlockSize(int nBlockSize)
        {
            // Written to the group field rather than m_StatParam. That is why SaveGroup emits it
            // under its own XML_BLOCKSIZE element.
            m_nBlockSize = nBlockSize;
            for (int i = 0; i < Algorithms.Count; i++)
            {
                StatAlgorithm alg = Algorithms[i] as StatAlgorithm;
                if (alg != null)
                {
                    alg.SetAnalysisBlockSize(nBlockSize);
                }
            }
        }
        /*
        * name：GetOverlap
        * function：获取窗口重叠系数 
        * parameter:
        *      no
        * return:
        *      int型
        * others:       
        */ 
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public int GetOverlap()
        {
            return m_StatParam.m_nOverlap;
        }
        /*
         * name：SetOverlap
         * function：设置窗口重叠系数 
         * parameter:
         *      int型
         * return:
         *      no
         * others:       
         */ 
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetOverlap(int nlap)
        {
            // Stored and forwarded unchanged; this method checks no range on the overlap value.
            m_StatParam.m_nOverlap = nlap;
            int nLength = Algorithms.Count;
            for (int i = 0; i < nLength; i++)
            {
                StatAlgorithm alg = Algorithms[i] as StatAlgorithm;
                if (alg != null)
                {
                    alg.SetOverlap(nlap);
                }
            }
        }
        /*
        * name：GetInterval
        * function：获取频谱分析间隔            
        * parameter:
        *      no
        * return:
        *      int型
        * others:
        *      no
        */ 
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public int GetInterval()
        {
            return m_StatParam.m_nInterval;
        }
        /*
        * name：SetInterval
        * function：保存频谱分析间隔  
        * parameter:
        *      int型
        * return:
        *      no
        * others:
        *      no
        */ 
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetInterval(int nInterval)
        {
            // Same store-then-propagate pattern as the other setters. The interval goes into
            // m_StatParam, so it is persisted by SaveAlgParamEx and compared by IsSameParam.
            m_StatParam.m_nInterval = nInterval;
            int nLength = Algorithms.Count;
            for (int i = 0; i < nLength; i++)
            {
                StatAlgorithm alg = Algorithms[i] as StatAlgorithm;
                if (alg != null)
                {
                    alg.SetInterval(nInterval);
                }
            }
        }

        /*
         * name：GetOctCount
         * function： 获取阶次
         * parameter:
         *          no
         * return:
         *          int型
         * others:
         *           
         */ 
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public int GetOctCount()
        {
            return m_StatParam.m_OctCount;
        }
        /*
         * name：SetOctCount
         * function： 设置阶次
         * parameter:
         *          int型
         * return:
         *         no
         * others:
         *           
         */ 
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetOctCount(int octCount)
        {
            // The algorithm variable is declared outside the loop and reassigned on each pass.
            // Non-StatAlgorithm entries make it null, and those entries are skipped.
            m_StatParam.m_OctCount = octCount;
            StatAlgorithm alg;
            for (int i = 0; i < Algorithms.Count; i++)
            {
                alg = Algorithms[i] as StatAlgorithm;
                if (alg != null)
                {
                    alg.SetOctCount(octCount);
                }
            }
        }

        /*
        * name：GetStatType
        * function： 获取统计阶次类型
        * parameter:
        *   int型 index：类型
        * return:
        *           bool
        * others:
        *           
        */ 
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool GetStatType(int index)
        {
            // Tests one bit of the mask. With m_bools = 263 and index 8, 1 << 8 = 256 and 256 &
            // 263 = 256, so the result is true. With index 3, 8 & 263 = 0, so it is false. C# uses
            // only the low five bits of an int shift count, so index 32 reads the same bit as
            // index 0.
            if (((1 << index) & m_bools) != 0)
            {
                return true;
            }
            return false;
        }
        /*
         * name：SetStatType
         * function： 保存统计阶次类型
         * parameter:
         *          int型， bool
         * return:
         *         no
         * others:
         *           
         */ 
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetStatType(int index, bool bl)
        {
            if (bl)
            {
                // Setting an already-set bit leaves the mask unchanged. For example,
                // SetStatType(1, true) on 263 stays 263.
                m_bools |= (1 << index);
            }
            else
            {
                // Clears only the chosen bit. For example, SetStatType(0, false) turns 263 into
                // 262, and the other enabled items keep their bits.
                m_bools &= ~(1 << index);
            }
            // Each algorithm is told the single index and flag, not the whole mask. Its own copy
            // of the bits, taken at creation, is updated one item at a time.
            for (int i = 0; i < Algorithms.Count; i++)
            {
                StatAlgorithm alg = Algorithms[i] as StatAlgorithm;
                if (alg != null)
                {
                    alg.SetStatType(index, bl);
                }
            }
        }
        /*
       * name：GetSampleFreq
       * function：获取所有通道的采集频率，取第一通道
       * parameter:
       *      no
       * return:
       *       float
       * others:
       *      使用通道的采集频率
       */ 
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public float GetSampleFreq()
        {
            // With at least one algorithm, the first entry's rate is returned whatever its type.
            // The 1000 fallback is used only when Algorithms is empty.
            float fltFreq = SAMPLEFREQ;
            if (Algorithms.Count > 0)
            {
                fltFreq = Algorithms[0].GetSampleFreq();
            }
            return fltFreq;
        }
        /*
        * name：GetSecond
        * function：获取时间窗口长度
        * parameter:
        *      no
        * return:
        *      double型
        * others:
        *      no
        */ 
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public double GetSecond()
        {
            // Holds the time window length in m_StatParam. SetSecond below updates it and forwards
            // it to the algorithms.
            return m_StatParam.m_Second;
        }

        /*
        * name：GetDataType
        * function：获取数据类型
        * parameter:
        *         no
        * return:
        *          DataType
        * others:
        *           
        */
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public DataType GetDataType()
        {
            return m_StatParam.m_DataType;
        }
        /*
        * name：SetDataType
        * function：设置数据类型
        * parameter:
        *         DataType
        * return:
        *          no
        * others:
        *           
        */
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetDataType(DataType dataType)
        {
            // The data type lives in m_StatParam, so it is saved with the StatAlgParam child
            // element and takes part in IsSameParam.
            m_StatParam.m_DataType = dataType;
            for (int i = 0; i < Algorithms.Count; i++)
            {
                StatAlgorithm alg = Algorithms[i] as StatAlgorithm;
                if (alg != null)
                {
                    alg.SetDataType(dataType);
                }
            }
        }
        /*
         * name：SetSecond
         * function：更新时间窗口长度
         * parameter:
         *      double型
         * return:
         *      no
         * others:
         *      no
         */ 
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetSecond(double second)
        {
            m_StatParam.m_Second = second;
            int nLength = Algorithms.Count;
            for (int i = 0; i < nLength; i++)
            {
                StatAlgorithm alg = Algorithms[i] as StatAlgorithm;
                if (alg != null)
                {
                    alg.SetSecond(second);
                }
            }
        }
        #endregion
        /*
         * name：CreateDHAlgorithm
         * function：创建算法
         * parameter:
         *          int型
         * return:
         *          DHAlgorithm
         * others:
         *      no
         */
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            // Any other type code gives null, so callers must be ready for that when they pass a
            // code this group does not build.
            if (t == 9)
            {
                return CreateStatAlgorithm();
            }
            return null;
        }

        /*
         * name：LoadGroup
         * function：根据XML格式 读取组信息
         * parameter:
         *          XmlNode型的node,string
         * return:
         *          no
         * others:
         *          no
         */
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // The group-level values are read into the existing fields before the base load runs.
            // The parameter child is applied to the current m_StatParam rather than to a new
            // object.
            ObdeVio.ExtFun.GetValue(node, XML_BLOCKSIZE, ref m_nBlockSize);
            ObdeVio.ExtFun.GetValue(node, XML_BOOLS, ref m_bools);
            XmlNode paramNode = node.SelectSingleNode("StatAlgParam");
            // When the saved node has no StatAlgParam child, the parameters already in m_StatParam
            // stay as they were. These come from the constructor's default or from the static
            // template.
            if (paramNode != null)
            {
                m_StatParam.ReadAlgParamEx(paramNode);//阶次算法参数
            }
            // Base loading comes last, so the settings above are in place by the time it executes.
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }
        /*
        * name：SaveGroup
        * function：保存组信息
        * parameter:
        *         XmlElement型的node
        * return:
        *          no
        * others:
        *          no
        */
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void SaveGroup(XmlElement node)
        {
            // Writes the same element names that LoadGroup reads, so the two methods must stay in
            // step.
            ObdeVio.ExtFun.AddChild(node, XML_BOOLS, m_bools);
            ObdeVio.ExtFun.AddChild(node, XML_BLOCKSIZE, m_nBlockSize);
            // The element name must equal the "StatAlgParam" string that LoadGroup passes to
            // SelectSingleNode.
            XmlElement paramNode = node.OwnerDocument.CreateElement("StatAlgParam");
            m_StatParam.SaveAlgParamEx(paramNode);
            node.AppendChild(paramNode);//阶次算法参数
            base.SaveGroup(node);
        }

        /*
       * name：Clone
       * function：克隆
       * parameter:
       *      分析系统，分析参数
       * return:
       *          克隆后的对象
       * others:
       *          no
       */
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // The base Clone produces the new group. The settings below are then copied from this
            // instance onto it.
            StatGroup cloneStatGroup = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as StatGroup;
            if (cloneStatGroup != null)
            {
                // The clone receives the result of m_StatParam.Clone() instead of the same
                // reference. Later setter calls on one group therefore do not touch the other
                // group's parameter object.
                cloneStatGroup.m_StatParam = m_StatParam.Clone();
            }
            cloneStatGroup.m_bools = m_bools;
            cloneStatGroup.m_nBlockSize = m_nBlockSize;
            return cloneStatGroup;
        }

        /*
         * name：CreateStatAlgorithm
         * function：创建算法
         * parameter:
         *      no
         * return:
         *      StatAlgorithm
         * others:
         *      no
         */ 
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected StatAlgorithm CreateStatAlgorithm()
        {
            // Fields are copied before InitialAlgorithm and AddAlgorithm run, so the algorithm
            // already holds the group's bits, block size and parameters when it is registered.
            // This method serves as the factory for both CreateDHAlgorithm and CreateAutoLinkAlgo.
            StatAlgorithm alg = new StatAlgorithm(); 
            alg.m_bools = m_bools;
            alg.m_nBlockSize = m_nBlockSize;  
            // Each algorithm receives its own parameter clone. From then on, group setters reach
            // it only through the per-algorithm Set calls.
            alg.m_StatParam = m_StatParam.Clone(); 
            InitialAlgorithm(alg);
            AddAlgorithm(alg);
            return alg;
        }
        /// <summary>
        /// 判断是否为相同参数的组
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override bool IsSameParamGroup(Group group)
        {
            // The result is true only when every check passes in turn: the base comparison, a
            // StatGroup argument, equal parameter objects, equal block size and an identical
            // statistic mask. Any failure falls through to false.
            if (base.IsSameParamGroup(group))
            {
                StatGroup statGroup = group as StatGroup;
                if (statGroup != null)
                {
                    if (m_StatParam.IsSameParam(statGroup.m_StatParam))
                    {
                        if (m_nBlockSize == statGroup.m_nBlockSize)
                        {
                            if (m_bools == statGroup.m_bools)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 停止采样
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void StopSample()
        {
            // Adds nothing to the base behaviour and only delegates.
            base.StopSample();
        }
        /// <summary>
        /// 导出统计值
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void ExportTotalValue()
        {
            // steps:
            //        1:Get all the total values into the list called values.
            //        2:Create stream writer to "Exports\\<file name>.txt"
            //        3:write the values in step 1 to the stream writer in step 2.
            //        4:close the stream.
            if (StatFileHelper.IsExportTotalValue == false)
            {
                // The guards return quietly in order. Export needs the global export flag, TRACK
                // calculation mode, statistic item 9 enabled and at least one algorithm. If any is
                // missing, no file is touched.
                return;
            }

            if (GetCalType() != StatCalType.TRACK)
            {
                return;
            }

            if (!GetStatType(9))
            {
                return;
            }

            if (Algorithms == null)
            {
                return;
            }

            if (Algorithms.Count == 0)
            {
                return;
            }

            // Collects one line per StatAlgorithm whose total value is non-empty. Null and empty
            // strings are dropped, and if nothing remains no file is written.
            List<string> values = new List<string>();
            for (int i = 0; i < Algorithms.Count; ++i)
            {
                StatAlgorithm tempAlgorithm = Algorithms[i] as StatAlgorithm;
                if (tempAlgorithm == null)
                {
                    continue;
                }

                string totalValue = tempAlgorithm.GetTotalValue();
                if (!string.IsNullOrEmpty(totalValue))
                {
                    values.Add(totalValue);
                }
            }

            if (values.Count == 0)
            {
                return;
            }

            string filename="";
            // The file name comes from the frequency range when that range is enabled. For
            // example, start 100 and end 500 give "100_500.txt"; otherwise the name is "All.txt".
            // Both values go through float.ToString with the current culture.
            if (m_StatParam.m_bFreqRank)
            {
                float startfreq = m_StatParam.m_fltStartFreq;
                float endfreq = m_StatParam.m_fltEndFreq;
                filename = startfreq.ToString() + "_" + endfreq.ToString();
            }
            else
            {
                filename = "All";
            }

            // The path is built under ObdeVio.Utility.BaseDir in a subfolder named Exports. This
            // method does not create that folder.
            string strDir = System.IO.Path.Combine(ObdeVio.Utility.BaseDir, "Exports");
            
            string strPath = System.IO.Path.Combine(strDir, filename+ ".txt");

            StreamWriter writer = null;
            try
            {
                // Passing false means overwrite, so an export replaces any earlier file that has
                // the same frequency-range name.
                writer = new StreamWriter(strPath, false);
                for (int i = 0; i < values.Count; ++i)
                {
                    writer.WriteLine(values[i]);
                }
            }
            catch
            {

            }
            finally
            {
                // The finally block closes the writer whenever it was opened, including after an
                // exception while writing. Any exception from opening or writing is caught by the
                // empty catch and not reported.
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// 上层是否支持编辑分析方式
        /// </summary>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override bool IsSupportEditMath()
        {
            // Always returns true, so callers see this group type as supporting editing of the
            // analysis method.
            return true;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override System.Collections.Generic.List<int> GetAllDesSignalID()
        {
            // Copies the elements of StatAlgorithm.SupportSignalType into a new list, so callers
            // that change the returned list do not alter that source.
            System.Collections.Generic.List<int> signalList = new System.Collections.Generic.List<int>();
            signalList.AddRange(StatAlgorithm.SupportSignalType);
            return signalList;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override int GetInputSignalTypeIndex()
        {
            // Gives 1 in TRACK mode and 0 otherwise. This matches SetCalType, which clears the
            // algorithms whenever the mode crosses into or out of TRACK.
            return m_StatParam.m_nCalType== StatCalType.TRACK ? 1:0;
        }
        /// <summary>
        /// 获得转速信号
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public Signal GetRenneliaSignal()
        {
            for (int i = 0; i < Algorithms.Count; ++i)
            {
                StatAlgorithm tempAlgorithm = Algorithms[i] as StatAlgorithm;
                if (tempAlgorithm == null)
                {
                    continue;
                }

                // Returns the rennelia signal of the first StatAlgorithm only; later algorithms are
                // not checked.
                return tempAlgorithm.GetRenneliaSignal();
            }

            // Returned when Algorithms holds no StatAlgorithm at all, including when it is empty.
            return null;
        }

        /// <summary>
        /// 改变统计阶次算法的转速信号
        /// </summary>
        /// <param name="signal"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void ChangeRenneliaSignal(Signal signal)
        {
            // Unlike GetRenneliaSignal, this applies the signal to every StatAlgorithm, skipping
            // only entries of other types.
            for (int i = 0; i < Algorithms.Count; ++i)
            {
                StatAlgorithm tempAlgorithm = Algorithms[i] as StatAlgorithm;
                if (tempAlgorithm == null)
                {
                    continue;
                }
                tempAlgorithm.ChangeRenneliaSignal(signal);
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            // Passes CreateStatAlgorithm as the factory, so any algorithms the shared auto-link
            // routine creates carry this group's current bits, block size and parameter clone.
            return CreateAutoLinkAlgoCommon(notlinkSignals,CreateStatAlgorithm);
        }
    }
}
