/*
 * Gives the algorithm code internal static entry points that take untyped object arguments, cast
 * them to a concrete signal, buffer, header, attribute, modal, jump, collection or query type, and
 * forward to one member of that type. Most wrappers add nothing beyond the cast and the call, so
 * their results, side effects and exceptions are those of the target member. A wrong argument type
 * adds an InvalidCastException. String, color, time, type, language and logging helpers apply the
 * same untyped pattern to framework calls. The static constructor sets two static limits once,
 * before Signal is first used.
 */
using System;
using System.Linq;
using System.Xml;
using System.Drawing;
using ObdeVio;
using Algorithm;

namespace Algorithm
{
    public partial class Signal : ISignalInfoQuery
    {
        #region 初始化与自身索引

        /// <summary>
        /// Runs once, before the first static member access or instance creation of Signal, so
        /// these limits are in place before any wrapper runs.
        /// </summary>
        static Signal()
        {
            // Starts the read-count limit at zero; anything that relies on a nonzero limit must
            // assign it later.
            g_MaxReadCount = 0;
            // 1024 * 1024 * 1024 is int arithmetic giving 1,073,741,824 bytes (1 GiB); doubling a
            // factor in this form would exceed int.MaxValue (2,147,483,647).
            g_MaxOutFileSize = 1024 * 1024 * 1024; // 输出文件的大小
        }

        //- 获取相应数据缓冲区类型
        internal static int GetDataType(object e)
        {
            // Casting null to a class succeeds, so a null e fails here with NullReferenceException
            // rather than InvalidCastException; every cast-and-call wrapper below behaves the same
            // way.
            return ((DataBuffer)e).GetDataType();
        }

        internal static void Clear(object e)
        {
            ((DataBuffer)e).Clear();
        }

        internal static void Reset(object e)
        {
            ((DataBuffer)e).Reset();
        }

        // 判断数据缓冲区的基本类型是否为序列型。
        //返回值：	true  序列型
        //			false  非序列型
        internal static bool IsTimeSerial(object e)
        {
            // Reports whether the buffer's basic type is a sequence; IsStatSerial further down
            // asks the same buffer about its statistics kind.
            return ((DataBuffer)e).IsTimeSerial();
        }

        // 瞬时量序列指数
        internal static int GetInstantIndex(object e)
        {
            // Returns whatever index the buffer holds; it is the same kind of value
            // GetStartSampleTime and GetBlockDataIndex take as instantIndex.
            return ((DataBuffer)e).GetInstantIndex();
        }

        //获取读取瞬时数据的开始位置
        internal static long GetSerialStartDataPos(object e)
        {
            // Together with GetSerialEndPos this gives the start and end positions, as long
            // values, for reading instantaneous data from the buffer.
            return ((DataBuffer)e).GetSerialStartDataPos();
        }

        //获取瞬时读取的结束位置
        //返回值：long 瞬读取的结束位置
        internal static long GetSerialEndPos(object e)
        {
            return ((DataBuffer)e).GetSerialEndPos();
        }

        internal static void SetDelta(object e, float delta)
        {
            ((DataBuffer)e).SetDelta(delta);
        }

        internal static int GetMaxBlockIndex(object e)
        {
            // The max and min block index pair can bound a loop over blocks before calling
            // DelBlockData with an index in that range.
            return ((DataBuffer)e).GetMaxBlockIndex();
        }

        internal static int GetMinBlockIndex(object e)
        {
            return ((DataBuffer)e).GetMinBlockIndex();
        }

        //获取瞬时分析的块尺寸
        //返回值：int 函数的返回值，当前瞬时数据的一块的大小
        internal static int GetBufferAnalysisBlockSize(object e)
        {
            // Reads the block size from a DataBuffer, while GetAnalysisBlockSize below reads it
            // from a Signal, so callers pick the wrapper by the object they hold.
            return ((DataBuffer)e).GetAnalysisBlockSize();
        }

        internal static void DelBlockData(object e, int blockIndex)
        {
            ((DataBuffer)e).DelBlockData(blockIndex);
        }

        internal static bool IsStatSerial(object e)
        {
            return ((DataBuffer)e).IsStatSerial();
        }

        //统计缓冲的大小
        internal static void SetStatBufferSize(object e, int bufferCount)
        {
            ((DataBuffer)e).SetStatBufferSize(bufferCount);
        }

        //获取统计数据的最小横坐标的位置
        internal static float GetMinStatPos(object e)
        {
            return ((DataBuffer)e).GetMinStatPos();
        }

        //获取最近的一个统计值
        //返回值：STATDATA  最近一块统计数据
        internal static STATDATA GetLastStatData(object e)
        {
            // STATDATA is returned as declared, not boxed into object like most other results
            // here.
            return ((DataBuffer)e).GetLastStatData();
        }

        internal static long GetTotalDataCount(object e)
        {
            // Unlike its buffer neighbours, this one casts to Signal, so passing a DataBuffer
            // throws InvalidCastException.
            return ((Signal)e).GetTotalDataCount();
        }

        //添加统计数据
        internal static void AddStatData(object e, int instantIndex, int nSaveIndex, int count, object i, object j)
        {
            ((DataBuffer)e).AddStatData(instantIndex, nSaveIndex, count, (float[])i, (double[])j);
        }

        //添加跳变点数据
        internal static void AddJumpData(object e, object i)
        {
            ((DataBuffer)e).AddJumpData((JUMPDATA[])i);
        }

        //删除数据
        internal static bool DelFile(object e)
        {
            // Casts to SourceDataOperator; the boolean result is the operator's own DelFile
            // outcome, passed back unchanged.
            return ((SourceDataOperator)e).DelFile();
        }

        //获取信号的数据文件路径
        internal static object GetDataFilePath(object e)
        {
            // Reads the DataFilePath property and hands it back as object, so callers cast it to
            // use it.
            return ((SourceDataOperator)e).DataFilePath;
        }

        //初始化缓冲区的个数
        internal static void InitMemoryBufferCount(object e)
        {
            ((Signal)e).InitMemoryBufferCount();
        }

        internal static int GetMeasureType(object e)
        {
            return ((Signal)e).GetMeasureType();
        }

        //获得测点测量类型
        internal static int GetMeterageType(object e)
        {
            return ((Signal)e).GetMeterageType();
        }

        //获得单位字符串
        internal static object GetUnit(object e)
        {
            // The unit comes back as object; SetUnit is its counterpart and casts its argument to
            // string.
            return ((Signal)e).GetUnit();
        }

        //设置单位字符串
        internal static void SetUnit(object e, object i)
        {
            ((Signal)e).SetUnit((string)i);
        }

        //获得采样速率
        internal static float GetSampleFreq(object e)
        {
            return ((Signal)e).GetSampleFreq();
        }

        //获取时钟模式
        internal static int GetSampleClockMode(object e)
        {
            return ((Signal)e).GetSampleClockMode();
        }

        internal static int GetTrigMode(object e)
        {
            return ((Signal)e).GetTrigMode();
        }

        //获得某一瞬时数据的采样开始时间
        //参数说明：
        //instantIndex  第几块瞬时量数据
        internal static long GetStartSampleTime(object e, int instantIndex)
        {
            // instantIndex is passed through unchanged; its valid range is whatever
            // Signal.GetStartSampleTime accepts.
            return ((Signal)e).GetStartSampleTime(instantIndex);
        }

        //获取采样数据的块尺寸
        internal static int GetSampleBlockSize(object e)
        {
            return ((Signal)e).GetSampleBlockSize();
        }

        //获取瞬时分析的块尺寸
        internal static int GetAnalysisBlockSize(object e)
        {
            // Signal-level counterpart of GetBufferAnalysisBlockSize; SetAnalysisBlockSize below
            // writes this value.
            return ((Signal)e).GetAnalysisBlockSize();
        }

        //判断是否为正同步延时
        internal static bool IsPostiveDelay(object e)
        {
            return ((Signal)e).IsPostiveDelay();
        }

        //获取数据通道的编组ID号
        internal static int GetChannelGroupID(object e)
        {
            return ((Signal)e).GetChannelGroupID();
        }

        //获取机器号
        internal static int GetMachineID(object e)
        {
            return ((Signal)e).GetMachineID();
        }

        internal static object GetAttri(object e)
        {
            return ((Signal)e).GetAttri();
        }

        //获取当前信号最大坐标值
        internal static double GetMaxCoordValue(object e)
        {
            return ((Signal)e).GetMaxCoordValue();
        }

        //获取当前信号最小坐标值
        internal static double GetMinCoordValue(object e)
        {
            return ((Signal)e).GetMinCoordValue();
        }
        #endregion 初始化与自身索引

        #region Head

        internal static bool IsSameHeaderParam(object e, object i)
        {
            // The second argument must be a SignalAttri; the header compares its own parameters
            // against it.
            return ((SignalHeader)e).IsSameParam((SignalAttri)i);
        }

        internal static void UpdateHeader(object e, object i)
        {
            ((SignalHeader)e).UpdateHeader((SignalAttri)i);
        }

        internal static object CloneHeader(object e)
        {
            // The clone comes back as object and must be cast to use it.
            return ((SignalHeader)e).Clone();
        }

        #endregion

        #region AttriParam

        internal static object GetAttriSignalName(object e)
        {
            // GetAttriSignalName and SetAttriSignalName work on a SignalAttri directly, whereas
            // ChangeSignalName goes through a Signal and returns a bool.
            return ((SignalAttri)e).GetSignalName();
        }

        internal static void SetAttriSignalName(object e, object i)
        {
            ((SignalAttri)e).SetSignalName((string)i);
        }

        internal static float GetHardSampleFreq(object e)
        {
            // The hardware rate and the attribute rate are read by separate calls;
            // SetAttriSampleFreq writes only the attribute rate.
            return ((SignalAttri)e).GetHardSampleFreq();
        }

        internal static float GetAttriSampleFreq(object e)
        {
            return ((SignalAttri)e).GetSampleFreq();
        }

        internal static void SetAttriSampleFreq(object e, float sampleFreq)
        {
            ((SignalAttri)e).SetSampleFreq(sampleFreq);
        }

        internal static object GetAttriUnit(object e)
        {
            return ((SignalAttri)e).GetUnit();
        }

        internal static void SaveAttri(object e, object i)
        {
            ((SignalAttri)e).SaveSignalAttri((XmlElement)i);
        }

        internal static object CloneAttri(object e)
        {
            return ((SignalAttri)e).Clone();
        }

        internal static void RemoveNoteMark(object e, int index)
        {
            ((SignalAttri)e).RemoveNoteMark(index);
        }

        internal static void ClearNoteMark(object e)
        {
            ((SignalAttri)e).ClearNoteMark();
        }

        internal static void DelAllPosNote(object e)
        {
            ((SignalAttri)e).DelAllPosNote();
        }

        internal static void DelAllLabelNote(object e)
        {
            ((SignalAttri)e).DelAllLabelNote();
        }

        #endregion

        #region ModalParam

        internal static bool IsModalRef(object e)
        {
            // ModalParam members are read and written directly as properties, so a setter changes
            // the one instance seen by every holder of that reference.
            return ((ModalParam)e).IsRef;
        }

        internal static void SetModalRef(object e, bool value)
        {
            ((ModalParam)e).IsRef = value;
        }

        internal static int GetModalMeaNodeID(object e)
        {
            return ((ModalParam)e).MeaNodeID;
        }

        internal static void SetModalMeaNodeID(object e, int value)
        {
            ((ModalParam)e).MeaNodeID = value;
        }

        internal static int GetModalCoordinate(object e)
        {
            return ((ModalParam)e).Coordinate;
        }

        internal static void SetModalCoordinate(object e, int value)
        {
            ((ModalParam)e).Coordinate = value;
        }

        /// <summary>
        /// Direction has a setter wrapper only; no getter is offered here.
        /// </summary>
        internal static void SetModalDirection(object e, int value)
        {
            ((ModalParam)e).Direction = value;
        }

        internal static int GetModalMeasureNO(object e)
        {
            return ((ModalParam)e).MeasureNO;
        }

        internal static object CloneModalParam(object e)
        {
            // Returns a clone, so changes to it do not go through the original reference the
            // setters above use.
            return ((ModalParam)e).Clone();
        }

        #endregion

        #region Signal

        internal static void InitSignalDelta(object e)
        {
            ((Signal)e).InitSignalDelta();
        }

        internal static bool InitSignal(object e)
        {
            // The success flag from Signal.InitSignal is passed back unchanged.
            return ((Signal)e).InitSignal();
        }

        internal static int GetSignalType(object e)
        {
            return ((Signal)e).GetSignalType();
        }

        internal static int GetMaxScreenSize(object e)
        {
            return ((Signal)e).GetMaxScreenSize();
        }

        internal static int GetMacChnID(object e)
        {
            return ((Signal)e).GetMacChnID();
        }

        internal static int GetMacCellID(object e)
        {
            return ((Signal)e).GetMacCellID();
        }

        internal static int GetDataIndex(object e)
        {
            return ((Signal)e).GetDataIndex();
        }

        internal static void SetColor(object e, int color)
        {
            ((Signal)e).SetColor(color);
        }

        internal static void SetMaxMinCoordValue(object e, double max, double min)
        {
            ((Signal)e).SetMaxMinCoordValue(max, min);
        }

        internal static void SetDataBuffer(object e, object i)
        {
            ((Signal)e).SetDataBuffer((DataBuffer)i);
        }

        internal static bool ChangeSignalName(object e, object i)
        {
            return ((Signal)e).ChangeSignalName((string)i);
        }

        internal static void SetAnalysisBlockSize(object e, int blockSize)
        {
            ((Signal)e).SetAnalysisBlockSize(blockSize);
        }

        internal static void SetBlockBufferSize(object e, int blockSize, int serialType)
        {
            ((Signal)e).SetBlockBufferSize(blockSize, serialType);
        }

        internal static int GetDigitalCount(float sampleFreq)
        {
            // The only Signal wrapper with no object argument; it forwards sampleFreq to the
            // static CalDigitalCount.
            return CalDigitalCount(sampleFreq);
        }

        #endregion

        #region Buffer

        internal static void SetDataType(object e, int dataType)
        {
            ((DataBuffer)e).SetDataType(dataType);
        }

        internal static int GetBufferSerialType(object e)
        {
            // The buffer's serial type is returned as a plain int.
            return ((DataBuffer)e).GetSerialType();
        }

        internal static long GetTotalBlockCount(object e)
        {
            // Casts to SourceDataOperator, not DataBuffer, despite sitting among the buffer
            // helpers.
            return ((SourceDataOperator)e).GetTotalBlockCount();
        }

        internal static void CopyBlock(object src, int srcOffset, object dst, int dstOffset, int count)
        {
            // Buffer.BlockCopy counts offsets and length in bytes, not elements, and accepts only
            // primitive-typed arrays. Copying three floats from element 2 to element 0 needs
            // srcOffset 8, dstOffset 0 and count 12. Ranges past either array's end throw
            // ArgumentException.
            Buffer.BlockCopy((Array)src, srcOffset, (Array)dst, dstOffset, count);
        }

        #endregion

        #region Jump

        internal static int CalPickupJumpCount(float sampleFreq, bool bContinue)
        {
            // Calls a static PickupJumpData method, so no jump instance is needed.
            return PickupJumpData.CalJumpCount(sampleFreq, bContinue);
        }

        internal static void ResetJumpDataBuffer(object e)
        {
            ((PickupJumpData)e).ResetJumpDataBuffer();
        }

        internal static void SetJumpCount(object e, int count, bool bContinue, int instanttotal)
        {
            ((PickupJumpData)e).SetJumpCount(count, bContinue, instanttotal);
        }

        #endregion

        #region DataCollect

        internal static DateTime GetValueTime(object e, long lTime, double dbValue)
        {
            // The time is derived by CDataCollect from a long time value and a double value;
            // nothing is converted here.
            return ((CDataCollect)e).GetValueTime(lTime, dbValue);
        }

        internal static void SetTotalDataCount(object e, float fltSampleFrq, long dataCount)
        {
            ((CDataCollect)e).SetTotalDataCount(fltSampleFrq, dataCount);
        }

        #endregion

        #region Query Utility

        internal static bool IsRebackDataOnLine(object e, int machineID)
        {
            // Casts to the IQuery interface, so e may be any object implementing it; the query
            // wrappers below work the same way.
            return ((IQuery)e).IsRebackDataOnLine(machineID);
        }

        // 是否为高速数据
        internal static bool IsHighSpeedSample(object e)
        {
            return ((IQuery)e).IsHighSpeedSample();
        }

        // 序列数
        internal static object GetSerialNumber(object e)
        {
            return ((Signal)e).GetSerialNumber();
        }

        //判断产生该信号序列的来源
        //返回值：bool  函数的返回值
        internal static bool IsRebackData(object e, int signalType, object i)
        {
            // The name argument is cast to string; a null i passes the cast and reaches
            // IsRebackData as null.
            return ((IQuery)e).IsRebackData(signalType, (string)i);
        }

        internal static int GetOverlap(object e)
        {
            return ((Signal)e).GetOverlap();
        }

        // 返回信号数据位置所在的块数据
        internal static int GetBlockDataIndex(object e, int instantIndex, double pos)
        {
            // pos is a double position within the given instant block; the result is a block
            // index.
            return ((Signal)e).GetBlockDataIndex(instantIndex, pos);
        }

        internal static int GetBlockBufferCount(object e)
        {
            return ((IQuery)e).GetBlockBufferCount();
        }

        internal static int GetStatBufferCount(object e)
        {
            return ((IQuery)e).GetStatBufferCount();
        }

        internal static void ShowTip(object e, object i)
        {
            ((IQuery)e).ShowTip((string)i);
        }

        internal static object GetDataValue(object e, object i)
        {
            return ((IQuery)e).GetDataValue((string)i);
        }

        internal static object GetParentAnalysis(object e)
        {
            // Casts to DHAlgorithm; the parent comes back as object.
            return ((DHAlgorithm)e).GetParentAnalysis();
        }

        internal static bool IsTimeAnalysisSignal(object e, int signalType)
        {
            return ((ITimeAnalysisQuery)e).IsTimeAnalysisSignal(signalType);
        }

        internal static object FindSourceSignal(object e, int signalType, object i)
        {
            // Goes through ITimeAnalysisQuery, while FindSignal below goes through ILookupSignal.
            return ((ITimeAnalysisQuery)e).FindSourceSignal(signalType, (string)i);
        }

        internal static object FindSignal(object e, int signalType, object i)
        {
            return ((ILookupSignal)e).FindSignal(signalType, (string)i);
        }

        #endregion

        #region Utility

        internal static bool AreStringsDifferent(object e, object i)
        {
            // The string == operator compares by value and accepts null: two nulls count as equal,
            // null and "" count as different.
            return (string)e != (string)i;
        }

        internal static bool AreStringsEqual(object e, object i)
        {
            return (string)e == (string)i;
        }

        internal static bool StringEquals(object e, object i)
        {
            // Instance Equals throws NullReferenceException when e is null; a null i just gives
            // false.
            return ((string)e).Equals((string)i);
        }

        internal static bool StringContains(object e, object i)
        {
            // A null i throws ArgumentNullException, and an empty i always gives true.
            return ((string)e).Contains((string)i);
        }

        internal static object StringReplace(object e, object i, object j)
        {
            // A null or empty old value (i) throws. A null new value (j) deletes every occurrence,
            // e.g. "a-b-c" with "-" and null gives "abc".
            return ((string)e).Replace((string)i, (string)j);
        }

        internal static bool IsNullOrEmpty(object e)
        {
            // Both null and "" give true, but a non-string, non-null e throws InvalidCastException
            // before the check.
            return string.IsNullOrEmpty((string)e);
        }

        internal static Color MakeColor(int alpha, int red, int green, int blue)
        {
            // Each component must be in 0 to 255, or FromArgb throws ArgumentException; e.g. (255,
            // 255, 0, 0) gives opaque red.
            return Color.FromArgb(alpha, red, green, blue);
        }

        internal static DateTime TimeFromBinary(long e)
        {
            // Expects a value made by DateTime.ToBinary; a Local-kind value is adjusted to the
            // current machine time zone on decoding.
            return DateTime.FromBinary(e);
        }

        internal static DateTime GetNow()
        {
            // Returns local time, not UTC, so values depend on the machine's time zone.
            return DateTime.Now;
        }

        internal static void WriteLogText(object e, Utility.LogLevel level)
        {
            // e must be a string message; the level is passed straight through to
            // Utility.WriteLog.
            Utility.WriteLog((string)e, level);
        }

        internal static Type GetObjectType(object e)
        {
            // A null e throws NullReferenceException, since GetType needs an instance.
            return e.GetType();
        }

        internal static object CreateInstance(Type e)
        {
            // Needs a parameterless constructor on the type, or MissingMethodException is thrown;
            // for a value type it returns a boxed default value.
            return Activator.CreateInstance(e);
        }

        internal static object GetLanguageText(int e)
        {
            // The integer key goes to MultiLanguage.GetText and the text comes back as object.
            return MultiLanguage.GetText(e);
        }

        #endregion
    }
}
