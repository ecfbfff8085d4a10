
/*
 * An output signal laid out as a matrix, which reports RowCount, ColumnCount and TestDistance as
 * named parameters from its StrengMapAttri. Offline file reads are only accepted for exactly
 * RowCount × ColumnCount points, one value per cell. The x values are simply the cell numbers 0 to
 * n-1, and the overlap is held in the signal itself rather than in its attributes.
 */
namespace Algorithm
{
    /// <summary>
    /// 第三类声强图
    /// </summary>
    public class ThirdStrengthMapSignal : Signal
    {
        public ThirdStrengthMapSignal()
            : base()
        {
            // The attribute must be a StrengMapAttri, because every row, column and distance
            // accessor casts to it.
            m_SignalAttri = new StrengMapAttri();
            SetSignalType(SIGNAL_TYPE.SIGNAL_SOUNDSTRENGTHMAP);
            // The data buffer is created with 1, and the signal is marked as not internal and
            // storing its data.
            m_DataBuffer = new DataBuffer(1);            
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }
        /// <summary>
        /// Answers the three matrix parameters from the attributes and passes any other name to the
        /// base class; the return value says whether the name was found.
        /// </summary>
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            bool bValue = false;
            switch (strParamName)
            { 
                case "SoundMapRowCount":
                    Value = (m_SignalAttri as StrengMapAttri).RowCount;
                    bValue = true;
                    break;
                case "SoundMapColumnCount":
                    Value = (m_SignalAttri as StrengMapAttri).ColumnCount;
                    bValue = true;
                    break;
                case "TestDistance":
                    Value = (m_SignalAttri as StrengMapAttri).TestDistance;
                    bValue = true;
                    break;
                default:
                    bValue=base.GetParamValue(strParamName, param, out Value);
                    break;
            }
            return bValue;
        }

        /// <summary>
        /// 返回X轴的单位
        /// </summary>
        /// <returns></returns>
        public override string GetXUnit()
        {
            return "Row";
        }
        /// <summary>
        /// 返回屏幕上显示的最大宽度
        /// </summary>
        /// <returns></returns>
        public override int GetMaxScreenSize()
        {
            // Screen width is one point per matrix cell, e.g. 3 rows by 4 columns gives 12.
            return RowCount * ColumnCount;
        }
        
        /// <summary>
        /// 读取信号
        /// </summary>
        /// <param name="lstYData">返回的Y值</param>
        /// <param name="lstXData">返回的X值</param>
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount,
            ref float[] lstYData, ref float[] lstXData)
        {
            // Real-time signals read through the base class; otherwise the file operator is used
            // directly.
            if (m_SignalAttri.m_IsRealTime)
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            else
            {
                // A read that does not ask for exactly one whole matrix returns 0 and gives back
                // zero-filled x and y arrays sized to the matrix.
                if (nCount != RowCount * ColumnCount)
                {
                    lstXData = new float[RowCount * ColumnCount];
                    lstYData = new float[RowCount * ColumnCount];
                    return 0;
                }
                // The count actually read decides how many x values are produced.
                nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData);
                CalXData(iStart, nCount, ref lstXData);
                return nCount;
            }
        }

        /// <summary>
        /// 根据所取的前的connt，current返回相应的Xdata
        /// </summary>
        /// <param name="iStart">开始项的索引</param>
        /// <param name="nCount">个数</param>
        /// <param name="lstXData">形参</param>
        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            // Returns 0 and leaves lstXData unchanged unless nCount is exactly one whole matrix.
            // iStart is ignored, so x is always 0, 1, …, n-1.
            if (nCount == 0 || nCount != RowCount * ColumnCount)
                return 0L;
            lstXData = new float[nCount];

            for (int i = 0; i < nCount; i++)
            {
                lstXData[i] = i;
            }
            return nCount;
        }

        /// <summary>
        /// 测量距离
        /// </summary>
        public double TestDistance
        {
            get
            {
                return (m_SignalAttri as StrengMapAttri).TestDistance;
            }
            set
            {
                // The setters quietly do nothing if the attribute is not a StrengMapAttri, and
                // assign only when the value changes.
                StrengMapAttri strengMapAttri = m_SignalAttri as StrengMapAttri;
                if (strengMapAttri != null)
                    if (strengMapAttri.TestDistance != value)
                    {
                        strengMapAttri.TestDistance = value;
                    }
            }
        }

        /// <summary>
        /// 矩阵行数
        /// </summary>
        public int RowCount
        {
            get
            {
                return (m_SignalAttri as StrengMapAttri).RowCount;
            }
            set
            {
                StrengMapAttri strengMapAttri = m_SignalAttri as StrengMapAttri;
                if (strengMapAttri != null)
                    if (strengMapAttri.RowCount != value)
                    {
                        strengMapAttri.RowCount = value;
                    }
            }
        }
        /// <summary>
        /// 矩阵列数
        /// </summary>
        public int ColumnCount
        {
            get
            {
                return (m_SignalAttri as StrengMapAttri).ColumnCount;
            }
            set
            {
                StrengMapAttri strengMapAttri = m_SignalAttri as StrengMapAttri;
                if (strengMapAttri != null)
                    if (strengMapAttri.ColumnCount != value)
                    {
                        strengMapAttri.ColumnCount = value;
                    }
            }
        }

        /// <summary>
        /// Only SetOverlap changes this value; it is not stored in the attributes.
        /// </summary>
        private int overlap = 0;
        public override int GetOverlap()
        {
            return overlap;
        }

        public void SetOverlap(int overLap)
        {
            overlap = overLap;
        }
    }



}
