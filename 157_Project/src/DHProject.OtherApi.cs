/*
 * Manages the life of a run around sampling and recomputation. PrePare runs before sampling: it
 * closes the previous run, keeps its path and managers, and derives block and collect sizes from
 * the sample frequency. EndCompute runs after each compute step: it processes data, stops sampling
 * when it is done and, when auto-create is on, calls IprojectNewRun through
 * IsProjectNewRunAndUpdate to fill the next run. The fields mUpdateRunName, mLastRunPath,
 * mLastAnalysisMgr, mLastChannelGroupMgr and mLastCreatRunNewPath carry state from PrePare and
 * earlier calls into those later steps. Other members search runs by date, build the rule menu and
 * pick runs that can be rebacked.
 */
using System;
using System.Collections.Generic;
using Common;
using Channel;
using System.IO;
using Algorithm;
using ExportData;
using ObdeVio;

namespace Project
{
    public partial class DHProject : ILookupSignal, IOnLineQuery, IProject, ICreatePrjGroup,ITrig,IFindSignal
    {
       

        /// <summary>
        /// Returns false before changing anything unless the system allows continued sampling and
        /// the run parameters ask for auto-created runs. It returns true once a new run has been
        /// filled by one of its branches.
        /// </summary>
        private bool IprojectNewRun()
        {
            if(!MainController.GetSystemParam().IsAllowContinueSample)
            {
                return false;
            }

            if (!mRunParam.IsAutoCreateRun)
            {
                return false;
            }


            // A non-empty name from GetNewRunNameAndChangeIndex(false) is the signal that a new
            // run is due.
            bool isNewRun = !string.IsNullOrEmpty(mRunParam.GetNewRunNameAndChangeIndex(false));


            if (isNewRun)
            {
                // Uses the last run in the list. Its shown name becomes RunName, and the source
                // folder below is derived from that name.
                Run run = getRun(getRunCount() - 1);

                mRunParam.RunName = run.GetShowName();


                IAnalysisManage analysisMgr = run.GetAnalysisManage();
                string srcPath = GetUseSelectRunFilePath(mRunParam.RunName);

                // If the folder exists, a separate run is loaded from it. It is resampled into the
                // current run only when every group and every channel share one frequency. This
                // branch returns true in either case, so mLastCreatRunNewPath is not updated.
                if (System.IO.Directory.Exists(srcPath))
                {
                    Run runSrc = NewRunWithNewGroupMgrAndNewAnalysisMgr(srcPath);

                    if (runSrc.GetChannelGroupManage().IsAllGroupSameFreq() && runSrc.GetChannelGroupManage().IsAllChannelSameFreq())
                    {
                        float fltSampleFreq = runSrc.GetChannelGroupManage().GetSampleFreq();

                        run.ResampleChangeSampleFreq(runSrc,
                           fltSampleFreq, -1, 0.0, 0.0, true);
                    }

                    return true;

                }



                // mUpdateRunName is set in PrePare. It is used once here and then cleared, so a
                // later call does not repeat the rename.
                if (mUpdateRunName != "" && mRunParam.IsUserChangeTestName)
                {
                    run.GetChannelGroupManage().ChangeRebackStatusSame(mUpdateRunName);
                    mUpdateRunName = "";
                    return true;
                }



                // For the same path as the last creation, the text after the first underscore
                // becomes StartRunIndex. For example, "Test_12" gives "12", so StartRunIndex is 12
                // and the frequency is read from the run itself. For "Test_", the frequency stays
                // -1. An underscore at position 0 fails the > 0 test.
                if (IsSameFilePath(mLastCreatRunNewPath, srcPath))
                {
                    if (run.GetRunInfo().ShowName.IndexOf("_") > 0)
                    {
                        string num = run.GetRunInfo().ShowName.Substring(run.GetRunInfo().ShowName.IndexOf("_") + 1);
                        float fltSampleFreq = -1;

                        if (num != "")
                        {
                            mRunParam.StartRunIndex = ExtFun.ToInt(num);
                            mRunParam.GetNewRunNameAndChangeIndex(false);
                            fltSampleFreq = run.GetChannelGroupManage().GetSampleFreq();
                        }

                        run.ResampleChangeSampleFreq(run,
                            fltSampleFreq, -1, 0.0, 0.0, true);
                    }
                    else
                    {
                        run.ResampleChangeSampleFreq(run,
                           -1, -1, 0.0, 0.0, true);
                    }
                }
                else
                {
                    // For a different path, instrument and analysis parameters are copied from the
                    // managers saved in PrePare. These are the ones from the run that was current
                    // at that time.
                    run.CopyInstrParamAndAnalysisParam(mLastAnalysisMgr, mLastChannelGroupMgr, null);
                }
                // Stored so the next call can compare paths.
                mLastCreatRunNewPath = srcPath;


                // analysisMgr was read before any resampling or copying above.
                run.CloneAnalysisRepalceSourceSignal(this, analysisMgr as Analysis);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a run from a folder on disk in a fixed order. Channel groups are loaded first,
        /// then every analysis except the time analysis is cleared and reloaded. After that the run
        /// is opened, its start time is set from the "HardWareTime" query value, and time-analysis
        /// signals are created from the loaded groups.
        /// </summary>
        private Run NewRunWithNewGroupMgrAndNewAnalysisMgr(string strRunPath)
        {
            Run run = CreatePrjGroup(1) as Run;

            run.GetChannelGroupManage().LoadAndCreateChannelGroup(strRunPath, false, false);

            IAnalysisManage analysisMgr = run.GetAnalysisManage();
            analysisMgr.ClearAnalysisBesideTimeAnalysis();

            analysisMgr.ClearAssicate();
            analysisMgr.LoadAnalysis(strRunPath, null, false, true);

            run.OpenRun(strRunPath);
            run.GetSampleDataCollect().SetStartSample(1, MainController.GetQuery().GetDataValue("HardWareTime"), true);

            Analysis TimeAnalysis = run.GetTimeAnalysis() as Analysis;
            TimeAnalysis.CreateAllSignal(run.GetChannelGroupManage());
            TimeAnalysis.SetSampleTime(MainController.GetQuery().GetDataValue("HardWareTime"));

            return run;
        }

        /// <summary>
        /// Uses the directory from Com.GetRenameDir when it exists; otherwise it uses the plain
        /// path under mProjectCollectFilePath.
        /// </summary>
        private string GetUseSelectRunFilePath(string strRunName)
        {
            string strBasePath = Path.Combine(mProjectCollectFilePath, strRunName);
            string strRenameDir = Com.GetRenameDir(strBasePath);
            return Directory.Exists(strRenameDir) ? strRenameDir : strBasePath;
        }

        private string mLastCreatRunNewPath = "";
        private IAnalysisManage mLastAnalysisMgr;
        private IChannelGroupManage mLastChannelGroupMgr;

        
        
        /// <summary>
        /// Bytes per data point come from the hardware control. The value is 4 when there is no
        /// hardware control.
        /// </summary>
        public int mOneDataBytes
        {
            get{ if(mHardWareCtrl!=null) return mHardWareCtrl.GetAllMacOneDataBytes();return 4;}
        }

        public int mBlockSize
        {
            get { return 1024; }
        }
        private bool mBreakRun = false;
        private string mUpdateRunName = "";

        /// <summary>
        /// Prepares sampling: resets counters and flags, closes the current run and derives buffer
        /// sizes.
        /// </summary>
        public void PrePare()
        {
            mSlowNewDataCountForShow = 0;
            mFastNewDataCountForShow = 0;
            IsTrigNextRun = false;
            mBreakRun = false;

            // A group of mProjectCollectRunGroupType is created only when
            // IsExistSameChannelGroupID(false) reports false.
            if (!(MainController.GetChannelGroupManage()
                as IChannelGroupManage).IsExistSameChannelGroupID(false))
            {
                CreatePrjGroup(mProjectCollectRunGroupType);

             
            }

            Run lastRun = getCurrRun();

            // Cleared so that mLastRunPath holds only the path of a run closed here.
            // ClearRunSignalValue later deletes data at this path.
            mLastRunPath = null;

            if (lastRun != null)
            {
                mLastRunPath = lastRun.GetRunPath();
                lastRun.CloseRun();
                // Kept for the copy branch of IprojectNewRun.
                mLastAnalysisMgr = lastRun.GetAnalysisManage();
                mLastChannelGroupMgr = lastRun.GetChannelGroupManage() as IChannelGroupManage;
            }


            // A pending trigger for the next run turns auto-create on.
            if (mRunParam != null && mRunParam.nTrigNextRun)
            {
                mRunParam.IsAutoCreateRun = true;
            }


            if (mRunParam.IsAutoCreateRun)
            {
               // The name returned here is what IprojectNewRun later uses to rename.
               mUpdateRunName= mRunParam.GetNewRunNameAndChangeIndex(false);

                IAnalysisManage analysisMgr =  getCurrRun().GetAnalysisManage();
                analysisMgr.ClearAnalysisBesideTimeAnalysis();
                

                IChannelGroupManage channelGroupMgr =  getCurrRun().GetChannelGroupManage();
                channelGroupMgr.ChangeRebackStatusSame();
                getCurrRun().ResetRun();
                
            }
            else
            {
                (getCurrChannelGroupManage() as IChannelGroupManage).ChangeRebackStatusSame();
            }


            mSampleFreq = (getCurrChannelGroupManage() as IChannelGroupManage).GetSampleFreq();
           

            // Example: with mSampleFreq 1000, nRefreshTime 1 and mSliceCount 10, mBlockLen is 100.
            // mCollectLen is then 100 × 10 = 1000 points, which is 4000 bytes at 4 bytes each.
            mBlockLen = mSampleFreq * _SampleParam.nRefreshTime/ mSliceCount;//每块数据量
            int oneDataByets = mOneDataBytes;

            mCollectLen = mBlockLen * mSliceCount;

            mCollectLen *= oneDataByets;

            System.Threading.Thread.Sleep(200);
        }
        private bool IsTrigNextRun = false;
        public int EachFileDataBetes
        {

            get
            {
                return 10*1024*1024;
            }
        }

        
        /// <summary>
        /// Only order 'T' has an effect: it flags a trigger for the next run. The method returns
        /// true for every order.
        /// </summary>
        public bool OnSend(string source, char order, string reciver, string data)
        {
            if (order == 'T')
            {
                IsTrigNextRun = true;
            }
            return true;
        }

        /// <summary>
        /// Reopens the project from disk, then keeps the runs whose path contains BeginTime as
        /// yyyy-MM-dd. Only that single day is matched.
        /// </summary>
        public List<Run> FindRunByTime(DateTime BeginTime, int nDays, bool bOpenOrSelect)
        {
            List<Run> rtnVal = new List<Run>();
            OpenProject(GetrojectDir());

            for (int i = 0; i < getRunCount(); i++)
            {
                Run run =getRun(i);
                if (run.GetRunPath().Contains(BeginTime.ToString("yyyy-MM-dd")))
                {
                    rtnVal.Add(run);
                }
            }
            return rtnVal;
        }

        /// <summary>
        /// Each call replaces MenuQueryAndComputeCondition, with begin and end set to now. Every
        /// named rule in the "Rule" collection adds a menu item and a signal entry. Rules with an
        /// empty name are skipped. The list is empty when the collection or the rule is missing.
        /// </summary>
        public List<string> getSearchMenu()
        {
            List<string> listMenu = new List<string>();
            MenuQueryAndComputeCondition = new QueryAndComputeCondition();
            MenuQueryAndComputeCondition.BeginTime = DateTime.Now;
            MenuQueryAndComputeCondition.EndTime = DateTime.Now;
            if (MainController.getOperRuleCollect() != null)
            {
                OperRuleCollect rule = MainController.getOperRuleCollect().GetOperRuleByName("Rule");
                if (rule != null)
                {
                    List<OperRule> list = rule.GetlistOperRule();

                    if (list != null)
                    {
                        foreach (OperRule item in list)
                        {
                            if (item.Name != "")
                            {
                                listMenu.Add(item.Name);
                                MenuQueryAndComputeCondition.AddSignalInfo(item.Name, item.OperName, 1);
                            }
                        }
                    }
                }
            }
            return listMenu;
        }

        /// <summary>
        /// When all groups share one frequency, that frequency is returned for any GroupNumID.
        /// </summary>
        public float GetGroupSampleFreq(string GroupNumID)
        {
            GroupChannelManage groupChannelManage =getSampleChannelGroupManage() as GroupChannelManage;
            if (groupChannelManage.IsAllGroupSameFreq())
            {
                return groupChannelManage.GetSampleFreq();
            }
            return groupChannelManage.GetGroupSampleFreq(GroupNumID);
        }

        public void ResetRun(bool bFreeData)
        {
            ((Run)getCurrRun()).ResetRun();
        }

        public void Cal(int nBlockIndex, double starttime, double EndTime, bool bAllInstantData)
        {

            mReCompute.Cal(nBlockIndex, starttime, EndTime, bAllInstantData);
        }

        public bool ProcessData(int nInstantIndex, bool bAllInstant)
        {

            return mReCompute.ProcessAllData(nInstantIndex, bAllInstant);
        }
        protected DateTime dtLastSave = DateTime.Now;

        /// <summary>
        /// Runs after each compute step: it handles data reback or the end of sampling, then fills
        /// an auto-created run.
        /// </summary>
        public void EndCompute()
        {

            DateTime dtCurr = DateTime.Now;
            dtLastSave = dtCurr;

            {
                Run run = getCurrRun() as Run;

                SampleDataCollect sampleData = run.GetSampleDataCollect();

                // When invalid ranges exist and are set to be ignored, no processing happens here,
                // but the auto-create step below still runs.
                if (sampleData.IsExistInvalidDataRange() && sampleData.IgnoreInvalidRange)
                {

                }
                else
                {
                    bool retVal = MainController.GetChannelGroupManage().IsExistNeedRebackData();

                    if (retVal)
                    {
                        if (MainController.IsMultiHardWareManage())
                        {
                            MainController.StopSample(false);
                        }

                        int nProcessDataCount = MainController.GetProcessDataCount();
                        string show = string.Format("{0}：{1}", Com.Localstr("运行时间秒"), nProcessDataCount * 1);
                        MainController.ShowTip(show, true);


                        // Processing runs on count 1 and on every tenth count (10, 20, …). A count
                        // of 0 never triggers it.
                        if (nProcessDataCount > 0 && (nProcessDataCount % 10 == 0 || nProcessDataCount == 1))
                        {

                            System.Diagnostics.Trace.WriteLine(DateTime.Now.ToString());

                            ProcessData(-1, true);
                            MTSQuery.AddOneBigBlockData(GetMTSQuery() as ISample);
                        }
                    }
                    else
                    {
                        // With nothing left to reback, sampling stops only when no data is lost.
                        // On multi-hardware setups, lost data is rebacked first.
                        run.CheckTotalDataCount();

                        if (!MainController.IsExistLostData())
                        {
                            if (MainController.IsMultiHardWareManage())
                            {
                                HardWareCtrl.RebackLostData();
                            }

                            ProcessData(-1, true);
                            MainController.StopSample(false);
                            MainController.ShowTip(Com.Localstr("采集停止运行"), true);
                        }


                    }
                }
                
            }
               




            if (mRunParam.IsAutoCreateRun)
            {
                IsProjectNewRunAndUpdate();
            }
            
        }

        /// <summary>
        /// On success, the channel groups are marked as changed and data is regenerated, with a
        /// status message before and after.
        /// </summary>
        private void IsProjectNewRunAndUpdate()
        {
            if (IprojectNewRun())
            {
                mIsChannelGroupChange = true;

                SetMsg(Com.Localstr("数据生成..."));

                CaclAndUpdateSource();

                SetMsg(Com.Localstr("数据生成完成"));
            }
        }

        public void ShowTimeInterceptInfor(string strInfo)
        {

        }
      

        /// <summary>
        /// If every signal value is in memory, this returns true without clearing anything.
        /// Otherwise it deletes all groups of each analysis, closes the run and deletes data at
        /// mLastRunPath from PrePare. It then returns whether the run was started by ReCompute.
        /// </summary>
        public bool ClearRunSignalValue()
        {
            if (!getCurrRun().GetAnalysisManage().IsContainAllSignalValueInMemory())
            {
                IAnalysis[] analysis = getCurrRun().GetAnalysisManage().GetAllAnalysis();

                foreach (IAnalysis item in analysis)
                {
                    ((Analysis)item).DelAllGroup();
                }
                getCurrRun().CloseRun();
                string RunPath = mLastRunPath;
                Data.Delete(RunPath);
                return (getCurrRun().getWhoStartRun() is ReCompute);
            }

            return true;

        }

        public List<Run> _rebackRuns;

       

        /// <summary>
        /// Returns the first run in _rebackRuns that can be rebacked, or the current run when none
        /// can. _rebackRuns must be set before this is called.
        /// </summary>
        public Run newRun()
        {
            Run run = null;
            foreach (Run item in _rebackRuns)
            {
                if (item.isThisRunCanReback())
                {
                    run = item;
                    break;
                }
            }

            if (run == null)
            {

                run= this.getCurrRun() as Run;
               
            }

            return run;

        }

        /// <summary>
        /// Keeps the rebackable runs in their order in _rebackRuns.
        /// </summary>
        public List<Run> theCanRebackRun()
        {
            List<Run> list = new List<Run>();
            foreach (Run item in _rebackRuns)
            {
                if (item.isThisRunCanReback())
                {
                    list.Add(item);
                }
            }
            return list;
        }
    }


}
