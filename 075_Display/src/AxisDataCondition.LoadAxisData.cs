/*
 * Fills the axis's data buffer from one of two sources: an XML node holding comma-separated text,
 * or a binary file described by a WordSaveInfo record. It also forwards parameter, X-coordinate
 * and event queries to m_ChatSignal when one is set. Both loaders branch on the line data type:
 * connected lines become block data, segment lines become statistic points, and W lines carry
 * samples plus jump records. For W lines loaded from file, only the file location is kept, and
 * WordReadDataFromFile later opens the file to read a requested sample range on demand. The query
 * methods keep cached copies of the last delta, sample events and super-add info, so they can
 * still answer when no signal is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Algorithm;

namespace Display
{
    public partial class AxisDataCondition
    {
        #region 读取数据

        //工具内调用时的数据取值函数
        public void LoadAxisData(System.Xml.XmlNode node, int nDataType, int nSerialType, int nDataBlockIndex, long nDataStartPos,
            int nScreenDataCount,//传入的缓冲大小
            float nFreq)
        {
            // Returns without touching any state when no buffer exists, so nothing is parsed in
            // that case.
            if (!IsBufferExist())
            {
                return;
            }

            // Set before the switch, so the buffer takes the new type even when the switch below
            // writes no data.
            m_DataBuffer.SetDataType(nDataType);

            //读取坐标数据
            string strData = string.Empty;
            ObdeVio.ExtFun.GetValue(node, AxisDataCondition.LineSourceDataX, ref strData);
            // An empty or missing value leaves x null; float.Parse throws on any entry that is not
            // an invariant-culture number, and for example "1.5,2,3" gives {1.5, 2, 3}.
            var x = strData != string.Empty ? strData.Split(',').Select<string, float>(s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray() : null;

            strData = string.Empty;
            ObdeVio.ExtFun.GetValue(node, AxisDataCondition.LineSourceDataY, ref strData);
            float[] y = null;
            if (strData != string.Empty)
            {
                y = strData.Split(',').Select<string, float>(s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            }

            //读取跳变数据
            string[] arrayNode = null;
            Algorithm.JUMPDATA[] arrayJumpData = null;
            strData = string.Empty;
            // Jump records are separated by ';' and each holds position, max and min, so
            // "10,5.2,-1;20,4,0" gives two records.
            ObdeVio.ExtFun.GetValue(node, AxisDataCondition.LineJumpData, ref strData);
            if (strData != string.Empty)
            {
                //把跳变点数据连接字符在转换为跳变数组结构
                arrayNode = strData.Split(';');
                arrayJumpData = new Algorithm.JUMPDATA[arrayNode.Length];
                for (int index = 0; index < arrayNode.Length; index++)
                {
                    var arrayData = arrayNode[index].Split(',');
                    // An entry without exactly three fields stays a default struct with all fields
                    // zero, and a field that fails TryParse is set to zero, so the array length
                    // always equals the number of ';' pieces.
                    if (arrayData.Length == 3)
                    {
                        float.TryParse(arrayData[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out arrayJumpData[index].fltPos);
                        float.TryParse(arrayData[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out arrayJumpData[index].fltMax);
                        float.TryParse(arrayData[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out arrayJumpData[index].fltMin);
                    }
                }
                arrayNode = null;
            }

            //写入数据
            switch (nDataType)
            {
                case (int)LINE_DATA_TYPE.LINETYPEW:
                    if (y != null)
                    {
                        // Capacity is the larger of the sample count and the screen buffer size;
                        // for example, 300 samples with nScreenDataCount 1024 gives 1024.
                        m_DataBuffer.SetSerialBufferSize(Math.Max(y.Length, nScreenDataCount), 0, false);
                        //采样周期设置，根据nFreq
                        m_DataBuffer.SetDelta(1f / nFreq);
                        // Reset runs after sizing and before adding, so the new samples start from
                        // an empty buffer.
                        m_DataBuffer.Reset();
                        m_DataBuffer.AddSerialData(nDataBlockIndex, nDataStartPos, y.Length, y, 0);
                        m_bBufferRead = true;
                    }
                    // Jump records are added even when no Y samples were given; in that case no
                    // Reset has run, so they join whatever the buffer already holds.
                    if (arrayJumpData != null)
                    {
                        m_DataBuffer.AddJumpData(arrayJumpData);
                        m_bBufferRead = true;
                    }
                    break;
                case (int)LINE_DATA_TYPE.LINETYPEConnect:
                    if (y == null)
                    {
                        return;
                    }
                    // Uses one block of the given serial type; the count comes from x.Length, so X
                    // must be present whenever Y is and should match its length.
                    m_DataBuffer.SetBlockBufferSize(1, nSerialType);
                    m_DataBuffer.Reset();
                    m_DataBuffer.AddBlockData(nDataBlockIndex, x.Length, y, x, false);
                    m_bBufferRead = true;
                    break;
                case (int)LINE_DATA_TYPE.LINETYPESegment:
                    if (y != null)
                    {
                        m_DataBuffer.SetStatBufferSize(Math.Max(y.Length, nScreenDataCount));
                        m_DataBuffer.Reset();
                        // Points are paired by index, so x needs at least as many entries as y.
                        for (int nPosIndex = 0; nPosIndex < y.Length; nPosIndex++)
                        {
                            m_DataBuffer.AddStatData(nDataBlockIndex, 0, y[nPosIndex], x[nPosIndex], null);
                        }
                        m_bBufferRead = true;
                    }
                    if (arrayJumpData != null)
                    {
                        m_DataBuffer.AddJumpData(arrayJumpData);
                        m_bBufferRead = true;
                    }
                    break;
                // An unknown type leaves the buffer as it was, with only its data type changed.
                default:
                    return;
            }
        }
        public void LoadAxisData(FileStream file, WordSaveInfo wordinfo, string strPath)
        {
            if (!IsBufferExist())
            {
                return;
            }
            // A zero count ends the call before the data type is set, unlike the XML loader.
            if (wordinfo.m_nDataCount == 0)
            {
                return;
            }

            m_DataBuffer.SetDataType(wordinfo.m_nDataType);
            byte[] arrybyte;
            int i = 0;
            int nDataLength = 0;
            float[] _x;
            float[] _y;
            switch (wordinfo.m_nDataType)
            {
                //线条坐标数据和附加数据都保存，用于每次重新设置屏幕参数后重新采样绘图
                case (int)LINE_DATA_TYPE.LINETYPEConnect:
                    // The record holds all X floats followed by all Y floats, 4 bytes each; a
                    // count of 3 reads 24 bytes, with X in bytes 0–11 and Y in bytes 12–23.
                    arrybyte = new byte[wordinfo.m_nDataCount * 2 * 4];
                    file.Seek(wordinfo.m_nFileOffset, SeekOrigin.Begin);
                    file.Read(arrybyte, 0, wordinfo.m_nDataCount * 2 * 4);

                    _x = new float[wordinfo.m_nDataCount];
                    _y = new float[wordinfo.m_nDataCount];
                    Buffer.BlockCopy(arrybyte, 0, _x, 0, wordinfo.m_nDataCount * 4);
                    Buffer.BlockCopy(arrybyte, wordinfo.m_nDataCount * 4, _y, 0, wordinfo.m_nDataCount * 4);

                    m_DataBuffer.SetBlockBufferSize(1, wordinfo.m_nSerialType);
                    m_DataBuffer.Reset();
                    m_DataBuffer.AddBlockData(wordinfo.m_nBlockIndex, wordinfo.m_nDataCount, _y, _x, false);

                    m_bBufferRead = true;

                    //不需要后续数据时直接释放
                    _x = null;
                    _y = null;
                    return;
                //线条只保存线条的W直线参数，不保存每个点的坐标和附加信息
                case (int)LINE_DATA_TYPE.LINETYPEW:
                    // W samples are not loaded here; the path, file offset, first sample index and
                    // count are kept so that WordReadDataFromFile can read any range later.
                    m_bDataFromFile = true;
                    m_nFileOffset = wordinfo.m_nFileOffset;
                    m_FileStartPos = wordinfo.m_nDataStartPos;
                    m_FileDataCount = wordinfo.m_nDataCount;
                    m_strFilePath = strPath;

                    long nJumpOffset = wordinfo.m_nFileOffset;
                    // The jump records sit right after the count sample floats; for example,
                    // offset 1000 with count 250 puts them at byte 2000.
                    nJumpOffset += wordinfo.m_nDataCount * 4;
                    nDataLength = Marshal.SizeOf(typeof(Algorithm.JUMPDATA));
                    Algorithm.JUMPDATA[] parrayJumpData = new Algorithm.JUMPDATA[wordinfo.m_nJumpDataCount];
                    arrybyte = new byte[nDataLength];
                    file.Seek(nJumpOffset, SeekOrigin.Begin);
                    // Each record is read as a raw block of the marshalled size of JUMPDATA and
                    // converted to the struct, so the file layout must match that size.
                    for (i = 0; i < wordinfo.m_nJumpDataCount; i++)
                    {
                        file.Read(arrybyte, 0, nDataLength);

                        //把W属性指定到线条变量中
                        parrayJumpData[i] = (Algorithm.JUMPDATA)ObdeVio.ExtFun.BytesToStruct(arrybyte, 0, nDataLength, typeof(Algorithm.JUMPDATA));
                    }
                    arrybyte = null;
                    // No Reset precedes this call, so the jump records are added to the buffer's
                    // current contents.
                    m_DataBuffer.AddJumpData(parrayJumpData);

                    m_bBufferRead = true;
                    break;
                /// 段式直接缓冲为缓冲大小
                case (int)LINE_DATA_TYPE.LINETYPESegment:
                    _x = new float[wordinfo.m_nDataCount];
                    _y = new float[wordinfo.m_nDataCount];
                    // X and Y are read as two consecutive blocks of count*4 bytes that share one
                    // byte array.
                    nDataLength = wordinfo.m_nDataCount * 4;
                    arrybyte = new byte[nDataLength];

                    long nFilePos = wordinfo.m_nFileOffset;
                    file.Seek(nFilePos, SeekOrigin.Begin);
                    file.Read(arrybyte, 0, nDataLength);
                    Buffer.BlockCopy(arrybyte, 0, _x, 0, wordinfo.m_nDataCount * 4);

                    nFilePos += wordinfo.m_nDataCount * 4;
                    file.Seek(nFilePos, SeekOrigin.Begin);
                    file.Read(arrybyte, 0, nDataLength);
                    Buffer.BlockCopy(arrybyte, 0, _y, 0, wordinfo.m_nDataCount * 4);

                    // Sized exactly to the stored count, without the screen-size minimum the XML
                    // loader applies.
                    m_DataBuffer.SetStatBufferSize(wordinfo.m_nDataCount);
                    m_DataBuffer.Reset();
                    for (i = 0; i < wordinfo.m_nDataCount; i++)
                    {
                        m_DataBuffer.AddStatData(wordinfo.m_nBlockIndex, 0, _y[i], _x[i], null);
                    }
                    m_bBufferRead = true;

                    _x = null;
                    _y = null;
                    return;
                default:
                    return;
            }
        }
        /// <summary>
        /// Reads stored W samples for indices iStart up to iStart+nReadCount-1, clipped to the
        /// stored range that begins at m_FileStartPos and spans m_FileDataCount samples. It returns
        /// the number read, fills aYCoordData with the values and AssociateData with the times, and
        /// sets nBufferOffset to the number of requested positions that come before the first
        /// stored sample.
        /// </summary>
        public long WordReadDataFromFile(long iStart, int nReadCount, ref float[] aYCoordData, ref float[] AssociateData, out long nBufferOffset)
        {
            nBufferOffset = 0;
            if (nReadCount < 0)
            {
                nReadCount = 0;
            }

            // A range that ends at or before the first stored sample yields empty arrays and 0.
            if (iStart + nReadCount <= m_FileStartPos)
            {
                aYCoordData = new float[0];
                AssociateData = new float[0];
                return 0;
            }

            long nStart = iStart;
            // Example: stored start 100, count 50, iStart 90 and nReadCount 20 give nReadCount 10
            // and nStart 100.
            if (nStart < m_FileStartPos)
            {
                nReadCount -= (int)(m_FileStartPos - iStart);
                nStart = m_FileStartPos;
            }

            // The samples left from nStart to the end, 150 - 100 = 50 in the example, cap the
            // read.
            int nleft = (int)(m_FileStartPos + m_FileDataCount - nStart);
            if (iStart + nReadCount > m_FileStartPos + m_FileDataCount)
            {
                nReadCount = nleft;
            }

            if (nleft <= 0 || nReadCount < 0)
            {
                aYCoordData = new float[0];
                AssociateData = new float[0];
                return 0;
            }

            int nCur = nReadCount;
            if (nCur > nleft)
            {
                nCur = nleft;
            }
            nReadCount = nCur;

            FileStream file = null;
            try
            {
                // The file is opened on each call and closed before returning, on both the success
                // and the failure path.
                file = new FileStream(m_strFilePath, FileMode.Open);
                // In the example, (90 - 100) * 4 = -40, so nBufferOffset becomes 10 and reading
                // starts at the first stored float.
                long nFilePos = (iStart - m_FileStartPos) * 4;
                if (nFilePos < 0)
                {
                    nBufferOffset = (int)Math.Abs(nFilePos) / 4;
                    nFilePos = 0;
                }
                //Seek to start position
                file.Seek(m_nFileOffset + nFilePos, SeekOrigin.Begin);
                byte[] arrayByte = new byte[nCur * 4];
                file.Read(arrayByte, 0, nCur * 4);

                //Update to application buffer data
                aYCoordData = new float[nCur];
                AssociateData = new float[nCur];
                Buffer.BlockCopy(arrayByte, 0, aYCoordData, 0, nCur * 4);
                for (int i = 0; i < nCur; i++)
                {
                    // Each associated value is the sample index divided by m_fltSampleFreq; in the
                    // example, entry 0 is 100 / freq.
                    AssociateData[i] = (iStart + nBufferOffset + i) / m_fltSampleFreq;
                }
                file.Close();
                return nReadCount;
            }
            catch (Exception)
            {
                // Any open or read failure is swallowed and reported as empty arrays and a count
                // of 0.
                if (file != null)
                    file.Close();
                file = null;

                aYCoordData = new float[0];
                AssociateData = new float[0];

                return 0;
            }
        }
        #endregion

        #region 数据接口操作
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public float GetResampleDelta(int BlockIndex)
        {
            // Without a signal, the last cached delta is returned.
            if (m_ChatSignal == null)
            {
                return m_fltResampleDelta;
            }

            // The block index is pushed to the signal before Delta is queried.
            m_ChatSignal.SetParamValue("BlockIndex", BlockIndex);

            object obj;
            m_ChatSignal.GetParamValue("Delta", null, out obj);
            if (obj != null)
            {
                // The unboxing cast needs the returned object to be a boxed float; a null result
                // keeps the previous cached value.
                m_fltResampleDelta = (float)obj;
            }

            return m_fltResampleDelta;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetParamValue(string strParamValue, object objvalue, out object obj)
        {
            // Without a signal, obj stays null and false is returned.
            obj = null;
            if (m_ChatSignal == null)
                return false;

            return m_ChatSignal.GetParamValue(strParamValue, objvalue, out obj);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetParamValue(string strParamValue, out object obj)
        {
            obj = null;
            if (m_ChatSignal == null)
                return false;

            // Behaves like the three-argument overload called with a null second argument.
            return m_ChatSignal.GetParamValue(strParamValue, null, out obj);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool SetParamValue(string strParamValue, object obj)
        {
            if (m_ChatSignal == null)
                return false;

            return m_ChatSignal.SetParamValue(strParamValue, obj);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            // The signal takes priority; m_SignalQuery is used only when no signal is set, with
            // the source type and serial number.
            if (m_ChatSignal != null)
            {
                return m_ChatSignal.CalXData(iStart, nCount, ref lstXData);
            }

            if (m_SignalQuery == null)
            {
                lstXData = new float[0];
                return 0;
            }

            return m_SignalQuery.CalXData(m_nSourceSignalType, m_strSourceSignalSerialNumber, iStart, nCount, ref lstXData);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetSampleEventInfo(int nInstantIndex, long iStart, long iCount, out List<SampleEvent> lstSampleEvent)
        {
            // Without a signal, a copy of the cached events is returned along with false, so
            // callers can tell that no fresh query ran.
            if (m_ChatSignal == null)
            {
                lstSampleEvent = new List<SampleEvent>();
                lstSampleEvent.AddRange(m_lstSampleEvent);
                return false;
            }

            bool bGetSample = m_ChatSignal.GetSampleEventInfo(nInstantIndex, iStart, iCount, out lstSampleEvent);

            // The cache takes a copy of the fetched list's contents rather than sharing the list,
            // so later changes by the caller do not alter it.
            m_lstSampleEvent.Clear();
            m_lstSampleEvent.AddRange(lstSampleEvent);

            return bGetSample;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<SUPERADD_SAMPLEPOS> GetSuperAddInfo()
        {
            if (m_ChatSignal != null)
            {
                // The cache is refreshed only when a signal is set; otherwise the previous list is
                // reused.
                m_lstSuperAddInfo = m_ChatSignal.GetSuperAddInfo();
            }

            //防止接口修改值
            List<SUPERADD_SAMPLEPOS> lstSuperAddInfo = new List<SUPERADD_SAMPLEPOS>();
            lstSuperAddInfo.AddRange(m_lstSuperAddInfo);

            return lstSuperAddInfo;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ResetAbStatus()
        {
            // Only clears this flag; the methods shown here neither read nor set it elsewhere.
            m_bGetAbSampleInfo = false;
        }
        #endregion
    }
}
