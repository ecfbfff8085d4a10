/*
 * Keeps one running series of samples for a single instant index. Y values go in a float buffer
 * when the data type is 0 and in a double buffer for any other type, and an optional double buffer
 * holds X values at the same absolute positions. Writers call AddSerialData with a position; a
 * position behind the stored end, or a new instant index, resets the buffers before the append.
 * Readers get DATAPOS segments (start position plus count) for a range from the active buffer and
 * copy them in order into one output array, computing X as delta times position when no X buffer
 * is kept. GetSerialData can also turn a time window into positions by searching the X buffer, and
 * GetTrigData scans a position range for samples meeting a threshold. SetMaxBufferSize and the
 * other setters only record values, so Reset must follow before the buffers use them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Algorithm
{
/// <summary>
/// Every read and write picks its Y buffer from m_nDataType at the moment of the call. Changing the
/// type after data was added therefore sends all later calls to the other buffer, which holds none
/// of that data until Reset and new adds.
/// </summary>
public class TimeSerial
{
    /// <summary>
    /// Step between consecutive positions, used when X values are computed instead of read. With
    /// the default 1.0 a sample's X equals its absolute position, e.g. position 250 gives X 250.
    /// </summary>
    float m_fltDelta;
    /// <summary>
    /// Instant index of the data currently held. An add with a different index resets the buffers,
    /// and the position-based GetSerialData returns nothing for any other index, so two
    /// acquisitions never mix in one read.
    /// </summary>
    int m_nInstantIndex;
    /// <summary>
    /// Capacity handed to Initial on each Reset. It is 0 after construction and after Clear, so a
    /// size set by SetMaxBufferSize reaches the buffers only on the next Reset.
    /// </summary>
    int m_nMaxBufferCount;

    /// <summary>
    /// Y storage used only when m_nDataType is 0.
    /// </summary>
    FloatSerialBuffer m_SerialBuffer;

    /// <summary>
    /// Y storage used when m_nDataType is any non-zero value.
    /// </summary>
    DoubleSerialBuffer m_DoubleSerialBuffer;
    /// <summary>
    /// X values stored position for position with the Y buffer. Reset, Clear and the adds touch it
    /// only while m_bExistXData is true, yet the time-window GetSerialData searches it whatever the
    /// flag says.
    /// </summary>
    DoubleSerialBuffer m_XSerialBuffer;

    /// <summary>
    /// 0 selects the float buffer and every other value the double buffer; it starts at 0.
    /// </summary>
    int m_nDataType;
    /// <summary>
    /// When true, adds also write X values and reads copy X from m_XSerialBuffer; when false, reads
    /// that want X compute it from m_fltDelta.
    /// </summary>
    bool m_bExistXData;

    // member functions
    public TimeSerial()
    {
        // All three buffers exist from construction on, whatever type is chosen later, and Clear
        // works on both Y buffers.
        m_SerialBuffer = new FloatSerialBuffer();
        m_DoubleSerialBuffer = new DoubleSerialBuffer();
        m_XSerialBuffer = new DoubleSerialBuffer();

        // The default spacing of 1.0 makes computed X equal to the sample position.
        m_fltDelta = 1.0f;
        m_nInstantIndex = 0;
        // At this point the type is 0, the size is 0 and X data is off, so only the float buffer
        // is initialized, with capacity 0. The double and X buffers are first initialized by a
        // later Reset.
        Reset();
    }

    public int GetSerialDataType()
    {
        return m_nDataType;
    }

    public bool IsExistData()
    {
        // Reports on the active Y buffer only; the X buffer is not consulted.
        if (m_nDataType == 0)
        {
            return m_SerialBuffer.IsExistData();
        }
        return m_DoubleSerialBuffer.IsExistData();
    }

    public int GetInstantIndex()
    {
        return m_nInstantIndex;
    }

    public Int64 GetEndDataPos()
    {
        if (m_nDataType == 0)
        {
           // The float buffer is asked with the argument true and the double buffer with none;
           // every end-position query in this class uses that same pairing.
           return m_SerialBuffer.GetDataEndPos(true);         
        }   
        return m_DoubleSerialBuffer.GetDataEndPos();
    }

    public Int64 GetStartPos()
    {
        if (m_nDataType == 0)
        {
            return m_SerialBuffer.GetStartPos();
        }       
        return m_DoubleSerialBuffer.GetStartPos();
    }

    public int GetSerialBufferCount()
    {
        // Returns the configured capacity, not the number of samples stored.
        return m_nMaxBufferCount;
    }

    public void SetSerialType(int type,bool bNeedXData = false)
    {
        // Only records the type and the X flag; the buffers keep their contents and size until
        // Reset.
        m_nDataType = type;
        m_bExistXData = bNeedXData;
    }

    public void SetMaxBufferSize(int bufferCount, int serialType, bool bNeedXData = false)
    {
        // Like SetSerialType, but also records the capacity. None of the three values reaches the
        // buffers before Reset is called.
        m_nMaxBufferCount = bufferCount;
        m_nDataType = serialType;
        m_bExistXData = bNeedXData;
    }

    public void SetDelta(float delta)
    {
        m_fltDelta = delta;
    }

    public void SetNeedXData(bool bNeedXData)
    {
        // Turning this on after data was added leaves the X buffer without X values for the
        // earlier samples. Only Reset initializes it and only later adds fill it.
        m_bExistXData = bNeedXData;
    }

    public void Reset()
    {
        // Only the Y buffer chosen by the current type is reinitialized; the other keeps whatever
        // it held.
        if (m_nDataType == 0)
        {
            m_SerialBuffer.Initial(m_nMaxBufferCount);
        }
        else
        {
            m_DoubleSerialBuffer.Initial(m_nMaxBufferCount);
        }

        // The instant index goes back to 0, so a following add with index 0 counts as the same
        // acquisition.
        m_nInstantIndex = 0;

        // The X buffer is reinitialized only while X data is enabled.
        if (m_bExistXData)
        {
            m_XSerialBuffer.Initial(m_nMaxBufferCount);
        }
    }

    public void Clear()
    {
        // Capacity drops to 0, so a later Reset initializes the buffers with size 0 unless
        // SetMaxBufferSize is called first.
        m_nMaxBufferCount = 0;
        // Both Y buffers are cleared whatever the type, and the instant index is left unchanged.
        m_SerialBuffer.Clear();
        m_DoubleSerialBuffer.Clear();
        if (m_bExistXData)
        {
            m_XSerialBuffer.Clear();
        }
    }

    #region Get current buffer data
    // Get Current Buffer Pointer
    public int GetValidBuffer(out int instantIndex, out float[] data, out int dataOffset)
    {
        // Returns the float buffer's valid region as an array and start offset, together with the
        // stored instant index. This overload reads the float buffer whatever the type, so the
        // caller picks the overload that matches GetSerialDataType.
        instantIndex = m_nInstantIndex;
        return m_SerialBuffer.GetValidBuffer(out data, out dataOffset);
    }

    public int GetValidBuffer(out int instantIndex, out double[] data, out int dataOffset)
    {
        // Same as the float overload, but for the double buffer, again regardless of the type.
        instantIndex = m_nInstantIndex;
        return m_DoubleSerialBuffer.GetValidBuffer(out data, out dataOffset);
    }

    public int GetValidBuffer(out int instantIndex, out double[] ydata, out int ydataOffset, out double[] xdata, out int xdataOffset)
    {
        instantIndex = m_nInstantIndex;
        // With X disabled the X outputs are null and 0 rather than a computed series, so callers
        // must check xdata before use.
        if (m_bExistXData == false)
        {
            xdata = null;
            xdataOffset = 0;
        }
        else
        {
            m_XSerialBuffer.GetValidBuffer(out xdata, out xdataOffset);
        }
        // Y comes from the double buffer even when the type is 0.
        return m_DoubleSerialBuffer.GetValidBuffer(out ydata, out ydataOffset);
    }
    #endregion

    // AddData 
    public void AddSerialData(int instantIndex, Int64 dataPos, int dataCount)
    {
        // Before appending, checks whether the stored series can be continued. A start position
        // behind the current end is logged and causes a reset, and so does a new instant index.
        // Example: with the end at 1000, dataPos 990 resets and dataPos 1000 with the same index
        // appends. dataPos 1200 does not reset here; the gap is left to AddMachineData.
        if (m_nDataType == 0)
        {
            if (m_SerialBuffer.GetDataEndPos(true) > dataPos)
            {
                Trace.WriteLine("AddSerialData Error !!");
                Reset();
            }
            else if (m_nInstantIndex != instantIndex)
            {
                Reset();
            }
        }
        else
        {
            if (m_DoubleSerialBuffer.GetDataEndPos() > dataPos)
            {
                Trace.WriteLine("AddSerialData Error !!");
                Reset();
            }
            else if (m_nInstantIndex != instantIndex)
            {
                Reset();
            }
        }
        // Recorded after any reset, because Reset sets it back to 0.
        m_nInstantIndex = instantIndex;

        // This overload passes only a position and a count, no sample values.
        if (m_nDataType == 0)
        {
            m_SerialBuffer.AddMachineData(dataPos, dataCount);
        }
        else
        {
            m_DoubleSerialBuffer.AddMachineData(dataPos, dataCount);
        }

        if (m_bExistXData)
        {
            // The X buffer gets the same position and count so that it stays aligned with the Y
            // buffer.
            m_XSerialBuffer.AddMachineData(dataPos, dataCount);
        }
    }

    /// <summary>
    /// Appends dataCount float samples taken from lstData starting at dataOffset. With a non-zero
    /// type the same float array goes to the double buffer's AddMachineData, so the values land
    /// there and not in the float buffer.
    /// </summary>
    public void AddSerialData(int instantIndex, Int64 dataPos, int dataCount, float[] lstData, int dataOffset, double[] xDatas = null, int xoffset = 0)
    {
        // 인스턴스 인덱스가 다르거나, 데이터 포지션이 이상하면 리셋.
        if (m_nDataType == 0)
        {
            if(m_SerialBuffer.GetDataEndPos(true) > dataPos)
            {
                Trace.WriteLine("AddSerialData Error !!");
                Reset();
            }
            else if (m_nInstantIndex != instantIndex)
            {
                Reset();
            }
        }
        else
        {
            if(m_DoubleSerialBuffer.GetDataEndPos() > dataPos)
            {
                Trace.WriteLine("AddSerialData Error !!");
                Reset();
            }
            else if (m_nInstantIndex != instantIndex)
            {
                Reset();
            }
        }

        // Set after the reset decision, because Reset zeroes it.
        m_nInstantIndex = instantIndex;

        // add
        if (m_nDataType == 0)
        {
            m_SerialBuffer.AddMachineData(dataPos, dataCount, lstData, dataOffset);
        }
        else
        {
            m_DoubleSerialBuffer.AddMachineData(dataPos, dataCount, lstData, dataOffset);
        }

        if (m_bExistXData)
        {
            // X values come from xDatas at xoffset and are written at the same positions as the Y
            // values, only while X data is enabled.
            m_XSerialBuffer.AddMachineData(dataPos, dataCount, xDatas, xoffset);
        }
    }

    /// <summary>
    /// Same steps as the float overload but with double samples; with type 0 the double array goes
    /// to the float buffer's AddMachineData.
    /// </summary>
    public void AddSerialData(int instantIndex, Int64 dataPos, int dataCount, double[] lstData, int dataOffset, double[] xDatas = null, int xoffset = 0)
    {
        // 인스턴스 인덱스가 다르거나, 데이터 포지션이 이상하면 리셋.
        if (m_nDataType == 0)
        {
            if (m_SerialBuffer.GetDataEndPos(true) > dataPos)
            {
                Trace.WriteLine("AddSerialData Error !!");
                Reset();
            }
            else if (m_nInstantIndex != instantIndex)
            {
                Reset();
            }
        }
        else
        {
            if (m_DoubleSerialBuffer.GetDataEndPos() > dataPos)
            {
                Trace.WriteLine("AddSerialData Error !!");
                Reset();
            }
            else if (m_nInstantIndex != instantIndex)
            {
                Reset();
            }
        }

        // Set after any reset, as in the other overloads.
        m_nInstantIndex = instantIndex;
        
        // add
        if (m_nDataType == 0)
        {
            m_SerialBuffer.AddMachineData(dataPos, dataCount, lstData, dataOffset);
        }
        else
        {
            m_DoubleSerialBuffer.AddMachineData(dataPos, dataCount, lstData, dataOffset);
        }
        if (m_bExistXData)
        {
            m_XSerialBuffer.AddMachineData(dataPos, dataCount, xDatas, xoffset);
        }
    }

    #region GetDataRange
    /// <summary>
    /// Lists the segments from startPos up to the current end of the active buffer. The count is
    /// end minus startPos narrowed to int: end 350 and startPos 100 give 250. A startPos past the
    /// end gives a negative count, which is passed on unchanged.
    /// </summary>
    public List<DATAPOS> GetDataRange(Int64 startPos)
    {
        if (m_nDataType == 0)
        {
            Int64 endPos = m_SerialBuffer.GetDataEndPos(true);
            int dataCount = (int)(endPos - startPos);
            List<DATAPOS> list;
            m_SerialBuffer.GetDataList(startPos, dataCount, out list);
            return list;
        }
        else
        {
            Int64 endPos = m_DoubleSerialBuffer.GetDataEndPos();
            int dataCount = (int)(endPos - startPos);
            List<DATAPOS> list;
            m_DoubleSerialBuffer.GetDataList(startPos, dataCount, out list);
            return list;
        }
    }

    /// <summary>
    /// The caller supplies the count; the list is whatever GetDataList of the active buffer
    /// produces for it.
    /// </summary>
    public List<DATAPOS> GetDataRange(Int64 startPos, int dataCount)
    {
        if (m_nDataType == 0)
        {
            List<DATAPOS> list;
            m_SerialBuffer.GetDataList(startPos, dataCount, out list);
            return list;
        }
        else
        {
            List<DATAPOS> list;
            m_DoubleSerialBuffer.GetDataList(startPos, dataCount, out list);
            return list;
        }
    }

    /// <summary>
    /// Covers everything the active buffer holds, from its start position to its end: start 400 and
    /// end 900 give a count of 500.
    /// </summary>
    public List<DATAPOS> GetDataRange()
    {
        if (m_nDataType == 0)
        {
            Int64 start = m_SerialBuffer.GetStartPos();
            Int64 endPos = m_SerialBuffer.GetDataEndPos(true);
            int dataCount = (int)(endPos - start);
            List<DATAPOS> list;
            m_SerialBuffer.GetDataList(start, dataCount, out list);
            return list;
        }
        else
        {
            Int64 start = m_DoubleSerialBuffer.GetStartPos();
            Int64 endPos = m_DoubleSerialBuffer.GetDataEndPos();
            int dataCount = (int)(endPos - start);
            List<DATAPOS> list;
            m_DoubleSerialBuffer.GetDataList(start, dataCount, out list);
            return list;
        }
    }

    /// <summary>
    /// Passes on the active buffer's GetLastTwoList result unchanged.
    /// </summary>
    public List<DATAPOS> GetLastTwoRange()
    {
        if (m_nDataType == 0)
        {
            List<DATAPOS> list = m_SerialBuffer.GetLastTwoList();
            return list;
        }
        else
        {
            List<DATAPOS> list = m_DoubleSerialBuffer.GetLastTwoList();
            return list;
        }
    }

    /// <summary>
    /// Shared by the position-based reads; it takes an Int64 count, while GetDataRange narrows its
    /// count to int.
    /// </summary>
    private List<DATAPOS> GetDataList(Int64 dataPos, Int64 dataCount)
    {
        List<DATAPOS> list;
        if (m_nDataType == 0)
        {
            m_SerialBuffer.GetDataList(dataPos, dataCount, out list);
        }
        else
        {
            m_DoubleSerialBuffer.GetDataList(dataPos, dataCount, out list);
        }
        return list;
    }

    /// <summary>
    /// Turns a time window into a position range by scanning X values, then reads that range
    /// through the position-based overload. Each segment is walked in order. The first X at or
    /// after starttime fixes startpos, every X up to endtime moves endpos, and the first X past
    /// endtime stops the whole scan. Values after that one are never examined, so the result
    /// matches the window only when X rises along the buffer.
    /// </summary>
    public Int64 GetSerialData(int instantIndex, double starttime, double endtime
        , out List<DATAPOS> lstpos, out float[] yDatas, out float[] xDatas, bool bNeedX)
    {
        // starttime, endtime represent time;
        // 범위 계산.
        List<DATAPOS> instantlist;
        // The search runs over the X buffer whatever m_bExistXData says, from its oldest stored
        // position over its full count.
        Int64 lastpos = m_XSerialBuffer.GetStartPos();
        Int64 count = m_XSerialBuffer.GetTotalDataCount();

        // When the X buffer cannot list its segments, the outputs are empty arrays and a null
        // list, and the result is 0.
        if (!m_XSerialBuffer.GetDataList(lastpos, count, out instantlist))
        {
            yDatas = new float[0];
            xDatas = new float[0];
            lstpos = null;
            return 0;
        }

        // Collects, for each segment, the part that lies inside the window. This list goes back to
        // the caller; the read below works out its own segments from startpos and the count.
        lstpos = new List<DATAPOS>();
        Int64 startpos = -1;
        Int64 endpos = -1;
        // extData means the start was found. b means endtime was passed; it is checked at the top
        // of the next pass, so the segment where that happens is still added before the loop ends.
        bool extData = false;
        bool b = false;

        for (int index = 0; index < instantlist.Count; index++)
        {
            if (b)
            {
                break;
            }

            DATAPOS pos = instantlist[index];
            double[] data;
            int offset;
            int dataCount;
            int totalDataCount;

            // GetBufferPointer splits a segment into dataCount values at offset, then
            // totalDataCount values from index 0 of the same array. Positions in the second part
            // follow those of the first, hence the + dataCount below. A segment whose pointer
            // cannot be obtained is skipped.
            if(!m_XSerialBuffer.GetBufferPointer(pos.nTotalDataPos, pos.nPerDataCount, out data
                , out offset, out dataCount, out totalDataCount))
            {
                continue;
            }

            for(int dataIndex=0;dataIndex<dataCount;dataIndex++)
            {
                // Example: X values 0.0, 0.1 … 0.9 at positions 0–9 with a window of 0.25–0.55.
                // startpos becomes 3 at X 0.3, endpos reaches 5 at X 0.5, and X 0.6 at position 6
                // stops the scan.
                if (!extData && starttime <= data[dataIndex + offset])
                {
                    startpos = pos.nTotalDataPos + dataIndex;
                    extData = true;
                }

                if (endtime >= data[dataIndex + offset])
                {
                    endpos = pos.nTotalDataPos + dataIndex;
                }
                else
                {
                    b = true;
                    break;
                }
            }

            // Reached only when the first part did not pass endtime; the scan goes on with the
            // second part.
            if (!b)
            {
                for (int dataIndex = 0; dataIndex < totalDataCount; dataIndex++)
                {
                    if (!extData && starttime <= data[dataIndex])
                    {
                        startpos = pos.nTotalDataPos + dataCount + dataIndex;
                        extData = true;
                    }

                    if (endtime >= data[dataIndex])
                    {
                        endpos = pos.nTotalDataPos + dataCount + dataIndex;
                    }
                    else
                    {
                        b = true;
                        break;
                    }
                }
            }

            // Segments lying wholly before starttime contribute nothing to the list.
            if (!extData)
            {
                continue;
            }

            // end pos calculate
            DATAPOS dataPos = new DATAPOS();
            // The kept piece starts at startpos in the segment where the window opens, and at the
            // segment's own start in later segments.
            if (startpos >= pos.nTotalDataPos)
            {
                dataPos.nTotalDataPos = startpos;
            }
            else
            {
                dataPos.nTotalDataPos = pos.nTotalDataPos;
            }

            // If the window closed inside this segment, the piece runs to endpos inclusive; in the
            // example that is 5 - 3 + 1 = 3. Otherwise it runs to the segment's end. While endpos
            // is still -1 the count keeps its default.
            if (endpos != -1)
            {
                if (b == false)
                {
                    dataPos.nPerDataCount = pos.nTotalDataPos + pos.nPerDataCount - dataPos.nTotalDataPos;
                }
                else
                {
                    dataPos.nPerDataCount = endpos - dataPos.nTotalDataPos + 1;
                }
            }
            lstpos.Add(dataPos);
        }

        // Nothing is in range when no X reached starttime or no X was at or below endtime.
        if (endpos == -1 || startpos == -1)
        {
            yDatas = new float[0];
            xDatas = new float[0];
            lstpos = null;
            return 0;
        }

        // Inclusive count: positions 3 to 5 give 3 values.
        Int64 readCount = endpos - startpos + 1;
        double[] lstXData = null;
        yDatas = null;
        Int64 readPos;
        // Reads float Y and double X for the positions found. The instant index must match the
        // stored one, or the result is 0 and nothing is copied.
        Int64 result = GetSerialData(instantIndex, startpos, readCount, out readPos, ref yDatas, ref lstXData, bNeedX);

        if (bNeedX)
        {
            // X values are narrowed to float one at a time. The result bounds the loop because the
            // read filled exactly that many entries.
            xDatas = new float[result];
            for (int index = 0; index < result; index++)
            {
                xDatas[index] = (float)lstXData[index];
            }
        }
        else
        {
            xDatas = new float[0];
        }

        return result;
    }

    public Int64 GetSerialData(int instantIndex, Int64 dataPos, Int64 dataCount, out Int64 readPos,
            ref float[] lstYData, ref double[] lstXData, bool bNeedX)
    {
        // readPos starts as the requested position and becomes the first segment's start once
        // segments are found, rather than staying at dataPos.
        readPos = dataPos;
        if (instantIndex != m_nInstantIndex)
        {
            // A read for another instant index copies nothing and hands a count of 0 to
            // InitialBufferInfo.
            DataBuffer.InitialBufferInfo(0, ref lstYData, 0, ref lstXData, 0, bNeedX);
            return 0;
        }
        List<DATAPOS> lstPos = GetDataList(dataPos, dataCount);

        Int64 readCount = 0;
        if (lstPos.Count <= 0)
        {
            readPos = dataPos;
            readCount = 0;
        }
        else
        {
            readPos = lstPos[0].nTotalDataPos;

            // calculate buffer size.
            for (int i = 0; i < lstPos.Count; i++)
            {
                // The total size is the sum of the segment counts: segments of 300 and 200 give
                // 500.
                readCount += lstPos[i].nPerDataCount;
            }
        }

        if (readCount == 0)
        {
            DataBuffer.InitialBufferInfo(0, ref lstYData, 0, ref lstXData, 0, bNeedX);
            return 0;
        }

        // The copies below write readCount values from index 0, so this call must leave that much
        // room. The X array is written only when bNeedX is set.
        DataBuffer.InitialBufferInfo(readCount, ref lstYData, 0, ref lstXData, 0, bNeedX);
        
        // Running write offset. Each segment lands right after the previous one, so the output is
        // contiguous in list order.
        int dataOffset = 0;
        for (int index = 0; index < lstPos.Count; index++)
        {
            if (bNeedX)
            {
                if (m_bExistXData)
                {
                    m_XSerialBuffer.GetBuffer(lstPos[index].nTotalDataPos, lstPos[index].nPerDataCount,
                                        lstXData, dataOffset);
                }
                else
                {
                    // Without an X buffer, X is computed as delta times absolute position.
                    // Example: delta 0.5 and a segment at 100 with 3 samples give 50, 50.5 and 51.
                    Int64 start = lstPos[index].nTotalDataPos;
                    for (Int64 dataFirst = 0; dataFirst < lstPos[index].nPerDataCount; dataFirst++)
                    {
                        lstXData[dataOffset + dataFirst] = m_fltDelta * (start + dataFirst);
                    }
                }
            }

            if (m_nDataType == 0)
            {
                m_SerialBuffer.GetBuffer(lstPos[index].nTotalDataPos, lstPos[index].nPerDataCount,
                                            lstYData, dataOffset);
            }
            else
            {
                m_DoubleSerialBuffer.GetBuffer(lstPos[index].nTotalDataPos, lstPos[index].nPerDataCount,
                                            lstYData, dataOffset);
            }
            // Narrowed to int; the offsets assume the total fits in an int.
            dataOffset += (int)lstPos[index].nPerDataCount;
        }
        return readCount;
    }

    public Int64 GetSerialData(int instantIndex, Int64 dataPos, Int64 dataCount, out Int64 readPos,
                               ref double[] lstYData, ref double[] lstXData, bool bNeedX)
    {
        // Same steps as the float-Y overload, with double Y values; within each segment Y is
        // copied before X.
        readPos = dataPos;
        if (instantIndex != m_nInstantIndex)
        {
            DataBuffer.InitialBufferInfo(0, ref lstYData, 0, ref lstXData, 0, bNeedX);
            return 0;
        }
        List<DATAPOS> lstPos = GetDataList(dataPos, dataCount);

        Int64 readCount = 0;
        int i = 0;
        Int64 index = 0;

        if (lstPos.Count > 0)
        {
            // As in the float overload, readPos reports the first segment's start.
            readPos = lstPos[0].nTotalDataPos;

            // calculate buffer size.
            for (i = 0; i < lstPos.Count; i++)
            {
                readCount += lstPos[i].nPerDataCount;
            }
        }
        else
        {
            readPos = dataPos;
            readCount = 0;
        }
        if (readCount == 0)
        {
            DataBuffer.InitialBufferInfo(0, ref lstYData, 0, ref lstXData, 0, bNeedX);
            return 0;
        }
        // Must leave room for readCount values from index 0 in the Y array, and in the X array
        // when bNeedX is set.
        DataBuffer.InitialBufferInfo(readCount, ref lstYData, 0, ref lstXData, 0, bNeedX);

        int dataOffset = 0;
        for (i = 0; i < lstPos.Count; i++)
        { 
            DATAPOS datapos = lstPos[i];
            if (m_nDataType == 0)
            {
                m_SerialBuffer.GetBuffer(datapos.nTotalDataPos, datapos.nPerDataCount, lstYData, dataOffset);
            }
            else
            {
                m_DoubleSerialBuffer.GetBuffer(datapos.nTotalDataPos, datapos.nPerDataCount, lstYData, dataOffset);
            }

            if (bNeedX)
            {
                if (m_bExistXData)
                {
                    m_XSerialBuffer.GetBuffer(datapos.nTotalDataPos, datapos.nPerDataCount, lstXData, dataOffset);
                }
                else
                {
                    index = 0;
                    // Two counters move together: dataFirst is the absolute position, starting at
                    // the segment start, and index counts the values written.
                    for (Int64 dataFirst = datapos.nTotalDataPos;
                                index < datapos.nPerDataCount; dataFirst++,index++)
                    {
                        lstXData[dataOffset + index] = m_fltDelta * dataFirst;
                    }
                }
            }
            dataOffset += (int)datapos.nPerDataCount;
        }
        return readCount;
    }

    public Int64 GetSerialData(int instantIndex, Int64 dataPos, Int64 dataCount, out List<DATAPOS> lstPos
        , ref float[] lstYData, int ydataOffset, ref double[] lstxData, int xdataOffset, bool bNeedX)
    {
        // Writes from ydataOffset and xdataOffset onward so the result can be placed inside larger
        // arrays, and returns the segment list it used. With a mismatched instant index lstPos is
        // an empty list, not null.
        if (instantIndex != m_nInstantIndex)
        {
            DataBuffer.InitialBufferInfo(0, ref lstYData, ydataOffset, ref lstxData, xdataOffset, bNeedX);
            lstPos = new List<DATAPOS>();
            return 0;
        }
        lstPos = GetDataList(dataPos, dataCount);
        int i;
        int offset = 0;
        Int64 readCount = 0;
        for (i = 0; i < lstPos.Count; i++)
        {
            readCount += lstPos[i].nPerDataCount;
        }

        // A total of zero or less gives a 0 result and a count of 0 to InitialBufferInfo.
        if (readCount <= 0)
        {
            DataBuffer.InitialBufferInfo(0, ref lstYData, ydataOffset, ref lstxData, xdataOffset, bNeedX);
            return 0;
        }

        // The offsets are passed along because values are written from ydataOffset and xdataOffset
        // onward.
        DataBuffer.InitialBufferInfo(readCount, ref lstYData, ydataOffset, ref lstxData, xdataOffset, bNeedX);
        offset = 0;
        for (int index = 0; index < lstPos.Count; index++)
        {
            if (m_nDataType == 0)
            {
                m_SerialBuffer.GetBuffer(lstPos[index].nTotalDataPos, lstPos[index].nPerDataCount,
                    lstYData, offset + ydataOffset);
            }
            else
            {
                m_DoubleSerialBuffer.GetBuffer(lstPos[index].nTotalDataPos, lstPos[index].nPerDataCount,
                    lstYData, offset + ydataOffset);
            }
            if (bNeedX)
            {
                if (m_bExistXData)
                {
                    m_XSerialBuffer.GetBuffer(lstPos[index].nTotalDataPos, lstPos[index].nPerDataCount,
                        lstxData, offset + xdataOffset);
                }
                else
                {
                    Int64 dataCount2 = lstPos[index].nPerDataCount;
                    for (Int64 i2 = 0; i2 < dataCount2; i2++)
                    {
                        // Same computed X as in the other overloads, placed at offset plus
                        // xdataOffset.
                        lstxData[offset + xdataOffset + i2] = m_fltDelta * (lstPos[index].nTotalDataPos + i2);
                    }
                }
            }
            offset += (int)lstPos[index].nPerDataCount;
        }
        return readCount;
    }

    public Int64 GetSerialData(int instantIndex, Int64 dataPos, Int64 dataCount, out List<DATAPOS> lstPos
        , ref double[] lstYData, int ydataOffset, ref double[] lstxData, int xdataOffset, bool bNeedX)
    {
        // Double-Y twin of the overload above, with the same offset handling and the same empty
        // list on an index mismatch.
        if (instantIndex != m_nInstantIndex)
        {
            lstPos = new List<DATAPOS>();
            DataBuffer.InitialBufferInfo(0, ref lstYData, ydataOffset, ref lstxData, xdataOffset, bNeedX);
            return 0;
        }
        // Ranges and values come from the buffer that m_nDataType selects.
        lstPos = GetDataList(dataPos, dataCount);
        int offset = 0;

        Int64 readCount = 0;
        int i;
        for (i = 0; i < lstPos.Count; i++)
        {
            readCount += lstPos[i].nPerDataCount;
        }
        if (readCount <= 0)
        {
            DataBuffer.InitialBufferInfo(0, ref lstYData, ydataOffset, ref lstxData, xdataOffset, bNeedX);
            return 0;
        }
        // Must leave room for readCount values after ydataOffset, and after xdataOffset when
        // bNeedX is set.
        DataBuffer.InitialBufferInfo(readCount, ref lstYData, ydataOffset, ref lstxData, xdataOffset, bNeedX);
        offset = 0;
        for (int index = 0; index < lstPos.Count; index++)
        {
            if (m_nDataType == 0)
            {
                m_SerialBuffer.GetBuffer(lstPos[index].nTotalDataPos, lstPos[index].nPerDataCount,
                    lstYData, offset + ydataOffset);
            }
            else
            {
                m_DoubleSerialBuffer.GetBuffer(lstPos[index].nTotalDataPos, lstPos[index].nPerDataCount,
                    lstYData, offset + ydataOffset);
            }
            if (bNeedX)
            {
                if (m_bExistXData)
                {
                    m_XSerialBuffer.GetBuffer(lstPos[index].nTotalDataPos, lstPos[index].nPerDataCount,
                        lstxData, offset + xdataOffset);
                }
                else
                {
                    Int64 dataCount2 = lstPos[index].nPerDataCount;
                    for (Int64 i2 = 0; i2 < dataCount2; i2++)
                    {
                        lstxData[offset + xdataOffset + i2] = m_fltDelta * (lstPos[index].nTotalDataPos + i2);
                    }
                }
            }
            offset += (int)lstPos[index].nPerDataCount;
        }
        return readCount;
    }
    #endregion

    #region GetDataPointer
    // calcultae datapos
    public bool GetDataPointer(Int64 readPos, Int64 dataCount,
                    out float[] buffer, out int offset, out int firstCount, out int secondCount)
    {
        // Returns the float buffer's array, offset and two part counts only when the type is 0 and
        // the range is held as one segment. That segment must start exactly at readPos and span
        // exactly dataCount. Every other case returns false with a null buffer and zero counts. A
        // caller reads firstCount values from offset, then secondCount values from index 0, as
        // GetTrigData does.
        buffer = null;
        offset = 0;
        firstCount = 0;
        secondCount = 0;
        if (m_nDataType != 0)
        {
            return false;
        }

        List<DATAPOS> lstPos;
        m_SerialBuffer.GetDataList(readPos,dataCount, out lstPos);
            
        if (lstPos.Count <= 0)
        {
            return false;
        }
            
        // Example: asking for 100 values at 5000 fails if the first segment starts at 5010, or if
        // it holds only 60 of them because the stored data is split.
        if (lstPos[0].nTotalDataPos != readPos)
        {
            return false;
        }

        if (lstPos[0].nPerDataCount != dataCount)
        {
            return false;
        }

        return m_SerialBuffer.GetBufferPointer(readPos,dataCount, 
                                out buffer, out offset, out firstCount, out secondCount);
    }

    public bool GetDataPointer(Int64 readPos, Int64 dataCount,
        out double[] buffer, out int offset,
        out int firstCount, out int secondCount)
    {
        // Double counterpart with the same one-segment checks; it returns false whenever the type
        // is 0.
        buffer = null;
        offset = 0;
        firstCount = 0;
        secondCount = 0;
        if (m_nDataType == 0)
        {
            return false;
        }

        List<DATAPOS> lstPos;
        m_DoubleSerialBuffer.GetDataList(readPos, dataCount, out lstPos);
        if (lstPos.Count > 0)
        {
            if (lstPos[0].nTotalDataPos != readPos)
            {
                return false;
            }

            if (lstPos[0].nPerDataCount != dataCount)
            {
                return false;
            }

            return m_DoubleSerialBuffer.GetBufferPointer(readPos,dataCount,
                                out buffer, out offset,
                                out firstCount, out secondCount);
        }
        else
        {
            return false;
        }
    }
    #endregion

    #region GetTrigInfo
    /// <summary>
    /// Scans from startPos for endPos minus startPos positions and reports the last matching sample
    /// in scan order. Matches overwrite trigPos and outValue, and the loops never stop early. It
    /// returns false, with trigPos equal to endPos and a value of 0, when nothing matches, when the
    /// range is empty, or when the trigger type is not 0 to 3.
    /// </summary>
    public bool GetTrigData(int instantIndex, Int64 startPos, Int64 endPos, TrigInfo trigInfo, out Int64 trigPos, out double outValue)
    {
        if (m_nDataType != 0)
        {
            // Any non-zero type is handled on the double buffer.
            return DoubleGetTrigData(instantIndex, startPos, endPos, trigInfo, out trigPos, out outValue);
        }

        outValue = 0.0;
        trigPos = endPos;
        if (startPos >= endPos)
        {
            return false;
        }

        List<DATAPOS> lstPos;
        m_SerialBuffer.GetDataList(startPos, endPos - startPos, out lstPos);
        bool bTrigger = false;
        float[] buffer;
        int offset;
        int firstCount;
        int secondCount;

        switch (trigInfo.m_TrigType)
        {
            case 0:
                // below the minimum
                for (int index = 0; index < lstPos.Count; index++)
                {
                    if (!m_SerialBuffer.GetBufferPointer(lstPos[index].nTotalDataPos, lstPos[index].nPerDataCount,
                                out buffer, out offset, out firstCount, out secondCount))
                    {
                        continue;
                    }
                    // First part: values at offset, with positions counted from the segment start.
                    for (int k = 0; k < firstCount; k++)
                    {
                        if (buffer[offset + k] < trigInfo.m_MinTrigValue)
                        {
                            // Example: min 10 and values 12, 8, 9, 15 at positions 40–43. Both 41
                            // and 42 match, so the result is trigPos 42 with value 9.
                            trigPos = lstPos[index].nTotalDataPos + k;
                            outValue = buffer[offset + k];
                            bTrigger = true;
                        }
                    }
                    // Second part: values from index 0, with positions following those of the
                    // first part.
                    for (int k = 0; k < secondCount; k++)
                    {
                        if (buffer[k] < trigInfo.m_MinTrigValue)
                        {
                            trigPos = lstPos[index].nTotalDataPos + firstCount + k;
                            outValue = buffer[k];
                            bTrigger = true;
                        }
                    }
                }
                break;
            case 1:
                // at or above the minimum
                for (int index = 0; index < lstPos.Count; index++)
                {
                    if (!m_SerialBuffer.GetBufferPointer(lstPos[index].nTotalDataPos, lstPos[index].nPerDataCount,
                                out buffer, out offset, out firstCount, out secondCount))
                    {
                        continue;
                    }
                    for (int k = 0; k < firstCount; k++)
                    {
                        // The minimum itself counts as a match here.
                        if (buffer[offset + k] >= trigInfo.m_MinTrigValue)
                        {
                            trigPos = lstPos[index].nTotalDataPos + k;
                            outValue = buffer[offset + k];
                            bTrigger = true;
                        }
                    }
                    for (int k = 0; k < secondCount; k++)
                    {
                        if (buffer[k] >= trigInfo.m_MinTrigValue)
                        {
                            trigPos = lstPos[index].nTotalDataPos + firstCount + k;
                            outValue = buffer[k];
                            bTrigger = true;
                        }
                    }
                }
                break;
            case 2:
                // inside the range
                for (int index = 0; index < lstPos.Count; index++)
                {
                    if (!m_SerialBuffer.GetBufferPointer(lstPos[index].nTotalDataPos, lstPos[index].nPerDataCount,
                                out buffer, out offset, out firstCount, out secondCount))
                    {
                        continue;
                    }
                    for (int k = 0; k < firstCount; k++)
                    {
                        float value = buffer[offset + k];
                        // The comparisons are written negated so that a NaN sample, for which both
                        // tests are false, is skipped.
                        if (!(value >= trigInfo.m_MinTrigValue) || !(value <= trigInfo.m_MaxTrigValue))
                        {
                            continue;
                        }
                        // Spike filter: with m_DealExceptData on, an in-range sample more than
                        // 3000 above both neighbours is logged and skipped. Neighbours 100 and 200
                        // make 3500 skipped, while 3150 is kept because it is not above 3200. The
                        // first and last sample of each part have no neighbour on one side and are
                        // never filtered.
                        if (trigInfo.m_DealExceptData && k > 0 && k < firstCount - 1
                            && value > buffer[offset + k - 1] + 3000.0f && value > buffer[offset + k + 1] + 3000.0f)
                        {
                            Console.WriteLine(string.Concat(new object[] { "Serial GetTrigData ", value,
                                " pre ", buffer[offset + k - 1], " next ", buffer[offset + k + 1] }));
                            continue;
                        }
                        trigPos = lstPos[index].nTotalDataPos + k;
                        outValue = value;
                        bTrigger = true;
                    }
                    for (int k = 0; k < secondCount; k++)
                    {
                        float value = buffer[k];
                        if (!(value >= trigInfo.m_MinTrigValue) || !(value <= trigInfo.m_MaxTrigValue))
                        {
                            continue;
                        }
                        // The second part gets the same filter, with neighbours taken within that
                        // part only.
                        if (trigInfo.m_DealExceptData && k > 0 && k < secondCount - 1
                            && value > buffer[k - 1] + 3000.0f && value > buffer[k + 1] + 3000.0f)
                        {
                            Console.WriteLine(string.Concat(new object[] { "Serial S GetTrigData ", value,
                                " pre ", buffer[k - 1], " next ", buffer[k + 1] }));
                            continue;
                        }
                        trigPos = lstPos[index].nTotalDataPos + firstCount + k;
                        outValue = value;
                        bTrigger = true;
                    }
                }
                break;
            case 3:
                // outside the range
                for (int index = 0; index < lstPos.Count; index++)
                {
                    if (!m_SerialBuffer.GetBufferPointer(lstPos[index].nTotalDataPos, lstPos[index].nPerDataCount,
                                out buffer, out offset, out firstCount, out secondCount))
                    {
                        continue;
                    }
                    for (int k = 0; k < firstCount; k++)
                    {
                        // Strictly below the minimum or strictly above the maximum; the bounds
                        // themselves count as inside.
                        if (buffer[offset + k] < trigInfo.m_MinTrigValue || buffer[offset + k] > trigInfo.m_MaxTrigValue)
                        {
                            trigPos = lstPos[index].nTotalDataPos + k;
                            outValue = buffer[offset + k];
                            bTrigger = true;
                        }
                    }
                    for (int k = 0; k < secondCount; k++)
                    {
                        if (buffer[k] < trigInfo.m_MinTrigValue || buffer[k] > trigInfo.m_MaxTrigValue)
                        {
                            trigPos = lstPos[index].nTotalDataPos + firstCount + k;
                            outValue = buffer[k];
                            bTrigger = true;
                        }
                    }
                }
                break;
        }
        return bTrigger;
    }

    /// <summary>
    /// Double twin of GetTrigData, with the same four trigger types, the same last-match rule and
    /// the same 3000.0 spike threshold. GetTrigData calls it for every non-zero type; called
    /// directly, it scans the double buffer even when the type is 0.
    /// </summary>
    public bool DoubleGetTrigData(int instantIndex, Int64 startPos, Int64 endPos, TrigInfo trigInfo, out Int64 trigPos, out double outValue)
    {
        outValue = 0.0;
        trigPos = endPos;
        if (startPos >= endPos)
        {
            return false;
        }

        List<DATAPOS> lstPos;
        // As in the float path, the count is endPos minus startPos starting at startPos.
        m_DoubleSerialBuffer.GetDataList(startPos, endPos - startPos, out lstPos);
        bool bTrigger = false;
        double[] buffer;
        int offset;
        int firstCount;
        int secondCount;

        switch (trigInfo.m_TrigType)
        {
            case 0:
                // below the minimum
                for (int index = 0; index < lstPos.Count; index++)
                {
                    if (!m_DoubleSerialBuffer.GetBufferPointer(lstPos[index].nTotalDataPos, lstPos[index].nPerDataCount,
                                out buffer, out offset, out firstCount, out secondCount))
                    {
                        continue;
                    }
                    for (int k = 0; k < firstCount; k++)
                    {
                        // Later matches overwrite earlier ones, so the lowest-positioned match is
                        // not the one reported unless it is the only one.
                        if (buffer[offset + k] < trigInfo.m_MinTrigValue)
                        {
                            trigPos = lstPos[index].nTotalDataPos + k;
                            outValue = buffer[offset + k];
                            bTrigger = true;
                        }
                    }
                    for (int k = 0; k < secondCount; k++)
                    {
                        if (buffer[k] < trigInfo.m_MinTrigValue)
                        {
                            trigPos = lstPos[index].nTotalDataPos + firstCount + k;
                            outValue = buffer[k];
                            bTrigger = true;
                        }
                    }
                }
                break;
            case 1:
                // at or above the minimum
                for (int index = 0; index < lstPos.Count; index++)
                {
                    if (!m_DoubleSerialBuffer.GetBufferPointer(lstPos[index].nTotalDataPos, lstPos[index].nPerDataCount,
                                out buffer, out offset, out firstCount, out secondCount))
                    {
                        continue;
                    }
                    for (int k = 0; k < firstCount; k++)
                    {
                        if (buffer[offset + k] >= trigInfo.m_MinTrigValue)
                        {
                            trigPos = lstPos[index].nTotalDataPos + k;
                            outValue = buffer[offset + k];
                            bTrigger = true;
                        }
                    }
                    for (int k = 0; k < secondCount; k++)
                    {
                        if (buffer[k] >= trigInfo.m_MinTrigValue)
                        {
                            trigPos = lstPos[index].nTotalDataPos + firstCount + k;
                            outValue = buffer[k];
                            bTrigger = true;
                        }
                    }
                }
                break;
            case 2:
                // inside the range
                for (int index = 0; index < lstPos.Count; index++)
                {
                    if (!m_DoubleSerialBuffer.GetBufferPointer(lstPos[index].nTotalDataPos, lstPos[index].nPerDataCount,
                                out buffer, out offset, out firstCount, out secondCount))
                    {
                        continue;
                    }
                    for (int k = 0; k < firstCount; k++)
                    {
                        double value = buffer[offset + k];
                        if (!(value >= trigInfo.m_MinTrigValue) || !(value <= trigInfo.m_MaxTrigValue))
                        {
                            continue;
                        }
                        // Same spike filter as the float path: an in-range sample more than 3000
                        // above both neighbours within its part is skipped.
                        if (trigInfo.m_DealExceptData && k > 0 && k < firstCount - 1
                            && value > buffer[offset + k - 1] + 3000.0 && value > buffer[offset + k + 1] + 3000.0)
                        {
                            Console.WriteLine(string.Concat(new object[] { "Serial GetTrigData ", value,
                                " pre ", buffer[offset + k - 1], " next ", buffer[offset + k + 1] }));
                            continue;
                        }
                        trigPos = lstPos[index].nTotalDataPos + k;
                        outValue = value;
                        bTrigger = true;
                    }
                    for (int k = 0; k < secondCount; k++)
                    {
                        double value = buffer[k];
                        if (!(value >= trigInfo.m_MinTrigValue) || !(value <= trigInfo.m_MaxTrigValue))
                        {
                            continue;
                        }
                        if (trigInfo.m_DealExceptData && k > 0 && k < secondCount - 1
                            && value > buffer[k - 1] + 3000.0 && value > buffer[k + 1] + 3000.0)
                        {
                            Console.WriteLine(string.Concat(new object[] { "Serial S GetTrigData ", value,
                                " pre ", buffer[k - 1], " next ", buffer[k + 1] }));
                            continue;
                        }
                        trigPos = lstPos[index].nTotalDataPos + firstCount + k;
                        outValue = value;
                        bTrigger = true;
                    }
                }
                break;
            case 3:
                // outside the range
                for (int index = 0; index < lstPos.Count; index++)
                {
                    if (!m_DoubleSerialBuffer.GetBufferPointer(lstPos[index].nTotalDataPos, lstPos[index].nPerDataCount,
                                out buffer, out offset, out firstCount, out secondCount))
                    {
                        continue;
                    }
                    for (int k = 0; k < firstCount; k++)
                    {
                        // Bounds count as inside, exactly as in the float path.
                        if (buffer[offset + k] < trigInfo.m_MinTrigValue || buffer[offset + k] > trigInfo.m_MaxTrigValue)
                        {
                            trigPos = lstPos[index].nTotalDataPos + k;
                            outValue = buffer[offset + k];
                            bTrigger = true;
                        }
                    }
                    for (int k = 0; k < secondCount; k++)
                    {
                        if (buffer[k] < trigInfo.m_MinTrigValue || buffer[k] > trigInfo.m_MaxTrigValue)
                        {
                            trigPos = lstPos[index].nTotalDataPos + firstCount + k;
                            outValue = buffer[k];
                            bTrigger = true;
                        }
                    }
                }
                break;
        }
        // True if at least one sample matched; trigPos and outValue then hold the last match in
        // scan order.
        return bTrigger;
    }
    #endregion
}
}
