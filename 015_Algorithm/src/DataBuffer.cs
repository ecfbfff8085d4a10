/*
 * Wraps four sub-buffers (a time series, a block buffer, a statistics buffer and a jump buffer)
 * behind one object. m_nDataBufferType chooses which of the first three counts as active. Most
 * public methods forward straight to one sub-buffer. IsExistData, Reset, GetInstantIndex,
 * GetSerialType and CalDataType switch on the type instead. SetDataType stores the new type before
 * calling Reset, so the newly active buffer is reset, the other two are cleared, and the jump
 * buffer is reset in every case. The static InitialBufferInfo and CheckBuffer helpers size
 * caller-owned float and double arrays before reads fill them, and the float-X read overloads
 * convert X values from a temporary double array.
 */
using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 작업에 사용되는 DataBuffer클레스
    /// 작업은 구간대별 또는 일정 구간으로 진행됨
    /// </summary>
    public class DataBuffer
    {
        //DataBuffer종류
        //총합값, 주파수값들 모두 데이터 버퍼로 IDataBuffer클레스로 정의하며
        //주파수 데이터 버퍼의 종류를 정의한다
        public const int TIME_SERIAL_DATA = 0;   //시간열데이터(nRepeat)
        public const int BLOCK_DATA = 1;         //MaxHold, MinHold, Average(블럭데이터)
        /// <summary>
        /// Values above STAT_DATA match no case in the switches below. For them, IsExistData
        /// returns false, Reset resets only the jump buffer, GetInstantIndex returns 0,
        /// GetSerialType falls to the block buffer and IsFrameSerial returns true.
        /// </summary>
        public const int STAT_DATA = 2;          //총합데이터

        //시계열 데이터형
        public const int FLOAT_SERIAL_TYPE = 0;     //단일시계열데이터
        /// <summary>
        /// These serial-type values (0 and 1) overlap the buffer-type values above and the
        /// element-type values below. An int alone does not tell which family it belongs to, so
        /// each setter's parameter decides how it is read.
        /// </summary>
        public const int COMPLEX_SERIAL_TYPE = 1;   //복소시계열데이터

        /// <summary>
        /// Within this class, DATA_TYPE_FLOAT serves only as the default of m_nBlockDataType.
        /// Neither value is passed to any sub-buffer here.
        /// </summary>
        public const int DATA_TYPE_FLOAT = 0;       //float 
        public const int DATA_TYPE_DOUBLE = 1;      //double 

        /// <summary>
        /// Holds the active buffer type. It is stored without a range check in the constructor and
        /// in SetDataType. Every type-dependent switch reads it at call time, so changing it
        /// without Reset leaves the old buffer's contents in place.
        /// </summary>
        int m_nDataBufferType; //설정
        /// <summary>
        /// 块数据的元素类型(DATA_TYPE_FLOAT/DATA_TYPE_DOUBLE)，由Signal.ChangeDataType设置
        /// </summary>
        int m_nBlockDataType = DATA_TYPE_FLOAT;

        /// <summary>
        /// All four sub-buffers are built whatever dataType is given. A later SetDataType can
        /// therefore switch the active buffer without allocating, and no forwarding method meets a
        /// null field.
        /// </summary>
        public DataBuffer(int dataType)
        {
            m_TimeSerial = new TimeSerial();
            m_StatSerial = new StatSerial();
            m_BlockSerial = new BlockSerial();
            m_JumpSerial = new JumpSerial();
            m_nDataBufferType = dataType;
        }

        /// <summary>
        /// These four fields are assigned only in the constructor and never replaced. Methods for
        /// every buffer type stay callable even when another type is active, and they operate on
        /// that inactive buffer's own contents.
        /// </summary>
        TimeSerial m_TimeSerial;   //시간열 또는 주파수열 또는 IQ
        StatSerial m_StatSerial;   //총합값(블럭마지막값
        BlockSerial m_BlockSerial; //블럭
        /// <summary>
        /// The jump buffer is independent of m_nDataBufferType. Reset and Clear both call its
        /// Reset, and the jump methods below work whatever type is active.
        /// </summary>
        JumpSerial m_JumpSerial;   //빈번지대

        /// <summary>
        /// Prepares a double Y and a double X array for count values. With a nonzero count, Y
        /// always goes through CheckBuffer. X is sized only when needX is true; otherwise it is
        /// just made non-null. With count zero, neither array is resized, and only nulls are
        /// replaced by empty arrays. Callers always get non-null arrays back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void InitialBufferInfo(long count, ref double[] yData, int yoffset, ref double[] xData, int xoffset, bool needX)
        {
            if (count != 0L)
            {
                CheckBuffer(count, ref yData, yoffset);
                if (needX)
                    CheckBuffer(count, ref xData, xoffset);
                else if (xData == null)
                    xData = new double[0];
            }
            else
            {
                if (yData == null) yData = new double[0];
                if (xData == null) xData = new double[0];
            }
        }
        /// <summary>
        /// Same rules as the double/double form, for a float Y array with a double X array. Only
        /// the element types of the sized or empty arrays differ.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void InitialBufferInfo(long count, ref float[] yData, int yoffset, ref double[] xData, int xoffset, bool needX)
        {
            if (count != 0L)
            {
                CheckBuffer(count, ref yData, yoffset);
                if (needX)
                    CheckBuffer(count, ref xData, xoffset);
                else if (xData == null)
                    xData = new double[0];
            }
            else
            {
                if (yData == null) yData = new float[0];
                if (xData == null) xData = new double[0];
            }
        }
        /// <summary>
        /// Same rules again, for float Y and float X. Here the empty array made for an unneeded X
        /// is float as well.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void InitialBufferInfo(long count, ref float[] yData, int yoffset, ref float[] xData, int xoffset, bool needX)
        {
            if (count != 0L)
            {
                CheckBuffer(count, ref yData, yoffset);
                if (needX)
                    CheckBuffer(count, ref xData, xoffset);
                else if (xData == null)
                    xData = new float[0];
            }
            else
            {
                if (yData == null) yData = new float[0];
                if (xData == null) xData = new float[0];
            }
        }
        ///기존 버퍼의 크기보다 요청크기가 크면
        ///크기를 늘르고 버퍼를 복제한다
        ///nOffset 은 예전에 모드선택이후 뒷부분이 증가한 영역이
        ///오류를 유발하여 앞에 nOffset번만큼 구간을 늘려 php형식(공란추가)으로 함
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CheckBuffer(long count, ref float[] datas, int offset)
        {
            // A null array is allocated at exactly count + offset elements and the method returns,
            // since there is nothing to copy.
            if (datas == null)
            {
                datas = new float[count + offset];
                return;
            }
            // The array only grows. If it already holds at least count + offset elements it is
            // returned unchanged, even when much larger, so callers must not read its Length as
            // the data count.
            if (datas.Length < count + offset)
            {
                float[] tempBuffer = new float[count + offset];
                // Only the first Math.Min(Length, offset) elements survive the growth. BlockCopy
                // counts bytes, hence the factor 4 for float. For example, length 10, count 20 and
                // offset 4 give a 24-element array: indices 0 to 3 are copied, and 4 to 23 are
                // zero.
                Buffer.BlockCopy(datas, 0, tempBuffer, 0, Math.Min(datas.Length, offset) * 4);
                datas = tempBuffer;
            }
        }
        ///기존 버퍼의 크기보다 요청크기가 크면
        ///크기를 늘르고 버퍼를 복제한다
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CheckBuffer(long count, ref double[] datas, int offset)
        {
            // A null array is allocated at exactly count + offset elements, with nothing to copy.
            if (datas == null)
            {
                datas = new double[count + offset];
                return;
            }
            if (datas.Length < count + offset)
            {
                double[] tempBuffer = new double[count + offset];
                // Same growth rule as the float form, with 8 bytes per double. For example, length
                // 6, count 10 and offset 8 give an 18-element array: indices 0 to 5 are copied and
                // the rest are zero.
                Buffer.BlockCopy(datas, 0, tempBuffer, 0, Math.Min(datas.Length, offset) * 8);
                datas = tempBuffer;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetDataType(int dataType)
        {
            // The type must be stored before Reset runs, because Reset switches on
            // m_nDataBufferType. Swapping the two lines would reset the previous buffer and clear
            // the new one.
            m_nDataBufferType = dataType;
            Reset();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetDataType()
        {
            return m_nDataBufferType;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsTimeSerial() { return (m_nDataBufferType == TIME_SERIAL_DATA); }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsBlockSerial() { return (m_nDataBufferType == BLOCK_DATA); }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsStatSerial() { return (m_nDataBufferType == STAT_DATA); }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsExistData()
        {
            // Only the active buffer's contents are checked. Data left in an inactive buffer does
            // not count.
            switch (m_nDataBufferType)
            {
                case TIME_SERIAL_DATA: return m_TimeSerial.IsExistData();
                case BLOCK_DATA: return m_BlockSerial.IsExistData();
                case STAT_DATA: return m_StatSerial.IsExistData();
            }
            // Reached for types outside 0 to 2, which have no buffer of their own here.
            return false;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsExistJumpData() { return m_JumpSerial.IsExistData(); }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Reset()
        {
            int dataType = m_nDataBufferType;
            switch (dataType)
            {
                // For each known type, the active buffer gets Reset and the other two get Clear.
                // Resetting the active one and clearing the rest keeps a type switch from leaving
                // stale data in the buffers that are no longer in use.
                case TIME_SERIAL_DATA:
                    m_TimeSerial.Reset();
                    m_BlockSerial.Clear();
                    m_StatSerial.Clear();
                    break;
                case BLOCK_DATA:
                    m_BlockSerial.Reset();
                    m_TimeSerial.Clear();
                    m_StatSerial.Clear();
                    break;
                case STAT_DATA:
                    m_StatSerial.Reset();
                    m_BlockSerial.Clear();
                    m_TimeSerial.Clear();
                    break;
            }
            // Runs for every type, including values outside 0 to 2. Those skip the switch, so the
            // jump buffer is the only thing reset for them.
            m_JumpSerial.Reset();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Clear()
        {
            // Unlike Reset, this clears all three data buffers regardless of the active type. The
            // jump buffer is treated exactly as in Reset.
            m_TimeSerial.Clear();
            m_BlockSerial.Clear();
            m_StatSerial.Clear();
            m_JumpSerial.Reset();
        }
        // a buffer given up holds no data any more
        public void Dispose()
        {
            Clear();
        }
        //////////////////////////////////////////////////////////////////////////
        //▒시계열 형태의 버퍼
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetSerialBufferSize(int bufferCount, int serialType = FLOAT_SERIAL_TYPE, bool bNeedXData = false)
        {
            // Sizes only the time-series buffer. serialType picks float or complex storage, and
            // bNeedXData controls whether X positions are kept alongside.
            m_TimeSerial.SetMaxBufferSize( bufferCount, serialType, bNeedXData );
        }

        ///시리얼 데이터 타입을 float형일 때 TIMESERIAL_FLOAT, 복소형이면 TIMESERIAL_COMPLEX
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetBufferDataType(int type, bool bNeedXData = false)
        {
            // The serial type goes to both the block and the time-series buffers, so the two stay
            // in agreement. The X-data flag reaches only the time-series buffer.
            m_BlockSerial.SetSerialType(type);
            m_TimeSerial.SetSerialType(type, bNeedXData);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetBlockBufferSize(int blockCount, int serialType = FLOAT_SERIAL_TYPE)
        {
            // Sizes only the block buffer. The time-series buffer's serial type is not changed
            // here.
            m_BlockSerial.SetBlockBufferSize(blockCount, serialType );
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetStatBufferSize(int bufferCount)
        {
            // Sizes only the statistics buffer.
            m_StatSerial.SetMaxBufferSize( bufferCount );
        }

        ///빈번도 함수
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public float GetMaxJumpValue()
        {
            return m_JumpSerial.GetMaxJumpValue();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetJumpData(float start, float end, out JUMPDATA[] lstData)
        {
            return m_JumpSerial.GetJumpData( start, end, out lstData );
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddJumpData(JUMPDATA[] lstData)
        {
            m_JumpSerial.AddJumpData(lstData);
        }
        
        //시작버퍼를 얻어옴
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetInstantIndex()
        {
            // Starts at 0, which is returned for BLOCK_DATA and for any unknown type. Only the
            // time-series and statistics buffers supply an index.
            int nInstantIndex = 0;
            int dataType = m_nDataBufferType;
            switch (dataType)
            {
                case TIME_SERIAL_DATA:
                    nInstantIndex = m_TimeSerial.GetInstantIndex();
                    break;
                case STAT_DATA:
                    nInstantIndex = m_StatSerial.GetInstantIndex();
                    break;
            }
            return nInstantIndex;
        }
        //▒시계열 형테의 버퍼
        //마지막 시계열 버퍼 위치 위치정보
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public long GetSerialEndPos()
        {
            // Reads the time-series buffer even when another type is active. GetSerialTrigData
            // below uses this value as its default end.
            return m_TimeSerial.GetEndDataPos();
        }
        //▒시계열 형테의 버퍼
        //첫번재 시계열 버퍼 위치 위치정보
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public long GetSerialStartDataPos()
        {
            return m_TimeSerial.GetStartPos();
        }
        //▒시계열 형테의 버퍼
        //시계열데이터 버퍼갯수
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetSerialBufferCount()
        {
            return m_TimeSerial.GetSerialBufferCount();
        }
        //▒시계열 형테의 버퍼
        //범위선택지대의 시작과 끝위치 배열정보(X축 데이터는 t=0기준의 흘러간 byte를 나타냄)
        //석션선언과 확정시점에 호출(처리를 위해 필요한 정보 알아냄
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<DATAPOS> GetDataRange(long startPos)
        {
            return m_TimeSerial.GetDataRange(startPos);
        } 
        //▒시계열 형테의 버퍼
        //범위선택지대의 시작과 끝위치 배열정보(X축 데이터는 t=0기준의 흘러간 byte를 나타냄)
        //석션선언과 확정시점에 호출(처리를 위해 필요한 정보 알아냄
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<DATAPOS> GetDataRange()
        {
            return m_TimeSerial.GetDataRange();
        } 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<DATAPOS> GetLastTwoDataRange()
        {
            return m_TimeSerial.GetLastTwoRange();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetDelta(float delta)
        {
            // Same effect as SetXDataDelta further down. Both pass the delta straight to the
            // time-series buffer.
            m_TimeSerial.SetDelta(delta);
        }
        ///시계열 데이터 xsr, ysr포인터 변경 없이 추가만 함
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddSerialDataEx(int instantIndex, long dataPos, int dataCount)
        {
            // Records instantIndex, dataPos and dataCount through the TimeSerial overload that
            // takes no sample array.
            m_TimeSerial.AddSerialData(instantIndex, dataPos, dataCount);
        }
        ///서브스레드에서 현재버퍼를 포인터 전진하면서 추가함
        ///float형데이타 형 추가
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddSerialData(int instantIndex, long nDataPos, int nDataCount, float[] lstData, int nOffset = 0)
        {
            // Passes a null X array with X offset 0, so this overload stores Y samples only. Use
            // the overload with xData to store positions as well.
            m_TimeSerial.AddSerialData(instantIndex, nDataPos, nDataCount, lstData, nOffset, null, 0);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddSerialData(int instantIndex, long nDataPos, int nDataCount, float[] lstData, int nOffset, double[] xData, int nXOffset)
        {
            // Passes Y and X arrays with their own offsets, so the two can start at different
            // indices in the caller's arrays.
            m_TimeSerial.AddSerialData(instantIndex, nDataPos, nDataCount, lstData, nOffset, xData, nXOffset);
        }

        ///시계열 버퍼에 데이터가 있는 시작 버퍼부터 얻어옴(첫번째 데이터 x포인트부터 시작하는 버퍼임)
        ///마지막 부분 또는 처음부분부터 얻어올 수 있음
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetValidBuffer(out int instantIndex, out float[] data, out int nOffset)
        {
            return m_TimeSerial.GetValidBuffer(out instantIndex, out data, out nOffset);
        }

        ///dataPos부터 구한다
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetBufferPointer(int instantIndex, long nDataPos, long nDataCount,
                                     out float[] buffer, out int offset,
                                     out int firstCount, out int secondCount)
        {
            // The float and double GetBufferPointer forms both call GetDataPointer. The element
            // type of the out buffer selects the TimeSerial overload.
            return m_TimeSerial.GetDataPointer(nDataPos, nDataCount, out buffer, out offset, out firstCount, out secondCount);
        }

        ///버퍼로부터 데이터를 읽음(데이터 포인터 이동안함)
        ///float형 데이터 읽기
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public long GetProcessData(int instantIndex, long dataPos, long dataCount, out List<DATAPOS> posInfo,
                                   ref float[] lstYData, int ydataOffset, ref float[] lstXData, int xdataOffset = 0,
                                   bool bNeedX = false)
        {
            // Temporary double array that GetSerialData fills with X values. It is allocated by
            // that call and is used only for the conversion below.
            double[] lstXData1 = null;
            long nRead = m_TimeSerial.GetSerialData(instantIndex, dataPos, dataCount, out posInfo,
                                           ref lstYData, ydataOffset,
                                           ref lstXData1, xdataOffset,
                                           bNeedX);
            // Without X, the caller's float X array is left as it was. Only a null is replaced
            // with an empty array, so the caller always gets a non-null array.
            if( bNeedX == false )
            {
                if (lstXData == null){ lstXData = new float[0]; }
                return nRead;
            }

            // Sizes the float X array for nRead items past xdataOffset. The loop then writes from
            // xdataOffset onward through the temporary double array.
            CheckBuffer(nRead, ref lstXData, xdataOffset);
            // Reads and writes at the same index, xdataOffset + i, narrowing each double to float.
            // With xdataOffset 3 and nRead 2, elements 3 and 4 of lstXData are set, while 0 to 2
            // keep whatever CheckBuffer preserved.
            for (int i = 0; i < nRead; i++)
            {
                lstXData[xdataOffset + i] = (float)lstXData1[xdataOffset + i];
            }

            return nRead;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public long GetProcessData(int instantIndex, long dataPos, long dataCount, out List<DATAPOS> posInfo,
                                   ref float[] lstYData, int ydataOffset, ref double[] lstXData, int xdataOffset = 0,
                                   bool bNeedX = false)
        {
            // Double X needs no conversion, so this form hands both arrays straight to the
            // time-series buffer.
            return m_TimeSerial.GetSerialData(instantIndex, dataPos, dataCount, out posInfo,
                                           ref lstYData, ydataOffset,
                                           ref lstXData, xdataOffset,
                                           bNeedX);
        }

        ///double형 데이터 읽기
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public long GetProcessData(int instantIndex, long dataPos, long dataCount, out List<DATAPOS> posInfo,
                                   ref double[] lstYData, int dataOffset, ref double[] xdatas, int xoffset = 0,
                                   bool bNeedX = false)
        {
            // Double Y and double X pass through without conversion. It is the same call as the
            // form above with a different Y element type.
            return m_TimeSerial.GetSerialData(instantIndex, dataPos, dataCount, out posInfo, ref lstYData, 
                                                    dataOffset, ref xdatas, xoffset, bNeedX);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetSerialTrigData(int instantIndex, long startPos, TrigInfo trigInfo,
                                   out long trigPos, out double outValue)
        {
            // The end defaults to the series end position at the moment of the call. Data added
            // afterwards is outside the searched range.
            long endPos = GetSerialEndPos();
            return GetSerialTrigData(instantIndex, startPos, endPos, trigInfo, out trigPos, out outValue);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetSerialTrigData(int instantIndex, long startPos, long endPos, TrigInfo trigInfo,
                                   out long trigPos, out double outValue)
        {
            // Searches only the time-series buffer between startPos and endPos. The trigger
            // position and value come back through the out parameters.
            return m_TimeSerial.GetTrigData(instantIndex, startPos, endPos, trigInfo,
                                                                      out trigPos, out outValue);
        }
        //▒시계열 형테의 버퍼
        //시계열데이터 추가
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddSerialData(int instantIndex, long nDataPos, int nDataCount, double[] lstData, int nOffset = 0)
        {
            // Double-sample form of AddSerialData. Like the float form, it stores no X data
            // because it passes null with offset 0.
            m_TimeSerial.AddSerialData(instantIndex, nDataPos, nDataCount, lstData, nOffset, null, 0);
        }

        ///시계열 버퍼에 데이터가 있는 시작 버퍼부터 얻어옴(첫번째 데이터 x포인트부터 시작하는 버퍼임)
        ///마지막 부분 또는 처음부분부터 얻어올 수 있음
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetValidBuffer(out int instantIndex, out double[] data, out int nOffset)
        {
            return m_TimeSerial.GetValidBuffer(out instantIndex, out data, out nOffset);
        }

        ///dataPos부터 구한다
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetBufferPointer(int instantIndex, long nDataPos, long nDataCount,
                                     out double[] buffer, out int offset,
                                     out int firstCount, out int secondCount)
        {
            return m_TimeSerial.GetDataPointer(nDataPos, nDataCount, out buffer, out offset, out firstCount, out secondCount);
        }

        ///서브스레드에서 데이터들을 읽는 핵심함수(이미 데이터는 기록되어 있음(많은 데이타를 분석하여 작은크기의 데이터로 변환할 때 사용)
        //원본데이터를 일정한 크기로 분할하여 그 대표값만 사용하므로 naturalpos가 발생함
        ///reject clipping 포함(제거조건 비트를 이용함,  reject비트 on 클리핑비트 off : reject 조건,
        ///데이터들을 byte단위로 읽어낸다(xsr, ysr포인터 전진이동)
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public long GetSerialData(int instantIndex, long dataPos, long dataCount, out long readPos,
                                  ref double[] lstData, ref double[] lstXData, bool bNeedX = false)
        {
            // Double Y and double X pass straight through. readPos reports the position reached by
            // the read.
            return m_TimeSerial.GetSerialData(instantIndex, dataPos, dataCount, out readPos, ref lstData, ref lstXData, bNeedX);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public long GetSerialData(int instantIndex, long dataPos, long dataCount, out long readPos,
                                  ref float[] lstData, ref double[] lstXData, bool bNeedX = false)
        {
            // Float Y with double X passes straight through, without the float conversion step of
            // the float/float form.
            return m_TimeSerial.GetSerialData(instantIndex, dataPos, dataCount, out readPos, ref lstData, ref lstXData, bNeedX);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public long GetSerialData(int instantIndex, double starttime, double endtime, out List<DATAPOS> lstpos, 
                                  out float[] lstData, out float[] lstXData, bool bNeedX = false)
        {
            // Selects by start and end time instead of position. It returns fresh arrays through
            // out parameters rather than filling caller arrays.
            return m_TimeSerial.GetSerialData(instantIndex, starttime, endtime, out lstpos, out lstData, out lstXData, bNeedX);
        }

        ///reject clipping 포함(제거조건 비트를 이용함,  reject비트 on 클리핑비트 off : reject 조건,
        ///dll을 경유해서 데이터들을 읽어낸다
        ///float형 버퍼입출력(시계열 float 또는 complex)
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public long GetSerialData(int instantIndex, long dataPos, long dataCount, out long readPos,
                                  ref float[] lstData, ref float[] lstXData, bool bNeedX = false)
        {
            // Temporary double X array that GetSerialData fills. It is converted to float below.
            double[] xdatas = null;
            long nRead = m_TimeSerial.GetSerialData(instantIndex, dataPos, dataCount, out readPos, ref lstData,  ref xdatas, bNeedX);

            // Same rule as GetProcessData: without X, the caller's array stays as given and a null
            // becomes an empty array.
            if (bNeedX == false)
            {
                if (lstXData == null) lstXData = new float[0];
                return nRead;
            }

            // An existing array at least nRead long is reused, and only its first nRead elements
            // are overwritten. With Length 100 and nRead 50, elements 50 to 99 keep their earlier
            // values.
            if (lstXData != null && lstXData.Length >= nRead)
            {
                for (int i = 0; i < nRead; i++)
                {
                    lstXData[i] = (float)xdatas[i];
                }
            }
            else
            {
                // Otherwise a new array of exactly nRead elements replaces the caller's reference.
                // Unlike CheckBuffer, no earlier values are carried over.
                lstXData = new float[nRead];
                for (int i = 0; i < nRead; i++)
                {
                    lstXData[i] = (float)xdatas[i];
                }
            }

            return nRead;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetAnalysisBlockSize()
        {
            return m_BlockSerial.GetAnalysisBlockSize();
        }

        ///작업용 데이타 얻기
        ///xstart부터 xend각 구간의 대표값 yData와 pos값인 xData를 가져옴
        ///stat와 block 데이터
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetBlockData(int blockIndex, int start, int count, ref float[] lstYData, ref float[] lstXData)
        {
            // Reads from the block buffer whatever type is active. It fills the caller's Y and X
            // arrays through ref.
            return m_BlockSerial.GetBlockData(blockIndex, start, count, ref lstYData, ref lstXData);
        }
        ///블럭 데이터에서 시계열 또는 주파수로 종류
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetSerialType()
        {
            // A time-series buffer reports the time-series type. Every other type, STAT_DATA and
            // unknown values included, reports the block buffer's serial type. CalDataType below
            // chooses the other way round.
            if (m_nDataBufferType == TIME_SERIAL_DATA)
            {
                return m_TimeSerial.GetSerialDataType();
            }
            else
            {
                return m_BlockSerial.GetSerialType();
            }
        }
        //블럭사이트 추가
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddBlockData(int blockIndex, int dataCount, float[] lstData, float[] lstXData, bool bDirectAdd = false)
        {
            // bDirectAdd is forwarded unchanged to the block buffer.
            m_BlockSerial.AddBlockData(blockIndex, dataCount, lstData, lstXData, bDirectAdd);
        }
        ///블럭버퍼에서 삭제되는 블럭에 해당하는 데이터를 stat버퍼에 추가함
        ///블럭버퍼에서 삭제되는 구간을 해석하여 첫 위치 마지막 위치를 리턴함. 인자로 넘어온 갯수를 넘으면 리턴을 0으로 함.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetAndRemoveWillInvalidBlockData(int dataCount, out float[] yData, out float[] xData)
        {
            return m_BlockSerial.GetAndRemoveFirstBlockData(dataCount, out yData, out xData);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DelBlockData(int blockIndex)
        {
            m_BlockSerial.DelBlockData(blockIndex);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetMaxBlockIndex()
        {
            return m_BlockSerial.GetMaxBlockIndex();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetMinBlockIndex()
        {
            return m_BlockSerial.GetMinBlockIndex();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public STATDATA GetLastStatData()
        {
            return m_StatSerial.GetLastStatData();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsContainData(int instantIndex, double startTime, double endTime)
        {
            // Checks the statistics buffer's time range only, whichever type is active.
            return m_StatSerial.IsContainData(startTime, endTime);
        }
        //시작시간으로부터 각버퍼 끝시간기준으로 구한다
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<int> GetStatSavePos(int instantIndex, int startIndex)
        {
            // Forwards instantIndex and startIndex to the statistics buffer and returns its list
            // of positions.
            return m_StatSerial.GetStatSavePos(instantIndex, startIndex);
        }
        //▒통계적 형태의 버퍼
        //statData정보얻기
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<STATDATA> GetStatData(List<int> indexs)
        {
            return m_StatSerial.GetStatData(indexs);
        }
        ///▒통계적 형태의 버퍼
        ///checkTime부터 다음 statData를 가져옴
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetNextStatData(double checkTime, out STATDATA statData)
        {
            return m_StatSerial.GetNextStatData(checkTime, out statData);
        }
        ///▒통계적 형태의 버퍼
        ///모든 데이터 가져오기 시작시간이 정렬되었다고 가정하고 순서대로 정렬해서 pos알아냄
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<STATDATA> GetAllStatData()
        {
            return m_StatSerial.GetAllStatData();
        }
        //▒통계적 형테의 버퍼
        //트리거 가능한 statdata 찾기
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetStatTrigData(int instantIndex, float startTime, TrigInfo trigInfo, out STATDATA statData)
        {
            // The end time comes from the last statistics entry at the moment of the call, so the
            // search runs from startTime to the newest entry.
            STATDATA lastData = GetLastStatData();
            // The last entry's time is cast to float to match the five-argument overload.
            return GetStatTrigData(instantIndex, startTime, (float)lastData.time, trigInfo, out statData);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetStatTrigData(int instantIndex, float startTime, float endTime, TrigInfo trigInfo, out STATDATA statData)
        {
            return m_StatSerial.GetTrigData(instantIndex, startTime, endTime, trigInfo, out statData );
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetLastStatData(int count, out List<STATDATA> lstStatData)
        {
            return m_StatSerial.GetLastStatData(count, out lstStatData);
        }
        ///시작 statData부터 count개수만큼 가져옴
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetStatData(float checkTime, int count, out List<STATDATA> lstStatData)
        {
            return m_StatSerial.GetStatData(checkTime, count, out lstStatData);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public float GetMinStatPos()
        {
            return m_StatSerial.GetMinStatPos();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetStatData(int instantIndex, float start, float end, out float[] lstData, out float[] lstStatPos, out List<float[]> lstZData)
        {
            // Float-position form. The overload further down returns positions as double and is
            // otherwise the same call.
            return m_StatSerial.GetStatData(instantIndex, start, end, out lstData, out lstStatPos, out lstZData);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetStatDataIndex(int instantIndex, float start, float end, out int[] dataIndex)
        {
            return m_StatSerial.GetStatDataIndex(instantIndex, start, end, out dataIndex);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetStatData(int instantIndex, float start, float end, out STATDATA[] lstStatData)
        {
            return m_StatSerial.GetStatData(instantIndex, start, end, out lstStatData);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetStatData(int instantIndex, int startIndex, int count, out STATDATA[] lstStatData)
        {
            return m_StatSerial.GetStatData(instantIndex, startIndex, count, out lstStatData);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetStatData(int instantIndex, float start, float end, out float[] lstData, 
                               out double[] lstStatPos, out List<float[]> lstZData)
        {
            // Double-position form of the range query above.
            return m_StatSerial.GetStatData(instantIndex, start, end, out lstData, out lstStatPos, out lstZData);
        }
        ///블럭버퍼에서 삭제되는 블럭에 해당하는 데이터를 stat버퍼에 추가함
        ///지금은 버퍼가 꽉차기 전에는 exception 처리함. stat data 한블럭 처리가 끝난후 이 함수 호출
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetAndRemoveWillInvalidStatData(int blockSize, out float[] data)
        {
            // Takes blockSize entries from the front of the statistics buffer. The bool result and
            // data come from GetAndRemoveFirstStatData.
            return m_StatSerial.GetAndRemoveFirstStatData(blockSize, out data);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddStatData(int instantIndex, int nSaveIndex, float yData, float xPosData, float[] lstZData = null)
        {
            // The float and double xPosData forms of AddStatData differ only in the position's
            // type. lstZData defaults to null.
            m_StatSerial.AddStatData(instantIndex, nSaveIndex, yData, xPosData, lstZData);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddStatData(int instantIndex, int nSaveIndex, float yData, double xPosData, float[] lstZData = null)
        {
            m_StatSerial.AddStatData(instantIndex, nSaveIndex, yData, xPosData, lstZData);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddStatData(int instantIndex, int nSaveIndex, int count, float[] yData, float[] xPosData, List<float[]> lstZData)
        {
            // Adds count entries at once from parallel arrays, with optional per-entry Z arrays.
            m_StatSerial.AddStatData(instantIndex, nSaveIndex, count, yData, xPosData, lstZData);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddStatData(int instantIndex, int nSaveIndex, int count, float[] yData, double[] xPosData)
        {
            // Batch form with double positions. It has no Z data parameter.
            m_StatSerial.AddStatData(instantIndex, nSaveIndex, count, yData, xPosData);
        }
        /// statdata 변경
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReplaceLastStatData(int dataCount, float[] lstData)
        {
            // Replaces data in the statistics buffer's last entry with dataCount values from
            // lstData.
            m_StatSerial.ReplaceLastStatData(dataCount, lstData);
        }

        /// <summary>
        /// This method and the others down to GetDataCountsIsNotZero are one-line aliases. Each
        /// returns exactly what its counterpart above returns, so either name can be changed
        /// without touching the sub-buffers.
        /// </summary>
        public int GetIntantDataIndex() { return GetInstantIndex(); }
        public long GetSerialBufferStartPos() { return m_TimeSerial.GetStartPos(); }
        public long GetSerialBufferEndPos() { return m_TimeSerial.GetEndDataPos(); }
        /// <summary>
        /// 清空缓冲中的数据，缓冲大小与类型不变
        /// </summary>
        public void ReInitBuffer() { Reset(); }
        /// <summary>
        /// Same effect as SetDelta.
        /// </summary>
        public void SetXDataDelta(float delta) { m_TimeSerial.SetDelta(delta); }
        public int GetBlockMaxIndex() { return m_BlockSerial.GetMaxBlockIndex(); }
        public int GetBlockMinIndex() { return m_BlockSerial.GetMinBlockIndex(); }
        public int GetBlockSize() { return m_BlockSerial.GetAnalysisBlockSize(); }
        public void DelBufferBlockData(int blockIndex) { m_BlockSerial.DelBlockData(blockIndex); }
        public float GetStatMinPos() { return m_StatSerial.GetMinStatPos(); }
        public bool GetJumpCountIsNotZero() { return m_JumpSerial.IsExistData(); }
        /// <summary>
        /// Same result as IsExistData, so it also depends on the active type.
        /// </summary>
        public bool GetDataCountsIsNotZero() { return IsExistData(); }
        /// <summary>
        /// m_nBlockDataType is only stored and returned here. Setting it changes no sub-buffer in
        /// this class.
        /// </summary>
        public int GetBlockDataType() { return m_nBlockDataType; }
        public void SetBlockDataType(int dataType) { m_nBlockDataType = dataType; }
        /// <summary>
        /// 时间序列按连续波形显示
        /// </summary>
        public bool IsSerialShowData() { return IsTimeSerial(); }
        /// <summary>
        /// 块缓冲的序列类型(FLOAT_SERIAL_TYPE/COMPLEX_SERIAL_TYPE)，作为SetBlockBufferSize的第二个参数
        /// </summary>
        public int GetBlockSplitCount() { return m_BlockSerial.GetSerialType(); }
        /// <summary>
        /// 帧数据不在0到2的缓冲类型中，这里的缓冲没有帧序列
        /// </summary>
        public bool IsFrameSerial() { return m_nDataBufferType > STAT_DATA; }
        /// <summary>
        /// Sizes the same time-series buffer that SetSerialBufferSize sizes, always with
        /// FLOAT_SERIAL_TYPE.
        /// </summary>
        public void SetFrameBufferSize(int bufferCount) { m_TimeSerial.SetMaxBufferSize(bufferCount, FLOAT_SERIAL_TYPE); }
        /// <summary>
        /// 数据的序列类型，1(COMPLEX_SERIAL_TYPE)表示实部虚部交替存放
        /// </summary>
        public int CalDataType() { return IsBlockSerial() ? m_BlockSerial.GetSerialType() : m_TimeSerial.GetSerialDataType(); }
    }//class

}//namespace
