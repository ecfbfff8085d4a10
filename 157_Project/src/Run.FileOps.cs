/*
 * Handles the disk and state work for a run: saving its settings as XML along with its analysis
 * and data files, closing and resetting it, renaming or deleting its files, rebuilding its
 * analysis and instrument state from copies, and changing its sample frequency. Paths are built by
 * appending names straight onto m_RunDirectory, so that value ends with a backslash.
 * m_bDirAndRunNameSame picks between two layouts: a folder named after the run, or a folder shared
 * with other runs. The copy methods replace m_AnalysisManage and m_InstruementManage, then
 * re-initialise the sample collection and trigger controller so they use the new objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ObdeVio;
using System.Xml;
using System.Xml.Schema;
using System.Resources;
using System.Net.Sockets;
using Channel;
using Algorithm;
using Common;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Project
{
    public partial class Run : IRunEx,IRun,ILookupSignal
    {
        //save all file 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SaveRun(bool bBackup = false)
        {
            // A run without a directory, a name, or a valid state is not saved at all, and false
            // is returned.
            if (string.IsNullOrEmpty(m_RunDirectory))
                return false;
            if (string.IsNullOrEmpty(m_RunName))
                return false;
            if (m_IsValid == false)
            {
                return false;
            }
            try
            {
                string strRunFile = RunPath;
                //write path
                XmlDocument xmldoc = new XmlDocument();
                XmlElement ndRun = null;
                XmlElement ndTemp = null;

                // The XML has one root element holding the name fields, the active flag and a
                // GroupChannelManage element, which the instrument manager fills in itself.
                ndRun = xmldoc.CreateElement(Run.RUN);
                xmldoc.AppendChild(ndRun);
                ndTemp = xmldoc.CreateElement(RUNNAME);
                ndTemp.InnerText = m_RunName;
                ndRun.AppendChild(ndTemp);

                ndTemp = xmldoc.CreateElement(SHOWNAME);
                ndTemp.InnerText = m_ShowName;
                ndRun.AppendChild(ndTemp);

                ndTemp = xmldoc.CreateElement(REBACKNAME);
                ndTemp.InnerText = m_RebackName;
                ndRun.AppendChild(ndTemp);

                ndTemp = xmldoc.CreateElement(RUNSERIALNUMBER);
                ndTemp.InnerText = m_RunSerialNumber;
                ndRun.AppendChild(ndTemp);

                ndTemp = xmldoc.CreateElement(ACTIVE);
                ndTemp.InnerText = m_IsActive.ToString();
                ndRun.AppendChild(ndTemp);

                //write instrument manage data
                ndTemp = xmldoc.CreateElement("GroupChannelManage");
                m_InstruementManage.Save(ndTemp);
                ndRun.AppendChild(ndTemp);

                // An error while writing the XML is shown to the user but does not stop the rest
                // of the save, so the method still returns true.
                xmldoc.Save(strRunFile);
                if (bBackup)
                    xmldoc.Save(strRunFile + ".bak");
            }
            catch (System.Exception ex)
            {
                DHMsgBox.Show(ex.ToString(), MessageBoxIcon.Hand, "");
            }
            // The analysis files are saved whether or not the XML write succeeded.
            m_AnalysisManage.SaveAnalysis(bBackup);
            // The data file is copied on a backup save or when either collection has changed.
            if (bBackup || m_EventCollect.IsChangeEventList() || m_SampleDataCollect.IsChangeList())
            {
                //keep a copy of the data file
                try
                {
                    string datapath = m_RunDirectory + m_RunName + ".data";
                    if (File.Exists(datapath))
                    {
                        // The copy's name adds the current time, down to the second, to the run
                        // name. A second save within the same second makes File.Copy throw because
                        // the target exists, and the catch below only logs that.
                        string backuppath = m_RunDirectory + m_RunName + "_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".data";
                        File.Copy(datapath, backuppath);
                    }
                }
                catch (System.Exception ex)
                {
                    ObdeVio.Utility.WriteLog(ex.ToString() + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                }
                // The timestamped copy is taken before SaveEventAndDataInfo runs.
                SaveEventAndDataInfo(false, true);
            }
            return true;
        }
        //close run
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CloseRun()
        {
            if (m_AnalysisManage != null)
            {
                // Only the analysis files are closed; the collections and in-memory state are
                // kept.
                m_AnalysisManage.CloseAllFile();
            }
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetRun()
        {
            // Files are closed before the analyses are deleted, then both data collections are
            // cleared.
            m_AnalysisManage.CloseAllFile();
            m_AnalysisManage.DeleletAllAnalysis();
            m_SampleDataCollect.Reset();
            m_EventCollect.Reset();
        }
        //重命名工程的时候，不再更改工程的物理存储位置，而是创建一个新的工程，然后把现工程的内容全部复制过去
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetRenameDir(string newRunName)
        {
            // Strips the trailing backslash and then the run's own folder name to get the parent
            // folder. For example, "C:\Runs\A\" becomes "C:\Runs\A" and then "C:\Runs\", giving
            // "C:\Runs\B" for the name "B" (note: no trailing backslash).
            int i = m_RunDirectory.LastIndexOf("\\");
            string runDir = m_RunDirectory.Substring(0, i);
            i = runDir.LastIndexOf("\\");
            runDir = runDir.Substring(0, i + 1);
            return runDir + newRunName;
        }

        //rename run 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string  ReNameRun(string strNewRunName)
        {
            // Computes the same parent folder as GetRenameDir, but keeps its trailing backslash.
            int leg = m_RunDirectory.LastIndexOf("\\");
            string dir = m_RunDirectory.Substring(0, leg);
            leg = dir.LastIndexOf("\\");
            dir = dir.Substring(0, leg + 1);
            string datapath = m_RunDirectory + m_RunName + ".data";
            string newRunPath = null;
            try
            {
                // The files are moved while the folder still has its old name, and the folder is
                // renamed last. With parent "C:\Runs\", run "A" and new name "B":
                // "C:\Runs\A\A.suffix" goes to "C:\Runs\A\B.suffix", the data file goes to
                // "C:\Runs\A\B.data", the folder goes to "C:\Runs\B", and "C:\Runs\B\B.suffix" is
                // returned.
                if (m_bDirAndRunNameSame)
                {
                    //rename run file
                    string runPath = dir + m_RunName + "\\" + strNewRunName + "." + m_RunSuffix;
                    FileInfo file = new FileInfo(m_RunPath);
                    file.MoveTo(runPath);

                    //rename data file
                    string destpath = dir + m_RunName + "\\" + strNewRunName + ".data";
                    file = new FileInfo(datapath);
                    file.MoveTo(destpath);

                    //rename run directory
                    DirectoryInfo d = new DirectoryInfo(m_RunDirectory);
                    d.MoveTo(dir + strNewRunName);

                    newRunPath = dir + strNewRunName + "\\" + strNewRunName + "." + m_RunSuffix;
                }
                else
                {
                    //modify run file
                    string strRunFile = m_RunDirectory + strNewRunName + "." + m_RunSuffix;
                    FileInfo file = new FileInfo(m_RunPath);
                    file.MoveTo(strRunFile);

                    //modify data file
                    string destpath = m_RunDirectory + strNewRunName + ".data";
                    file = new FileInfo(datapath);
                    file.MoveTo(destpath);

                    newRunPath = strRunFile;
                }
            }
            catch (System.Exception ex)
            {
                // On failure the empty string is returned instead of a path. This method never
                // updates m_RunName or m_RunDirectory; callers work from the returned path.
                ObdeVio.Utility.WriteLog(ex.ToString() + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                MessageBox.Show(ex.ToString());
                newRunPath = "";
            }
            return newRunPath;
        }

        //delete run files: the same files ReNameRun moves
        public void DeleteRunFile()
        {
            try
            {
                // When the folder carries the run name the whole run folder goes; otherwise only
                // the run file and its data file are removed from the shared folder.
                if (m_bDirAndRunNameSame)
                {
                    if (Directory.Exists(m_RunDirectory))
                        Directory.Delete(m_RunDirectory, true);
                }
                else
                {
                    File.Delete(m_RunPath);
                    File.Delete(m_RunDirectory + m_RunName + ".data");
                }
            }
            catch (System.Exception ex)
            {
                // Delete errors are only logged; nothing is reported to the caller.
                ObdeVio.Utility.WriteLog(ex.ToString() + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }
       
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CopyHigFreqInstrParamAndAnalysisParam(IAnalysisManage Analysismanage, GroupChannelManage instrumanage,PassParam passParam)
        {
            // Any missing argument returns false before any state is touched.
            if (Analysismanage == null || instrumanage == null || passParam == null)
                return false;
            try
            {
                // The empty dictionary travels to Clone inside passParam, and is then handed to
                // ReplaceSourceSignal on the clone.
                Dictionary<string, Signal> sigDictTemp = new Dictionary<string, Signal>();
                passParam.dictionary = sigDictTemp;
                passParam.datacollect = m_SampleDataCollect;
                passParam.eventcollect = m_EventCollect;
                // Unlike CopyInstrParamAndAnalysisParam, this path clears isAssciate before
                // cloning.
                passParam.isAssciate = (false);
                this.m_AnalysisManage = Analysismanage.Clone(passParam, this.m_RunDirectory, true);
                this.m_AnalysisManage.ReplaceSourceSignal(sigDictTemp);
                this.m_InstruementManage = instrumanage.Clone();
                // The cloned instruments are switched from high-speed to common sample parameters
                // before the time analysis takes their signals, so the analysis sees the converted
                // settings.
                this.m_InstruementManage.ChangeHighSampleToCommonSampleParam();
                GetTimeAnalysis().UpdateAllSignal(m_InstruementManage);
                // Analysis is saved only after its signals have been updated from the converted
                // instruments.
                this.m_AnalysisManage.SaveAnalysis(false);
                this.m_InstruementManage.GetSampleParam();
                InitSampleDataCollect();
                // The trigger controller is re-initialised last, so it receives the new
                // collections, the online groups and the current time analysis.
                this.m_TrigController.Init(this.m_EventCollect, this.m_SampleDataCollect, this.m_OnlineGroupManange, GetTimeAnalysis());
            }
            catch (System.Exception ex)
            {
                // Errors here are logged only, whereas the sibling method shows them in a message
                // box.
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                return false;
            }
            return true;
        }
        //change run sample frequency, change run sample param and signal and DDC path params  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CopyInstrParamAndAnalysisParam(IAnalysisManage Analysismanage, GroupChannelManage instrumanage, PassParam passParam)
        {
            if (Analysismanage == null || instrumanage == null || passParam == null)
                return false;
            try
            {
                Dictionary<string, Signal> sigDictTemp = new Dictionary<string, Signal>();
                passParam.dictionary = sigDictTemp;
                passParam.datacollect = m_SampleDataCollect;
                passParam.eventcollect = m_EventCollect;
                // Here the analysis is saved before the instrument manager is replaced, and no
                // high-sample conversion or signal update is done.
                this.m_AnalysisManage = Analysismanage.Clone(passParam, this.m_RunDirectory, true);
                this.m_AnalysisManage.ReplaceSourceSignal(sigDictTemp);
                this.m_AnalysisManage.SaveAnalysis(false);
                this.m_InstruementManage = instrumanage.Clone();
                this.m_InstruementManage.GetSampleParam();
                InitSampleDataCollect();
                this.m_TrigController.Init(this.m_EventCollect, this.m_SampleDataCollect, this.m_OnlineGroupManange,GetTimeAnalysis());
            }
            catch (System.Exception ex)
            {
                DHMsgBox.Show(ex.ToString(), MessageBoxIcon.Hand, "");
                return false;
            }
            return true;
        }

        //resample run,and set sample frequency,reget run senstive
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ResampleChangeSampleFreq(Project.Run sourcerun, float fltSampleFreq, int nInstantIndex, double dbStart, double dbEnd, bool bAllInstant)
        {
            SampleParam sp;
            // Only a run with hardware channel groups can be re-sampled; nothing is changed
            // otherwise.
            if (this.m_InstruementManage.GetAllChannelGroup().Count == 0)
            {
                return false;
            }
            // Changes are made to the object returned by GetSampleParam, then written back through
            // UpdateSampleParam below.
            sp = this.m_InstruementManage.GetSampleParam();
            float oldFreq = sp.GetSampleFreq();
            sp.SetSampleFreq(fltSampleFreq);
            // Block size and trigger delay are recalculated only for non-continuous sampling;
            // continuous sampling only takes the new frequency.
            if (false == sp.IsContinueSample())
            {
                double fltDistance = Log2RestrictByValue(dbEnd - dbStart);
                // The block size is the restricted time span multiplied by the new frequency,
                // truncated to whole points.
                sp.m_nSampleBlockSize = (int)(fltDistance * fltSampleFreq);
                double db;
                if (sp.m_bPositive)
                {
                    // Delay points are turned into seconds at the old rate, shifted by the window
                    // start, and turned back into points at the new rate. For example, 1000 points
                    // at 1000 Hz is 1 s; with a start of 0.5 and 2000 Hz this gives 3000 points.
                    double fltTemp = sp.GetDelayPoints() / oldFreq;
                    db = (fltTemp + dbStart) * fltSampleFreq;
                    sp.SetDelayPoints((int)db);
                }
                else
                {
                    // For a negative delay the window start is subtracted instead. With 1 s and a
                    // start of 0.5 at 2000 Hz this gives 1000 points; a start of 1 s or more sets
                    // the delay to zero.
                    double dbTemp = (sp.GetDelayPoints() / oldFreq) - dbStart;
                    if (dbTemp > 0)
                    {
                        db = dbTemp * fltSampleFreq;
                        sp.SetDelayPoints((int)db);
                    }
                    else
                    {
                        sp.SetDelayPoints(0);
                    }
                }

                // Unless all instants are kept, the re-sampled run keeps a single sample time.
                if (false == bAllInstant)
                {
                    sp.m_nSampleTimes = 1;
                }
            }
            this.m_InstruementManage.UpdateSampleParam(sp);
            // The time analysis re-reads the sample parameters from the channel groups after the
            // update, so its signals match the new frequency.
            GetTimeAnalysis().ReGetSampleParam(m_InstruementManage.GetAllChannelGroup());
            return true;
        } 
    }
}
