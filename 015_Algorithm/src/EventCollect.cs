/*
 * Keeps a curve's sample events in a lock-guarded list, plus a pending list of events added since
 * the last poll. AddEvent appends to both lists, tags the event with keep-sample data from
 * m_SampleDataCollect, and raises SampleEventStatusChanged after the lock is released. GetNewEvent
 * swaps the pending list out for a fresh one. Save writes the events as "SampleEvent" XML
 * children, either all of them or only those after m_nLastSaveIndex, and Load rebuilds the list
 * from such children. The resample, delete, intercept and combine methods fill a target collection
 * with clones of this one's events, with positions shifted or rescaled, and most of them expect
 * m_SampleDataCollect to be set.
 */
using System;
using System.Xml;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;
using ObdeVio;

namespace Algorithm
{
    // 曲线事件集合
    public class EventCollect
    {
        // 事件集合节点名
        public const string XML_EVENTCOLLECT = "Event";

        // 曲线事件列表数据变化
        public event EventHandler<SampleEventMessageArgs> SampleEventStatusChanged;

        // 当前的曲线事件列表
        protected List<SampleEvent> m_SampleEvents;

        // 是否接收添加事件命令
        public bool m_IsReceiveEvent;

        // 声明采样数据集合
        public SampleDataCollect m_SampleDataCollect;

        // 是否有新事件产生,新事件首先用一个新列表来保存,在获取数据库后把新列表清空
        protected bool m_bNewEvent;

        // 多线程锁
        protected object m_Lock;

        // 新事件列表
        protected List<SampleEvent> m_NewEvents;

        // 事件列表是否改变，如果改变要重新存盘
        protected bool m_bChangeEvent;

        // 已保存的事件位置
        public int m_nLastSaveIndex;

        // 事件列表是否改变，如果改变要重新存盘
        public bool IsChangeEventList()
        {
            // Any change to the list or to the receive flag sets this, and Save is the only method
            // that clears it for this instance.
            return m_bChangeEvent;
        }

        // 构造函数
        public EventCollect()
        {
            m_SampleEvents = new List<SampleEvent>();
            // Receiving starts enabled, and m_nLastSaveIndex starts at 0, so the first incremental
            // save writes every event.
            m_IsReceiveEvent = true;
            m_NewEvents = new List<SampleEvent>();
            m_Lock = new object();
        }

        // reload
        public void Reset()
        {
            // Only the main list is emptied: m_NewEvents and m_nLastSaveIndex keep their values,
            // while m_bNewEvent makes the next GetNewEvent return true even if the pending list is
            // empty.
            m_SampleEvents.Clear();
            m_bNewEvent = true;
            m_IsReceiveEvent = true;
            m_bChangeEvent = true;
        }

        // 判断是不是有新事件产生
        public bool GetNewEvent(out List<SampleEvent> events)
        {
            events = null;
            // The flag is read before the lock is taken; when nothing is pending, the method
            // returns false and events stays null.
            bool bHave = m_bNewEvent;
            if (!bHave)
                return bHave;
            try
            {
                Monitor.Enter(m_Lock);
                // The caller receives the pending list object itself and a new one is installed,
                // so later AddEvent calls fill the new list and this class keeps no reference to
                // the handed-out one.
                events = m_NewEvents;
                m_NewEvents = new List<SampleEvent>();
                m_bNewEvent = false;
            }
            finally
            {
                Monitor.Exit(m_Lock);
            }
            return bHave;
        }

        // 曲线事件集合保存
        public void Save(XmlNode node, bool bKeepSave)
        {
            try
            {
                Monitor.Enter(m_Lock);
                // The flag is cleared before writing, so a save that fails partway and is logged
                // below still leaves the list marked as unchanged.
                m_bChangeEvent = false;
                int i;
                int nStart = 0;
                // With bKeepSave, only events from m_nLastSaveIndex onward are written and the
                // index then moves to Count. For example, with 10 events and index 7, events 7 to
                // 9 are written and the index becomes 10. If events were removed so that the index
                // is above Count, such as index 10 with 8 events, nothing is written and the index
                // drops to 8.
                if (bKeepSave)
                    nStart = m_nLastSaveIndex;
                XmlElement elem;
                XmlDocument pdoc = node.OwnerDocument;
                // Existing children of node are not removed, so each call appends its elements
                // after whatever the node already holds.
                for (i = nStart; i < m_SampleEvents.Count; i++)
                {
                    elem = pdoc.CreateElement("SampleEvent");
                    m_SampleEvents[i].Save(elem);
                    node.AppendChild(elem);
                }
                if (bKeepSave)
                    m_nLastSaveIndex = m_SampleEvents.Count;
            }
            catch (Exception exp)
            {
                Utility.WriteLog("EventCollect Save " + exp.Message + exp.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                Monitor.Exit(m_Lock);
            }
        }

        // 曲线事件集合读出
        public void Load(XmlNode node)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // SelectNodes with a bare name selects only direct child elements called SampleEvent.
            // The list is replaced without taking the lock, and neither the flags nor
            // m_nLastSaveIndex are changed.
            XmlNodeList nlist = node.SelectNodes("SampleEvent");
            m_SampleEvents.Clear();
            m_SampleEvents.Capacity = nlist.Count;
            int i;
            SampleEvent sampleEvent;
            for (i = 0; i < nlist.Count; i++)
            {
                sampleEvent = new SampleEvent();
                sampleEvent.Load(nlist[i]);
                m_SampleEvents.Add(sampleEvent);
            }
            sw.Stop();
            // The elapsed read time and the event count are written to the console, not to the
            // log.
            string[] str = new string[4];
            str[0] = "EventCollect ReadTime ";
            str[1] = sw.ElapsedMilliseconds.ToString();
            str[2] = " count ";
            str[3] = m_SampleEvents.Count.ToString();
            Console.WriteLine(string.Concat(str));
        }

        // 设置接收事件命令否
        public void SetReceive(bool isReceive)
        {
            // Changing the receive setting counts as a change that needs saving.
            m_bChangeEvent = true;
            m_IsReceiveEvent = isReceive;
        }

        // 开始采样准备采数
        public void PrepareSample()
        {
            m_bChangeEvent = true;
            // Resetting the index makes the next incremental Save start again from the first
            // event.
            m_nLastSaveIndex = 0;
        }

        // 获取电机事件
        public void GetValrolorEvent(out List<DATAPOS> datapos, out List<bool> continueInfo)
        {
            // The two outputs are parallel lists: continueInfo[k] describes datapos[k], and it is
            // true only for ranges built from a start/end pair.
            datapos = new List<DATAPOS>();
            continueInfo = new List<bool>();
            bool bStart = false;
            long lStartPos = 0;
            DATAPOS TempPos = new DATAPOS();

            // Pairs START_VALROLOR start and end events into ranges in list order. Example: start at
            // 100, end at 350 gives nTotalDataPos 100 and nPerDataCount 250, marked continuous. An
            // end with no open start is skipped. A start with no end produces nothing.
            for (int i = 0; i < m_SampleEvents.Count; i++)
            {
                // Each PREPARE_VALROLOR event gives a one-sample entry marked false and discards
                // any open start. For example, a prepare at 40 gives position 40, count 1, false.
                if (m_SampleEvents[i].m_nEventType == (int)NonAtomEventType.PREPARE_VALROLOR)
                {
                    TempPos.nTotalDataPos = m_SampleEvents[i].m_nEventPos;
                    TempPos.nPerDataCount = 1;
                    datapos.Add(TempPos);
                    continueInfo.Add(false);
                    bStart = false;
                    continue;
                }
                if (m_SampleEvents[i].m_nEventType != (int)NonAtomEventType.START_VALROLOR)
                    continue;
                // 开始
                if (m_SampleEvents[i].m_bStart)
                {
                    // A second start before any end overwrites lStartPos, so an end is paired with
                    // the latest start.
                    bStart = true;
                    lStartPos = m_SampleEvents[i].m_nEventPos;
                    continue;
                }
                // 结束
                if (!bStart)
                    continue;

                bStart = false;
                TempPos.nTotalDataPos = lStartPos;
                TempPos.nPerDataCount = m_SampleEvents[i].m_nEventPos - lStartPos;
                datapos.Add(TempPos);
                continueInfo.Add(true);
            }
        }

        // 添加事件
        public void AddEvent(SampleEvent sampleEvent)
        {
            try
            {
                Monitor.Enter(m_Lock);
                // This is set even when the event is rejected just below.
                m_bChangeEvent = true;
                // When receiving is off, the event is not stored, and the pending list is emptied
                // so GetNewEvent reports nothing. The return also skips the notification after the
                // try block.
                if (!m_IsReceiveEvent)
                {
                    lock (m_Lock)
                    {
                        m_NewEvents.Clear();
                        m_bNewEvent = false;
                    }
                    return;
                }

                //2012-08-09 修改  增加追加采等信息记录
                long pos;
                long position;
                // When the data collection reports keep-sample data for the event's position, the
                // event is tagged: the first out value goes to m_lSupperAddTime and the second to
                // m_lSupperAddPos.
                if ((m_SampleDataCollect != null) && (m_SampleDataCollect.GetKeepSampleInfo(sampleEvent.m_nEventPos, out pos, out position)))
                {
                    sampleEvent.m_bExistSupperAdd = true;
                    sampleEvent.m_lSupperAddPos = position;
                    sampleEvent.m_lSupperAddTime = pos;
                }

                m_SampleEvents.Add(sampleEvent);
                m_bNewEvent = true;
                // The pending list is capped. Once it holds more than 30 events it is emptied
                // before the add, so an unpolled consumer sees at most 31 events. For example,
                // with 31 pending, the next add leaves only 1.
                if (m_NewEvents.Count > 30)
                    m_NewEvents.Clear();
                m_NewEvents.Add(sampleEvent);
            }
            catch (Exception exp)
            {
                Utility.WriteLog("AddEvent " + exp.Message + exp.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                Monitor.Exit(m_Lock);
            }

            //刷新列表界面上的事件列表
            if (SampleEventStatusChanged != null)
            {
                SampleEventMessageArgs args = new SampleEventMessageArgs();
                args.SampleEvent = sampleEvent;
                SampleEventStatusChanged(this, args);
            }
        }

        // 删除超过最后点的数据
        public void RemoveEvent(long maxTotalCount)
        {
            bool isFind = false;
            int i = 0;
            try
            {
                Monitor.Enter(m_Lock);
                m_bChangeEvent = true;
                // This makes GetNewEvent return true even though the pending list itself is not
                // changed here.
                m_bNewEvent = true;

                // The first loop removes the first event past maxTotalCount. Each pass of the
                // while loop then rescans from index 0 and removes one more event, until a pass
                // finds none. Every event with a position above maxTotalCount goes, and the rest
                // keep their order. For example, positions 5, 120, 30, 200 with a maximum of 100
                // leave 5, 30.
                for (i = 0; i < m_SampleEvents.Count; i++)
                {
                    if (m_SampleEvents[i].m_nEventPos > maxTotalCount)
                    {
                        m_SampleEvents.RemoveAt(i);
                        //删掉记录
                        isFind = true;
                        break;
                    }
                }

                while (isFind)
                {
                    i = 0;
                    isFind = false;
                    while (i < m_SampleEvents.Count)
                    {
                        if (m_SampleEvents[i].m_nEventPos > maxTotalCount)
                        {
                            m_SampleEvents.RemoveAt(i);
                            //删掉记录
                            isFind = true;
                            break;
                        }
                        i++;
                    }//end while
                }//end while
            }
            catch (Exception exp)
            {
                Utility.WriteLog("RemoveEvent " + exp.Message + exp.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                Monitor.Exit(m_Lock);
            }
        }

        //修改后面开始采的数据的采集频率
        public bool ChangeStopStoreEvent(float sampleFreq, long totalDataCount)
        {
            SampleEvent lastStop = null;
            int i;
            try
            {
                Monitor.Enter(m_Lock);
                m_bNewEvent = true;
                // The last START_STOPSTORE end event in list order wins, because later matches
                // overwrite lastStop.
                for (i = 0; i < m_SampleEvents.Count; i++)
                {
                    if (m_SampleEvents[i].m_nEventType == (int)NonAtomEventType.START_STOPSTORE)
                    {
                        if (!m_SampleEvents[i].m_bStart)
                        {
                            lastStop = m_SampleEvents[i];
                        }
                    }
                }
                if (lastStop != null)
                {
                    // The method returns false when there is no such event or when it already sits
                    // at the final sample. Otherwise the event moves to totalDataCount - 1, for
                    // example 4999 when the count is 5000, and takes the new frequency. The
                    // finally block releases the lock on these early returns too.
                    if (lastStop.m_nEventPos == (totalDataCount - 1))
                    {
                        return false;
                    }
                    m_bChangeEvent = true;
                    lastStop.m_nEventPos = totalDataCount - 1;
                    lastStop.m_fltSampleFreq = sampleFreq;
                    return true;
                }
            }
            catch (Exception exp)
            {
                Utility.WriteLog("ChangeStopStoreEvent " + exp.Message + exp.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                Monitor.Exit(m_Lock);
            }
            return false;
        }

        // 取得事件列表
        public List<SampleEvent> GetSampleEvent()
        {
            // The internal list is returned, not a copy, so changes made through it and by this
            // class's methods are shared.
            return m_SampleEvents;
        }

        // 取得事件数量
        public int GetSampleEventCount()
        {
            int nCount;
            try
            {
                Monitor.Enter(m_Lock);
                nCount = m_SampleEvents.Count;
            }
            catch (Exception exp)
            {
                Utility.WriteLog("GetSampleEventCount " + exp.Message + exp.StackTrace, Utility.LogLevel.Error);
                // An error while reading the count is logged and reported as 0.
                nCount = 0;
            }
            finally
            {
                Monitor.Exit(m_Lock);
            }
            return nCount;
        }

        // 按新的采样频率重新生成事件
        public void ReSampleData(EventCollect des, float sourceSampleFreq, float reSampleFreq, int instantIndex, 
                                 double startTime, double endTime, bool isAllInstant)
        {
            // 事件列表有变化
            des.m_bChangeEvent = true;
            // The target is always emptied, and it stays empty when IgnoreInvalidRange is set.
            // m_SampleDataCollect must not be null here.
            des.m_SampleEvents.Clear();
            if (m_SampleDataCollect.IgnoreInvalidRange == true)
                return;

            int i;
            for (i = 0; i < m_SampleEvents.Count; i++)
            {
                SampleEvent sampleEvent = m_SampleEvents[i].Clone();

                // 把事件放缩和平移到采集副本的开始、结束范围内
                double fTime = sampleEvent.m_nEventPos/sampleEvent.m_fltSampleFreq;
                if(fTime<startTime || fTime>endTime)
                    continue;
                
                if(isAllInstant == false && instantIndex != sampleEvent.m_nInstantIndex)
                    continue;

                fTime -= startTime;

                sampleEvent.m_fltSampleFreq = reSampleFreq;
                sampleEvent.m_nEventPos = (long)(fTime * reSampleFreq);
                
                des.m_SampleEvents.Add(sampleEvent);
            }
        }

        // 删除时间范围内的事件,后面的事件前移
        public void DeleteData(EventCollect des, float sampleFreq, double startTime, double endTime)
        {
            des.m_bChangeEvent = true;
            // The start is rounded down and the end rounded up, which widens the range to whole
            // samples. For example, at 100 Hz, 1.234 s to 2.001 s gives 123 to 201 and a delCount
            // of 78.
            long startPos = (long)(sampleFreq * startTime);
            long endPos=(long)(Math.Ceiling(sampleFreq*endTime));
            long delCount=endPos-startPos;
            des.m_SampleEvents.Clear();
            if (m_SampleDataCollect.IgnoreInvalidRange == true)
                return;
            int i;
            SampleEvent sampleEvent;
            for (i = 0; i < m_SampleEvents.Count; i++)
            {
                sampleEvent = m_SampleEvents[i].Clone();
                // Events at or before startPos are kept as they are. Those in (startPos, endPos]
                // are dropped, so an event exactly at endPos goes. Later events move left by
                // delCount; with the numbers above, 250 becomes 172.
                if (sampleEvent.m_nEventPos <= startPos)
                {
                    des.m_SampleEvents.Add(sampleEvent);
                    continue;
                }
                if (sampleEvent.m_nEventPos <= endPos)
                {
                    continue;
                }
                sampleEvent.m_nEventPos -= delCount;
                des.m_SampleEvents.Add(sampleEvent);
            }
        }
       
        // 删除曲线事件列表数据
        public void DeleteOwnData(float sampleFreq, double startTime, double endTime)
        {
            // This applies the same keep, drop and shift rule as DeleteData, but to this instance.
            // When IgnoreInvalidRange is set, datas stays empty and the list is cleared
            // completely. The list object itself is kept and only its contents are replaced.
            m_bChangeEvent = true;
            long startPos = (long)(sampleFreq * startTime);
            long endPos = (long)(Math.Ceiling(sampleFreq * endTime));
            long delCount = endPos - startPos;
            List<SampleEvent> datas=new List<SampleEvent>();
            int i;
            SampleEvent sampleEvent;
            if (m_SampleDataCollect.IgnoreInvalidRange == false)
            {
                for (i = 0; i < m_SampleEvents.Count; i++)
                {
                    sampleEvent = m_SampleEvents[i].Clone();
                    if (sampleEvent.m_nEventPos <= startPos)
                    {
                        datas.Add(sampleEvent);
                        continue;
                    }
                    if (sampleEvent.m_nEventPos <= endPos)
                        continue;
                    sampleEvent.m_nEventPos -= delCount;
                    datas.Add(sampleEvent);
                }
            }
            m_SampleEvents.Clear();
            foreach(SampleEvent temp in datas)
                m_SampleEvents.Add(temp);
        }

        //数据拼接
        public void CombineRunData(EventCollect des, float sampleFreq, long totalDataCount)
        {
            int i;
            SampleEvent sampleEvent, newSampleEvent;
            // With no events, the method returns before touching des, so the target keeps its old
            // list and its change flag.
            if(this.m_SampleEvents==null)
            {
                return;
            }
            if (m_SampleEvents.Count == 0)
                return;
            des.m_bChangeEvent = true;
            des.m_SampleEvents.Clear();
            for (i = 0; i < m_SampleEvents.Count; i++)
            {
                sampleEvent= m_SampleEvents[i];
                newSampleEvent=sampleEvent.Clone();
                //原有数据的最后一个点要从新生成,保证每个事件序列的最后一个点和数据长度相等
                if(i==(m_SampleEvents.Count-1))
                {
                    // Only the last event in list order is moved, to the final sample, for example
                    // 7999 when totalDataCount is 8000. Every other event is copied with its
                    // position unchanged.
                    newSampleEvent.m_nEventPos = totalDataCount-1;
                }
                des.m_SampleEvents.Add(newSampleEvent);
            }
        }

        // 根据删除范围进行事件列表处理
        public void DeleteData(EventCollect des, float sampleFreq, List<Start_End> lstStartEnd)
        {
            // A null or empty range list returns before des is cleared, so the target keeps its
            // old events.
            if(lstStartEnd == null || lstStartEnd.Count == 0)
                return;
            des.m_bChangeEvent = true;
            des.m_SampleEvents.Clear();
            
            List<SampleEvent> datas = new List<SampleEvent>();
            if (m_SampleDataCollect.IgnoreInvalidRange == true)
                return;

            // Events are kept only in the gaps: before the first range, between consecutive ranges
            // in list order, and after the last range. Any event at or inside a range, including
            // exactly at its start or end, is dropped.
            for(int i=0;i<lstStartEnd.Count;i++)
            {
                long currentStart = lstStartEnd[i].GetStartPos(sampleFreq);
                long currentEnd = lstStartEnd[i].GetEndPos(sampleFreq);
                if (i == 0)
                {
                    // 处理第一段数据
                    List<SampleEvent> events = m_SampleEvents.Where(s => s.m_nEventPos < currentStart).ToList();
                    if (events != null && events.Count > 0)
                    {
                        for (int j = 0; j < events.Count; j++)
                            datas.Add(events[j].Clone());
                    }
                }
                else
                {
                    // 处理中间数据
                    long preEnd = lstStartEnd[i - 1].GetEndPos(sampleFreq);
                    // The shift for gap i comes from Start_End.GetDelCount with index i, and the
                    // tail after the last range uses index Count.
                    long delCount = Start_End.GetDelCount(lstStartEnd, i, sampleFreq);
                    List<SampleEvent> events = m_SampleEvents.Where(s => s.m_nEventPos > preEnd && s.m_nEventPos < currentStart).ToList();
                    if (events != null && events.Count > 0)
                    {
                        for (int j = 0; j < events.Count; j++)
                        {
                            SampleEvent eventInfo = events[j].Clone();
                            eventInfo.m_nEventPos -= delCount;
                            datas.Add(eventInfo);
                        }
                    }
                }
                
            }

            // 处理最后一段数据
            long last = lstStartEnd[lstStartEnd.Count - 1].GetEndPos(sampleFreq);
            List<SampleEvent> lastEvents = m_SampleEvents.Where(s => s.m_nEventPos > last).ToList();
            if (lastEvents != null && lastEvents.Count > 0)
            {
                long delCount = Start_End.GetDelCount(lstStartEnd, lstStartEnd.Count, sampleFreq);
                for (int i = 0; i < lastEvents.Count; i++)
                {
                    SampleEvent eventInfo = lastEvents[i].Clone();
                    eventInfo.m_nEventPos -= delCount;
                    datas.Add(eventInfo);
                }
            }
            // Clones are appended gap by gap, so the output follows the gap order and, within each
            // gap, the source list order.
            if (datas != null && datas.Count > 0)
            {
                foreach (SampleEvent sampleEvent in datas)
                    des.m_SampleEvents.Add(sampleEvent);
            }
        }

        // 截取采样数据
        public void Intercept(EventCollect des, float sampleFreq, int instantIndex, double startTime, double endTime, bool isInner)
        {
            // Without a data collection the method returns before des is cleared. When isInner is
            // false, des ends up empty.
            if (m_SampleDataCollect == null)
                return;
            long startPos = (long)(sampleFreq * startTime);
            long endPos=(long)(Math.Ceiling(sampleFreq*endTime));
            des.m_bChangeEvent = true;
            des.m_SampleEvents.Clear();
            if (!isInner)
                return;
            if (m_SampleDataCollect.IgnoreInvalidRange == true)
                return;
            int i;
            SampleEvent sampleEvent;
            for (i = 0; i < m_SampleEvents.Count; i++)
            {
                sampleEvent = m_SampleEvents[i].Clone();
                // The window is [startPos, endPos), which excludes the end, unlike the deletes.
                // Kept events are shifted so that startPos becomes 0, and their timestamps advance
                // by startTime seconds. For example, at 1000 Hz, 1.5 s to 2.0 s gives 1500 to
                // 2000, so 1800 becomes 300 and 2000 is excluded.
                if (sampleEvent.m_nEventPos < startPos || sampleEvent.m_nEventPos >= endPos)
                    continue;
                sampleEvent.m_nEventPos -= startPos;
                sampleEvent.m_DateTime = sampleEvent.m_DateTime.AddSeconds(startTime);
                des.m_SampleEvents.Add(sampleEvent);
            }
        }

        /**按时间截取数据 start,count是起止pos
        instantIndex 只取该通道的事件
         */
        public bool GetSampleEventInfo(float sampleFreq, int instantIndex, long start, long count, out List<SampleEvent> lstSampleEvent)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // The window is start to start + count, turned into seconds at sampleFreq with both
            // ends inclusive. For example, start 1000 and count 500 at 500 Hz gives 2.0 s to 3.0
            // s.
            long end = start + count;
            double dStartTime = start / sampleFreq;
            double dEndTime = end / sampleFreq;
            List<InvalidDataPos> invalidDataRange = new List<InvalidDataPos>();
            bool isInvalidRange = false;
            if (m_SampleDataCollect != null)
            {
                // Del counts are reset before every query. The invalid ranges are copied only when
                // IgnoreInvalidRange is set and such ranges exist, and then each event's position
                // and time are replaced by the values GetPosByInvalidRange returns.
                m_SampleDataCollect.ResetAllDelCount();
                if (m_SampleDataCollect.IgnoreInvalidRange && m_SampleDataCollect.IsExistInvalidDataRange())
                {
                    isInvalidRange = true;
                    invalidDataRange = m_SampleDataCollect.CopyAllInvalidRange();
                }
            }
            lstSampleEvent = new List<SampleEvent>();
            try
            {
                Monitor.Enter(m_Lock);
                foreach (SampleEvent sampleEvent in m_SampleEvents)
                {
                    //过滤主线程还没有存储的点
                    if (sampleEvent.m_nEventType == 0 || instantIndex != sampleEvent.m_nInstantIndex)
                        continue;

                    long pos = sampleEvent.m_nEventPos;
                    double dAbstractTime = pos / sampleEvent.m_fltSampleFreq;
                    if (isInvalidRange == true)
                    {
                        m_SampleDataCollect.GetPosByInvalidRange(invalidDataRange, pos, sampleEvent.m_fltSampleFreq,
                            out pos, out dAbstractTime);
                    }

                    // 判断事件以内
                    if (dAbstractTime >= dStartTime && dAbstractTime <= dEndTime)
                    {
                        SampleEvent paraEvent;
                        paraEvent = sampleEvent.Clone();
                        paraEvent.m_fltSampleFreq = sampleFreq;
                        //判断采样频率是否合法
                        if (System.Math.Abs(sampleFreq - sampleEvent.m_fltSampleFreq) < 0.00001)
                            paraEvent.m_nEventPos = pos;
                        else
                            paraEvent.m_nEventPos = (long)(dAbstractTime * sampleFreq);
                        lstSampleEvent.Add(paraEvent);
                    }
                }
            }
            catch (Exception exp)
            {
                Utility.WriteLog("GetSampleEventInfo " + exp.Message + exp.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                Monitor.Exit(m_Lock);
            }
            // This runs after the lock is released. currentPos starts at the first entry and is
            // passed by ref, so each lookup carries on from the previous event's result. Only
            // events for which GetValidSampleInfo returns true are tagged.
            List<SUPERADD_SAMPLEPOS> superAddPos = null;
            if (m_SampleDataCollect != null)
            {
                superAddPos = m_SampleDataCollect.GetSuperAddInfo();
                if (superAddPos.Count > 0)
                {
                    SUPERADD_SAMPLEPOS currentPos = superAddPos[0];
                    int i = 0;
                    for (; i < lstSampleEvent.Count; i++)
                    {
                        if (SampleDataCollect.GetValidSampleInfo(superAddPos, lstSampleEvent[i].m_nEventPos, ref currentPos) == true)
                        {
                            lstSampleEvent[i].m_lSupperAddPos = currentPos.nTotalDataPos;
                            lstSampleEvent[i].m_lSupperAddTime = currentPos.nAbstractTime;
                            lstSampleEvent[i].m_bExistSupperAdd = true;
                        }
                    }
                }
            }
            sw.Stop();
            // The output list is never null. The return value only says whether any event fell in
            // the window.
            if (lstSampleEvent.Count == 0)
                return false;

            return true;
        }

        // 比较两个事件的先后位置
        protected static int SUPERSORT(SampleEvent first, SampleEvent second)
        {
            // Events are ordered by position. On a tie, the result is -1 when first is a start
            // event and 1 otherwise, which places a start event ahead of an end event at the same
            // position.
            if (first.m_nEventPos > second.m_nEventPos)
                return 1;
            if (first.m_nEventPos == second.m_nEventPos)
            {
                if (first.m_bStart)
                    return -1;
                return 1;
            }
            return -1;
        }
        public void delEvent(SampleEvent sampleEvent)
        {
            try
            {
                Monitor.Enter(m_Lock);
                m_bChangeEvent = true;
                // List.Remove deletes the first element equal to sampleEvent and does nothing if
                // there is none, while m_bChangeEvent is set either way. The pending list and
                // m_nLastSaveIndex are not adjusted.
                m_SampleEvents.Remove(sampleEvent);
            }
            catch (Exception exp)
            {
                Utility.WriteLog("delEvent " + exp.Message + exp.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                Monitor.Exit(m_Lock);
            }
        }
    } // End class EventCollect 
}
