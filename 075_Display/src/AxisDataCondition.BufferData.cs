/*
 * Decides how an axis should fetch a signal's serial data, copies a signal's display settings into
 * this object, and passes read requests on to the signal's DataBuffer. The m_DataBuffer field is
 * shared state: InitQueryParam, InitParam or SetDataBuffer set it, and every reader checks
 * IsBufferExist first, giving 0, false or empty arrays when it is null. InitParam also sets
 * m_ChatSignal, which GetDrawDataInfo and ChangeSelPoint use. ProcessGetSerialDataType reads these
 * cached flags (continuous sampling, buffer reading, online run) together with the buffer's size
 * and end position, and gives back a read type and a flag.
 */
using System.Collections.Generic;
using Algorithm;

namespace Display
{
    public partial class AxisDataCondition
    {
        // 获取数据信息, lstType : 0-采样， 1-分块， 2-瞬态.
        public bool ProcessGetSerialDataType(bool bSampling, long nStartDataPos, long nNowDataCount, out int nGetDataType)
        {
            int drawMaxCount = 0;

            // The three guards reject a request with type 0 and false: there is no buffer, the
            // count is larger than the buffer's serial count, or the start is at or past the
            // serial end. For example, with an end position of 1000, a start of 1000 is rejected.
            // Every path in this method sets nGetDataType to 0 or 1 only.
            if (!IsBufferExist())
            {
                nGetDataType = 0;
                return false;
            }

            if (nNowDataCount > m_DataBuffer.GetSerialBufferCount())
            {
                nGetDataType = 0;
                return false;
            }
            if (nStartDataPos >= m_DataBuffer.GetSerialEndPos())
            {
                nGetDataType = 0;
                return false;
            }

            // drawMaxCount is the limit on how many points may be drawn from a direct read. In
            // continuous sample mode MiddleData.m_MaxInstantReadCount replaces it, and the
            // online-run branch below is skipped.
            drawMaxCount = m_nMaxGetSerialRealDataCount;

            // 数据的读取方式: the signal's pair from GetReadType, whether a read type was set and
            // whether it reads from the buffer.
            bool bSetReadType;
            bool bReadFromBuffer;
            // The read type is queried only when the buffer is read directly; otherwise both flags
            // stay false, so the file branch below is skipped.
            if (m_bBufferRead)
            {
                GetReadType(out bSetReadType, out bReadFromBuffer);
            }
            else
            {
                bSetReadType = false;
                bReadFromBuffer = false;
            }

            if (m_bContinueSample)
            {
                drawMaxCount = MiddleData.m_MaxInstantReadCount;
            }
            else
            {
                // An online run is recognised only by this serial-number string. With bSampling it
                // always returns false: type 0 when an associated signal exists or the count is
                // over the limit, and type 1 otherwise. Without bSampling it falls through to the
                // checks below.
                if (m_strRunSerialNumber == "OnLineRunSerialNumber")
                {
                    if (bSampling)
                    {
                        if (IsExistAssicateSignal())
                        {
                            nGetDataType = 0;
                            return false;
                        }
                        else
                        {
                            if (nNowDataCount > drawMaxCount)
                            {
                                nGetDataType = 0;
                                return false;
                            }
                            else
                            {
                                nGetDataType = 1;
                                return false;
                            }
                        }
                    }
                }
            }

            // A signal whose read type was set (ChangeReadType) is read as it says, as in
            // ProcessGetStatDataType: from the buffer, or else by blocks from the file. The start
            // position is checked against the serial end again, since the earlier guard used the
            // same test.
            if (bSetReadType)
            {
                if (nStartDataPos >= m_DataBuffer.GetSerialEndPos())
                {
                    nGetDataType = 0;
                    return false;
                }
                else
                {
                    nGetDataType = bReadFromBuffer ? 0 : 1;
                    return true;
                }
            }

            // Read once here, this decides between types 0 and 1 whenever a request is over the
            // limit. A series that is still arriving gets type 1 and a finished one gets type 0.
            bool bAllDataReceived = IsAllDataReceive();
            // While sampling, a request within the limit gets type 0 and true. For example, with a
            // limit of 5000, a count of 8000 and data still arriving, the result is type 1 and
            // false. With all data received it is type 0 and false.
            if (bSampling)
            {
                if (IsExistAssicateSignal())
                {
                    // 在非大批量数据计算完成过程中对数据进行缩放.
                    nGetDataType = 0;
                    return false;
                }
                else
                {
                    if (nNowDataCount > drawMaxCount)
                    {
                        if (bAllDataReceived)
                        {
                            nGetDataType = 0;
                        }
                        else
                        {
                            nGetDataType = 1;
                        }

                        return false;
                    }
                    else
                    {
                        nGetDataType = 0;
                        return true;
                    }
                }
            }
            else
            {
                // With m_bDatabuffer set, the type is always 0, and only the flag shows whether
                // the count fits within drawMaxCount.
                if (m_bDatabuffer)
                {
                    if (nNowDataCount > drawMaxCount)
                    {
                        nGetDataType = 0;
                        return false;
                    }
                    else
                    {
                        nGetDataType = 0;
                        return true;
                    }
                }
                else
                {
                    if (nNowDataCount > drawMaxCount)
                    {
                        if (bAllDataReceived)
                        {
                            nGetDataType = 0;
                        }
                        else
                        {
                            nGetDataType = 1;
                        }

                        return false;
                    }
                    else if (nNowDataCount > m_DataBuffer.GetSerialBufferCount())
                    {
                        nGetDataType = 0;
                        return false;
                    }
                    else
                    {

                        // 在非大批量数据通过文件读取的情况下允许使用坐标缩放，其中也有，消息映射的不同步的情况.
                        // 缩放坐标.
                        if (IsSignalRebackData())
                        {
                            nGetDataType = 1;

                            if (nNowDataCount > drawMaxCount)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (nNowDataCount > drawMaxCount)
                            {
                                // 如果数据类型为非连续序列，如瞬态非线性光谱，那么我们将根据X坐标通过Instant重算获取数据.
                                if (m_bBufferRead)
                                {
                                    nGetDataType = 1;
                                    return true;
                                }
                                else
                                {
                                    // Without direct buffer reads the read type has not been
                                    // fetched yet, so it is fetched here and a signal set to read
                                    // from its file selects block reads.
                                    GetReadType(out bSetReadType, out bReadFromBuffer);

                                    if (bSetReadType && !bReadFromBuffer)
                                    {
                                        nGetDataType = 1;
                                    }
                                    else
                                    {
                                        nGetDataType = 0;
                                    }
                                    return true;
                                }
                            }
                            else
                            {
                                // A request that fits within the limit and is not reback data is
                                // read as type 0, and the method returns true.
                                nGetDataType = 0;
                                return true;
                            }
                        }
                    }
                }
            }
        }

        // 获取数据显示区域.
        public List<DATAPOS> GetDrawDataInfo()
        {
            // The start position from GetSelectArea is thrown away, and only the list of selected
            // ranges is returned. The call goes through m_ChatSignal, which InitParam sets.
            long nStartPos;

            // 下标集合区域也要变化.
            return m_ChatSignal.GetSelectArea(out nStartPos);
        }

        // 设置数据显示区域.
        public void SetDrawDataInfo()
        {
        }

        // 更新数据源.
        public void UpdateSourceSignalSerial(string strNewSerial, string strOldSerial)
        {
            // The source serial is replaced only when it matches strOldSerial. When a rename is
            // applied to many conditions, only those that pointed at the old serial change.
            if (m_strSourceSignalSerialNumber == strOldSerial)
            {
                m_strSourceSignalSerialNumber = strNewSerial;
            }

            return;
        }

        // 初始化坐标参数，初始化坐标通道参数，查询指定文件对象中得到相应的指定序列号信息.
        public void InitQueryParam(ISignalInfoQuery query, int nSourceSignalType, string strSourceSerialNumber)
        {
            // With a null query, no field is touched, so earlier settings remain.
            if (null == query)
            {
                return;
            }

            // 序列数据信号类型.
            // 存储对象.
            // 数据源信息
            m_nSourceSignalType = nSourceSignalType;
            // Both key fields have to be assigned before the queries that follow, because each
            // query is keyed by this type and serial. The X unit is the only value fetched without
            // a key.
            m_strSourceSignalSerialNumber = strSourceSerialNumber;

            // The buffer is replaced here, and every later buffer read and guard in this class
            // works on the new one.
            m_DataBuffer = query.GetDataBuffer(m_nSourceSignalType, m_strSourceSignalSerialNumber);

            m_strName = query.GetName(m_nSourceSignalType, m_strSourceSignalSerialNumber);
            m_strDetail = query.GetSignalDetail(m_nSourceSignalType, m_strSourceSignalSerialNumber);
            m_nColor = query.GetColor(m_nSourceSignalType, m_strSourceSignalSerialNumber);

            m_nAnalysisBlockSize = query.GetAnalysisBlockSize(m_nSourceSignalType, m_strSourceSignalSerialNumber);

            m_fltSampleFreq = query.GetSampleFreq(m_nSourceSignalType, m_strSourceSignalSerialNumber);
            m_strUnit = query.GetUnit(m_nSourceSignalType, m_strSourceSignalSerialNumber);
            m_strXUnit = query.GetXUnit();

            m_bContinueSample = query.IsContinueSampleMode(m_nSourceSignalType, m_strSourceSignalSerialNumber);
            m_dbMaxCoordValue = query.GetMaxCoordValue(m_nSourceSignalType, m_strSourceSignalSerialNumber);
            m_dbMinCoordValue = query.GetMinCoordValue(m_nSourceSignalType, m_strSourceSignalSerialNumber);
            m_ClockMode = query.GetSampleClockMode(m_nSourceSignalType, m_strSourceSignalSerialNumber);
            m_nMeasureType = query.GetMeasureType(m_nSourceSignalType, m_strSourceSignalSerialNumber);

            return;
        }

        /// <summary>
        /// A null signal leaves everything unchanged. The source fields and this object's own
        /// serial number and type are all taken from the same signal.
        /// </summary>
        public void InitParam(Signal signal, Signal secSignal)
        {
            if (null == signal)
            {
                return;
            }

            // 源数据信息.
            m_ChatSignal = signal;
            m_nSourceSignalType = signal.GetSignalType();
            m_strSourceSignalSerialNumber = signal.GetSerialNumber();

            // A second signal is stored only when one is given. A null secSignal keeps any second
            // signal set before, along with its serial and type.
            if (null != secSignal)
            {
                m_ChatSecSignal = secSignal;
            }

            // 数值型信号.
            m_strSerialNumber = signal.GetSerialNumber();
            m_nSignalType = signal.GetSignalType();

            m_nMeasureType = signal.GetMeasureType();
            m_ClockMode = signal.GetSampleClockMode();

            m_DataBuffer = signal.GetDataBuffer();

            m_strName = signal.GetName();
            m_strDetail = signal.GetSignalDetail();
            m_nColor = signal.GetColor();

            m_nAnalysisBlockSize = signal.GetAnalysisBlockSize();

            m_fltSampleFreq = signal.GetSampleFreq();
            m_strUnit = signal.GetUnit();
            m_strXUnit = signal.GetXUnit();

            m_bContinueSample = signal.IsContinueSampleMode();
            m_dbMaxCoordValue = signal.GetMaxCoordValue();
            m_dbMinCoordValue = signal.GetMinCoordValue();

            // The start sample time is taken at index 0.
            m_nSampleTime = signal.GetStartSampleTime(0);

            if (secSignal != null)
            {
                m_strSecondSerialNumber = secSignal.GetSerialNumber();
                m_nSecondSignalType = secSignal.GetSignalType();
            }

            #region 源数据标志位
            // m_lstNote is cleared and refilled, so the notes from an earlier signal do not
            // remain. The list object stays this class's own and is not the one GetNoteMark
            // returned.
            m_lstNote.Clear();
            //先获取源数据信号标志位
            List<NoteMark> lstNote = m_ChatSignal.GetNoteMark();

            foreach (NoteMark note in lstNote)
            {
                m_lstNote.Add(note);
            }
            #endregion

            return;
        }

        // 改变坐标对象起点.
        public void ChangeSelPoint(List<DATAPOS> dataPos, long screenStartPos)
        {
            // Without a signal set by InitParam, the new selection is dropped silently.
            if (null == m_ChatSignal)
            {
                return;
            }

            m_ChatSignal.SetSelectArea(dataPos, screenStartPos);
        }

        // 当前能否直接读取缓存数据.
        public bool IsReadDataFromBuffer()
        {
            // Any one of three conditions allows a direct buffer read: m_bDatabuffer,
            // m_bBufferRead, or an online run in continuous sample mode.
            if (m_bDatabuffer)
            {
                return true;
            }

            if (m_bBufferRead)
            {
                return true;
            }

            if (m_strRunSerialNumber == "OnLineRunSerialNumber")
            {
                if (m_bContinueSample)
                {
                    return true;
                }
            }

            return false;
        }

        // 当前信号是不是从数据采集卡读数.
        public bool IsRealTimeSignal()
        {
            // Only the run serial number decides this. No buffer or device state is checked.
            if (m_strRunSerialNumber == "OnLineRunSerialNumber")
            {
                return true;
            }
            return false;
        }

        // 是否存在存储器.
        public bool IsBufferExist()
        {
            if (null == m_DataBuffer)
            {
                return false;
            }

            return true;
        }

        public void SetDataBuffer(DataBuffer buffer)
        {
            // A null argument is accepted. After that, IsBufferExist returns false and every read
            // in this class returns empty results.
            m_DataBuffer = buffer;
            return;
        }

        public bool GetDataType(out int nDataType, out int nSerialType)
        {
            // Without a buffer, the result is -1 for the data type and 0 for the serial type, and
            // the method returns false.
            if (IsBufferExist() == true)
            {
                nDataType = m_DataBuffer.GetDataType();
                nSerialType = m_DataBuffer.GetSerialType();

                return true;
            }
            else
            {
                nDataType = -1;
                nSerialType = 0;

                return false;
            }
        }

        // 是不是时域信号.
        public bool IsTimeSerial()
        {
            if (false == IsBufferExist())
            {
                return false;
            }

            return m_DataBuffer.IsTimeSerial();
        }

        // 取得瞬态指针.
        public int GetBufferInstantIndex()
        {
            // Returns 0 when there is no buffer, the same value as a real index of 0.
            if (false == IsBufferExist())
            {
                return 0;
            }

            return m_DataBuffer.GetInstantIndex();
        }

        public long GetSerialEndPos()
        {
            // Returns 0 when there is no buffer, so a caller cannot tell this apart from an empty
            // series.
            if (false == IsBufferExist())
            {
                return 0;
            }

            return m_DataBuffer.GetSerialEndPos();
        }

        // 逐个数据获取缓冲数据.
        public long GetSerialDataFromBuffer(int nInstantIndex, double startTime, double endTime,
            out List<DATAPOS> lstpos, out float[] lstYData, out float[] lstXData, bool bNeedX)
        {
            // This time-range overload needs both a buffer and a time-domain series. Otherwise it
            // returns 0 with empty arrays and an empty position list. Unlike the position
            // overloads, it does not call IsExistData.
            if (!IsBufferExist())
            {
                lstYData = new float[0];
                lstXData = new float[0];
                lstpos = new List<DATAPOS>();
                return 0;
            }

            if (false == m_DataBuffer.IsTimeSerial())
            {
                lstYData = new float[0];
                lstXData = new float[0];
                lstpos = new List<DATAPOS>();
                return 0;
            }

            return m_DataBuffer.GetSerialData(nInstantIndex, startTime, endTime,
                out lstpos, out lstYData, out lstXData, bNeedX);
        }

        // 逐个数据获取缓冲数据.
        public long GetSerialDataFromBuffer(int nInstantIndex, long nDataPos, long nDataCount,
            out long nReadPos, ref float[] lstYData, ref float[] lstXData, bool bNeedX)
        {
            long lReadCount;

            // nReadPos is set to 0 first, so it is assigned on every path, including the early
            // returns. On success the buffer's GetSerialData sets it.
            nReadPos = 0;
            if (IsBufferExist() == false)
            {
                lstYData = new float[0];
                lstXData = new float[0];

                return 0;
            }

            // A series that is not time-domain, or a buffer holding no data, returns 0, and the
            // caller's arrays are replaced by empty ones.
            if ((false == m_DataBuffer.IsTimeSerial()) || (!m_DataBuffer.IsExistData()))
            {
                lstYData = new float[0];
                lstXData = new float[0];

                return 0;
            }

            // The arrays are passed on by ref, so whatever arrays the buffer leaves in them are
            // what the caller receives.
            lReadCount = m_DataBuffer.GetSerialData(nInstantIndex, nDataPos, nDataCount,
                out nReadPos, ref lstYData, ref lstXData, bNeedX);

            return lReadCount;
        }

        // 逐个数据获取缓冲数据.
        public long GetSerialDataFromBuffer(int nInstantIndex, long nDataPos, long nDataCount,
            out long nReadPos, ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            long lReadCount;

            // This double overload follows the float one with the same guards. Here nReadPos is
            // set inside each early return, not up front.
            if (!IsBufferExist())
            {
                lstYData = new double[0];
                lstXData = new double[0];

                nReadPos = 0;

                return 0;
            }

            if ((false == m_DataBuffer.IsTimeSerial()) || (!m_DataBuffer.IsExistData()))
            {
                lstYData = new double[0];
                lstXData = new double[0];

                nReadPos = 0;

                return 0;
            }

            lReadCount = m_DataBuffer.GetSerialData(nInstantIndex, nDataPos, nDataCount,
                               out nReadPos, ref lstYData, ref lstXData, bNeedX);

            return lReadCount;
        }

        /// <summary>
        /// Unlike the other position overloads, this one calls GetProcessData and returns a list of
        /// positions instead of a read position. It passes 0 as the offset for both the Y and X
        /// arrays.
        /// </summary>
        public long GetSerialDataFromBuffer(int nInstantIndex, long nDataPos, long nDataCount,
            out List<DATAPOS> lstpos, ref float[] lstYData, ref float[] lstXData, bool bNeedX)
        {
            if (!IsBufferExist())
            {
                lstYData = new float[0];
                lstXData = new float[0];
                lstpos = new List<DATAPOS>();
                return 0;
            }

            // The same guards as the other position overloads apply. On failure the caller gets
            // empty arrays, an empty list and a count of 0.
            if ((false == m_DataBuffer.IsTimeSerial()) || (!m_DataBuffer.IsExistData()))
            {
                lstYData = new float[0];
                lstXData = new float[0];
                lstpos = new List<DATAPOS>();

                return 0;
            }

            long lReadCount = m_DataBuffer.GetProcessData(nInstantIndex, nDataPos, nDataCount,
                out lstpos, ref lstYData, 0, ref lstXData, 0, bNeedX);

            return lReadCount;
        }
    } // 类结束.
}
