/*
 * Declares the Signal class's change-notification events and wraps its DataBuffer. Many of the
 * query and buffer methods forward straight to m_DataBuffer, so whichever buffer SetDataBuffer
 * last installed serves every later call. Read-mode and recalculation flags are stored on the
 * signal's attribute object, not on the buffer. Every event field starts as null, meaning no
 * subscribers, so code that raises one must check for null first.
 */
#define DATE_NEWVERSION

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using System.Windows;
using System.Windows.Threading;



namespace Algorithm
{
    public partial class Signal:ISignalInfoQuery
    {

        #region 自定义信号类事件
        #region 数据变化事件
        public event EventHandler<DataChangedEventArgs> EventDataChanged = null;
        #endregion
        #region 有效状态
        public event EventHandler<SignalEventArgs> EventValidChanged = null;
        #endregion
        #region 活动状态
        public event EventHandler<SignalEventArgs> EventStatusChanged = null;
        #endregion
        #region 删除信号事件
        public event EventHandler<SignalEventArgs> EventDelSignal = null;
        #endregion
        #region 信号关闭事件
        public event EventHandler<SignalEventArgs> EventSignalClosed = null;
        #endregion
        #region 坐标事件
        public event EventHandler<SignalEventArgs> CoordinateChanged = null;
        #endregion
        #region 当信号的采样频率发生更改的时候，触发相应的事件
        public event EventHandler<SignalEventArgs> EventSampleFreqChanged = null;
        #endregion
        #region 当信号的基线发生更改的时候，触发相应的事件
        public event EventHandler<SignalEventArgs> EventBaseChanged = null;

        #endregion
        #region 信号单位改变
        public event EventHandler<SignalInfoChangeEventArgs> EventUnitChanged = null;
        #endregion
        #region 信号事件块大小改变
        /*信号事件块大小变化事件*/
        public event EventHandler<SignalEventArgs> EventAnalysisBlockSizeChanged = null;
        #endregion
        #region 信号采样参数改变
        /*采样参数变化事件*/
        public event EventHandler<SignalEventArgs> EventSampleParamChanged = null;
        #endregion
        #region 信号采样时间改变事件
        /*采样时间改变事件*/
        public event EventHandler<SignalEventArgs> EventSampleTimeChanged = null;

        #endregion
        #region 信号模态分析参数
        /***********************************************************************/
        /*** 作用：模态分析参数改变事件                                                                                                     ***/
        /*** 参数：无																                                                                               ***/
        /*** 返回值：无															                                                                               ***/
        /***********************************************************************/
        public event EventHandler<SignalEventArgs> ModalParamChanged = null;
        #endregion
        #region 信号测量类型发生改变
        public event EventHandler<SignalEventArgs> EventMeasureTypeChanged = null;
        #endregion
        #region 信号序列号改变
        public event EventHandler<SignalInfoChangeEventArgs> EventSignalSerialChanged = null;
        #endregion
        #region 信号名称改变
        public event EventHandler<SignalInfoChangeEventArgs> EventSignalNameChanged = null;
        #endregion
        #region 信号数据类型改变
        public event EventHandler<SignalEventArgs> EventDataTypeChanged = null;
        #endregion
        #region 信号在数据窗口中选取的区域发生改变
        public event EventHandler<SignalEventArgs> EventDataSelectAreaPointChanged = null;
        #endregion
        #endregion


        #region 重新设置信号是否处理过标志
        /// <summary>
        /// Writes the flag straight into m_SignalAttri, and GetIsReCalData reads that same field
        /// back. A value set here is therefore visible there as long as m_SignalAttri is not
        /// replaced in between.
        /// </summary>
        public void SetIsReCalData(bool isReCal)
        {
            m_SignalAttri.m_IsReCalData = isReCal;
        }
        #endregion

        #region 获取信号是否准失效标志
        public bool GetIsReCalData()
        {
            return m_SignalAttri.m_IsReCalData;
        }
        #endregion

        #region 获取跳变数据
        public PickupJumpData GetJumpData()
        {
            return m_PickJumpData;
        }
        #endregion

        #region 信号类型的XML标签
        /// <summary>
        /// Being const, these strings are compiled into every caller, including callers in other
        /// assemblies, so changing their text means rebuilding those callers as well.
        /// </summary>
        public const string XML_SIGNAL_TYPE = "SignalType";
        public const string XML_SIGNAL_SERIALNUMBER = "SerialNumber";
        #endregion

        /// <summary>
        /// 算法设给信号的状态(DHAlgorithm.SetAlgSignalStatus)：离线采集完成的信号为离线状态
        /// </summary>
        public enum AlgSignalStatus
        {
            /// <summary>
            /// The member takes its numeric value from SignalAttri's offline constant. Casting
            /// SAMPLE_FINISH to int gives exactly that status code, so the two cannot drift apart.
            /// </summary>
            SAMPLE_FINISH = SignalAttri.SIGNAL_STATUS_OFFLINE,
        }

        #region 获取信号的数据类型
        public int GetDataType()
        {
            return m_DataBuffer.GetDataType();
        }
        #endregion

        #region 获取原始数据
        public DataBuffer GetDataBuffer()
        {
            return m_DataBuffer;
        }
        #endregion

        #region 获取信号对应的数据缓冲

        /// <summary>
        /// Both arguments are ignored. Any type and serial pair yields this signal's own buffer,
        /// the same object the parameterless overload returns.
        /// </summary>
        public DataBuffer GetDataBuffer(int signalType, string signalSerial)
        {
            return GetDataBuffer();
        }
        #endregion

        #region 修改信号的读取方式
        /// <summary>
        /// Also sets m_bSetReadType. After the first call, GetReadType reports that a read mode was
        /// explicitly chosen, and no method here sets that flag back to false.
        /// </summary>
        public void ChangeReadType(bool bReadFromBuffer)
        {
            this.GetAttri().m_bReadFromBuffer = bReadFromBuffer;
            this.GetAttri().m_bSetReadType = true;
        }
        #endregion

        #region 从信号属性获取读取方式
        /// <summary>
        /// bReadFromBuffer reflects a ChangeReadType call only when bSetReadType comes back true.
        /// Otherwise it holds whatever the attribute object started with.
        /// </summary>
        public void GetReadType(out bool bSetReadType, out bool bReadFromBuffer)
        {
            bSetReadType = this.GetAttri().m_bSetReadType;
            bReadFromBuffer = this.GetAttri().m_bReadFromBuffer;
        }
        #endregion

        #region 信号改变缓冲
        /// <summary>
        /// Replaces the buffer reference used by every forwarding method in this class. Passing
        /// null makes each of those methods throw NullReferenceException on its next call.
        /// </summary>
        public void SetDataBuffer(DataBuffer dataBuffer)
        {
            m_DataBuffer = dataBuffer;
        }


        #endregion

        #region 清除缓冲数据
        /// <summary>
        /// Calls ReInitBuffer on the buffer, while ResetBuffer calls the separate Reset method. The
        /// two wrappers invoke different buffer operations.
        /// </summary>
        public void ClearBufferData()
        {
            this.m_DataBuffer.ReInitBuffer();
        }
        #endregion

        #region 重置缓冲
        public void ResetBuffer()
        {
            m_DataBuffer.Reset();
        }
        #endregion

        #region 数据是否时序
        public bool IsTimeSerial()
        {
            return m_DataBuffer.IsTimeSerial();
        }
        #endregion

        #region 获取瞬时数据的足标
        public int GetBufferIntantIndex()
        {
            return m_DataBuffer.GetIntantDataIndex();
        }
        #endregion

        #region 获取连续缓冲区中有效数据范围
        /// <summary>
        /// This overload hands the buffer a starting position for its range lookup. The overload
        /// below passes none and leaves the choice of range to the buffer.
        /// </summary>
        public List<DATAPOS> GetBufferDataRange(long startPos)
        {
            return m_DataBuffer.GetDataRange(startPos);
        }

        public List<DATAPOS> GetBufferDataRange()
        {
            return m_DataBuffer.GetDataRange();
        }

        /// <summary>
        /// These three forward the serial buffer's start, end and count as 64-bit values, the same
        /// type as the startPos that GetBufferDataRange accepts.
        /// </summary>
        public long GetSerialBufferStartPos()
        {
            return m_DataBuffer.GetSerialBufferStartPos();
        }

        public long GetSerialBufferEndPos()
        {
            return m_DataBuffer.GetSerialBufferEndPos();
        }

        public long GetSerialBufferCount()
        {
            return m_DataBuffer.GetSerialBufferCount();
        }

        /// <summary>
        /// Always passes 0 and false as the buffer's extra arguments, so callers going through this
        /// method can only choose the size.
        /// </summary>
        public void SetSerialBufferSize(int bufferSize)
        {
            m_DataBuffer.SetSerialBufferSize(bufferSize, 0, false);
        }

        #endregion

        #region 数据成员
        /// <summary>
        /// Thread最大可以Lock的次数
        /// </summary>
        public static int g_MaxReadCount = 8;

        /// <summary>
        /// 从500M换算成字节 500 * 1024 * 1024
        /// </summary>
        public static Int64 g_MaxOutFileSize = 524288000; //500M: 500 * 1024 * 1024

        /// <summary>
        /// 信号的数据接口
        /// </summary>
        protected DataBuffer m_DataBuffer;

        /// <summary>
        /// 码跳数据指针
        /// </summary>
        protected PickupJumpData m_PickJumpData;

        /// <summary>
        /// 信号属性
        /// </summary>
        protected SignalAttri m_SignalAttri;

        /// <summary>
        /// 信号类型的名称
        /// </summary>
        public string m_strMessageName;

        /// <summary>
        /// 信号头
        /// </summary>
        protected SignalHeader m_Header;

        /// <summary>
        /// 关联信号
        /// </summary>
        protected Signal m_AssciateSignal;

        /// <summary>
        /// 父类算法
        /// </summary>
        protected DHAlgorithm m_ParentAlgo;

        /// <summary>
        /// DH算法中的公共数据
        /// </summary>
        protected DHQuery m_DHQuery;

        /// <summary>
        /// 查询
        /// </summary>
        protected IQuery m_Query;

        /// <summary>
        /// 信号数据缓冲区具体操作数据接口
        /// </summary>
        protected SourceDataOperator m_DataOperator;

        /// <summary>
        /// SampleData_Base 用来保存瞬时数值
        /// </summary>
        protected CDataCollect m_SampleDataCollect;

        /// <summary>
        /// 信号事件集合
        /// </summary>
        protected EventCollect m_EventCollect;
        #endregion
    }
}
