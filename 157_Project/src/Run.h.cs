/*
 * Methods of Run that cut, resample, delete and merge a run's recorded data, either into another
 * Run (desrun) or in place, and look up its analyses. Most editing methods follow the same
 * pattern. They read the sample frequency from the channel group manager and apply the operation
 * to the event collection and the sample data collection. Where desrun is involved, they also copy
 * the line-info files and the 16-byte-per-second mileage (.mil) records. They then save this run
 * with SaveRun(false) and pass the same range to the time analysis. Exceptions are logged, shown
 * in a message box and reported as false.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;

using System.Windows.Forms;

using AnalysisInterface;

using Common;
using Algorithm;
using Channel;
using ObdeVio;
using Utility = ObdeVio.Utility;


namespace Project
{
	public partial class Run : Common.IRunEx, Algorithm.IRun, Algorithm.ILookupSignal
	{
        /// <summary>
        /// Turns a triggered capture into one single block covering [dbStart, dbEnd]. It returns
        /// false when no channel group exists, and returns true without changes when sampling is
        /// continuous.
        /// </summary>
        public bool InterceptChangeSampleFreq(double dbStart, double dbEnd)
        {
            if (m_InstruementManage.IsExistGroup() == false)
                return false;
            SampleParam sampleparam = m_InstruementManage.GetSampleParam();

            if (sampleparam.IsContinueSample())
                return true;

            double dbblockSize = Math.Abs(dbEnd - dbStart);
            sampleparam.m_nSampleBlockSize = (int)(dbblockSize * sampleparam.GetSampleFreq());

            // The start is truncated and the end rounded up so the block covers the whole range.
            // For example, at 1000 Hz with 1.2 s to 3.5005 s, start = 1200, end = ceil(3500.5) =
            // 3501, and the block size is 2301 samples.
            long lDataSizeStart = (long)(sampleparam.GetSampleFreq() * dbStart);
            long lDataSizeEnd = (long)Math.Ceiling(sampleparam.GetSampleFreq() * dbEnd);
            sampleparam.m_nSampleBlockSize = (int)(lDataSizeEnd - lDataSizeStart);

            // Trigger mode 0 and one sample time are stored and pushed with UpdateSampleParam
            // before triggering is switched off. The time analysis must re-read the parameters
            // after that update, and InitSampleDataCollect then rebuilds the sample collection for
            // the new block size.
            sampleparam.SetSampleTrigMode(0);
            sampleparam.m_nSampleTimes = 1;
            m_InstruementManage.UpdateSampleParam(sampleparam);

            m_InstruementManage.SetUseTrig(false);

            GetTimeAnalysis().ReGetSampleParam(m_InstruementManage.GetAllChannelGroup());

            InitSampleDataCollect();

            return true;
        }
        /// <summary>
        /// Resamples this run's events and samples from the current rate to fltReSampleFreq into
        /// desrun, saves this run, and returns whatever the time analysis's ResampleData returns.
        /// </summary>
        public bool ResampleCopyData(Run desrun, float fltReSampleFreq, int nInstantIndex, double dbStart, double dbEnd, bool bAllInstant, System.Action<string> eventstring)
        {

            try
            {
                float fltSampleFeq = GetChannelGroupManage().GetSampleFreq();
                SampleParam sampleparam = m_InstruementManage.GetSampleParam();

                // In continuous mode, if the first invalid range ends within 1 ms of dbStart, the
                // start snaps to 0. For example, at 1000 Hz, a first range with nTotalDataPos 0
                // and nPerDataCount 500 ends at 0.5 s, so a dbStart of 0.5 becomes 0.
                if (sampleparam.IsContinueSample())
                {
                    List<DATAPOS> lstPos = new List<DATAPOS>();
                    m_SampleDataCollect.GetInvalidRangeInfo(fltSampleFeq, 0, m_SampleDataCollect.GetTotalDataCount(fltSampleFeq, -1), out lstPos);
                    if (lstPos.Count != 0)
                    {
                        double inValidTime = (lstPos[0].nTotalDataPos + lstPos[0].nPerDataCount) / fltSampleFeq;
                        if (Math.Abs(inValidTime - dbStart) < 0.001)
                        {
                            dbStart = 0;
                        }
                    }
                }
                

                // 截取事件数据
                m_EventCollect.ReSampleData(desrun.m_EventCollect, fltSampleFeq, fltReSampleFreq, nInstantIndex, dbStart, dbEnd, bAllInstant);

                // 截取采样数据
                m_SampleDataCollect.ReSampleData(desrun.m_SampleDataCollect, fltSampleFeq, fltReSampleFreq, nInstantIndex, dbStart, dbEnd, bAllInstant, sampleparam.IsContinueSample(), sampleparam.m_nSampleBlockSize);

                // Saving happens before the time analysis resamples, so a failure there leaves
                // this run already saved.
                SaveRun(false);

                return GetTimeAnalysis().ResampleData(fltSampleFeq, fltReSampleFreq, nInstantIndex, dbStart, dbEnd, bAllInstant, m_InstruementManage.IsContinueSample(), eventstring);

            }
            catch (Exception e)
            {

                Utility.WriteLog(e.Message + "\r\n" + e.StackTrace, Utility.LogLevel.Error);
                DHMsgBox.Show(e.Message, MessageBoxIcon.Error, "");
                return false;
            }
        }



        /// <summary>
        /// Cuts this run in place to the given positions. Unlike the other edits, the time analysis
        /// runs first, and only the sample collection is cut; the event collection is untouched.
        /// </summary>
        public bool IntercepteRunOwnData(List<DATAPOS> lstPos, System.Action<string> eventstring)
        {
            try
            {
                float fltSampleFeq = GetChannelGroupManage().GetSampleFreq();

                GetTimeAnalysis().IntercepteRunOwnData(fltSampleFeq, lstPos, eventstring);

                // 截取采样数据
                m_SampleDataCollect.IntercepteOwnData(fltSampleFeq, lstPos);

                SaveRun(false);

            }
            catch (Exception e)
            {

                Utility.WriteLog(e.Message + "\r\n" + e.StackTrace, Utility.LogLevel.Error);
                DHMsgBox.Show(e.Message, MessageBoxIcon.Error, "");
                return false;
            }


            return true;
        }
        /// <summary>
        /// Fills desrun with this run's data outside [dbStart, dbEnd], covering events, samples,
        /// line files and mileage. The time analysis is told about the deletion only after this run
        /// is saved.
        /// </summary>
        public bool DeleteDataRun(Run desrun, double dbStart, double dbEnd, System.Action<string> eventstring)
        {
            try
            {
                float fltSampleFeq = GetChannelGroupManage().GetSampleFreq();

                // 删除事件数据
                m_EventCollect.DeleteData(desrun.m_EventCollect, fltSampleFeq, dbStart, dbEnd);

                // 删除采样数据
                m_SampleDataCollect.DeleteData(desrun.m_SampleDataCollect, fltSampleFeq, dbStart, dbEnd);
                
                // The line files are copied before the mileage, and the return values of both
                // calls are ignored, so a failed copy does not make this method return false.
                CopyLineToRun(desrun);
                DeleteLineMileage(desrun,dbStart, dbEnd);

                SaveRun(false);

                GetTimeAnalysis().DeleteData(fltSampleFeq, dbStart, dbEnd, eventstring);
            }
            catch (Exception e)
            {

                Utility.WriteLog(e.Message + "\r\n" + e.StackTrace, Utility.LogLevel.Error);
                DHMsgBox.Show(e.Message, MessageBoxIcon.Error, "");
                return false;
            }


            return true;
        }
        //删除数据run里所有的数据
        public bool DeleteRunOwnData(double dbStart, double dbEnd, System.Action<string> eventstring)
        {
            try
            {
                float fltSampleFeq = GetChannelGroupManage().GetSampleFreq();

                GetTimeAnalysis().DeleteOwnData(fltSampleFeq, dbStart, dbEnd, eventstring);

                // 删除事件数据
                m_EventCollect.DeleteOwnData(fltSampleFeq, dbStart, dbEnd);

                // 删除采样数据
                m_SampleDataCollect.DeleteOwnData(fltSampleFeq, dbStart, dbEnd);

                SaveRun(false);
            }
            catch (Exception e)
            {

                Utility.WriteLog(e.Message + "\r\n" + e.StackTrace, Utility.LogLevel.Error);
                DHMsgBox.Show(e.Message, MessageBoxIcon.Error, "");
                return false;
            }


            return true;
        }
        /// <summary>
        /// 合并样本数据
        /// </summary>
        /// <param name="desrun">被合并的样本</param>
        /// <returns></returns>
        public bool CombineRunData(Run desrun,long totalDataCount)
        {
            try
            {

                float fltSampleFeq = GetChannelGroupManage().GetSampleFreq();

                if (m_SampleDataCollect!=null)
                    m_SampleDataCollect.CombineRunData(desrun.m_SampleDataCollect, fltSampleFeq, totalDataCount);
                if (m_EventCollect!=null)
                    m_EventCollect.CombineRunData(desrun.m_EventCollect, fltSampleFeq, totalDataCount);
            }
            catch (Exception e)
            {
                Utility.WriteLog(e.Message + "\r\n" + e.StackTrace, Utility.LogLevel.Error);
                DHMsgBox.Show(e.Message, MessageBoxIcon.Error, "");
                return false;
            }
            return true;
        }
        /// <summary>
        /// A null or empty segment list returns false before anything is touched. Otherwise it
        /// works like the single-range overload, with DeleteSegmentMileage keeping the gaps between
        /// segments.
        /// </summary>
        public bool DeleteDataRun(Run desrun, List<Start_End> lstStartEnd, System.Action<string> eventstring)
        {
            if (lstStartEnd == null || lstStartEnd.Count == 0) return false;
            try
            {
                float fltSampleFeq = GetChannelGroupManage().GetSampleFreq();

                // 删除事件数据
                m_EventCollect.DeleteData(desrun.m_EventCollect, fltSampleFeq, lstStartEnd);

                // 删除采样数据
                m_SampleDataCollect.DeleteData(desrun.m_SampleDataCollect, fltSampleFeq, lstStartEnd);

                CopyLineToRun(desrun);
                DeleteSegmentMileage(desrun, lstStartEnd);

                SaveRun(false);

                GetTimeAnalysis().DeleteData(fltSampleFeq, lstStartEnd, eventstring);
            }
            catch (Exception e)
            {

                Utility.WriteLog(e.Message + "\r\n" + e.StackTrace, Utility.LogLevel.Error);
                DHMsgBox.Show(e.Message, MessageBoxIcon.Error, "");
                return false;
            }


            return true;

        }


        /// <summary>
        /// Copies the range starting at nInstantIndex into desrun. With bInner false, no mileage
        /// records are written, because InterceptLineMileage returns early.
        /// </summary>
        public bool CopyDataToRun(Run desrun, int nInstantIndex, double dbStart, double dbEnd, bool bInner, System.Action<string> eventstring)
        {

            try
            {
                float fltSampleFeq = GetChannelGroupManage().GetSampleFreq();

                m_EventCollect.Intercept(desrun.m_EventCollect, fltSampleFeq, nInstantIndex, dbStart, dbEnd, bInner);
                m_SampleDataCollect.Intercept(desrun.m_SampleDataCollect, fltSampleFeq, nInstantIndex, dbStart, dbEnd, bInner);

                CopyLineToRun(desrun);

                // Mileage records are indexed by whole seconds, so the end is rounded up. For
                // example, a dbEnd of 12.3 becomes 13, which keeps the record for second 12;
                // InterceptLineMileage truncates the start.
                double ceilendtime = Math.Ceiling(dbEnd);
                InterceptLineMileage(desrun, nInstantIndex, dbStart, ceilendtime, bInner);

                SaveRun(false);
                
                GetTimeAnalysis().Intercept( nInstantIndex, dbStart, dbEnd, bInner, eventstring);
            }

            catch (Exception e)
            {

                Utility.WriteLog(e.Message + "\r\n" + e.StackTrace, Utility.LogLevel.Error);
                DHMsgBox.Show(e.Message, MessageBoxIcon.Error, "");
                return false;
            }


            return true;
        }
        //为数据截取拷贝线路及信息
        private bool CopyLineToRun(Run desrun)
        {

            // Copies GongliParam.Xml, GongliGraphR.Xml and GongliGraph.dat into desrun's directory
            // when they exist. File.Copy without the overwrite flag throws if the target already
            // exists; that lands in the catch, which logs and returns false.
            string desfile = "";
            try
            {
                string srcfile;

                string strname = "GongliParam";
                srcfile = m_RunDirectory + strname + ".Xml";
                desfile = desrun.m_RunDirectory + strname + ".Xml";

                if (File.Exists(srcfile))
                    File.Copy(srcfile, desfile);

                strname = "GongliGraphR";
                srcfile = m_RunDirectory + strname + ".Xml";
                desfile = desrun.m_RunDirectory + strname + ".Xml";

                if (File.Exists(srcfile))
                    File.Copy(srcfile, desfile);

                strname = "GongliGraph";
                srcfile = m_RunDirectory + strname + ".dat";
                desfile = desrun.m_RunDirectory + strname + ".dat";

                if (File.Exists(srcfile))
                    File.Copy(srcfile, desfile);
                else
                {
                    // When the source has no GongliGraph.dat, any copy already in desrun is
                    // deleted so it cannot be paired with mismatched data.
                    if (File.Exists(desfile)) File.Delete(desfile);
                    return true;

                }

            }
            catch (Exception e)
            {
                Utility.WriteLog("复制线路信息错误" + e.Message + e.StackTrace, Utility.LogLevel.Error);
                return false;
            }
            return true;
        }

        //为数据截取拷贝里程文件
        private bool InterceptLineMileage(Run desrun, int nInstantIndex, double dbStart, double dbEnd, bool bInner, bool bCreate = true)
        {
            // Copies mileage records for seconds [start, end) from this run's .mil file into
            // desrun's. Each record is 16 bytes, and the record index is the whole-second offset.
            FileStream	srcFile = null;
            FileStream	desFile=null;
            try
            {
                string mileagefile = m_RunDirectory + m_RunName + ".mil";
                // A missing source file returns false, but bInner false returns true with nothing
                // written.
                if (!File.Exists(mileagefile)) return false;

                int start = (int)dbStart;
                int end = (int)dbEnd;
                int count = end - start;

                long desStart = 0;
                if (!bInner) return true;

                string mileagefile_des = desrun.m_RunDirectory + desrun.m_RunName + ".mil";

                int recordLen = 16;

                srcFile = new FileStream(mileagefile, FileMode.Open);

                // bCreate true creates or truncates the target. bCreate false appends at the
                // current file length, which lets callers write several ranges back to back.
                if (bCreate)
                {
                    desFile = new FileStream(mileagefile_des, FileMode.Create);
                }
                else
                {
                    if (File.Exists(mileagefile_des))
                    {
                        desFile = new FileStream(mileagefile_des, FileMode.Open);
                        desStart = desFile.Length;
                    }
                    else
                    {
                        desFile = new FileStream(mileagefile_des, FileMode.Create);
                    }
                }

                // Records are copied 1024 at a time (a 16384-byte buffer). For example, start 10
                // and end 2600 give count 2590: two full pages read from offsets 160 and 16544,
                // then a tail of 542 records (8672 bytes) from offset 32928.
                int per = 1024;//太大出现内存问题
                int pagecount = count / per;

                int desdescount = per * recordLen;
                byte[] data = new byte[desdescount];
                long pos;
                int readcount;
                for (int i = 0; i < pagecount; i++)
                {
                    pos = start * recordLen + i * per * recordLen;

                    srcFile.Seek(pos, SeekOrigin.Begin);

                    readcount = srcFile.Read(data, 0, desdescount);
                    // A read shorter than one record means the source ended, so copying stops
                    // without error.
                    if (readcount < recordLen)
                        break;

                    desFile.Seek(desStart + i * per * recordLen, SeekOrigin.Begin);
                    desFile.Write(data, 0, readcount);
                }

                if (count % per != 0)
                {
                    desdescount = (count % per) * recordLen;
                    pos = start * recordLen + pagecount * per * recordLen;

                    srcFile.Seek(pos, SeekOrigin.Begin);

                    readcount = srcFile.Read(data, 0, desdescount);
                    // The tail is written only if at least one whole record was read; a partial
                    // record left in the buffer is still written along with it.
                    if (readcount >= recordLen)
                    {
                        desFile.Seek(desStart + pagecount * per * recordLen, SeekOrigin.Begin);
                        desFile.Write(data, 0, readcount);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("截取里程数据错误" + e.Message + e.StackTrace);
                return false;
            }
            finally
            {
                if (srcFile != null) srcFile.Close();
                if (desFile != null) desFile.Close();

            }

            return true;
        }

        //为删除数据拷贝里程文件
        private bool DeleteLineMileage(Run desrun, double dbStart, double dbEnd)
        {
            // Writes to desrun the source mileage minus [dbStart, dbEnd) by calling
            // InterceptLineMileage twice: it first creates the file with records before dbStart,
            // then appends records from dbEnd to the end.
            bool brlt = true;
            FileStream fs = null;
            try
            {
                int start = (int)dbStart;
                int end = (int)dbEnd;
                int recordLen = 16;

                long size;

                double logicalstart = 0;
                double declogicalstart;
                double declogicalend;

                string mileagefile = m_RunDirectory + m_RunName + ".mil";
                if (File.Exists(mileagefile))
                    fs = new FileStream(mileagefile, FileMode.Open);

                if (fs == null)
                {
                    brlt = false;
                    return brlt;
                }

                // The record count comes from the file length, and the stream is closed before
                // InterceptLineMileage reopens the same file. For example, 1600 bytes give 100
                // records; deleting 20 to 30 writes records 0 to 19, then 30 to 99, 90 in all.
                size = fs.Length / recordLen;
                fs.Close();

                if (size <= 0)
                {
                    brlt = false;
                }
                else if (end - start < size)
                {
                    declogicalstart = logicalstart;
                    declogicalend = dbStart;
                    InterceptLineMileage(desrun, 0, declogicalstart, declogicalend, true);

                    declogicalstart = dbEnd;
                    declogicalend = size;
                    InterceptLineMileage(desrun, 0, declogicalstart, declogicalend, true,false);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("删除里程数据错误" + e.Message + e.StackTrace);
                brlt = false;
                return brlt;
            }
            finally
            {
                if (fs != null) fs.Close();
            }

            return brlt;

        }

        /// <summary>
        /// Keeps the gaps between segments, which must be in ascending time order. For example,
        /// segments [5, 8] and [20, 25] over 40 records append records 0 to 4, 8 to 19 and 25 to
        /// 39.
        /// </summary>
        public bool DeleteSegmentMileage(Run desrun, List<Start_End> lstStartEnd)
        {
            if (lstStartEnd == null || lstStartEnd.Count == 0) return false;
            try
            {
                string mileagefile = m_RunDirectory + m_RunName + ".mil";
                if (!File.Exists(mileagefile)) return false;

                // Every call here appends (bCreate false), so an existing desrun .mil file is
                // extended rather than replaced.
                FileStream fs = new FileStream(mileagefile, FileMode.Open);
                if (fs == null) return false;

                int recordLen = 16;
                long size = fs.Length / recordLen;
                fs.Close();

                if (size <= 0) return false;

                double logicalstart = 0;
                double logicalend = 0;
                double declogicalstart = 0;

                int i;
                Start_End se;
                for (i = 0; i < lstStartEnd.Count; i++)
                {
                    se = lstStartEnd[i];
                    logicalstart = declogicalstart;
                    logicalend = se.m_StartTime;
                    InterceptLineMileage(desrun, 0, logicalstart, logicalend, true,false);
                    declogicalstart = se.m_EndTime;
                }
                logicalstart = declogicalstart;
                logicalend = size;
                InterceptLineMileage(desrun, 0, logicalstart, logicalend, true,false);
            }
            catch (Exception e)
            {
                Trace.WriteLine("删除里程数据段错误" + e.Message + e.StackTrace);
                return false;
            }
            return true;

        }

		/// <summary>
		/// The fixed identifier selects the time analysis. The as-cast returns null if the object
		/// found is not an AnalysisTime, which callers above would then dereference.
		/// </summary>
		public Algorithm.AnalysisTime GetTimeAnalysis()
		{
            if (m_AnalysisManage == null ) return null;
            return m_AnalysisManage.FindAnalysis("437EBEBE-DD9B-4F54-96AC-752878ED376B") as Algorithm.AnalysisTime;
        }
		/// <summary>
		/// Same lookup as GetTimeAnalysis, returned as the base Analysis type without a cast.
		/// </summary>
		public Algorithm.Analysis GetITimeAnalysis()
		{
            if (m_AnalysisManage == null) return null;
            return m_AnalysisManage.FindAnalysis("437EBEBE-DD9B-4F54-96AC-752878ED376B");
        }
        public Algorithm.Analysis GetAnalysis(string type)
        {
            if (m_AnalysisManage == null) return null;
            // A group's serial number (AnalysisCfg.xml) finds the analysis that lists that group.
            AnalysisInfo owner = m_AnalysisManage.GetAnalysisInfo().Find(I => m_AnalysisManage.FindAnalysis(I.MethodType).m_AlgorithmQuery.GetGroupInfo().Exists(G => G.m_strSerialNumber == type));
            // When no analysis lists a group with that serial number, type itself is used as the
            // method type.
            return m_AnalysisManage.FindAnalysis(owner == null ? type : owner.MethodType);
        }

        /// <summary>
        /// The run counts as modified if either the analysis manager or the instrument manager
        /// reports changes.
        /// </summary>
        public bool IsModify()
        {
            if (m_AnalysisManage.IsModify())
                return true;
            if (m_InstruementManage.IsModify())
                return true;

            return false;
        }
        public Algorithm.RunInfo GetRunInfo()
        {
            Algorithm.RunInfo ri = new Algorithm.RunInfo();
            ri.RunDir = this.RunDir;
            ri.RunSerialNumber = this.m_RunSerialNumber;
            ri.Name = GetShowName();
     
            ri.RunPath = this.RunPath;

            // NeedRebackData mirrors whether the channel groups sample continuously.
            ri.NeedRebackData = GetChannelGroupManage().IsContinueSample();
            ri.Active = Active;
            return ri;

        }

        public string GetRunSerialNumber()
        {
            return m_RunSerialNumber;
        }
	}

}
