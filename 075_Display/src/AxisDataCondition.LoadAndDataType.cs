/*
 * Restores an axis signal condition from an XML node and decides how chart data for it should be
 * fetched. Load reads identity, scaling and sampling attributes, looks up the primary and
 * secondary signals through the supplied finder, then rebuilds the sample-event, no-data,
 * superimposed and note-mark lists. The three decision methods read the state Load leaves behind,
 * chiefly the run serial number, m_bContinueSample, the buffer flags and
 * m_nMaxGetStatRealDataCount, so Load must run first for their answers to reflect the saved
 * settings. They report 0 for the interface path and 1 for real-time drawing, matching the
 * existing parameter notes.
 */
using System.Collections.Generic;
using System.Xml;

using Algorithm;

namespace Display
{
    public partial class AxisDataCondition
    {
        /// <summary>
        /// Returns false only when a finder was given, it found no primary signal, and no info
        /// query was given; in every other case it returns true, even if the node held none of the
        /// expected attributes.
        /// </summary>
        public bool Load(XmlNode node, IFindSignal findsignal, ISignalInfoQuery signalinfoquery)
        {
            XmlNode tempnode;
            XmlNodeList nodelist;
            DATAPOS datapos;
            XmlNode attrnode1;
            XmlNode attrnode2;
            List<NoteMark> lstNote;

            // The query object is kept in a field so later calls on this object can still use it
            // after Load returns.
            m_SignalQuery = signalinfoquery;

            //获取标识属性
            ObdeVio.ExtFun.GetValue(node, RUNSERIALNUMUBER, ref m_strRunSerialNumber);
            ObdeVio.ExtFun.GetValue(node, RUNNAME, ref m_strRunName);

            ObdeVio.ExtFun.GetValue(node, SOURCESIGNALTYPE, ref m_nSourceSignalType);
            ObdeVio.ExtFun.GetValue(node, SOURCESIGNALNUMBER, ref m_strSourceSignalSerialNumber);

            ObdeVio.ExtFun.GetValue(node, SIGNALTYPE, ref m_nSignalType);
            ObdeVio.ExtFun.GetValue(node, SERIALNUMBER, ref m_strSerialNumber);
            ObdeVio.ExtFun.GetValue(node, SECSIGNALTYPE, ref m_nSecondSignalType);
            ObdeVio.ExtFun.GetValue(node, SECSERIALNUMBER, ref m_strSecondSerialNumber);

            ObdeVio.ExtFun.GetValue(node, SIGNALNAME, ref m_strName);
            ObdeVio.ExtFun.GetValue(node, SIGNALDETAIL, ref m_strDetail);
            ObdeVio.ExtFun.GetValue(node, COLOR, ref m_nColor);
            ObdeVio.ExtFun.GetValue(node, SAMPLEFREQ, ref m_fltSampleFreq);
            ObdeVio.ExtFun.GetValue(node, XUNIT, ref m_strXUnit);
            ObdeVio.ExtFun.GetValue(node, UNIT, ref m_strUnit);
            ObdeVio.ExtFun.GetValue(node, CONTINUESAMPLE, ref m_bContinueSample);
            ObdeVio.ExtFun.GetValue(node, MAXCOORDVALUE, ref m_dbMaxCoordValue);
            ObdeVio.ExtFun.GetValue(node, MINCOORDVALUE, ref m_dbMinCoordValue);
            ObdeVio.ExtFun.GetValue(node, ANALYSISBLOCKSIZE, ref m_nAnalysisBlockSize);

            //获取超标记相关变量
            ObdeVio.ExtFun.GetValue(node, SAMPLETIME, ref m_nSampleTime);

            //重采样间距
            ObdeVio.ExtFun.GetValue(node, RESAMPLEDELTA, ref m_fltResampleDelta);
            ObdeVio.ExtFun.GetValue(node, SAMPLERATE, ref m_nSampleRate);
            ObdeVio.ExtFun.GetValue(node, MEASURETYPE, ref m_nMeasureType);
            ObdeVio.ExtFun.GetValue(node, CLOCKMODE, ref m_ClockMode);

            // Both lookups use the run serial number and signal types read above, so those
            // attributes must be loaded before this block; with a null finder the two signal
            // fields keep whatever they held before.
            if (findsignal != null)
            {
                m_ChatSignal = findsignal.FindSignal(m_strRunSerialNumber, m_nSignalType, m_strSerialNumber);

                m_ChatSecSignal = findsignal.FindSignal(m_strRunSerialNumber, m_nSecondSignalType, m_strSecondSerialNumber);
            }

            // These two lists are cleared before refilling so loading the same object twice does
            // not duplicate their entries.
            m_lstSampleEvent.Clear();
            tempnode = node.SelectSingleNode(SAMPLEEVENT);

            if (tempnode != null)
            {
                nodelist = tempnode.SelectNodes("item");
                for (int i = 0; i < nodelist.Count; i++)
                {
                    SampleEvent sampleinfo = new SampleEvent();

                    sampleinfo.Load(nodelist[i]);
                    m_lstSampleEvent.Add(sampleinfo);
                }
            }

            m_lstSampleNoDataInfo.Clear();
            tempnode = node.SelectSingleNode(SAMPLENODATAINFO);

            if (tempnode != null)
            {

                nodelist = tempnode.SelectNodes("item");

                for (int i = 0; i < nodelist.Count; i++)
                {
                    attrnode1 = nodelist[i].Attributes["StartPos"];
                    attrnode2 = nodelist[i].Attributes["Count"];

                    // Items missing either attribute are skipped rather than added with zero
                    // values.
                    if (attrnode1 == null || attrnode2 == null)
                        continue;
                    datapos = new DATAPOS();
                    // TryParse writes zero into the field when the text does not parse, so a
                    // malformed value yields a 0 position or count instead of an exception.
                    long.TryParse(attrnode1.InnerText, out datapos.nTotalDataPos);
                    long.TryParse(attrnode2.InnerText, out datapos.nPerDataCount);
                    m_lstSampleNoDataInfo.Add(datapos);
                }
            }

            // An item is added only when all three attributes exist; any of the three numbers that
            // fails to parse is stored as zero.
            tempnode = node.SelectSingleNode("SuperAddInfo");

            if (tempnode != null)
            {

                nodelist = tempnode.SelectNodes("item");

                for (int i = 0; i < nodelist.Count; i++)
                {
                    XmlNode attrnode0 = nodelist[i].Attributes["SupperAddTime"];
                    XmlNode attrnode01 = nodelist[i].Attributes["SupperAddPos"];
                    XmlNode attrnode02 = nodelist[i].Attributes["SupperFreq"];
                    if (attrnode01 != null && attrnode0 != null && attrnode02 != null)
                    {
                        SUPERADD_SAMPLEPOS supeaddinfo = new SUPERADD_SAMPLEPOS();
                        long.TryParse(attrnode01.InnerText, out supeaddinfo.nTotalDataPos);
                        long.TryParse(attrnode0.InnerText, out supeaddinfo.nAbstractTime);
                        float.TryParse(attrnode02.InnerText, out supeaddinfo.fltSampleFreq);
                        m_lstSuperAddInfo.Add(supeaddinfo);
                    }
                }
            }

            //从缓冲中恢复数据相关的变量
            ObdeVio.ExtFun.GetValue(node, BUFFERREAD, ref m_bBufferRead);
            ObdeVio.ExtFun.GetValue(node, SERIALDATACOUNT, ref m_nMaxGetSerialRealDataCount);
            ObdeVio.ExtFun.GetValue(node, STATDATACOUNT, ref m_nMaxGetStatRealDataCount);

            // Notes come from the found signal when there is one; the saved NotMarks element is
            // read only as a fallback when no signal was found.
            if (m_ChatSignal != null)
            {
                lstNote = m_ChatSignal.GetNoteMark();
            }
            else
            {
                lstNote = new List<NoteMark>();
                tempnode = node.SelectSingleNode("NotMarks");
                if (tempnode != null)
                {
                    nodelist = tempnode.SelectNodes("NotMark");
                    if (nodelist != null && nodelist.Count > 0)
                    {
                        for (int i = 0; i < nodelist.Count; i++)
                        {
                            NoteMark note = new NoteMark();
                            note.Load(nodelist[i]);
                            lstNote.Add(note);
                        }
                    }
                }
            }

            // Loaded notes are appended to m_lstNote, which is not cleared in this method.
            foreach (NoteMark var in lstNote)
            {
                m_lstNote.Add(var);
            }

            if (findsignal != null && m_ChatSignal == null && signalinfoquery == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 判断获取全貌实时数据的方式   
        /// </summary>
        /// <param name="nPreCount"> 按水平方向上的点数 </param>
        /// <param name="nGetDataType">0:接口1:实时绘制</param>
        /// <returns> true:成功 false:失败 </returns>
        public bool ProcessGetStatDataType(int nPreCount, out int nGetDataType)
        {
            bool bCanRead,bCanDraw;

            // GetReadType is checked first; when it reports readable, the method returns false at
            // once, choosing 0 if drawable and 1 if not, and no other field is consulted.
            GetReadType(out bCanRead, out bCanDraw);

            if (bCanRead)
            {
                if (!bCanDraw)
                {
                    nGetDataType = 1;
                    return false;
                }

                nGetDataType = 0;
                return false;
            }

            // For the online run, non-continuous sampling always takes path 1; continuous sampling
            // takes path 0 and returns true only when the requested point count exceeds the stored
            // maximum, so 800 points against a maximum of 500 gives true while 500 against 500
            // gives false.
            if (m_strRunSerialNumber == "OnLineRunSerialNumber") //表示实时
            {
                if (!m_bContinueSample)  //表示非实时
                {
                    nGetDataType = 1;

                    return false;
                }

                nGetDataType = 0;

                if (nPreCount <= m_nMaxGetStatRealDataCount)
                {
                    return false;
                }

                return true;
            }

            //先处理缓冲
            if (m_bBufferRead || m_bDatabuffer)
            {
                // Outside the online run, either buffer flag selects path 0; otherwise path 1 is
                // chosen.
                nGetDataType = 0;
            }
            else
            {
                nGetDataType = 1;
            }

            if (nPreCount <= m_nMaxGetStatRealDataCount)
            {
                return false;
            }

            // With more points than the maximum, the result is simply whether sampling is
            // continuous.
            return m_bContinueSample;
        }

        /// <summary>
        /// 按时间的方式去判断是否能获取到数组
        /// </summary>
        /// <param name="startTime"> 按水平方向上的起始时间 </param>
        /// <param name="endTime">按水平方向上的结束时间</param>
        /// <param name="nGetDataType">0:接口1:实时绘制</param>
        /// <returns> true:成功 false:失败 </returns>
        public bool ProcessGetStatDataType(double startTime, double endTime, out int nGetDataType)
        {
            bool bCanRead, bCanDraw;
            bool bResult = false;

            GetReadType(out bCanRead, out bCanDraw);

            // Same early exit as the point-count overload, returning false in both readable cases.
            if (bCanRead)
            {
                if (!bCanDraw)
                {
                    nGetDataType = 1;
                    return false;
                }

                nGetDataType = 0;
                return false;
            }

            if (m_strRunSerialNumber == "OnLineRunSerialNumber") //表示实时
            {
                if (!m_bContinueSample)  //表示非实时
                {
                    nGetDataType = 1;

                    return false;
                }

                nGetDataType = 0;

                // IsContainData is asked, with a first argument of 0, whether the buffer covers
                // the requested time range; when it does not, the result becomes true.
                if (!m_DataBuffer.IsContainData(0, startTime, endTime))
                {
                    bResult = true;
                }
            }
            else if (m_bBufferRead || m_bDatabuffer) //先处理缓冲
            {
                nGetDataType = 0;

                if (!m_DataBuffer.IsContainData(0, startTime, endTime))
                {
                    bResult = true;
                }
            }
            else
            {
                nGetDataType = 1;

                if (m_ChatSignal != null)
                {
                    // Without buffering, the count GetStatDataCountFromFile returns for the range
                    // decides: 1,200,000 gives true, while exactly 1,000,000 gives false. If no
                    // signal was found the result stays false.
                    int nDataCount = m_ChatSignal.GetStatDataCountFromFile(0, startTime, endTime);

                    if (nDataCount > 1000000)
                    {
                        bResult = true;
                    }
                }
            }

            // Non-continuous sampling overrides every branch above and returns false, though
            // nGetDataType keeps the value already chosen.
            if (!m_bContinueSample)
            {
                return false;
            }

            return bResult;
        }

        /// <summary>
        /// Returns 0 or 1 for the XY serial data path, checking buffer existence first, then the
        /// online run, then the buffer flags.
        /// </summary>
        public  int ProcessGetSerialDataType_XY(bool bSampling)
        {
            // Without a buffer the method returns 1 regardless of any other setting.
            if (!IsBufferExist())
            {
                return 1;
            }

            if (m_strRunSerialNumber == "OnLineRunSerialNumber")
            {
                if (!m_bContinueSample)
                {
                    return 1;
                }

                // For continuous online data, sampling mode takes path 0 before
                // IsExistAssicateSignal is consulted; when not sampling, a true result from it
                // forces path 1.
                if (bSampling)
                {
                    return 0;
                }

                if (IsExistAssicateSignal())
                {
                    return 1;
                }

                return 0;
            }

            // Runs other than the online one use path 0 only when a buffer flag is set.
            if (m_bBufferRead || m_bDatabuffer)
            {
                return 0;
            }

            return 1;
        }
    }
}
