/*
 * Represents an HP-type signal on a frequency axis in Hz, built on the shared Signal base. The
 * constructor creates the HP attribute and header objects that the typed getters later cast back.
 * The screen size, taken from the analysis block size, sets how many blocks the memory buffer may
 * hold. With averaging on, block index and time lookups treat one block as block size times the
 * average count. Reads from file that are not real-time fetch Y values from the data operator and
 * build X values as frequency bins with CalXData.
 */
using System;
using AnalysisInterface;
using TalveDor;
using PhrasesAnalysis;

namespace Algorithm
{
    #region 类 GeneralSignal

    /// <summary>
    /// 描述：通用信号数据类,继承字Signal类
    /// </summary>
    public class HPSignal : Signal 
    {
        #region GeneralSignal 构造函数

      
        public HPSignal( )
        {
            m_SignalAttri = new HPAttri();
            m_Header = new HPHeader();	

            // The attribute's type must be set before the next line copies it into the header, or
            // the header would keep its default type.
            m_SignalAttri.m_SignalType = StaticVariable.ENUM_SignalType.SignalType_HP; //信号类型为HP

            m_Header.m_SignalType = m_SignalAttri.m_SignalType;// 信号类型
            // Starts with a one-element buffer; InitMemoryBufferCount later sets the real block
            // count.
            m_DataBuffer = new DataBuffer(1);

            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData=true;
        }
       
        #endregion

        #region 获取当前功率谱的属性

        /// <summary>
        /// 获取当前频率谱的属性
        /// </summary>
        /// <returns>返回频率谱数据的属性类型</returns>
        public HPAttri GetHPAttri()
        {
            // The cast only succeeds because the constructor stored an HPAttri here; any other
            // attribute object would throw InvalidCastException.
            return (HPAttri)m_SignalAttri;
        }
        #endregion


        #region 获取当前功率谱头
        /// <summary>
        /// 获取当期频率谱头
        /// </summary>
        /// <returns>返回频率谱头</returns>
        public HPHeader GetHPHeader()
        {
            return (HPHeader)m_Header;
        }
        #endregion

        #region GetXUnit 得到该数据处理算法X轴单位
        public override string GetXUnit()
        {
            return "Hz";
        }
        #endregion 

        #region 获取最大屏幕数据点数
        /// <summary>
        /// 获取最大屏幕数据点数
        /// </summary>
        /// <returns></returns>
        public override int GetMaxScreenSize()
        {
            // Keeps about block size / 2.56 points, plus one; e.g. a block size of 1024 gives 400
            // + 1 = 401 points.
            return (int)(m_SignalAttri.m_AnalysisBlockSize / 2.56f) + 1;
        }
        #endregion

        #region GetParams  获取参数的值

        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            // Adds no parameters of its own and passes every lookup to the base class.
            return base.GetParamValue(strParamName, param, out Value);

        }
        #endregion

        #region SetParamValue 设置参数的值

        public override bool SetParamValue(String paramName, Object value)
        {
            return base.SetParamValue(paramName, value);
        }

        #endregion



        #region 设置最大缓冲区的大小
        /// <summary>
        /// 设置最大缓冲区的大小,最大缓冲区大小应该大于等于屏幕数据点数的3倍
        /// 由最大的屏幕数据点数决定.
        /// </summary>
        public override void InitMemoryBufferCount()
        { 
            // Uses 200 blocks unless a query object supplies its own count.
            int nCount = 200;
            if (m_Query != null)
            {
                nCount = m_Query.GetBlockBufferCount();            
            }

            int nScreenDataCount = GetMaxScreenSize();
            //最大缓冲区大小超过屏幕数据的3倍大小
            int temCount = nScreenDataCount * 4 * 3;
            //缓冲区总尺寸超过上限时，减小缓冲区
            if (temCount * nCount > 1572864)
            {
                // Shrinks the block count so the total stays within the cap; e.g. block size 4096
                // gives 1601 screen points, temCount 19212, and 200 blocks would exceed the cap,
                // so the count becomes 1572864 / 19212 = 81.
                nCount = 1572864 / temCount;
            }

            if (nCount < 1)
            {
                // When a single block is already larger than the cap, the division gives 0, so at
                // least one block is kept.
                nCount = 1;
            }

            m_DataBuffer.SetBlockBufferSize(nCount, 1);
        }
       
        #endregion

        #region 根据属性获取信号重叠量百分比

        /// <summary>
        /// 根据属性获取信号重叠量百分比
        /// </summary>
        /// <returns>返回信号百分比</returns>
        public override int GetOverlap()
        {
            if (this.GetHPAttri().m_IsAverage)
            {
                // Overlap only applies when averaging; without it, blocks are treated as not
                // overlapping.
                return this.GetHPAttri().m_FFTAlgParam.m_nOverlap;
            }
            else
            {
                return 0;
            }
        }
        #endregion

        #region 求对于指定区块和区块数值位置的数据块索引
        /// <summary>
        /// 求对于指定区块和区块数值位置的数据块索引
        /// </summary>
        /// <param name="nInstantIndex">区块索引</param>
        /// <param name="dbPos">区块的数值位置</param>
        /// <returns>数据块的索引</returns>
        public override int GetBlockDataIndex(int nInstantIndex, double dbPos)
        {
            HPAttri FAttri = this.GetHPAttri();  
            
            if (FAttri.m_IsAverage)
            {
                int nAverageCount = FAttri.m_FFTAlgParam.m_nAverageCount;
                if (nAverageCount != 0)
                {
                    // With averaging, one data block covers the block size times the average count
                    // in samples, e.g. 1024 × 8 = 8192.
                    int nCurPos = this.GetAnalysisBlockSize() * nAverageCount;

                    return GetBlockDataIndex(nInstantIndex, dbPos, nCurPos);
                }
            }

            // Without averaging, or with an average count of 0, the base class rule applies.
            return base.GetBlockDataIndex(nInstantIndex, dbPos);
        }
        #endregion

        #region 获取相应数据块的左右时间
        /// <summary>
        /// 获取相应数据块的左右时间
        /// </summary>
        /// <param name="blockIndex">数据块索引</param>
        /// <returns>返回时间值</returns>
        public override float GetBlockDataTime(int blockIndex)
        {
            //平均才有相应数据块的左右时间

            HPAttri FAttri = this.GetHPAttri();  
            if (FAttri.m_IsAverage)
            {
                int nAverageCount = FAttri.m_FFTAlgParam.m_nAverageCount;
                if (nAverageCount != 0)
                {
                    // Uses the same span of block size times average count as GetBlockDataIndex,
                    // so block times match block indexes.
                    int nCurPos = base.GetAnalysisBlockSize() * nAverageCount;
                    return GetBlockDataTime(blockIndex, nCurPos);
                }
            }

            return base.GetBlockDataTime(blockIndex);
        }
       
        #endregion

        #region ReadBlockDataFromFile 从文件中读取区块数据
        /// <summary>
        /// 从文件中读取区块数据
        /// </summary>
        /// <param name="nBlockIndex">数据块索引 </param>
        /// <param name="iStart">开始位置索引 </param>
        /// <param name="nCount">数据点的个数</param>
        /// <param name="lstYData">读取的Y轴数据 </param>
        /// <param name="lstXData">读取的X轴数据 </param>
        /// <returns>-1：出错;0:没有读到数据;＞0:读到的数据</returns>
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount,ref float[] lstYData, ref float[] lstXData)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                // Real-time signals use the base class read path; only stored data is read here.
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }

            nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 2, 0);

            if (nCount == 0)
            {
                if (lstYData == null)
                {
                    // On an empty read, both arrays are made non-null and empty so callers can
                    // check Length safely.
                    lstYData = new float[0];
                }

                if (lstXData == null)
                {
                    lstXData = new float[0];
                }
                return 0;
            }

            if (lstYData == null || lstYData.Length < nCount)
            {
                lstYData = new float[nCount];
            }

            // The X values cover the same start and count as the Y values just read.
            CalXData(iStart, nCount, ref lstXData);

            return nCount;
        }

        #endregion

        #region CalXData 计算指定开始索引的X轴数据存放在指定点
        /// <summary>
        /// 计算指定开始索引的X轴数据存放在指定点，索引不需要归一化。
        /// 需要考虑到起始到终止的范围
        /// </summary>
        /// <param name="iStart">开始的索引</param>
        /// <param name="nCount">数据点的树木</param>
        /// <param name="lstXData">存放X轴数据的数组</param>
        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            long nCurPos = this.GetAttri().m_AnalysisBlockSize;
            float nResolution;
            int i;

            // Wraps the start into a single block, so the X value depends only on the bin position
            // within the block.
            iStart = iStart % nCurPos;

            if (iStart + nCount > nCurPos)
            {
                // Clips the count at the end of the block; e.g. block size 1024, start 1030 wraps
                // to 6 and a count of 2000 is cut to 1018.
                nCount = nCurPos - iStart;
            }

            if (lstXData == null || lstXData.Length < nCount)
            {
                lstXData = new float[nCount];
            }

            // The bin width is the sample frequency divided by the block size; e.g. 2560 / 1024
            // gives 2.5 Hz, so wrapped start 6 gives a first X value of 15 Hz.
            nResolution = this.GetAttri().GetSampleFreq() / nCurPos;

            i = 0;
            while (i < nCount)
            {
                lstXData[i] = (i + iStart) * nResolution;
                ++i;
            }

            // Returns the clipped count, which can be smaller than the count asked for.
            return nCount;           
        }
        #endregion
    }
    #endregion 
}
