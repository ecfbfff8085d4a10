/*
 * Base reader of sample data that tracks how many samples are needed and how many have been read.
 * It holds the channel groups, time groups and compute info that derived readers use. Its two
 * reading methods are defaults: the serial read reports failure with an empty list, and the file
 * read returns nothing.
 */
using System.Collections.Generic;
using Algorithm;

namespace Project
{   
    public class ReadSampleData
    {
        /// <summary>
        /// Default batch size for one read, 2000 samples.
        /// </summary>
        public int m_nDefaultReadCount = 2000;//读取的数量
        public SampleDataCollect m_SampleDataCollect = null;
        public AnalysisTime m_TimeAnalysis = null;

        /// <summary>
        /// Read-only view of the protected counter, which only the class and derived readers
        /// change.
        /// </summary>
        public long ExistReadCount
        {
            get
            {
                return m_nExistReadCount;
            }
        }

        public long NeedReadCount
        {
            get
            {
                return m_nTotalNeedReadCount;
            }
        }

        /// <summary>
        /// 是否需要读取其他类型的数据
        /// </summary>
        public bool m_bNeedReadOtherTypeData = true;

        /// <summary>
        /// 总共需要读取的数量
        /// </summary>
        protected long m_nTotalNeedReadCount = 0;
        /// <summary>
        /// 已经读取的数量
        /// </summary>
        protected long m_nExistReadCount = 0;
        /// <summary>
        /// 是否初始化
        /// </summary>
        protected bool m_bInit = false;
        protected Compute_INFO m_SourceComputInfo = new Compute_INFO();
        protected List<Channel.ChannelGroup> m_lstGroup = new List<Channel.ChannelGroup>();
        protected bool m_bTeam = false;
        protected List<TimeGroup> m_lstTimeGroup = new List<TimeGroup>();
        /// <summary>
        /// Starts at 1 byte per sample value.
        /// </summary>
        protected int m_nOneDataBytes = 1;


        protected SampleData m_timeSampleData = null;

        /// <summary>
        /// Always gives a non-null list; returning false tells the caller that this default reader
        /// produced nothing.
        /// </summary>
        public virtual bool ReadSerialData(out List<SampleData> lstSampleData)
        {
            lstSampleData = new List<SampleData>();
            return false;
        }

        /// <summary>
        /// 从检测视料里面读取数据
        /// </summary>
        /// <param name="nReadCount">读取的数量</param>
        protected virtual List<SampleData> ReadFromFile(int nReadCount)
        {
            // Empty result for readers that do not override file reading.
            return new List<SampleData>();
        }
    }
}
