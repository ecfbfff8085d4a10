/*
 * Sample-rate, frequency-mode, clock-mode, high-speed and calibration settings are handled here:
 * each setter edits the cached SampleParam held by m_OnlineGroupChannelManage, then pushes it to
 * the hardware and reads it back. Most changes go SetSampleParam → limit check → ReSetSampleParam
 * (ICheckSampleMode.FillSampleParam, ChangeSampleParam event) → DownSampleParam (XML written per
 * team or globally) → ReGetSampleParam (hardware values read back into the manager, analysis time,
 * soft parameters and clients). Those steps return lists of int IDs, merged and passed through
 * ILimitSampleParam.CheckSameID. Most public setters are gated by IsControlNeedDeal, and updates
 * are wrapped in FireParamPreChange/FireParamChanged pairs.
 */
namespace LorveRa
{
    using AxDHHardWareLib;
    using Algorithm;
    using Channel;
    using Common;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Forms;

    public partial class HardWareUser : IHardWareCtrl, IMTS, IWriteIO
    {
        
        /// <summary>
        /// Serializes the soft sample parameters to XML and sends that string to clients through
        /// UpdateClientChannelParam; ReGetSampleParam calls this only when its read-back produced
        /// at least one ID.
        /// </summary>
        protected  void UpdateToClient()
        {
            string str = this.m_OnlineGroupChannelManage.m_SoftSampleParam.SaveSoftParamToXML();
            this.m_HardWareControl.UpdateClientChannelParam(str);
        }

        
        /// <summary>
        /// A team's rate is read from its first channel group only; a team with no groups yields
        /// the default 1000 rather than an error.
        /// </summary>
        public  float GetTeamSampleFreq(int nTeamID)
        {
            float frequency = 1000;
            List<ChannelGroup> list = this.m_OnlineGroupChannelManage.GetTeamGroup(nTeamID);
            if (list.Count > 0)
            {
                frequency = list[0].GetSampleParam().GetSampleFreq();
            }
            return frequency;
        }

        
        /// <summary>
        /// Only the first group's SampleParam is edited, and UpdateTeamSampleParam then applies it
        /// to the team. nTeamID is passed on so the limit check in SetSampleParam looks at this
        /// team; an empty list comes back when control is not held or the team has no groups.
        /// </summary>
        public  List<int> ChangeTeamSampleFreq(int nTeamID, float fltSampleFreq)
        {
            if (!this.IsControlNeedDeal())
            {
                return new List<int>();
            }
            List<ChannelGroup> list = this.m_OnlineGroupChannelManage.GetTeamGroup(nTeamID);
            if (list.Count == 0)
            {
                return new List<int>();
            }
            SampleParam sampleParam = list[0].GetSampleParam();
            sampleParam.SetSampleFreq(fltSampleFreq);
            this.m_OnlineGroupChannelManage.UpdateTeamSampleParam(nTeamID, sampleParam);
            return this.SetSampleParam(nTeamID);
        }

        
        /// <summary>
        /// The grouping flag is sent to the hardware as 1 or 0 and start/stop rules are
        /// re-evaluated. This is not gated by IsControlNeedDeal, unlike the sample-rate setters.
        /// </summary>
        public  List<int> SetUseGrouping(bool bUseGrouping)
        {
            this.m_HardWareControl.SetUseTeam(bUseGrouping ? 1 : 0);
            List<int> list = this.ChangeStartStopRule(0);
            return list;
        }

        
        /// <summary>
        /// Sample, frequency and clock modes are read from the global cached SampleParam, not per
        /// team.
        /// </summary>
        public  int GetSampleMode()
        {
            SampleParam sampleParam = this.GetSampleParam();
            return sampleParam.m_nSampleMode;
        }

        
        public  int GetFrequencyMode()
        {
            SampleParam sampleParam = this.GetSampleParam();
            return sampleParam.m_nFrequencyMode;
        }

        
        /// <summary>
        /// The mode is narrowed to a byte, so 256 would be stored as 0. SetSampleParam(-1)
        /// re-checks and re-downloads everything, and the ID list it returns is dropped here.
        /// </summary>
        public  void SetFrequencyMode(int nFreqMode)
        {
            if (this.IsControlNeedDeal())
            {
                SampleParam sampleParam = this.GetSampleParam();
                sampleParam.m_nFrequencyMode = (byte) nFreqMode;
                this.m_OnlineGroupChannelManage.UpdateSampleParam(sampleParam);
                this.SetSampleParam(-1);
            }
        }

        
        /// <summary>
        /// Falls back to 1 when the team has no channel groups.
        /// </summary>
        public  int GetTeamFrequencyMode(int nTeamID)
        {
            int frequency = 1;
            List<ChannelGroup> list = this.m_OnlineGroupChannelManage.GetTeamGroup(nTeamID);
            if (list.Count > 0)
            {
                frequency = list[0].GetSampleParam().m_nFrequencyMode;
            }
            return frequency;
        }

        
        /// <summary>
        /// The team parameter comes from the manager's GetSampleParam(nTeamID) rather than the
        /// team's first group, and the follow-up SetSampleParam uses -1 (all teams), not nTeamID.
        /// </summary>
        public  void SetTeamFrequencyMode(int nTeamID, int nFreqMode)
        {
            if (this.IsControlNeedDeal())
            {
                SampleParam sampleParam = this.m_OnlineGroupChannelManage.GetSampleParam(nTeamID);
                sampleParam.m_nFrequencyMode = (byte) nFreqMode;
                this.m_OnlineGroupChannelManage.UpdateTeamSampleParam(nTeamID, sampleParam);
                this.SetSampleParam(-1);
            }
        }

        
        public  int GetClockMode()
        {
            SampleParam sampleParam = this.GetSampleParam();
            return sampleParam.m_nSampleClkMode;
        }

        
        /// <summary>
        /// Same byte narrowing and full re-download as SetFrequencyMode; the returned IDs are
        /// discarded.
        /// </summary>
        public  void ChangeClockMode(int clockMode)
        {
            if (this.IsControlNeedDeal())
            {
                SampleParam sampleParam = this.GetSampleParam();
                sampleParam.m_nSampleClkMode = (byte) clockMode;
                this.m_OnlineGroupChannelManage.UpdateSampleParam(sampleParam);
                this.SetSampleParam(-1);
            }
        }

        
        /// <summary>
        /// The hardware reports support through an out int; any non-zero value counts as supported.
        /// </summary>
        public  bool IsSupportSwitchClockMode()
        {
            int nSupport;
            this.m_HardWareControl.IsSupportSwitchClockMode(out nSupport);
            return nSupport != 0;
        }

        
        public  float GetSampleFreq()
        {
            SampleParam sampleParam = this.GetSampleParam();
            return sampleParam.GetSampleFreq();
        }

        
        /// <summary>
        /// Turning high sample frequency on while it was off first leaves high-speed sampling if
        /// the hardware is in it. This mutual call with ChangeHighSpeedSample ends because that
        /// method only calls back with m_IsUseHighSampleFreq cleared, which skips this branch.
        /// </summary>
        public  List<int> ChangeSampleparam(SampleParam param)
        {
            if (!this.IsControlNeedDeal())
            {
                return new List<int>();
            }
            List<int> collection = new List<int>();
            if (param.m_IsUseHighSampleFreq && (this.m_OnlineGroupChannelManage.GetSampleParam().m_IsUseHighSampleFreq != param.m_IsUseHighSampleFreq))
            {
                if (this.IsHighSpeedSample())
                {
                    collection = this.ChangeHighSpeedSample(false);
                }
            }
            // The new parameters replace the cached global ones before SetSampleParam checks and
            // downloads them, so the checks see the requested values.
            this.m_OnlineGroupChannelManage.UpdateSampleParam(param);
            List<int> list2 = this.SetSampleParam(-1);
            list2.AddRange(collection);
            // IDs from the high-speed switch and from the download are merged and then passed
            // through CheckSameID.
            return ILimitSampleParam.CheckSameID(list2);
        }

        
        /// <summary>
        /// Out-data parameters are written to the hardware as XML directly, without the limit and
        /// mode checks that ChangeSampleparam runs. They are then read back within a
        /// PreChange/Changed pair, and the result is an empty list.
        /// </summary>
        public  List<int> ChangeOutSampleparam(SampleParam param)
        {
            if (!this.IsControlNeedDeal())
            {
                return new List<int>();
            }
            string oneparam = param.ConvertToXML();
            int defaultParam = 0;
            this.m_HardWareControl.SetOutDataSampleParam(oneparam, out defaultParam);
            this.FireParamPreChange();
            this.GetOutSampleParam();
            this.FireParamChanged();
            return new List<int>();
        }

        
        /// <summary>
        /// Each out-data-source group is queried separately; a group is updated only when the call
        /// returns non-zero and the XML parses, so failures leave its cached values untouched.
        /// Analysis time is then refreshed for all those groups, followed by the NI and PFI
        /// parameters.
        /// </summary>
        private void GetOutSampleParam()
        {
            List<ChannelGroup> coutdatachannels = this.m_OnlineGroupChannelManage.GetAllOutDataSourceChnGroup();
            int i = 0;
            while (i < coutdatachannels.Count)
            {
                string str;
                int nReturnValue;
                this.m_HardWareControl.GetOutDataSampleParam(coutdatachannels[i].GetChannelGroupID(), out str, out nReturnValue);
                if (nReturnValue != 0)
                {
                    SampleParam param = new SampleParam();
                    if (param.LoadXML(str))
                    {
                        this.m_OnlineGroupChannelManage.UpdateOutDataSampleParm(coutdatachannels[i], param);
                    }
                }
                i++;
            }
            this.m_OnLineAnalysisTime.ReGetSampleParam(coutdatachannels);
            this.GetNIAndPFIParam();
        }

        
        /// <summary>
        /// Changes the global rate; compare ChangeTeamSampleFreq, which edits a single team.
        /// </summary>
        public  List<int> ChangeSampleFreq(float fltSampleFreq)
        {
            if (!this.IsControlNeedDeal())
            {
                return new List<int>();
            }
            SampleParam sampleParam = this.GetSampleParam();
            sampleParam.SetSampleFreq(fltSampleFreq);
            this.m_OnlineGroupChannelManage.UpdateSampleParam(sampleParam);
            return this.SetSampleParam(-1);
        }

        
        /// <summary>
        /// Builds an ICheckSampleMode through CreateCheckAndLimit, wires in the shared controllers
        /// and the soft parameters, and lets FillSampleParam adjust the cached parameters before
        /// they are downloaded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected  List<int> ReSetSampleParam()
        {
            if (!this.IsControlNeedDeal())
            {
                return new List<int>();
            }
            CreateCheckAndLimit limit = new CreateCheckAndLimit();
            limit.m_HardWareControl = this.m_HardWareControl;
            limit.m_MainController = this.m_MainController;
            ICheckSampleMode mode = limit.CreateSampleMode();
            // m_nMaxInstantSize is set on the ICheckSampleMode type rather than on the instance,
            // so it must be assigned before FillSampleParam runs.
            ICheckSampleMode.m_nMaxInstantSize = this.m_nMaxInstantSize;
            mode.m_HardWareControl = this.m_HardWareControl;
            mode.m_InstrumentManage = this.m_OnlineGroupChannelManage;
            mode.m_SoftSampleParam = this.m_OnlineGroupChannelManage.m_SoftSampleParam;
            mode.m_bSignalTrigUseInstant = this.m_bSignalTrigUseInstant;
            mode.m_MainController = this.m_MainController;
            mode.m_HardWareCtrl = this;
            List<int> list = mode.FillSampleParam();
            // Subscribers are notified after FillSampleParam has adjusted the cache but before
            // DownSampleParam sends it to the hardware.
            if (this.ChangeSampleParam != null)
            {
                this.ChangeSampleParam(this, new EventArgs());
            }
            List<int> collection = this.DownSampleParam();
            list.AddRange(collection);
            return list;
        }

        
        /// <summary>
        /// With grouping on, each team's first-group parameters are written with
        /// SetTeamSampleParam, and teams with no groups are skipped. Otherwise the single global
        /// parameter set is written. Elapsed time is logged to the console.
        /// </summary>
        private List<int> DownSampleParam()
        {
            if (!this.IsControlNeedDeal())
            {
                return new List<int>();
            }
            Stopwatch watch = new Stopwatch();
            watch.Start();
            if (this.IsUseGrouping())
            {
                List<int> allTeamID = this.m_OnlineGroupChannelManage.GetAllTeamID();
                for (int i = 0; i < allTeamID.Count; i++)
                {
                    List<ChannelGroup> teamGroup = this.m_OnlineGroupChannelManage.GetTeamGroup(allTeamID[i]);
                    if (teamGroup.Count == 0)
                    {
                        continue;
                    }
                    SampleParam sampleParam = teamGroup[0].GetSampleParam();
                    string xml = sampleParam.ConvertToXML();
                    int defaultParam = 0;
                    this.m_HardWareControl.SetTeamSampleParam(allTeamID[i], xml, out defaultParam);
                }
            }
            else
            {
                SampleParam param2 = this.m_OnlineGroupChannelManage.GetSampleParam();
                string oneparam = param2.ConvertToXML();
                int nReturnValue = 0;
                this.m_HardWareControl.SetSampleParam(oneparam, out nReturnValue);
            }
            watch.Stop();
            Console.WriteLine("DownSampleParam " + watch.ElapsedMilliseconds);
            this.FireParamPreChange();
            // After the write, channel rates are updated and ReGetSampleParam replaces the cache
            // with what the hardware accepted; its IDs are what this method returns.
            this.UpdateChnSampleRate();
            List<int> list2 = this.ReGetSampleParam();
            this.FireParamChanged();
            return list2;
        }

        
        /// <summary>
        /// nTeamID -1 means every team. The limit check runs on the cached values first, then
        /// ReSetSampleParam fills, downloads and reads back.
        /// </summary>
        private List<int> SetSampleParam(int nTeamID = -1)
        {
            if (!this.IsControlNeedDeal())
            {
                return new List<int>();
            }
            ILimitSampleParam param = this.CreateLimitSampleParam();
            List<int> collection = param.CheckAfterChangeSampleFreq(nTeamID);
            List<int> list2 = this.ReSetSampleParam();
            collection.AddRange(list2);
            SampleParam sampleParam = this.m_OnlineGroupChannelManage.GetSampleParam();
            // When the hardware supports high-speed sampling but not normal sampling, is not yet
            // in high-speed mode and high sample frequency is off, it is switched into high-speed
            // mode and ID 19 is added to the result.
            if (((this.IsSupportHighSpeedSample() && !this.IsHighSpeedSample()) && !this.IsSupportNormalSample()) && !sampleParam.m_IsUseHighSampleFreq)
            {
                // m_bUseChangeHighSpeed is cleared before the switch.
                this.m_GlobalOption.m_bUseChangeHighSpeed = false;
                List<int> list3 = this.ChangeHighSpeedSample(true);
                list3.Add(19);
                collection.AddRange(list3);
            }
            return ILimitSampleParam.CheckSameID(collection);
        }

        
        /// <summary>
        /// Reads the hardware's current parameters back into the cache. With grouping, a team whose
        /// XML does not parse is skipped and the other teams still update.
        /// </summary>
        protected  List<int> ReGetSampleParam()
        {
            if (!this.IsControlNeedDeal())
            {
                return new List<int>();
            }
            this.FireParamPreChange();
            Stopwatch watch = new Stopwatch();
            watch.Start();
            List<int> list = new List<int>();
            if (this.IsUseGrouping())
            {
                List<int> allTeamID = this.m_OnlineGroupChannelManage.GetAllTeamID();
                for (int i = 0; i < allTeamID.Count; i++)
                {
                    int teamid = allTeamID[i];
                    string oneparam = null;
                    int defaultParam = 0;
                    this.m_HardWareControl.GetTeamSampleParam(teamid, out oneparam, out defaultParam);
                    SampleParam param = new SampleParam();
                    // Each team updates its cached parameters, analysis time and instant-sample
                    // soft parameters, and the soft-parameter IDs are collected.
                    if (param.LoadXML(oneparam))
                    {
                        List<ChannelGroup> teamGroups = this.m_OnlineGroupChannelManage.GetTeamGroup(teamid);
                        this.m_OnlineGroupChannelManage.UpdateTeamSampleParam(teamid, param);
                        this.m_OnLineAnalysisTime.ReGetSampleParam(teamGroups);
                        List<int> collection = this.m_OnlineGroupChannelManage.m_SoftSampleParam.UpdateSoftParamOnlyInstantSample(teamid, param);
                        list.AddRange(collection);
                    }
                }
            }
            else
            {
                Stopwatch watch2 = new Stopwatch();
                watch2.Start();
                string str = null;
                int nReturnValue = 0;
                this.m_HardWareControl.GetSampleParam(out str, out nReturnValue);
                SampleParam param2 = new SampleParam();
                // If the global XML does not parse, FireParamChanged still balances the earlier
                // FireParamPreChange. The out-data read-back, client update, rectify coefficients
                // and status check are all skipped.
                if (!param2.LoadXML(str))
                {
                    this.FireParamChanged();
                    return list;
                }
                List<ChannelGroup> collection1 = this.m_OnlineGroupChannelManage.GetAllChannelGroup();
                List<ChannelGroup> allNotAssicateChnGroup = this.m_OnlineGroupChannelManage.GetAllNotAssicateChnGroup();
                // Analysis time is refreshed for both associated and non-associated channel
                // groups.
                List<ChannelGroup> list5 = new List<ChannelGroup>();
                list5.AddRange(collection1);
                list5.AddRange(allNotAssicateChnGroup);
                this.m_OnlineGroupChannelManage.UpdateSampleParam(param2);
                this.m_OnLineAnalysisTime.ReGetSampleParam(list5);
                // Team ID 0 is used for the soft-parameter update when grouping is off.
                List<int> collection = this.m_OnlineGroupChannelManage.m_SoftSampleParam.UpdateSoftParamOnlyInstantSample(0, param2);
                list.AddRange(collection);
                watch2.Stop();
                Console.WriteLine("m_OnLineAnalysisTime.ReGetSampleParam " + watch2.ElapsedMilliseconds);
            }
            this.GetOutSampleParam();
            // Clients are sent the soft parameters only when the update reported IDs.
            if (list.Count > 0)
            {
                this.UpdateToClient();
            }
            this.UpdateChnRectifyCoief(false);
            this.m_CheckSampleStatus.CheckStatus();
            watch.Stop();
            Console.WriteLine("ReGetSampleParam " + watch.ElapsedMilliseconds);
            this.FireParamChanged();
            return list;
        }

        
        private SampleParam GetSampleParam()
        {
            return this.m_OnlineGroupChannelManage.GetSampleParam();
        }

        
        /// <summary>
        /// True whenever m_CSControlType is non-zero.
        /// </summary>
        protected  bool IsNeedDeal()
        {
            bool bNeedDeal;
            if (this.m_CSControlType != 0)
            {
                bNeedDeal = true;
            }
            else
            {
                bNeedDeal = false;
            }
            return bNeedDeal;
        }

        
        /// <summary>
        /// m_CSControlType 0 means no; without multi-client support, or with any type other than 1,
        /// the answer is yes. With multi-client support and type 1, the answer is yes only when no
        /// client currently holds control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected  bool IsControlNeedDeal() 
        {
            if (!this.IsNeedDeal())
            {
                return false;
            }
            if (!this.m_bSupportMultiClient)
            {
                return true;
            }
            if (this.m_CSControlType != 1)
            {
                return true;
            }
            return !this.IsExistClientControl();
        }

        
        /// <summary>
        /// ChangeStartStopRule(0) runs in both branches. The return is true only when the hardware
        /// reports exactly 1.
        /// </summary>
        public  bool ChangeOfflineSampleStatus(bool bOfflineSample)
        {
            int defaultParam = 0;
            this.m_HardWareControl.ChangeOffLineSampleStatus(bOfflineSample ? 1 : 0, out defaultParam);
            if (defaultParam == 1)
            {
                this.ChangeStartStopRule(0);
            }
            else
            {
                this.ChangeStartStopRule(0);
            }
            return (defaultParam == 1);
        }

        
        /// <summary>
        /// Enabling is refused when unsupported, while disabling is always sent. The store status
        /// follows IsHighSpeedSample read after the switch, not the requested value.
        /// </summary>
        public  List<int> ChangeHighSpeedSample(bool bHighSpeedSample)
        {
            if (bHighSpeedSample && !this.IsSupportHighSpeedSample())
            {
                return new List<int>();
            }
            this.m_HardWareControl.SetHighSpeedSampleStatus(bHighSpeedSample ? 1 : 0);
            this.m_OnlineGroupChannelManage.ChangeHighSpeedStoreStatus(this.IsHighSpeedSample());
            List<int> list = this.ChangeStartStopRule(0);
            // High-speed mode cannot keep high sample frequency on, so the flag is cleared through
            // ChangeSampleparam and its IDs are merged.
            if (this.IsHighSpeedSample())
            {
                SampleParam sampleParam = this.GetSampleParam();
                if (sampleParam.m_IsUseHighSampleFreq)
                {
                    sampleParam.m_IsUseHighSampleFreq = false;
                    List<int> collection = this.ChangeSampleparam(sampleParam);
                    list.AddRange(collection);
                }
            }
            return ILimitSampleParam.CheckSameID(list);
        }

        
        /// <summary>
        /// Gated by IsNeedDeal rather than IsControlNeedDeal, so an existing client's control does
        /// not block it. m_nUseCoiefType 1 selects copied coefficients. The channel is downloaded
        /// and then re-read so the item holds the hardware's values. The result is a one-element
        /// list, or an empty list when the channel is not found.
        /// </summary>
        public  List<HardChannel> ModifyParam(Channel_Key channelinfo, CalibrateCoief calibratecoief)
        {
            List<HardChannel> list = new List<HardChannel>();
            if (!this.IsNeedDeal())
            {
                return list;
            }
            ChannelGroup group;
            HardChannel item;
            if (!this.m_OnlineGroupChannelManage.GetChannel(channelinfo, out group, out item))
            {
                return list;
            }
            this.FireParamPreChange();
            list.Add(item);
            item.m_nUseCoiefType = 1;
            item.m_CalirateCoief.CopyData(calibratecoief);
            this.DownChannelInfo(item);
            this.GetChannelInfo(item);
            this.m_OnLineAnalysisTime.UpdateChannelInfo(group, item, true);
            if (this.ChangeSampleParam != null)
            {
                this.ChangeSampleParam(this, new EventArgs());
            }
            this.FireParamChanged();
            return list;
        }

        
        /// <summary>
        /// m_nUseCoiefType 2 selects calibration parameters plus process values, which are stored
        /// before the same download, re-read and notify sequence.
        /// </summary>
        public  List<HardChannel> ModifyParam(Channel_Key channelinfo, CalibrateParam calibrateparam, List<CalibrateValue> lstValue)
        {
            List<HardChannel> list = new List<HardChannel>();
            if (!this.IsNeedDeal())
            {
                return list;
            }
            ChannelGroup group;
            HardChannel item;
            if (!this.m_OnlineGroupChannelManage.GetChannel(channelinfo, out group, out item))
            {
                return list;
            }
            this.FireParamPreChange();
            list.Add(item);
            item.m_nUseCoiefType = 2;
            item.m_CalibrateParam.CopyData(calibrateparam);
            item.SetCalbirateProcessValue(lstValue);
            this.DownChannelInfo(item);
            this.GetChannelInfo(item);
            this.m_OnLineAnalysisTime.UpdateChannelInfo(group, item, true);
            if (this.ChangeSampleParam != null)
            {
                this.ChangeSampleParam(this, new EventArgs());
            }
            this.FireParamChanged();
            return list;
        }
    }
}
