/*
 * Reads, buffers and describes one signal's statistic data, and holds its identity and attribute
 * accessors. File reads go to the associated signal when one is set. Otherwise they go to the data
 * operator, and a real-time signal with no operator returns empty results. Writes go into
 * m_DataBuffer and are dropped while the signal status is not ON, unless the caller asks to ignore
 * status. Two helpers turn sample positions into block counts using a block size and an overlap
 * percentage. The remaining members get and set fields of m_SignalAttri and m_Header, and raise
 * change events when values really change.
 */
using System;
using System.Collections.Generic;

namespace Algorithm
{
    //单个标记
    public partial class Signal : ISignalInfoQuery
    {
        #region 从文件中获取统计信号
        // 读取统计值数据总数
        public virtual long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            // Ignores instantIndex, start and count and returns the whole total, so the result
            // does not depend on the requested range.
            return GetTotalDataCount();
        }

        public virtual long ReadStatDataFromFile(int instantIndex, long start, long count, out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            // An associated signal takes over the whole read, so its own real-time and operator
            // checks apply instead of this signal's.
            if (m_AssciateSignal != null)
            {
                return m_AssciateSignal.ReadStatDataFromFile(instantIndex, start, count, out lstYData, out lstXData, out lstzdata);
            }
            else
            {
                // A real-time signal with no operator has nothing on file, so every output is set
                // to an empty, non-null array or list and the count returned is zero.
                if (m_SignalAttri.m_IsRealTime && m_DataOperator == null)
                {
                    lstYData = new float[0];
                    lstzdata = new List<float[]>();
                    lstXData = new float[0];
                    return 0;
                }
                //每次都调用文件读取接口获取数据
                return m_DataOperator.ReadStatDataFromFile(instantIndex, start, count, out lstYData, out lstXData, out lstzdata);
            }
        }

        /// <summary>
        /// Works like ReadStatDataFromFile, but returns one list entry per section, with positions
        /// in lstPos.
        /// </summary>
        public virtual long ReadStatDataFromFileEx(int instantIndex, long start, long count, out List<DATAPOS> lstPos, out List<float[]> lstYData, out List<float[]> lstXData, out List<List<float[]>> lstZData)
        {
            if (m_AssciateSignal != null)
            {
                return m_AssciateSignal.ReadStatDataFromFileEx(instantIndex, start, count, out lstPos, out lstYData, out lstXData, out lstZData);
            }
            else
            {
                if (m_SignalAttri.m_IsRealTime && m_DataOperator == null)
                {
                    lstPos = new List<DATAPOS>();
                    lstYData = new List<float[]>();
                    lstXData = new List<float[]>();
                    lstZData = new List<List<float[]>>();
                    return 0;
                }

                //每次都调用文件读取接口获取数据
                return m_DataOperator.ReadStatDataFromFileEx(instantIndex, start, count, out lstPos, out lstYData, out lstXData, out lstZData);
            }
           
        }

        //去除并获取可能失效的数据
        public bool GetAndRemoveWillInvalidStatData( int blockSize, out float[] data)
        {
            // Passes straight to the buffer, which decides which statistic points are about to
            // become invalid for this block size.
            return m_DataBuffer.GetAndRemoveWillInvalidStatData(blockSize, out data);
        }
        #endregion 

        #region 存储统计值信号
        //保存统计信号数据到内存
        public void SaveStatDataToBuffer(int instantIndex,int nSaveIndex, float yData, float xData, float[] lstZData = null, bool isIgnoreSignalStatus = false)
        {
            // Unless isIgnoreSignalStatus is true, points are discarded silently while the signal
            // status is not ON.
            if (isIgnoreSignalStatus == false && IsSignalStatusON() == false)
            {
                return;
            }

            m_DataBuffer.AddStatData(instantIndex,nSaveIndex, yData, xData, lstZData);
        }

        /// <summary>
        /// Same gate as the float overload; only the x value is a double here.
        /// </summary>
        public void SaveStatDataToBuffer(int instantIndex, int nSaveIndex, float yData, double xData, float[] lstZData = null,bool isIgnoreSignalStatus = false)
        {
            if (isIgnoreSignalStatus == false && IsSignalStatusON() == false)
            {
                return;
            }

            m_DataBuffer.AddStatData(instantIndex, nSaveIndex, yData, xData, lstZData);
        }

        //保存统计信号数据到内存
        public void SaveStatDataToBuffer(int instantIndex, int nSaveIndex, int count, float[] yData, float[] xData, List<float[]> lstZData = null,bool isIgnoreSignalStatus = false)
        {
            // Same status gate for the block form, where count points are taken from the arrays.
            if (isIgnoreSignalStatus == false && IsSignalStatusON() == false)
            {
                return;
            }

            m_DataBuffer.AddStatData(instantIndex, nSaveIndex,count,yData, xData, lstZData);
        }

        /// <summary>
        /// This overload passes no z data to the buffer.
        /// </summary>
        public void SaveStatDataToBuffer(int instantIndex, int nSaveIndex, int count, float[] yData, double[] xData, bool isIgnoreSignalStatus = false)
        {
            if (isIgnoreSignalStatus == false && IsSignalStatusON() == false)
            {
                return;
            }

            m_DataBuffer.AddStatData(instantIndex, nSaveIndex, count, yData, xData);
        }

        //替换最后的信号数据点
        public void ReplaceLastStatData(int dataCount,float [] lstData)
        {
            // Delegates to the buffer, which replaces the last dataCount statistic points with
            // lstData.
            m_DataBuffer.ReplaceLastStatData(dataCount, lstData);
        }

        //统计方法获取数据文件的开始索引( 受块大小影响)
        protected long GetStatFileStartIndex(long start, int blockSize, int overlap = 0)
        {
            int overlapPoints = 0;
            long cutIndex = 0;
            // The start is moved back by one whole block and clamped at zero, so the first block
            // before the requested position is included.
            if (start >= blockSize)
            {
                start -= blockSize;
            }
            else
            {
                start = 0;
            }

            // The hop between blocks is the non-overlapped part of a block, in integer math.
            // Example: blockSize 1024 and overlap 50 give 512. Start 3000 becomes 1976, and 1976 /
            // 512 gives index 3. The division below needs overlapPoints to be nonzero.
            overlapPoints = blockSize * (100 - overlap) / 100;

            cutIndex = start / overlapPoints;

            return cutIndex;
        }

        //统计方法获取数据文件的总量( 受块大小影响)
        protected long GetStatFileDataCount(long start,long count, int blockSize, int overlap = 0)
        {
            int overlapPoints = 0;

            long cutIndex = 0;

            overlapPoints = blockSize * (100 - overlap) / 100;

            // One block per full hop in count, plus one for the block that starts the range.
            cutIndex = count / overlapPoints;
            cutIndex++;

            // One more block is counted when the range runs past the first block and its end does
            // not fall on a hop boundary. Example: start 0, count 3000, blockSize 1024, overlap 0
            // give a hop of 1024, 3000 / 1024 + 1 = 3, and 1976 % 1024 = 952, so the result is 4.
            if (start + count > blockSize && (start + count - blockSize) % overlapPoints != 0)
            {
                cutIndex++;
            }

            // The result is never below 2. For example, start 0 and count 100 with blockSize 1024
            // give 1, which is raised to 2.
            if (cutIndex <= 1)
            {
                cutIndex = 2;
            }

            return cutIndex;
        }
        #endregion 


        #region 存储跳变区间
        public void SaveJumpDataToBuffer( JUMPDATA[] lstData)
        {
            // Jump intervals are only appended to the buffer here.
            m_DataBuffer.AddJumpData(lstData);
        }

        //需要数据块的个数
        public int NeedJumpBufferCount()
        {
            // Returns 1 when the buffer holds jump entries or data counts, and 0 otherwise; no
            // count above one is reported.
            if (m_DataBuffer.GetJumpCountIsNotZero() || m_DataBuffer.GetDataCountsIsNotZero())
            {
                return 1;
            }

            return 0;
        }
        #endregion 

        #region 关联的信号
        /// <summary>
        /// Read-only here; this is the signal that the read methods and GetExistDatSection delegate
        /// to.
        /// </summary>
        public Signal AssicateSignal
        {
            get
            {
                return m_AssciateSignal;
            }
        }
        #endregion


        #region 信号消息名
        public string StrMessageName()
        {
            return m_strMessageName;
        }

        #endregion 

        #region 设置视图索引
        //设置视图索引值
        public void SetQuery( IQuery query)
        {
            // Only stored here; SetDHQuery keeps its own separate reference.
            m_Query = query;
        }

        //设置DH查询索引值
        public void SetDHQuery(DHQuery query)
        {
            m_DHQuery = query;
        }
        #endregion 

        #region 设置算法对象父指针
        //挖掘算法指针
        public void SetParentAlg( DHAlgorithm alg)
        {
            m_ParentAlgo = alg; 
        }

        //分析类型：产生本信号的算法的类型，无父算法时为-1
        public AnalysisType GetAnalysisType()
        {
            // m_ParentAlgo comes from SetParentAlg, so the type is only known after that call.
            return (AnalysisType)(m_ParentAlgo != null ? m_ParentAlgo.GetAlgorithmType() : -1);
        }
        #endregion 

        #region 设置信号采集和事件采集节点
        public void SetCollect(CDataCollect dataCollect, EventCollect eventCollect)
        {
            // Both collectors are replaced together; passing null clears either one.
            m_SampleDataCollect = dataCollect;
            m_EventCollect = eventCollect;
        }
        #endregion

        #region 设置信号数据读取接口
        public void SetDataOperator(SourceDataOperator dataOperator)
        {
            // The read methods, DelFile, GetFilePath and GetExistDatSection all use this operator.
            m_DataOperator = dataOperator;
        }
        #endregion

        #region 删除文件
        public void DelFile()
        {
            // With no operator there is no file to delete, so nothing happens.
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
        }
        #endregion

        #region  获取文件路径
        public string GetFilePath()
        {
            if (m_DataOperator != null)
            {
                // The operator's path comes first; the attribute path is used only when no
                // operator is set.
                return m_DataOperator.FilePath();
            }

            return this.GetAttri().m_Path;
        }
        #endregion 

        #region 获取跳变区间
        //是否存在指定块的存盘数据
        public bool GetExistDatSection(int instantBlockIndex, long pos, long perChnCount, out List<DATAPOS> lstDataSection)
        {
            SourceDataOperator dataOperator = null;
            if (m_AssciateSignal != null)
            {
                 // The associated signal's operator is taken directly, so the real-time check
                 // below is not applied to it.
                 dataOperator = m_AssciateSignal.m_DataOperator;
            }
            else
            {
                //实时状态不保存、不跳变
                if (IsRealTime())
                { 
                    dataOperator = null; 
                }
                else
                {
                    dataOperator = m_DataOperator;
                }
            }     

            // With no operator available, lstDataSection is an empty list and the result is false.
            if (dataOperator != null)
            {
                return dataOperator.GetExistDatSection(instantBlockIndex, pos, perChnCount, out lstDataSection);
            }

            lstDataSection = new List<DATAPOS>();
            return false;
        }

        #endregion 

        #region 获取统计值文件头数据头类型
        //获取Header类型
        public Type GetHeaderType()
        {
            // Returns the runtime type of the stored header, which may be a class derived from
            // SignalHeader.
            return m_Header.GetType();
        }

        //获取Header
        public SignalHeader GetHeader()
        {
            return m_Header;
        }

        //设置Header
        public void SetHeader(SignalHeader head)
        {
            // A null argument is ignored and the existing header is kept.
            if (head != null)
            {
                m_Header = head;
            }
        }
        #endregion 


        //是否存在关联信号
        public bool IsExistAssicateSignal()
        {
            if (m_AssciateSignal != null)
            {
                return true;
            }

            return false;
        }

        #region 初始化相关
        //初始化信号
        public virtual bool InitSignal()
        {
            // Only attribute setup happens here, and this base version returns true whatever
            // happens; overrides may do more.
            InitSignalAttri();

            return true;
        }

        //机器IP
        public string GetMachineIP()
        {
            return m_SignalAttri.m_MachineIP;
        }

        public int GetChannelGroupID()
        {
            return m_SignalAttri.m_nChannelGroupID;
        }

        //获取通道ID
        public int GetChannelID()
        {
            return m_SignalAttri.m_nChnID;
        }

        //获取仪器类型
        public int GetInstrumentType()
        {
            return m_SignalAttri.m_nInstrumentType;
        }

        //获取接口类型
        public int GetInterfaceType()
        {
            return m_SignalAttri.m_nInterfaceType;
        }

        //获取所在机器的ID
        public int GetMachineID()
        {
            return m_SignalAttri.m_MachineID;
        }

        //获取机器上的通道ID
        public int GetMacChnID()
        {
            return m_SignalAttri.m_MacChnID;
        }

        public int GetMacCellID()
        {
            return m_SignalAttri.m_MacCellID;
        }

        //设置仪器接口信息
        public void SetIntrumentInfo(int instrumentType, int interfaceType)
        {
            // The values are narrowed by the casts. In the default unchecked context an interface
            // type of 300 is stored as 44 in the byte.
            m_SignalAttri.m_nInstrumentType = (ushort)instrumentType;
            m_SignalAttri.m_nInterfaceType = (byte)interfaceType;       
        }

        //设置当前机器ID和通道ID信息
        public void SetMacAndChnID(int nChannelGroupID, int chnID, int machineID, int macchnID,int cellID)
        {
            // Each ID is narrowed to ushort, and the cell ID to byte, so out-of-range values wrap
            // in the same way.
            m_SignalAttri.m_nChannelGroupID = (ushort)nChannelGroupID;
            m_SignalAttri.m_nChnID = (ushort)chnID;
            m_SignalAttri.m_MachineID = (ushort)machineID;
            m_SignalAttri.m_MacChnID = (ushort)(macchnID);
            m_SignalAttri.m_MacCellID = (byte)cellID;
        }

        public bool InitSignal(Signal sourceSignal)
        {
            // A null source copies nothing and returns false.
            if (sourceSignal == null)
            {
                return false;
            }

            // Copies the measurement type, machine, cell and instrument identity and the sampling
            // setup. The channel ID, serial number and name are not copied from the source.
            SetMeasureType(sourceSignal.m_SignalAttri.m_MeasureType, sourceSignal.m_SignalAttri.m_MeterageType);
            m_SignalAttri.m_nChannelGroupID = (ushort)sourceSignal.GetChannelGroupID();
            m_SignalAttri.m_MachineID = (ushort)sourceSignal.GetMachineID();
            m_SignalAttri.m_MacChnID = (ushort)sourceSignal.GetMacChnID();
            m_SignalAttri.m_MacCellID = (byte)sourceSignal.GetMacCellID();

            m_SignalAttri.m_nInstrumentType = (ushort)sourceSignal.GetInstrumentType();
            m_SignalAttri.m_nInterfaceType = (byte)sourceSignal.GetInterfaceType();
            m_SignalAttri.m_LinkGroupDBID = sourceSignal.GetAttri().m_LinkGroupDBID;
            m_SignalAttri.m_IsAssicate = sourceSignal.GetAttri().m_IsAssicate;

            SetClockMode(sourceSignal.GetSampleClockMode(), true);
            SetSampleFreq(sourceSignal.GetSampleFreq(), 1);
            SetSampleMode(sourceSignal.GetSampleMode(), true);

            SetTrigMode(sourceSignal.GetTrigMode(), true);
            SetSampleBlockSize(sourceSignal.GetSampleBlockSize(), true);
            // Only the start time of instant 0 of the source is carried over as the sample time.
            SetSampleTime(sourceSignal.GetStartSampleTime(0));
            SetAnalysisBlockSize(sourceSignal.GetAnalysisBlockSize());
            SetTotalDataCount(sourceSignal.GetTotalDataCount());
            SetDelayPoints(sourceSignal.GetTrigDelayCount(), sourceSignal.IsPostiveDelay(), true);
            SetModalParam(sourceSignal.m_SignalAttri.m_ModalParam);

            //更新信号范围
            if (IsAutoGetScale())
            {
                // The source's coordinate range is copied only when this signal takes its scale
                // automatically.
                UpdateMaxMinCoordValue(sourceSignal.GetMaxCoordValue(), sourceSignal.GetMinCoordValue());
            }

            return true;
        }
        #endregion


        #region 信号头的改变

        //主要用于设置历史和启停采集
        public bool ChangeHeaderAttriSameParam()
        {
            // When the sampling parameters differ, the header is updated to match m_SignalAttri
            // and false is returned; true means the header already matched.
            if (m_Header.IsHeaderSampleParamIsSame(m_SignalAttri) == false)
            {
                m_Header.UpdateHeader(m_SignalAttri);
                return false;
            }

            return true;
        }

        #endregion 

        #region 删除信号事件
        public void FireDelSignalEvent()
        {
            // Checks for subscribers first, because invoking the event with none attached would
            // throw.
            if (EventDelSignal != null)
            {
                EventDelSignal(this, new SignalEventArgs(this));//发出消息
            }
        }
        #endregion
                
        //获取信号属性
        public SignalAttri GetAttri()
        {
            return m_SignalAttri;
        }


        //设置信号属性
        public void SetAttri(SignalAttri attri)
        {
            // Replaces the whole attribute object, so identity values set earlier through this
            // signal's setters are replaced as well.
            m_SignalAttri = attri;
        }

        #region 信号类型相关的操作
        public int GetSignalType()
        {
            return m_SignalAttri.m_SignalType;        
        }

        public void SetSignalType(int signalType)
        {
            m_SignalAttri.m_SignalType = signalType;
        }
        #endregion 

        #region 序列号相关的操作
        //获取序列号
        public string GetSerialNumber()
        {
            return m_SignalAttri.m_SerialNumber;
        }

        public void ChangeSerialNumberWithoutFirEvent(string serialNum)
        {
            // Changes the serial without raising EventSignalSerialChanged, unlike SetSerialNumber.
            m_SignalAttri.m_SerialNumber = serialNum;
        }
        //设置序列号
        public void SetSerialNumber(string serialNum)
        {
            // An equal serial does nothing and raises no event.
            if (serialNum != m_SignalAttri.m_SerialNumber)
            {
                // The old serial is kept so that handlers get it in the event args, while the
                // signal already holds the new value.
                var serial1112 = m_SignalAttri.m_SerialNumber;

                m_SignalAttri.m_SerialNumber = serialNum;

                if (EventSignalSerialChanged != null)
                {
                    EventSignalSerialChanged(this, new SignalInfoChangeEventArgs(this,serial1112));
                }
            }
        }
        #endregion

        #region 是否为内部信号
        //是否为内部波形(为内部波形，需要合并显示所有波形)
        public bool IsInside()
        {
            return m_SignalAttri.m_IsInside;
        }

        //是否为实时波形
        public bool IsRealTime()
        {
            return m_SignalAttri.m_IsRealTime;
        }
        #endregion

        #region 信号补充信息
        //获取信号详细信息
        public string GetSignalDetail()
        {
            return m_SignalAttri.m_Tag;
        }
        public string GetSignalDetail(int signalType, string signalSerial)
        {
            // The parameters are ignored; the result is the same as the parameterless overload.
            return m_SignalAttri.m_Tag;
        }
        //信号名称
        public string GetName()
        {
            return m_SignalAttri.GetSignalName();
        }
        public string GetName(int signalType, string signalSerial) {
            // The parameters are ignored, and the call goes to the attribute's signal name.
            return GetName();
        }

        //设置信号补充信息
        public virtual void SetSignalDetail(string detail)
        {
            // FireBaseInfoChanged is raised only when the tag really changes.
            if (detail != m_SignalAttri.m_Tag)
            {
                m_SignalAttri.m_Tag = detail;

                FireBaseInfoChanged();

            }
        }

        #endregion
    }
}
