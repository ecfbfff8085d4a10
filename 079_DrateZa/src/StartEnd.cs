/*
 * Maps a requested file position range onto the analysis blocks of one part and produces their
 * times and positions. Block k covers AnalysisBlockSize positions starting at PartStartPos + k *
 * AnalysisBlockSize. Each block's result sits at the block's last position and its end time.
 * GetResultInfo joins the start and end block indices into a ResultInfo whose FileDataIndex adds
 * the first block index to the part's offset among saved results. Every property must be set
 * before these methods are called, and AnalysisBlockSize must not be 0.
 */
namespace DrateZa
{
    public class StartEnd
    {
        /// <summary>
        /// 当前分段 开始文件位置
        /// </summary>
        public long PartStartPos { get; set; }

        /// <summary>
        /// 当前分段 存储分析结果 数据量
        /// </summary>
        public long PartSaveDataCount { get; set; }

        /// <summary>
        /// 当前分段 开始时间
        /// </summary>
        public float PartStartTime { get; set; }

        /// <summary>
        /// 开始文件位置
        /// </summary>
        public long StartPos { get; set; }

        /// <summary>
        /// 结束文件位置
        /// </summary>
        public long EndPos { get; set; }

        /// <summary>
        /// 采样频率
        /// </summary>
        public float SampleFreq { get; set; }

        /// <summary>
        /// 分析块大小
        /// </summary>
        public int AnalysisBlockSize { get; set; }

        /// <summary>
        /// 获得开始块的索引
        /// </summary>
        /// <returns></returns>
        private long GetStartBlockIndex()
        {
            // dif is the 1-based offset of StartPos within the part: with PartStartPos 1000, block
            // 100 and StartPos 1150, dif is 151 and the block is 1. A StartPos before the part
            // gives block 0.
            long dif = StartPos - PartStartPos + 1;
            if (dif <= 0)
            {
                return 0;
            }
            int blockSize = AnalysisBlockSize;
            long blockIndex = (dif - 1) / blockSize;
            return blockIndex; 
        }

        /// <summary>
        /// 获得结束块的索引
        /// </summary>
        /// <returns></returns>
        private long GetEndBlockIndex()
        {
            // Same rule for EndPos: EndPos 1349 gives dif 350 and block 3, so the example range
            // covers blocks 1 to 3.
            long dif = EndPos - PartStartPos + 1;
            if (dif <= 0)
            {
                return 0;
            }
            int blockSize = AnalysisBlockSize;
            long blockIndex = (dif - 1) / blockSize;
            return blockIndex; 
        }

        /// <summary>
        /// 是否存在数据
        /// </summary>
        private bool IsExistData
        {
            // False only when StartPos lies before the part start; EndPos is not checked here.
            get
            {
                long dif = StartPos - PartStartPos + 1;
                return dif > 0;
            }
        }
        /// <summary>
        /// 获得结果信息
        /// </summary>
        /// <returns></returns>
        public ResultInfo GetResultInfo()
        {
            // A range that starts before the part returns null rather than an empty result, so
            // callers must handle null.
            if (false == IsExistData)
            {
                return null;
            }

            ResultInfo info = new ResultInfo();
            long startBlockIndex = GetStartBlockIndex();
            long endBlockIndex =  GetEndBlockIndex();

            long dataCount = GetDataCount();
            for (long i = 0; i < dataCount; i++)
            {
                float x = GetTime(i);
                info.XData.Add(x);
                long pos = GetPos(i);
                info.Pos.Add(pos);
            }
            // PartSaveDataCount counts the results saved before this part. With 40 earlier results
            // and start block 1, the first item lands at index 41.
            info.FileDataIndex = PartSaveDataCount + startBlockIndex;
            return info;
        }

        /// <summary>
        /// 获得数据量
        /// </summary>
        /// <returns></returns>
        public long GetDataCount()
        {
            // Inclusive block count: blocks 1 to 3 give 3. An end block below the start block
            // makes the difference negative, and the count becomes 0.
            long dataCount = GetEndBlockIndex() - GetStartBlockIndex() + 1;
            if (dataCount < 0)
            {
                dataCount = 0;
            }
            return dataCount;
        }

        /// <summary>
        /// 获得Pos
        /// </summary>
        /// <param name="dataIndex"></param>
        /// <returns></returns>
        public long GetPos(long dataIndex)
        {
            long startBlockIndex = GetStartBlockIndex();
            // Last position of block startBlockIndex + dataIndex: in the example, dataIndex 0
            // gives 1000 + 2 * 100 - 1 = 1199.
            long pos = PartStartPos + (startBlockIndex + dataIndex + 1) * AnalysisBlockSize - 1;
            return pos;
        }

        /// <summary>
        /// 获得时间
        /// </summary>
        /// <param name="dataIndex"></param>
        /// <returns></returns>
        public float GetTime(long dataIndex)
        {
            long startBlockIndex = GetStartBlockIndex();
            // Matching end time of that block: with PartStartTime 0 and frequency 1000, dataIndex
            // 0 in the example gives 0.2.
            float time =  PartStartTime + (startBlockIndex + dataIndex + 1) * AnalysisBlockSize / SampleFreq;
            return time;
        }
        
        /// <summary>
        /// 获得结束时间
        /// </summary>
        /// <returns></returns>
        public float GetEndTime()
        {
            // Returns 0 when no block falls in the range.
            long dataCount = GetDataCount();
            if (dataCount > 0)
            {
                return GetTime(dataCount - 1);
            }
            return 0;
        }
    }
}
