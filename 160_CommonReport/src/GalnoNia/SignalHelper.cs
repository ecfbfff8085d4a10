/*
 * Builds per-channel statistic signals for full-cycle and order (Bode) results and fills them with
 * points over a chosen time window. CreateSignals must run first: it fills two lists with one
 * entry per channel. Each entry holds the source signal, the time signal and one StatSignal per
 * enum value. ReCal then resets every buffer and walks the blocks between startTime and endTime
 * for each channel. For each block it gets a full-cycle result and a Bode result from
 * ZalneBex.OrderHelper. Each result is saved as an (x, y) point, with x being either the Rennelia
 * value or the time. SetXUnit, GetAllStatSignals and the lookup methods read the same two lists,
 * and Dispose empties them.
 */
namespace CommonReport.GalnoNia
{
    using Algorithm;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class SignalHelper
    {
        /// <summary>
        /// Set by ReCal and passed to every SaveStatDataToBuffer call, so the Save methods write
        /// into the instant given to the latest ReCal.
        /// </summary>
        private int m_InstantIndex;
        /// <summary>
        /// Start and end of the time window from the latest ReCal call.
        /// </summary>
        private double m_StartTime;
        private double m_EndTime;
        /// <summary>
        /// Order entries added by CreateOrderStatSignals in channel order, so index i matches the
        /// full-cycle entry of the same channel.
        /// </summary>
        private List<OrderSignalData> m_lstOrderStatSignal;
        /// <summary>
        /// Full-cycle entries in CreateSignals channel order; only entry 0 carries the Rennelia
        /// stat signal.
        /// </summary>
        private List<SignalData> m_lstFullCycleStatSignal;

        public SignalHelper()
        {
            // Both lists exist from construction, so every public method can run before
            // CreateSignals and simply sees no entries.
            this.m_lstFullCycleStatSignal = new List<SignalData>();
            this.m_lstOrderStatSignal = new List<OrderSignalData>();
        }

        //*************************************************************************
        // Summary:
        //     计算统计信号
        //
        //*************************************************************************/
        public void ReCal(int instantIndex, double startTime, double endTime, XDataType xDataType)
        {
            // Kept in fields because the Save methods read m_InstantIndex from here instead of
            // taking it as a parameter.
            this.m_InstantIndex = instantIndex;
            this.m_StartTime = startTime;
            this.m_EndTime = endTime;

            // All stat signal buffers are reset before any point is saved, so the points saved in
            // this call follow that reset.
            this.ResetStatSignalsBuffer();

            // The loop counts full-cycle entries but also reads the order list at the same index
            // i.
            for (int i = 0; i < this.m_lstFullCycleStatSignal.Count; i++)
            {
                List<ZalneBex.FullCycleResult> lstAllFullCycleResult = new List<ZalneBex.FullCycleResult>();
                List<ZalneBex.BodeResult> lstAllBodeResult = new List<ZalneBex.BodeResult>();

                // orderSignalData holds the full-cycle entry and fullSignalData holds the order
                // entry; the full-cycle entry's m_TimeSignal is the one queried for hardware
                // parameters.
                SignalData orderSignalData = this.m_lstFullCycleStatSignal[i];
                SignalData fullSignalData = this.m_lstOrderStatSignal[i];
                Algorithm.Signal fullCycleSignal = orderSignalData.m_TimeSignal;

                bool isMarkAble;
                double instantRateFreq;
                float[] efficentRotateFreq;
                bool isMarkInstantable;

                // If GetHardWareParam returns false, this channel gets no results, and its stat
                // signals stay as reset above.
                if (HardWareParamHelper.GetHardWareParam(fullCycleSignal, out isMarkAble, out instantRateFreq, out efficentRotateFreq, out isMarkInstantable))
                {
                    Algorithm.Signal orderSignal = fullSignalData.m_SourceSignal;
                    Algorithm.Signal timeSourceSignal = orderSignalData.m_SourceSignal;

                    // Both block bounds come from the full-cycle entry's source signal, and the
                    // order signal is read with the same block indices.
                    int startBlock = timeSourceSignal.GetBlockDataIndex(instantIndex, startTime);
                    int endBlock = timeSourceSignal.GetBlockDataIndex(instantIndex, endTime);

                    List<ZalneBex.BodeResult> lstBodeRestult = new List<ZalneBex.BodeResult>();

                    this.m_lstOrderStatSignal[i].m_lstResult = lstBodeRestult;


                    // Upper bound is inclusive: startBlock 3 and endBlock 5 give blocks 3, 4 and
                    // 5, so three full-cycle and three Bode results.
                    for (int blockIndex = startBlock; blockIndex <= endBlock; blockIndex++)
                    {

                        ZalneBex.FullCycleResult fullCycleResult =
                            ZalneBex.OrderHelper.GetFullCycleResult(timeSourceSignal, instantIndex, blockIndex, isMarkAble,
                                instantRateFreq, efficentRotateFreq, isMarkInstantable);
                        lstAllFullCycleResult.Add(fullCycleResult);


                        ZalneBex.BodeResult bodeResult = ZalneBex.OrderHelper.GetBodeResult(orderSignal, instantIndex, blockIndex);
                        lstBodeRestult.Add(bodeResult);

                        // Each Bode result goes into the order entry's list and into the list
                        // for the stat signals, and the same object is shared by both.
                        lstAllBodeResult.Add(bodeResult);

                    }

                    // Results are kept per channel, so each stat signal receives points only
                    // from its own channel.
                    this.SaveFullCycleStatSignalsValue(i, lstAllFullCycleResult, xDataType);
                    // The Save method sorts lstAllBodeResult, a separate list from lstBodeRestult,
                    // so m_lstResult keeps block order even in Rennelia mode.
                    this.SaveOrderStatSignalsValue(i, lstAllBodeResult, xDataType);
                }
            }
        }

        /// <summary>
        /// 设置X单位
        /// </summary>
        /// <param name="xUnit"></param>
        public void SetXUnit(string xUnit)
        {
            // Every stat signal in both lists gets the unit; stat signals built by a later
            // CreateSignals call do not.
            foreach (SignalData orderSignalData in this.m_lstFullCycleStatSignal)
            {
                foreach (Algorithm.Signal signal in orderSignalData.m_lstStatSignal)
                {
                    signal.SetXUnit(xUnit);
                }
            }

            foreach (SignalData fullSignalData in this.m_lstOrderStatSignal)
            {
                foreach (Algorithm.Signal signal in fullSignalData.m_lstStatSignal)
                {
                    signal.SetXUnit(xUnit);
                }
            }
        }


        /// <summary>
        ///  保存全周信号的统计信号
        /// </summary>
        /// <param name="lstAllFullCycleResult"></param>
        private void SaveFullCycleStatSignalsValue(int channelIndex, List<ZalneBex.FullCycleResult> lstAllFullCycleResult, XDataType xDataType)
        {
            // Returns without saving when no entries exist or when the channel produced no
            // results.
            if (this.m_lstFullCycleStatSignal == null || this.m_lstFullCycleStatSignal.Count == 0)
            {
                return;
            }

            if (lstAllFullCycleResult == null || lstAllFullCycleResult.Count == 0)
            {
                return;
            }

            // In Rennelia mode the results are sorted with SortByRenneliaValue before saving; in
            // time mode they stay in block order.
            if (xDataType == XDataType.RenneliaValue)
            {
                lstAllFullCycleResult.Sort(ZalneBex.FullCycleResult.SortByRenneliaValue);
            }

            // Wrapping the one entry in an array limits the loop to the channel at channelIndex.
            foreach (SignalData fullCycleSignalData in new[] { this.m_lstFullCycleStatSignal[channelIndex] })
            {
                foreach (StatSignal statSignal in fullCycleSignalData.m_lstStatSignal)
                {

                    // The stat type is read as object and cast to FullCycleEnum; it was given as a
                    // FullCycleEnum when CreateFullCycleStatSignal built the stat signal.
                    object obj = statSignal.m_StatType;
                    FullCycleEnum fullCycleEnum = (FullCycleEnum)obj;

                    foreach (ZalneBex.FullCycleResult fullCycleResult in lstAllFullCycleResult)
                    {
                        float xValue = 0;
                        float yValue = 0;

                        if (xDataType == XDataType.RenneliaValue)
                        {
                            xValue = fullCycleResult.m_RenneliaValue;
                        }
                        else
                        {
                            xValue = fullCycleResult.m_Time;
                        }

                        // An enum value without a case here saves a y of 0.
                        switch (fullCycleEnum)
                        {
                            case FullCycleEnum.TopValue:
                                yValue = fullCycleResult.m_TopValueDirect;
                                break;
                            case FullCycleEnum.WorkPosition:
                                yValue = fullCycleResult.m_WorkPosition;
                                break;
                            case FullCycleEnum.JianXi:
                                yValue = fullCycleResult.m_JianXi;
                                break;
                            case FullCycleEnum.Rennelia:
                                yValue = fullCycleResult.m_RenneliaValue;
                                break;
                        }

                        // One point per result per stat signal: channel 0 with 4 stat signals and
                        // 4 results makes 16 calls. In Rennelia mode its Rennelia stat signal
                        // plots the Rennelia value against itself.
                        statSignal.SaveStatDataToBuffer(this.m_InstantIndex, 0, yValue, xValue, null, false);
                    }
                }
            }
        }

        /// <summary>
        ///  保存阶次信号的统计信号
        /// </summary>
        /// <param name="lstAllBodeResult"></param>
        private void SaveOrderStatSignalsValue(int channelIndex, List<ZalneBex.BodeResult> lstAllBodeResult, XDataType xDataType)
        {
            // Returns without saving when no order entries exist or the channel produced no Bode
            // results.
            if (this.m_lstOrderStatSignal == null || this.m_lstOrderStatSignal.Count == 0)
            {
                return;
            }

            if (lstAllBodeResult == null || lstAllBodeResult.Count == 0)
            {
                return;
            }

            // Sorting reorders only this list; the same result objects also sit in the order
            // entry's m_lstResult, which keeps its own order.
            if (xDataType == XDataType.RenneliaValue)
            {
                lstAllBodeResult.Sort(ZalneBex.BodeResult.SortByRenneliaValue);
            }

            foreach (OrderSignalData orderSignalData in new[] { this.m_lstOrderStatSignal[channelIndex] })
            {
                foreach (StatSignal statSignal in orderSignalData.m_lstStatSignal)
                {

                    object obj = statSignal.m_StatType;
                    // Read as object and cast to BodeEnum, the type given when
                    // CreateOrderStatSignals built the stat signal.
                    BodeEnum bodeEnum = (BodeEnum)obj;

                    foreach (ZalneBex.BodeResult bodeResult in lstAllBodeResult)
                    {
                        float xValue = 0;
                        float yValue = 0;

                        if (xDataType == XDataType.RenneliaValue)
                        {
                            xValue = bodeResult.m_RenneliaValue;
                        }
                        else
                        {
                            xValue = bodeResult.m_Time;
                        }


                        // A BodeEnum value without a case here saves a y of 0.
                        switch (bodeEnum)
                        {
                            case BodeEnum.TopValueX1:
                                yValue = bodeResult.m_TopValueX1;
                                break;
                            case BodeEnum.XiangWeiX1:
                                yValue = bodeResult.m_XiangWeiX1;
                                break;
                            case BodeEnum.FuZhiX1:
                                yValue = bodeResult.m_FuZhiX1;
                                break;
                        }

                        // Saves into the instant from the latest ReCal, with x chosen above by
                        // xDataType.
                        statSignal.SaveStatDataToBuffer(this.m_InstantIndex, 0, yValue, xValue, null, false);
                    }
                }
            }
        }

        /// <summary>
        /// 创建统计信号
        /// </summary>
        /// <param name="lstFullCycleSignal"></param>
        /// <param name="lstOrderSignal"></param>
        /// <param name="lstTimeSignal"></param>
        public void CreateSignals(List<Signal> lstFullCycleSignal, List<Signal> lstOrderSignal, List<Signal> lstTimeSignal)
        {
            // Earlier entries are dropped, so calling this again rebuilds both lists from the new
            // signals.
            this.m_lstFullCycleStatSignal.Clear();
            this.m_lstOrderStatSignal.Clear();

            // lstTimeSignal is read at each full-cycle index, so it must be at least as long as
            // lstFullCycleSignal.
            for (int i = 0; i < lstFullCycleSignal.Count; i++)
            {
                Algorithm.Signal fullCycleSourceSignal = lstFullCycleSignal[i];
                // Only index 0 counts as first, so only channel 0 gets the Rennelia stat signal.
                this.CreateFullCycleStatSignals(fullCycleSourceSignal, lstTimeSignal[i], i == 0);
            }

            // lstFullCycleSignal is read at each order index, so it needs at least as many entries
            // as lstOrderSignal; here it only supplies the name.
            for (int i = 0; i < lstOrderSignal.Count; i++)
            {
                Algorithm.Signal orderSourceSignal = lstOrderSignal[i];
                Algorithm.Signal fullCycleSourceSignal = lstFullCycleSignal[i];
                this.CreateOrderStatSignals(orderSourceSignal, fullCycleSourceSignal, lstTimeSignal[i]);
            }
        }

        /// <summary>
        /// 创建单个全周统计信号
        /// </summary>
        /// <param name="fullCycleSignal"></param>
        private void CreateFullCycleStatSignals(Algorithm.Signal fullCycleSignal, Algorithm.Signal timeSignal, bool isFirst)
        {
            List<StatSignal> lstSSignal = new List<StatSignal>();

            // One stat signal per FullCycleEnum value, in the order Enum.GetValues returns.
            foreach (FullCycleEnum fullCycleEnum in Enum.GetValues(typeof(FullCycleEnum)))
            {
                // Skipping Rennelia for every channel after the first means those entries hold one
                // stat signal fewer than the enum count.
                if (fullCycleEnum == FullCycleEnum.Rennelia && isFirst == false)
                {
                    continue;
                }

                StatSignal statSignal = CreateFullCycleStatSignal(fullCycleSignal, fullCycleEnum);

                lstSSignal.Add(statSignal);
            }

            // The entry pairs the full-cycle source signal with its time signal, which ReCal later
            // queries for hardware parameters.
            SignalData sd = new SignalData(fullCycleSignal, timeSignal, lstSSignal);

            this.m_lstFullCycleStatSignal.Add(sd);
        }

        private StatSignal CreateFullCycleStatSignal(Algorithm.Signal fullCycleSignal, FullCycleEnum fc)
        {
            // The stat signal is tied to the full-cycle source signal and tagged with fc, which
            // the Save method reads back as m_StatType.
            StatSignal statSignal = StatSignal.CreateStatSignal<StatSignal>(fullCycleSignal, fc);

            string strSignalName;
            if (fc == FullCycleEnum.Rennelia)
            {
                // Rennelia takes a fixed translated name with no channel name added.
                strSignalName = ObdeVio.MultiLanguage.GetText(30863);
            }
            else
            {
                // Other types are named as source name, underscore, translated suffix.
                strSignalName = fullCycleSignal.GetName() + "_" + this.GetFullCycleSuffix(fc);
            }
            statSignal.GetAttri().SetSignalName(strSignalName);

            return statSignal;
        }

        private string GetFullCycleSuffix(FullCycleEnum fc)
        {
            string suffix = "";

            // Rennelia gets no suffix here because it is named separately in
            // CreateFullCycleStatSignal; any other unlisted value gives an empty suffix.
            switch (fc)
            {
                case FullCycleEnum.TopValue:
                    suffix = ObdeVio.MultiLanguage.GetText(30855);
                    break;
                case FullCycleEnum.WorkPosition:
                    suffix = ObdeVio.MultiLanguage.GetText(30856);
                    break;
                case FullCycleEnum.JianXi:
                    suffix = ObdeVio.MultiLanguage.GetText(30857);
                    break;
            }

            return suffix;
        }

        /// <summary>
        /// 创建单个阶次统计信号
        /// </summary>
        /// <param name="orderSignal"></param>
        private void CreateOrderStatSignals(Algorithm.Signal orderSignal, Algorithm.Signal fullCycleSignal, Algorithm.Signal timeSignal)
        {
            List<StatSignal> lstSSignal = new List<StatSignal>();

            // The loop variable is named fullCycleEnum but holds BodeEnum values.
            foreach (BodeEnum fullCycleEnum in Enum.GetValues(typeof(BodeEnum)))
            {
                StatSignal statSignal = StatSignal.CreateStatSignal<StatSignal>(orderSignal, fullCycleEnum);
                // The name uses the full-cycle signal's name, not the order signal's, so order
                // stats take the same channel name as the full-cycle stats.
                string strSignalName = fullCycleSignal.GetName() + "_" + this.GetOrderSuffix(fullCycleEnum);
                statSignal.ChangeSignalName(strSignalName);

                lstSSignal.Add(statSignal);
            }

            OrderSignalData sd = new OrderSignalData(orderSignal, timeSignal, lstSSignal);

            this.m_lstOrderStatSignal.Add(sd);
         }

        private string GetOrderSuffix(BodeEnum be)
        {
            string suffix = "";

            // An unlisted BodeEnum value gives an empty suffix, so the name ends in "_".
            switch (be)
            {
                case BodeEnum.TopValueX1:
                    suffix = ObdeVio.MultiLanguage.GetText(30858);
                    break;
                case BodeEnum.FuZhiX1:
                    suffix = ObdeVio.MultiLanguage.GetText(30859);
                    break;
                case BodeEnum.XiangWeiX1:
                    suffix = ObdeVio.MultiLanguage.GetText(30860);
                    break;
            }

            return suffix;
        }


        /// <summary>
        ///  获取所有统计信号
        /// </summary>
        /// <returns></returns>
        public List<StatSignal> GetAllStatSignals()
        {
            // Full-cycle stat signals come first, then order stat signals, each group in channel
            // order.
            List<StatSignal> lstStatSignal = new List<StatSignal>();

            foreach (SignalData signalData in this.m_lstFullCycleStatSignal)
            {
                lstStatSignal.AddRange(signalData.m_lstStatSignal);
            }

            foreach (SignalData signalData in this.m_lstOrderStatSignal)
            {
                lstStatSignal.AddRange(signalData.m_lstStatSignal);
            }

            return lstStatSignal;
        }

        private void ResetStatSignalsBuffer()
        {
            foreach (SignalData signalData in this.m_lstFullCycleStatSignal)
            {
                signalData.ResetStatSignalsBuffer();
            }

            foreach (SignalData signalData in this.m_lstOrderStatSignal)
            {
                signalData.ResetStatSignalsBuffer();
            }
        }

        /// <summary>
        ///  获取所有选择信号的阶次统计信号
        /// </summary>
        /// <param name="lstSelectStatSiganl"></param>
        /// <returns></returns>
        public List<OrderSignalData> GetOrderSignalDatas(List<Signal> lstSelectStatSiganl)
        {
            List<OrderSignalData> lstSData = new List<OrderSignalData>();

            // For each selected signal, the first order entry whose stat list contains it is taken
            // once; signals in no order entry add nothing. Selecting two channel-1 stats and then
            // one channel-0 stat returns [channel 1, channel 0].
            foreach (Signal signal in lstSelectStatSiganl)
            {
                foreach (OrderSignalData d in this.m_lstOrderStatSignal)
                {
                    List<StatSignal> lstOrderSignal = d.m_lstStatSignal;

                    if (lstOrderSignal.Contains(signal))
                    {
                        if (lstSData.Contains(d))
                        {
                            break;
                        }
                        else
                        {
                            lstSData.Add(d);
                            break;
                        }
                    }
                }
            }

            return lstSData;
        }

        public List<OrderSignalData> GetAllOrderSignalDatas()
        {
            // The internal list itself is returned, so a later CreateSignals or Dispose empties
            // the list the caller holds.
            return this.m_lstOrderStatSignal;
        }

        public void Dispose()
        {
            // Buffers are reset before the lists are cleared, since after clearing the entries can
            // no longer be reached.
            this.ResetStatSignalsBuffer();

            this.m_lstFullCycleStatSignal.Clear();
            this.m_lstOrderStatSignal.Clear();
        }
    }
}
