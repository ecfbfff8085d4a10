/*
 * Implements a virtual channel signal whose data comes from a parent algorithm, either through its
 * stored file data or by recalculating it through that algorithm. When the data type is non-zero
 * and the algorithm has a source, overlap, X unit, block lookup and X-axis values are taken from
 * the algorithm's first source signal. Otherwise the base signal answers. Statistic reads branch
 * on that source's signal type: statistic sources give X,Y float pairs whose X is rebuilt from the
 * source, while other sources give records of operator-sized data behind an 8-byte prefix. Byte
 * reads depend on an index processor that SetDataIndex must supply first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Algorithm
{  
    /// <summary>
    /// 算法虚拟通道。
    /// </summary>
    public class VirChnSignal : SerialSignal
    {
        public VirChnSignal()
        {
            m_SignalAttri = new VirchnAttri();
            m_Header = new SignalHeader();
            m_DataBuffer = new DataBuffer(DataBuffer.TIME_SERIAL_DATA);
            // Marks the signal as a virtual channel that is not internal and does store data.
            m_SignalAttri.m_SignalType = GlobalVar.SIGNALFILETYPE.SIG_VIRCHANNAL;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public VirchnAttri GetVirchnAttri()
        {
            // The cast holds because the constructor stores a VirchnAttri in m_SignalAttri.
            return (VirchnAttri)m_SignalAttri;
        }

        #region 信号中一些属性或函数重载（从Source信号获取）

        /// <summary>
        /// 重载获取重叠百分比
        /// </summary>
        /// <returns></returns>
        public override int GetOverlap()
        {
            // The overlap comes from the first source signal only when the data type is non-zero
            // and a source exists; a null or missing source falls back to the base value.
            if (GetDataType() != 0 && m_ParentAlgo != null && m_ParentAlgo.SourceSignals.Count > 0)
            {
                Signal sourceSig = m_ParentAlgo.SourceSignals[0];
                if (sourceSig != null)
                    return sourceSig.GetOverlap();
            }

            return base.GetOverlap();
        }

        public override string GetXUnit()
        {
            // The same delegation rule as GetOverlap: the first source's X unit, otherwise the
            // base unit.
            if ( GetDataType() != 0 && m_ParentAlgo != null && m_ParentAlgo.SourceSignals.Count > 0)
            {
                Signal sourceSig = m_ParentAlgo.SourceSignals[0];
                if (sourceSig != null)
                    return sourceSig.GetXUnit();
            }
            return base.GetXUnit();
        }
        /// <summary>
        /// 获取当前数据块序号
        /// </summary>
        /// <param name="nInstantIndex">瞬间的序号</param>
        /// <param name="nBlockIndex">数据块序号（对于文件信号和虚拟信号均为块序号，如果找不到，返回-1）</param>
        /// <returns>0表示成功，1表示需要跳转快查询，-1表示失败（由调用函数是否更改瞬间数据）</returns>
        public override int GetCurrentIndexBaseBlockIndex(int nInstantIndex, int nBlockIndex)
        {
            // Returns the source's code (0, 1 or -1, as documented above) unchanged, so callers
            // see the same block lookup as the source signal.
            if (GetDataType() != 0 && m_ParentAlgo != null)
            {
                Signal sourceSig = null;
                if (m_ParentAlgo.SourceSignals.Count > 0)
                    sourceSig = m_ParentAlgo.SourceSignals[0];

                if (sourceSig != null)
                    return sourceSig.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
            }
            return base.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
        }

        /// <summary>
        /// 从文件读取数据。
        /// </summary>
        /// <param name="InstantIndex">瞬间的序号，由于产生该序号位置非完整数据块，应该取整</param>
        /// <param name="iStart">需要读取的起始点位置</param>
        /// <param name="iCount">读取的个数</param>
        /// <param name="lstPOS">对于断点算法计算的数据返回起始点信息</param>
        /// <param name="lstData">读取的数据</param>
        /// <param name="lstData">读取的X数据</param>
        /// <param name="bNeedX">是否需要计算X轴数据</param>
        /// <returns>返回读取的数据个数</returns>
        public override long ReadSerialDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPOS,
                                      ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            // When recalculation is required, the parent algorithm computes the values from the
            // file instead of reading this channel's stored data.
            if (GetIsReCalData())
            {
                // An out parameter must be assigned on every path, and the recalculation produces
                // no start-point positions, so null is returned for them.
                lstPOS = null;
                //如果在计算数据时需要用到本算法的输出通道的数据，则需要重新计算
              return m_ParentAlgo.CalResultByReadFileData(nInstantIndex, iStart, iCount, null, ref lstYData);
            }

            // The stored-data path passes 0 as the first argument and fills the positions, Y
            // values and, when requested, X values.
            return GetSerialDataFromFile(0, nInstantIndex, iStart, iCount, out lstPOS, ref lstYData, ref lstXData, bNeedX);
        }

        /// <summary>
        /// 从文件读取数据。范围滤波器输入信号是虚拟信号，虚拟信号源可能为断点数据，但范围自身产生数据并无问题，所以
        /// 要重载上述读取函数，跳过虚拟信号填写起始点位置信息的函数。
        /// </summary>
        /// <param name="InstantIndex">瞬间的序号，由于产生该序号位置非完整数据块，应该取整</param>
        /// <param name="iStart">需要读取的起始点位置</param>
        /// <param name="iCount">读取的个数</param>
        /// <param name="lstData">读取的数据</param>
        /// <param name="lstData">读取的X数据</param>
        /// <param name="bNeedX">是否需要计算X轴数据</param>
        /// <returns>返回读取的数据个数</returns>
        public override long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount,
                                                ref float[] lstYData, ref float[] lstXData, bool bNeedX)
        {
            // This float overload follows the same rule but reports no start positions, which
            // suits callers that do not need breakpoint information.
            if (GetIsReCalData())//如果在计算数据时需要用到本算法的输出通道的数据，则需要重新计算
                return m_ParentAlgo.CalResultByReadFileData(nInstantIndex, iStart, iCount, null, ref lstYData);

            return GetSerialDataFromFile(0, nInstantIndex, iStart, iCount, ref lstYData, ref lstXData, bNeedX);
        }
       
        /// <summary>
        /// 统计方式读取数据
        /// </summary>
        /// <param name="InstantIndex">瞬间的序号，由于产生该序号位置非完整数据块，应该取整</param>
        /// <param name="iStart">需要读取的起始点位置</param>
        /// <param name="iCount">读取的个数</param>
        /// <param name="lstData">读取的数据</param>
        /// <param name="lstData">读取的X数据</param>
        /// <param name="zData">读取的Z数据</param>
        /// <returns>返回读取的数据个数</returns>

        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount, out float[] lstYData,
                                                      out float[] lstXData, out List<float[]> lstzdata)
        {
            // Real-time signals always use the base statistic read, whatever the source is.
            if (m_SignalAttri.m_IsRealTime)
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);

            Signal sourceSignal = null;
            if (m_ParentAlgo != null && m_ParentAlgo.SourceSignals.Count > 0)
                sourceSignal = m_ParentAlgo.SourceSignals[0];

            if (sourceSignal == null)
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);

            //根据数据类型处理
            long lvalue = 0;
            // Statistic-type sources are decoded as X,Y float pairs; every other source type is
            // read as records with an 8-byte prefix.
            if (sourceSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_STAT)
            {
                lvalue = ReadAlgStatDataFromFile(sourceSignal, nInstantIndex, iStart, iCount, out lstYData, out lstXData,
                                                  out lstzdata);
            }
            else
            {
                lvalue = ReadComStatDataFromFile(sourceSignal, nInstantIndex, iStart, iCount, out lstYData, out lstXData,
                                                  out lstzdata);
            }
            return lvalue;
        }
        #endregion

        /// <summary>
        /// 从文件读取统计数据。
        ///     用于虚拟通道统计信号：数据为float[] Y,float[] X类型
        /// </summary>
        /// <param name="sourceSignal">源信号</param>
        /// <param name="nInstantIndex">算法实例序号</param>
        /// para param name="iStart" 起始点位置
        /// para param name="iCount" 统计个数
        /// para param name="lstYData" 输出的统计Y数据
        /// para param name="lstXData" 输出的X轴数据
        /// para param name="lstzdata" 输出的统计Z数据
        /// <returns>返回读取的Y值个数</returns>
        public long ReadComStatDataFromFile(Signal sourceSignal, int nInstantIndex, long iStart, long iCount,
    out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            // The Z list is always returned empty, and every failure path also returns empty Y and
            // X arrays with a count of 0.
            lstzdata = new List<float[]>();
            if (m_DataOperator == null)
            {
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }
            byte[] aData;
            // The result is treated as a record count. The buffer length must equal that count
            // times the record size, or nothing is returned.
            long nSize = ReadBytesDataFromFile(nInstantIndex, iStart, iCount, out aData);
            if (nSize == 0)
            {
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }

            //采样时间处理
            int sizeOfTime = Marshal.SizeOf(typeof(float));

            //获取Y值方法
            int iunitsize = m_DataOperator.GetDataByteSize()+8;

            if (aData.Length != nSize * iunitsize)
            {
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }

            lstYData = new float[nSize];
            lstXData = new float[nSize];
            //采样时间实际读取数据（x与y值的占用字节）
            byte[] temp = new byte[sizeOfTime];

            // Both branches decode each record the same way: a float X at offset 8 and a float Y
            // at offset 12.
            if (m_SampleDataCollect.IsContinueSample())
            {
                for (int i = 0; i < nSize; i++)
                {
                    uint size = BitConverter.ToUInt32(aData, i * iunitsize);
                    uint value = BitConverter.ToUInt32(aData, i * iunitsize + 4);

                    // With 16-byte records, record i=2 takes X from bytes 40 to 43 and Y from
                    // bytes 44 to 47. BitConverter reads them in the machine's byte order.
                    Buffer.BlockCopy(aData, i * iunitsize + 8, temp, 0, 4);
                    lstXData[i] = BitConverter.ToSingle(temp, 0);

                    Buffer.BlockCopy(aData ,i * iunitsize + 8 + 4, temp, 0, 4);
                    lstYData[i] = BitConverter.ToSingle(temp, 0);
                }
            }
            else
            {
                for (int i = 0; i < nSize; i++)
                {
                    Buffer.BlockCopy(aData, i * iunitsize + 8, temp, 0, 4);
                    lstXData[i] = BitConverter.ToSingle(temp, 0);

                    Buffer.BlockCopy(aData, i * iunitsize + 8 + 4, temp, 0, 4);
                    lstYData[i] = BitConverter.ToSingle(temp, 0);
                }
            }

            return nSize;
        }

        /// <summary>
        /// 从文件读取统计数据。
        /// 用于虚拟通道统计信号：数据为Y,X System.Single类型
        /// </summary>
        /// <param name="sourceSignal">源信号</param>
        /// <param name="nInstantIndex">算法实例序号</param>
        /// para param name="iStart" 起始点位置
        /// para param name="iCount" 统计个数
        /// para param name="lstYData" 输出的统计Y数据
        /// para param name="lstXData" 输出的X轴数据
        /// para param name="lstzdata" 输出的统计Z数据
        /// <returns>返回读取的Y值个数</returns>
        public long ReadAlgStatDataFromFile(Signal sourceSignal, int nInstantIndex, long iStart, long iCount,
            out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            lstYData = new float[0];
            lstXData = new float[0];
            //z数据计算方式
            lstzdata = new List<float[]>();

            int nBlockIndex = 0;
            int nMaxstatCount = 0;

            // The start and count are handed to the source signal before its block index and value
            // count are queried, so those queries are made for this range.
            sourceSignal.SetParamValue("SetTimeSerialStartPos", iStart);
            sourceSignal.SetParamValue("SetTimeSerialDataCount", iCount);

            object value;
            // If either query fails, the method returns 0 with the empty arrays set above. If
            // TryParse cannot parse a value, it leaves 0.
            if (!sourceSignal.GetParamValue("GetStatStartBlockIndex", null, out value))
                return 0;
            Int32.TryParse(value.ToString(), out nBlockIndex);

            if (!sourceSignal.GetParamValue("GetStatValueCount", null, out value))
                return 0;
            Int32.TryParse(value.ToString(), out nMaxstatCount);

            if (m_DataOperator == null)
            {
                lstYData = new float[0];
                return 0;
            }

            //因为统计数据是x与y值成对,取值时按x,y两两进行
            int iSampleSize = 4;
            // Each statistic record is one float X followed by one float Y, which is 8 bytes in
            // total.
            int iunitsize = iSampleSize * 2;

            byte[] aData;
            // Reads up to nMaxstatCount values from the single block the source reported, which is
            // passed as both the first and the last block.
            long nSize = m_DataOperator.ReadStatData(nBlockIndex, nBlockIndex, nMaxstatCount, out aData);

            if (nSize == 0)
            {
                lstYData = new float[0];
                return 0;
            }

            // A buffer that does not hold exactly nSize 8-byte pairs is rejected as a whole.
            if (aData.Length != nSize * iunitsize)
            {
                lstYData = new float[0];
                return 0;
            }

            lstYData = new float[nSize];
            byte[] temp = new byte[iSampleSize];

            for (int i = 0; i < nSize; i++)
            {
                // Only the Y half of each pair is kept. For example, pair i=3 gives Y from bytes
                // 28 to 31, and its stored X is ignored.
                Buffer.BlockCopy(aData, i * iSampleSize * 2 + iSampleSize, temp, 0, 4);
                lstYData[i] = BitConverter.ToSingle(temp, 0);
            }

            aData = null;
            // X values are rebuilt by CalXData from iStart and iCount, so their length follows
            // iCount while the Y length follows nSize.
            lstXData = null;

            CalXData(iStart, (int)iCount, ref lstXData);

            return nSize;
        }
        

        /// <summary>
        /// 查找合适的有效信号数据的数据块中读取数据信息。
        /// </summary>
        /// <param name="nBlockIndex">需要处理的块序号</param>
        /// <param name="iStart">读取数据的起始点</param>
        /// <param name="iCount">读取数据的点数</param>
        /// <param name="aData">输出需要读取的数据</param>
        /// <returns>读取的字节数</returns>
        public int ReadBytesDataFromFile(int nBlockIndex, long iStart, long iCount, out byte[] aData)
        {
            long iStartPos = 0;
            long iReadCount = 0;
            // The index processor turns the requested start and count into a file position and
            // read count. If it fails, the method returns an empty buffer and 0.
            if (m_DataIndexProcess.GetDataIndex(m_DataOperator, nBlockIndex, iStart, iCount, out iStartPos, out iReadCount) == false)
            {
                aData = new byte[0];
                return 0;
            }


            // The read count goes through CheckStatMaxReadCount before it is narrowed to int for
            // the operator call.
            iReadCount = CheckStatMaxReadCount(iReadCount);

            return m_DataOperator.ReadStaticData(nBlockIndex, iStartPos, (int)iReadCount, out aData);
        }


        /// <summary>
        /// 设置是否关心数据读那个的算法
        /// </summary>
        /// <param name="lst">复杂结构处理</param>
        public void SetDataIndex(StaticPosProcess lst)
        {
            // ReadBytesDataFromFile uses this processor without a null check, so it has to be set
            // before any byte or common statistic read.
            m_DataIndexProcess = lst;
        }
        protected StaticPosProcess m_DataIndexProcess;

        /// <summary>
        /// 获取x轴的值，x轴的单位为当前源信号的x轴单位
        /// </summary>
        /// <param name="iStart"></param>
        /// <param name="iCount"></param>
        /// <param name="lstXData"></param>
        /// <returns>返回读取的数据个数</returns>
        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            // X values come from the first source signal under the same condition as GetOverlap,
            // so they use the source's X units.
            if (GetDataType() != 0 && m_ParentAlgo != null)
            {
                Signal sourceSig = null;
                if (m_ParentAlgo.SourceSignals.Count > 0)
                    sourceSig = m_ParentAlgo.SourceSignals[0];

                if (sourceSig != null)
                    return sourceSig.CalXData(iStart, nCount, ref lstXData);
            }
            return base.CalXData(iStart, nCount, ref lstXData);
        }

        public override bool GetParamValue(string paramName, object param, out object value)
        {
            // Only "VirchnExpress" is answered here, with the channel's expression. Any other name
            // returns an empty string and false, and the base class is not consulted.
            switch (paramName)
            {
                case "VirchnExpress":
                    value = GetVirchnAttri().strExpress;
                    return true;
                default:
                    value = "";
                    return false;
            }
        }
    }
}
