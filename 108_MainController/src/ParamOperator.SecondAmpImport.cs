/*
 * Applies imported channel settings, given as pressure rows and temperature rows, to the input and
 * output hardware channels of the online group, and builds a text report of every row that was
 * rejected or could not be fully applied. LoadSecondAmpAllParamExcel first stops sampling and
 * clears the detail text on every channel in both lists. It then reports the rows the caller has
 * already rejected. Next it matches each pressure row and then each temperature row to a channel.
 * On input channels it writes through m_HardwareUser and reads each value back to check it. On
 * output (NI) channels it sets fields in memory and saves them with ChangeOutChannelInfo. Finally
 * it sets the use flags of the input channels, sets up the hardware, clears m_IsChannelParamChange
 * and returns the report in message, which IsChannelParamChange and SetChannelParamChange read and
 * write.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Text;

namespace MainController
{
    public partial class ParamOperator : Common.IParamOperator
    {
        /// <summary>
        /// Only sisPressInfo and sisTempInfo rows are written to channels; the other five lists
        /// hold rows the caller has already rejected, and they appear only as lines in the report.
        /// All lists must be non-null, though the inner lists of _lstlstSameSensorIdInfo may be
        /// empty. The method returns false only when both data lists are empty. It returns true
        /// both on success and when an exception is caught, and in the second case message holds
        /// the exception text.
        /// </summary>
        private bool LoadSecondAmpAllParamExcel(List<MSOffice.MeasureTempChanInfo> sisPressInfo, List<MSOffice.MeasureTempChanInfo> sisTempInfo, List<MSOffice.MeasureTempChanInfo> otherInfo, List<MSOffice.MeasureTempChanInfo> _lstNotFeatchDemarcateInfo, List<MSOffice.MeasureTempChanInfo> _lstNotFeatchDataCollectInfo, List<MSOffice.MeasureTempChanInfo> lstParamInfo, List<List<MSOffice.MeasureTempChanInfo>> _lstlstSameSensorIdInfo,out string message)
        {
            // message is an out parameter, so it gets a value before anything can throw; each exit
            // path later overwrites it.
            message = "";
            // Collects one use-flag entry per input channel: status 1 for each channel a row was
            // matched to, and status 0, added in the final pass, for the rest. The whole list goes
            // to ChangeChannelUseFlag in one call.
            List<Channel.Channel_Key_Value> lstChamgeInfo = new List<Channel.Channel_Key_Value>();
            try
            {
                // Sampling is stopped before any parameter is written. It is restarted on the
                // success path near the end and on the early return below, and the catch block
                // does not restart it.
                this.m_MainConroller.StopSample(false);
                // With no data rows there is nothing to apply, so the rejected-row lists are not
                // reported at all; message becomes text 1309 and false is returned.
                if (sisPressInfo.Count == 0 && sisTempInfo.Count == 0)
                {
                    message = ObdeVio.MultiLanguage.GetText(1309);
                    m_MainConroller.ScopSample();
                    return false;
                }
                // GetFeachIndex later returns positions in id lists built from these two lists,
                // and those positions index these lists directly. Both lists must therefore keep
                // their order for the whole method.
                List<Channel.HardChannel> lstInChannel = this.m_OnlineGroupChannelManage.GetChannelBaseChannelStyle(Channel.CHANNEL_STYLE.CS_UNKNOW);
                List<Channel.HardChannel> lstOutChannel = this.m_OnlineGroupChannelManage.GetAllOutDataChannel();
                // Records each input channel that received a row, so the final pass can find the
                // input channels that received none.
                List<Channel.HardChannel> changeChannelList = new List<Channel.HardChannel>();
                // Parameter 108 is cleared on every input channel before the import. Matched
                // channels get it set again to the row's signal detail, so unmatched channels end
                // up with an empty value.
                List<Channel.Channel_Key> listInkey = new List<Channel.Channel_Key>();
                for (int i = 0; i < lstInChannel.Count; i++)
                {
                    Channel.Channel_Key key = new Channel.Channel_Key(lstInChannel[i]);
                    listInkey.Add(key);
                }
                m_HardwareUser.ModifyParam(listInkey, 108, "", false);
                // Output channels get the same reset: m_cDetail is blanked in memory and the whole
                // list is saved with one ChangeOutChannelInfo call.
                for (int i = 0; i < lstOutChannel.Count; i++)
                {
                    Channel.HardChannel channel = lstOutChannel[i];
                    channel.m_cDetail = "";
                }
                m_HardwareUser.ChangeOutChannelInfo(lstOutChannel);


                List<int> inMachineIdList;
                List<int> inChannelIdList;
                List<int> outMachineIdList;
                List<int> outChannelIdList;
                // The machine-id and channel-id lists for inputs and outputs are what
                // GetFeachIndex searches. The index it returns is used on lstInChannel or
                // lstOutChannel, so each pair of id lists must line up with its channel list
                // position by position.
                GetMachineChannelIdList(lstInChannel, out inMachineIdList,out inChannelIdList);
                GetMachineChannelIdList(lstOutChannel, out outMachineIdList, out outChannelIdList);
                // Defaults to 25 and is replaced by localized text 1404 only if that text parses
                // as a positive integer. For example, "40" gives 40, while "0", "-3" or an empty
                // text keep 25. The value goes to every AppendString and AppendNewLine call.
                int differentPointCount = 25;
                string diffstr = ObdeVio.MultiLanguage.GetText(1404);
                int diffnum;
                if (!String.IsNullOrEmpty(diffstr) && int.TryParse(diffstr, out diffnum) && 
                    diffnum > 0)
                { 
                    differentPointCount = diffnum;
                }
                // Only AppendNewLine takes curPoint by reference and can update it; each
                // AppendString call gets a copy of the current value.
                int curPoint = 0;//当前位置
                StringBuilder strBuilder = new StringBuilder();

                #region 保存未查到数据

                // Each rejected group is written as one report line: every row's signal detail and
                // a colon, then the group's text (1310 here) once, then a line break. An empty
                // group writes nothing, not even its text.
                foreach (MSOffice.MeasureTempChanInfo tempChnInfo in otherInfo)
                {
                    //没有查到信息
                    string warningInfo = tempChnInfo.GetSignalDetail() + ":";
                    AppendString(strBuilder, warningInfo, curPoint, differentPointCount);
                }
                if (otherInfo.Count > 0)
                {
                    AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1310), curPoint, differentPointCount);
                    AppendNewLine(strBuilder, ref curPoint, differentPointCount);
                }
                // Same one-line layout for the second rejected group, closed by text 1311.
                foreach (MSOffice.MeasureTempChanInfo tempChnInfo in _lstNotFeatchDemarcateInfo)
                {
                    string warningInfo = tempChnInfo.GetSignalDetail() + ":";
                    AppendString(strBuilder, warningInfo, curPoint, differentPointCount);
                }
                if (_lstNotFeatchDemarcateInfo.Count > 0)
                {
                    //没有在标定范围内
                    AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1311), curPoint, differentPointCount);
                    AppendNewLine(strBuilder, ref curPoint, differentPointCount);
                }
                // Same one-line layout for the third rejected group, closed by text 1312.
                foreach (MSOffice.MeasureTempChanInfo tempChnInfo in _lstNotFeatchDataCollectInfo)
                {
                    string warningInfo = tempChnInfo.GetSignalDetail() + ":";
                    AppendString(strBuilder, warningInfo, curPoint, differentPointCount);
                }
                if (_lstNotFeatchDataCollectInfo.Count > 0)
                {
                    //没有在采集范围内
                    AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1312), curPoint, differentPointCount);
                    AppendNewLine(strBuilder, ref curPoint, differentPointCount);
                }
                // Same one-line layout for the fourth rejected group, closed by text 1313.
                foreach (MSOffice.MeasureTempChanInfo tempChnInfo in lstParamInfo)
                {
                    string warningInfo = tempChnInfo.GetSignalDetail() + ":";
                    AppendString(strBuilder, warningInfo, curPoint, differentPointCount);
                }
                if (lstParamInfo.Count > 0)
                {
                    //量程、灵敏度、系数、位置补偿为0或者空
                    AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1313), curPoint, differentPointCount);
                    AppendNewLine(strBuilder, ref curPoint, differentPointCount);
                }
                // Each inner list is its own group and gets its own line ending in text 1314.
                // Empty inner lists are skipped so that no line holds only that text.
                foreach (List<MSOffice.MeasureTempChanInfo> lstSameSensorIdInfo in _lstlstSameSensorIdInfo)
                {
                    if (lstSameSensorIdInfo.Count == 0)
                    {
                        continue;
                    }
                    foreach (MSOffice.MeasureTempChanInfo tempChnInfo in lstSameSensorIdInfo)
                    {
                        string warningInfo = tempChnInfo.GetSignalDetail() + ":";
                        AppendString(strBuilder, warningInfo, curPoint, differentPointCount);
                    }
                    //以下传感器ID相同
                    AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1314), curPoint, differentPointCount);
                    AppendNewLine(strBuilder, ref curPoint, differentPointCount);
                }
                #endregion

                // The progress tip changes to text 1315 for pressure rows, then 1326 for
                // temperature rows and 1331 for the final pass. It is hidden at the end, or in the
                // catch block.
                m_MainConroller.ShowTip(ObdeVio.MultiLanguage.GetText(1315), false);
                // For each pressure row, the loop finds its channel, checks that the channel has
                // an online signal, resolves the measure type, and then takes the input or the
                // output path. A row whose MeasureName GetMeasureTypeID does not resolve is passed
                // over without any report line. Its input channel, if any, is then never added to
                // changeChannelList and ends with use status 0.
                foreach (MSOffice.MeasureTempChanInfo chnInfo in sisPressInfo)
                {
                    bool bGetIndex = false;
                    Channel.HardChannel hardChannel = null;
                    string nEndStr = chnInfo.GetSignalDetail() + ":";
                    int nHardChannelIndex   = 0;
                    int nNIOutIndex = 0;
                    //查找传感器ID是的第二放大器序号，如果没有找到，报错，跳到下一个；
                    if (chnInfo.IsNIChannel)
                    {
                        // NI rows are looked up among the output channel ids and index
                        // lstOutChannel; all other rows are looked up among the input ids and
                        // index lstInChannel. The boolean argument selects the NI lookup.
                        bGetIndex = MSOffice.SecondAmpExtension.GetFeachIndex(chnInfo, true, outMachineIdList, outChannelIdList,
                            out nNIOutIndex);
                        if (bGetIndex)
                        {
                            hardChannel = lstOutChannel[nNIOutIndex];
                        }
                    }
                    else
                    {
                        bGetIndex = MSOffice.SecondAmpExtension.GetFeachIndex(chnInfo, false, inMachineIdList, inChannelIdList,
                            out nHardChannelIndex);
                        if (bGetIndex)
                        {
                            hardChannel = lstInChannel[nHardChannelIndex];
                        }
                    }
                    // A row with no matching channel gets its own line: its detail, text 1316 and
                    // a line break. The loop then moves to the next row.
                    if (!bGetIndex)
                    {
                        AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                        AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1316), curPoint, differentPointCount);
                        AppendNewLine(strBuilder, ref curPoint, differentPointCount);
                        continue;
                    }

                    //sisInfo为数据库中未经过比例系数转换的数据
                    Algorithm.Signal sisInfo = ((Algorithm.AnalysisTime)m_MainConroller.GetOnlineAnalysisTime()).GetSignalBaseHardChannel(hardChannel);
                    if (sisInfo == null)
                    {
                        AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                        AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1317), curPoint, differentPointCount);
                        AppendNewLine(strBuilder, ref curPoint, differentPointCount);
                       continue;
                    }
                    // dirty records whether this row's detail prefix has already gone into the
                    // report. The first failed check writes the prefix and sets dirty, so later
                    // failures add only their own text. A line break follows only if something was
                    // written.
                    bool dirty = false;
                    int nIndex = 0;//第二放大器系列里面的测试类型
                    // nIndex is the numeric measure type for the row's MeasureName, compared below
                    // with hardChannel.MeasureType.
                    bool bIndex = Channel.IniCfgQuery.GetMeasureTypeID(chnInfo.MeasureName, out nIndex);
                    if (bIndex)
                    {
                        if (!chnInfo.IsNIChannel)
                        {
                            // Input path. The channel gets the row's detail through parameter 108,
                            // is marked with use status 1 and is added to changeChannelList before
                            // any check runs. If the measure-type write below fails and the row is
                            // dropped, the channel still stays in use.
                            m_HardwareUser.ModifyParam(new Channel.Channel_Key(hardChannel), 108, chnInfo.GetSignalDetail(), false);
                            Channel.Channel_Key_Value cKeyValue = new Channel.Channel_Key_Value(hardChannel);
                            cKeyValue.m_bStatus = 1;
                            lstChamgeInfo.Add(cKeyValue);
                            changeChannelList.Add(hardChannel);
                            // The measure type is set through parameter 4, using the name rather
                            // than nIndex, and then read back. If the value read back differs from
                            // the name, the row gets text 1397 formatted with the name and a line
                            // break. The row then ends, and none of its later parameters are
                            // written.
                            if (hardChannel.MeasureType != nIndex)
                            {
                                m_HardwareUser.ModifyParam(hardChannel, 4,
                                    chnInfo.MeasureName, false);
                                string curParamValue = m_HardwareUser.GetParamValue(hardChannel, 4);
                                if (curParamValue != chnInfo.MeasureName)
                                {
                                    //修改测量量类型失败
                                    dirty = true;
                                    string warningInfo = string.Format(ObdeVio.MultiLanguage.GetText(1397), chnInfo.MeasureName);
                                    AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                                    AppendString(strBuilder, warningInfo, curPoint, differentPointCount);
                                    AppendNewLine(strBuilder, ref curPoint, differentPointCount);
                                    continue;
                                }
                            }
                            // The remaining parameters follow one pattern: compare, write only if
                            // different, read back and compare again as strings. Equality is
                            // exact, so the row must hold the value in the same text form the read
                            // returns. For example, if a row gives "10.0" and the read returns
                            // "10", text 1319 is reported.
                            string paramsValue = m_HardwareUser.GetParamValue(hardChannel, 90);
                            if (paramsValue != chnInfo.Rand)
                            {
                                m_HardwareUser.ModifyParam(hardChannel, 90, chnInfo.Rand, false);
                                paramsValue = m_HardwareUser.GetParamValue(hardChannel, 90);
                                if (paramsValue != chnInfo.Rand)
                                {
                                    if (!dirty)
                                    {
                                        AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                                        dirty = true;
                                    }
                                    AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1319),
                                        curPoint, differentPointCount);
                                }
                            }
                            // Parameter 35 is written only when IsShowParamList says it applies to
                            // this instrument, interface and measure type, it has selectable
                            // values, and the row is neither a voltage nor an IEPE channel. Its
                            // current value comes from the text of m_cBridgeVoltage rather than
                            // from reading parameter 35.
                            bool isShow = m_HardwareUser.IsShowParamList(
                                hardChannel.m_nInstrumentType, hardChannel.m_nInterfaceType,
                                hardChannel.MeasureType, 35);
                            List<string> bridgevalues =
                                m_HardwareUser.GetParamSelectValue(hardChannel, 35);

                            if (isShow && (bridgevalues != null && bridgevalues.Count > 0)
                                && (!chnInfo.IsVltChn)
                                && !chnInfo.IsIEPE)
                            {
                                if (hardChannel.m_AmplifierInfo.m_cBridgeVoltage.ToString() !=
                                    chnInfo.BridgePress)
                                {
                                    m_HardwareUser.ModifyParam(hardChannel, 35,
                                        chnInfo.BridgePress, false);
                                    paramsValue = m_HardwareUser.GetParamValue(hardChannel, 35);
                                    if (paramsValue != chnInfo.BridgePress)
                                    {
                                        if (!dirty)
                                        {
                                            AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                                            dirty = true;
                                        }
                                        AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1320),
                                            curPoint, differentPointCount);
                                    }
                                }
                            }
                            // Parameter 12 is written only when all of these hold: it applies, the
                            // row has IsReadChnParam, the row's InputMode is non-empty and differs
                            // from the text of m_cSignalInputMode, and BlowUpMacWorkType differs
                            // from text 18115.
                            bool bShowParam = m_HardwareUser.IsShowParamList(
                                hardChannel.m_nInstrumentType, hardChannel.m_nInterfaceType,
                                hardChannel.MeasureType, 12);
                            if (bShowParam && chnInfo.IsReadChnParam && hardChannel.m_cSignalInputMode.ToString()
                                != chnInfo.InputMode && !string.IsNullOrEmpty(chnInfo.InputMode)
                                && chnInfo.BlowUpMacWorkType != ObdeVio.MultiLanguage.GetText(18115))
                            {
                                //Excel中测量类型。压力=压力，压差=压差，力=ForceInput
                                //通讯中测量类型。压力=Press_IEPE，压差=DIF_IEPE，力=差分IEPE
                                string strInputMode = chnInfo.InputMode;
                                m_HardwareUser.ModifyParam(hardChannel, 12, strInputMode, false);
                                paramsValue = m_HardwareUser.GetParamValue(hardChannel, 12);
                                // When the row asks for "Press_IEPE", that value is written and
                                // then overwritten with "DIF_IEPE". The read-back check compares
                                // against "DIF_IEPE", so the channel ends with that value.
                                if (strInputMode == "Press_IEPE")
                                {
                                    strInputMode = "DIF_IEPE";
                                    m_HardwareUser.ModifyParam(hardChannel, 12, strInputMode, false);
                                    paramsValue = m_HardwareUser.GetParamValue(hardChannel, 12);                          
                                }
                                if(paramsValue != strInputMode)
                                {
                                    if (!dirty)
                                    {
                                        AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                                        dirty = true;
                                    }
                                    AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1321),
                                        curPoint, differentPointCount);
                                }
                            }
                            // Unlike most checks here, parameter 14 is compared against the value
                            // read from the hardware, not a channel field. It is written only with
                            // IsReadChnParam and a non-empty Filter.
                            paramsValue = m_HardwareUser.GetParamValue(hardChannel, 14);
                            if (chnInfo.IsReadChnParam && paramsValue != chnInfo.Filter && !string.IsNullOrEmpty(chnInfo.Filter))
                            {
                                m_HardwareUser.ModifyParam(hardChannel, 14, chnInfo.Filter, false);
                                paramsValue = m_HardwareUser.GetParamValue(hardChannel, 14);
                                if (paramsValue != chnInfo.Filter)
                                {
                                    if (!dirty)
                                    {
                                        AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                                        dirty = true;
                                    }
                                    AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1322),
                                        curPoint, differentPointCount);
                                }
                            }
                            // Parameter 10 is compared against the text of m_cUpFrequency. Unlike
                            // parameter 11 below, it has no IsShowParamList or selectable-value
                            // condition.
                            if (chnInfo.IsReadChnParam && hardChannel.m_AmplifierInfo.m_cUpFrequency.ToString() !=
                                chnInfo.UpFreq && !string.IsNullOrEmpty(chnInfo.UpFreq))
                            {
                                m_HardwareUser.ModifyParam(hardChannel, 10, chnInfo.UpFreq, false);
                                paramsValue = m_HardwareUser.GetParamValue(hardChannel, 10);
                                if (paramsValue != chnInfo.UpFreq)
                                {
                                    if (!dirty)
                                    {
                                        AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                                        dirty = true;
                                    }
                                    AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1323),
                                        curPoint, differentPointCount);
                                }
                            }
                            // Parameter 11 is written only when it applies, has selectable values,
                            // the row has IsReadChnParam, and a non-empty DownFreq differs from
                            // the text of m_cDnFrequency.
                            bool bShowUpFrq = m_HardwareUser.IsShowParamList(
                                hardChannel.m_nInstrumentType, hardChannel.m_nInterfaceType,
                                hardChannel.MeasureType, 11);
                            List<string> vhgValues =
                                m_HardwareUser.GetParamSelectValue(hardChannel, 11);

                            if (bShowUpFrq && (vhgValues != null && vhgValues.Count > 0) &&
                                chnInfo.IsReadChnParam && hardChannel.m_AmplifierInfo.m_cDnFrequency.ToString() != chnInfo.DownFreq &&
                                !String.IsNullOrEmpty(chnInfo.DownFreq))
                            {
                                m_HardwareUser.ModifyParam(hardChannel, 11, chnInfo.DownFreq.ToString(), false);
                                paramsValue = m_HardwareUser.GetParamValue(hardChannel, 11);
                                if (paramsValue != chnInfo.DownFreq)
                                {
                                    if (!dirty)
                                    {
                                        AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                                        dirty = true;
                                    }
                                    AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1324),
                                        curPoint, differentPointCount);
                                }
                            }
                            // For rows that are neither voltage nor IEPE, parameter 102 is written
                            // without a prior comparison and then read back. A mismatch reports
                            // text 1325.
                            if (!chnInfo.IsVltChn && !chnInfo.IsIEPE)
                            {
                                m_HardwareUser.ModifyParam(hardChannel, 102, chnInfo.BlowUpMacWorkType, false);
                                paramsValue = m_HardwareUser.GetParamValue(hardChannel, 102);
                                if (paramsValue != chnInfo.BlowUpMacWorkType)
                                {
                                    if (!dirty)
                                    {
                                        AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                                        dirty = true;
                                    }
                                    AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1325),
                                        curPoint, differentPointCount);
                                }
                            }
                            // Closes the row's report line only if one of the checks above wrote
                            // to it.
                            if (dirty)
                            {
                                AppendNewLine(strBuilder, ref curPoint, differentPointCount);
                            }
                            // Parameters 95 and 96 take slope and intercept as text and are not
                            // read back, so they add nothing to the report.
                            m_HardwareUser.ModifyParam(hardChannel, 95, chnInfo.SensorSlope.ToString(), false);
                            m_HardwareUser.ModifyParam(hardChannel, 96, chnInfo.SensorInter.ToString(), false);
                            // Parameter 230 gets the row's blow-up channel id when one is given.
                            // Otherwise "-1" is written only if the channel currently has a repair
                            // id other than -1, so channels already at -1 are left alone.
                            string blowuId = chnInfo.GetBlowUpChannelId();
                            if (!String.IsNullOrEmpty(blowuId))
                            {
                                m_HardwareUser.ModifyParam(hardChannel, 230, blowuId, false);
                            }
                            else if(hardChannel.m_nRepairChannelID != -1)
                            {
                                m_HardwareUser.ModifyParam(hardChannel, 230, "-1", false);
                            }
                        }
                        else
                        {
                            // Output (NI) path. Fields are changed on the HardChannel object and
                            // saved by one ChangeOutChannelInfo call. These channels never enter
                            // lstChamgeInfo or changeChannelList.
                            hardChannel.m_cDetail = chnInfo.GetSignalDetail();
                            if (hardChannel.MeasureType != nIndex)
                            {
                                // The new measure type is set together with its default meterage
                                // from the configuration query.
                                hardChannel.SetMeasureType(nIndex, Channel.IniCfgQuery.GetMeasureTypeDefaultMeterage(nIndex));
                            }
                            float fltvalue = 0;
                            // m_fltFullValue changes only if Rand parses as a float; otherwise
                            // fltvalue stays 0 for the later check. For example, if Rand is "abc"
                            // and the old full value is 100, the difference is 100 and text 1319
                            // is reported. With an old value of 0, nothing is reported.
                            if (Single.TryParse(chnInfo.Rand, out fltvalue))
                            {
                                hardChannel.m_fltFullValue = fltvalue;
                            }
                            // The intercept, slope and both plus values apply only when
                            // m_MeasureInfo is an OutMeasureChnParam. Otherwise they are left out
                            // without a report line.
                            Channel.OutMeasureChnParam outparam = hardChannel.m_MeasureInfo as Channel.OutMeasureChnParam;
                            if (outparam != null)
                            {
                                outparam.m_fltIntercept = chnInfo.SensorInter;
                                outparam.m_fltSlope = chnInfo.SensorSlope;
                                outparam.m_fltPrefixPlus = chnInfo.PrefixPlus;
                                outparam.m_fltPostPuls = chnInfo.PostPlus;
                            }
                            string blowuId = chnInfo.GetBlowUpChannelId();
                            if (!String.IsNullOrEmpty(blowuId))
                            {
                                // A non-empty id is converted with ToShort. An empty id resets the
                                // repair id to -1 only when it is not already -1.
                                hardChannel.m_nRepairChannelID = ObdeVio.ExtFun.ToShort(blowuId);
                            }
                            else if (hardChannel.m_nRepairChannelID != -1)
                            {
                                hardChannel.m_nRepairChannelID = -1;
                            }
                            // Bridge voltage for measure type 152 is stored twice: as the gear the
                            // text gives when it is a whole number (otherwise 0), and as a number
                            // parsed from that text. The last character is dropped before
                            // parsing, for example "10V" becomes 10. A one-character value gives
                            // an empty string, the parse fails, and the number becomes 0.
                            if (nIndex == 152 && !String.IsNullOrEmpty(chnInfo.BridgePress))
                            {
                                Int32.TryParse(chnInfo.BridgePress, out hardChannel.m_AmplifierInfo.m_cBridgeVoltage);
                                string bridgeValue = chnInfo.BridgePress.Substring(0, chnInfo.BridgePress.Length - 1);
                                Single.TryParse(bridgeValue, out hardChannel.m_AmplifierInfo.m_fltBridgeVoltageValue);
                            }
                            //保存修改内容；
                            m_HardwareUser.ChangeOutChannelInfo(hardChannel);
                            // After saving, the channel object is checked against the request.
                            // Unlike the input path, each mismatch here writes the detail prefix
                            // itself before its text. This first check reports 1397 when the
                            // measure type differs from nIndex.
                            if (nIndex != hardChannel.MeasureType)
                            {
                                dirty = true;
                                string warningInfo = string.Format(ObdeVio.MultiLanguage.GetText(1397), chnInfo.MeasureName);
                                AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                                AppendString(strBuilder, warningInfo, curPoint, differentPointCount);
                            }

                            // Uses a tolerance of 1e-10. When Rand parsed, the field was just set
                            // to fltvalue, so the difference is normally zero; the check mainly
                            // reports when the parse failed and the old full value is not 0.
                            if (Math.Abs(hardChannel.m_fltFullValue - fltvalue) > 0.0000000001)
                            {
                                dirty = true;
                                AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                                AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1319),
                                    curPoint, differentPointCount);
                            }
                            // The row's BlowUpChannelName must match the name derived from the
                            // channel's repair id. With repair id -1, any non-empty name counts as
                            // different. Otherwise the name must equal
                            // GetBlowUpChannelNameByRepairId's result. A mismatch reports text
                            // 1394.
                            bool isDiff = false;
                            if (hardChannel.m_nRepairChannelID == -1)
                            {
                                if (chnInfo.BlowUpChannelName != "")
                                {
                                    isDiff = true;
                                }
                            }
                            else if (chnInfo.BlowUpChannelName != 
                                MSOffice.MeasureTempChanInfo.GetBlowUpChannelNameByRepairId(hardChannel.m_nRepairChannelID))
                            {
                                isDiff = true;
                            }
                            if (isDiff)
                            {
                                dirty = true;
                                AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                                AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1394),
                                        curPoint, differentPointCount);
                            }
                            // Ends this output row's report line only when one of the three checks
                            // above wrote to it.
                            if (dirty)
                            {
                                AppendNewLine(strBuilder, ref curPoint, differentPointCount);
                            }
                        }
                    }
                }
                // The temperature loop matches channels and reports failures the same way, using
                // texts 1327 and 1328. Its input path has no bridge-voltage, 102, slope or
                // intercept writes, and adds the integral parameter 8 and parameters 97 to 100.
                // Its output path sets initial values only for type 153 and sets no intercept,
                // slope or bridge voltage.
                m_MainConroller.ShowTip(ObdeVio.MultiLanguage.GetText(1326), false);
                foreach (MSOffice.MeasureTempChanInfo chnInfo in sisTempInfo)
                {

                    bool bGetIndex = false;
                    Channel.HardChannel hardChannel = null;
                    string nEndStr = chnInfo.GetSignalDetail() + ":";
                     int nHardChannelIndex    = 0;
                     int nNIOutIndex = 0;
                    //查找传感器ID是的第二放大器序号，如果没有找到，报错，跳到下一个；
                    if (chnInfo.IsNIChannel)
                    {
                        bGetIndex = MSOffice.SecondAmpExtension.GetFeachIndex(chnInfo, true, outMachineIdList, outChannelIdList,
                            out nNIOutIndex);
                        if (bGetIndex)
                        {
                            hardChannel = lstOutChannel[nNIOutIndex];
                        }
                    }
                    else
                    {
                        bGetIndex = MSOffice.SecondAmpExtension.GetFeachIndex(chnInfo, false, inMachineIdList, inChannelIdList,
                            out nHardChannelIndex);
                        if (bGetIndex)
                        {
                            hardChannel = lstInChannel[nHardChannelIndex];
                        }
                    }
                    if (!bGetIndex)
                    {
                        AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                        AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1327), curPoint, differentPointCount);
                        AppendNewLine(strBuilder, ref curPoint, differentPointCount);
                        continue;
                    }
                    Algorithm.Signal sisInfo = ((Algorithm.AnalysisTime)m_MainConroller.GetOnlineAnalysisTime()).GetSignalBaseHardChannel(hardChannel);
                    //下面代码保证导入的参数即使不全也不会有问题
                    if (sisInfo == null)
                    {
                        AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                        AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1328), 
                            curPoint, differentPointCount);
                        AppendNewLine(strBuilder, ref curPoint, differentPointCount);
                       continue;
                    }
                    // Resolved the same way as for pressure rows; an unresolved name again drops
                    // the row without a report line.
                    int nIndex = 0;//第二放大器系列里面的测试类型
                    bool bIndex = Channel.IniCfgQuery.GetMeasureTypeID(chnInfo.MeasureName, out nIndex);
                    if (bIndex)
                    {
                        // Declared inside the resolved-type block here, but used the same way as
                        // in the pressure loop.
                        bool dirty = false;  

                        if (!chnInfo.IsNIChannel)
                        {
                            // Same opening as the pressure input path: detail, use status 1 and a
                            // changeChannelList entry, all before the measure-type check.
                            m_HardwareUser.ModifyParam(new Channel.Channel_Key(hardChannel), 108, chnInfo.GetSignalDetail(), false);
                            Channel.Channel_Key_Value cKeyValue = new Channel.Channel_Key_Value(hardChannel);
                            cKeyValue.m_bStatus = 1;
                            lstChamgeInfo.Add(cKeyValue);
                            changeChannelList.Add(hardChannel);
                            // As in the pressure loop, a failed measure-type change reports text
                            // 1397 and ends the row before any later parameter is touched.
                            if (hardChannel.MeasureType != nIndex)
                            {
                                m_HardwareUser.ModifyParam(hardChannel, 4,
                                    chnInfo.MeasureName, false);
                                string curParamValue = m_HardwareUser.GetParamValue(hardChannel, 4);
                                if (curParamValue != chnInfo.MeasureName)
                                {
                                    //修改测量量类型失败
                                    dirty = true;
                                    string warningInfo = string.Format(ObdeVio.MultiLanguage.GetText(1397), chnInfo.MeasureName);
                                    AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                                    AppendString(strBuilder, warningInfo, curPoint, differentPointCount);
                                    AppendNewLine(strBuilder, ref curPoint, differentPointCount);
                                    continue;
                                }
                            }
                            string paramsValue = m_HardwareUser.GetParamValue(hardChannel, 90);
                            if (paramsValue != chnInfo.Rand)
                            {
                                m_HardwareUser.ModifyParam(hardChannel, 90, chnInfo.Rand, false);
                                paramsValue = m_HardwareUser.GetParamValue(hardChannel, 90);
                                if (paramsValue != chnInfo.Rand)
                                {
                                    if (!dirty)
                                    {
                                        AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                                        dirty = true;
                                    }
                                    AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1319),
                                        curPoint, differentPointCount);
                                }
                            }
                            // For temperature rows, parameter 12 also needs selectable values.
                            // There is no "Press_IEPE" substitution and no BlowUpMacWorkType
                            // condition.
                            bool bShowParam = m_HardwareUser.IsShowParamList(
                                hardChannel.m_nInstrumentType, hardChannel.m_nInterfaceType,
                                hardChannel.MeasureType, 12);
                            List<string> lststrInputMode = m_HardwareUser.GetParamSelectValue(hardChannel, 12);

                            if (bShowParam && lststrInputMode != null && lststrInputMode.Count > 0)
                            {
                                if (chnInfo.IsReadChnParam && hardChannel.m_cSignalInputMode.ToString() != chnInfo.InputMode && !string.IsNullOrEmpty(chnInfo.InputMode))
                                {
                                    m_HardwareUser.ModifyParam(hardChannel, 12, chnInfo.InputMode, false);
                                    paramsValue = m_HardwareUser.GetParamValue(hardChannel, 12);
                                    if (paramsValue != chnInfo.InputMode)
                                    {
                                        if (!dirty)
                                        {
                                            AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                                            dirty = true;
                                        }
                                        AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1321),
                                            curPoint, differentPointCount);
                                    }
                                }
                            }
                            // Same read, compare and write pattern as for pressure rows, reporting
                            // text 1322 on mismatch.
                            paramsValue = m_HardwareUser.GetParamValue(hardChannel, 14);
                            if (chnInfo.IsReadChnParam && paramsValue != chnInfo.Filter && !string.IsNullOrEmpty(chnInfo.Filter))
                            {
                                m_HardwareUser.ModifyParam(hardChannel, 14, chnInfo.Filter, false);
                                paramsValue = m_HardwareUser.GetParamValue(hardChannel, 14);
                                if (paramsValue != chnInfo.Filter)
                                {
                                    if (!dirty)
                                    {
                                        AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                                        dirty = true;
                                    }
                                    AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1322),
                                        curPoint, differentPointCount);
                                }
                            }
                            // Same as the pressure path: compared against the text of
                            // m_cUpFrequency, with no IsShowParamList condition.
                            if (chnInfo.IsReadChnParam && hardChannel.m_AmplifierInfo.m_cUpFrequency.ToString() !=
                                chnInfo.UpFreq && !string.IsNullOrEmpty(chnInfo.UpFreq))
                            {
                                m_HardwareUser.ModifyParam(hardChannel, 10, chnInfo.UpFreq, false);
                                paramsValue = m_HardwareUser.GetParamValue(hardChannel, 10);
                                if (paramsValue != chnInfo.UpFreq)
                                {
                                    if (!dirty)
                                    {
                                        AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                                        dirty = true;
                                    }
                                    AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1323),
                                        curPoint, differentPointCount);
                                }
                            }
                            // Same conditions as the pressure path for parameter 11, reporting
                            // text 1324.
                            bool bShowDndFrq = m_HardwareUser.IsShowParamList(
                                hardChannel.m_nInstrumentType, hardChannel.m_nInterfaceType,
                                hardChannel.MeasureType, 11);
                            List<string> vhgValues = m_HardwareUser.GetParamSelectValue(hardChannel,
                                11);
                            if (bShowDndFrq && vhgValues != null && vhgValues.Count > 0 && chnInfo.IsReadChnParam &&
                                hardChannel.m_AmplifierInfo.m_cDnFrequency.ToString() != chnInfo.DownFreq &&
                                !string.IsNullOrEmpty(chnInfo.DownFreq))
                            {
                                m_HardwareUser.ModifyParam(hardChannel, 11, chnInfo.DownFreq, false);
                                paramsValue = m_HardwareUser.GetParamValue(hardChannel, 11);
                                if (paramsValue != chnInfo.DownFreq)
                                {
                                    if (!dirty)
                                    {
                                        AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                                        dirty = true;
                                    }
                                    AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1324),
                                        curPoint, differentPointCount);
                                }
                            }
                            // Parameter 8 is compared against the text of m_cIntegral. It is
                            // written only when it applies, the row has IsReadChnParam and
                            // Intergral is non-empty; a mismatch after writing reports text 1330.
                            bool bIntegral = m_HardwareUser.IsShowParamList(
                               hardChannel.m_nInstrumentType, hardChannel.m_nInterfaceType,
                               hardChannel.MeasureType, 8);

                            if (bIntegral
                                && chnInfo.IsReadChnParam &&
                                hardChannel.m_AmplifierInfo.m_cIntegral.ToString() !=
                                chnInfo.Intergral && !string.IsNullOrEmpty(chnInfo.Intergral))
                            {
                                m_HardwareUser.ModifyParam(hardChannel, 
                                    8, 
                                    chnInfo.Intergral, false);
                                paramsValue = m_HardwareUser.GetParamValue(hardChannel, 
                                    8);
                                if (paramsValue != chnInfo.Intergral)
                                {
                                    if (!dirty)
                                    {
                                        AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                                        dirty = true;
                                    }
                                    AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1330),
                                        curPoint, differentPointCount);
                                }
                            }

                           
                            // Reads hardChannel.MeasureType after the possible change through
                            // parameter 4 above. The four values are written as text without
                            // read-back, so they add nothing to the report.
                            if (hardChannel.MeasureType == 20)
                            {
                                m_HardwareUser.ModifyParam(hardChannel, 97, chnInfo.InitPressure.ToString(), false);
                                m_HardwareUser.ModifyParam(hardChannel, 98, chnInfo.InitResis.ToString(), false);
                                m_HardwareUser.ModifyParam(hardChannel, 99, chnInfo.LeadResis.ToString(), false);
                                m_HardwareUser.ModifyParam(hardChannel, 100, chnInfo.SensorPCK.ToString(), false);
                            }
                            // Same repair-id rule as for pressure rows: the given id, or "-1" only
                            // if the channel does not already hold -1.
                            string blowuId = chnInfo.GetBlowUpChannelId();
                            if (!string.IsNullOrEmpty(blowuId))
                            {
                                m_HardwareUser.ModifyParam(hardChannel, 230, blowuId, false);
                            }
                            else if (hardChannel.m_nRepairChannelID != -1)
                            {
                                m_HardwareUser.ModifyParam(hardChannel, 230, "-1", false);
                            }

                            if (dirty)
                            {
                                AppendNewLine(strBuilder, ref curPoint, differentPointCount);
                            }                                                        
                        }
                        else
                        {                          
                            // Output path for temperature rows, again edited in memory and saved
                            // with one ChangeOutChannelInfo call.
                            hardChannel.m_cDetail = chnInfo.GetSignalDetail();
                            if (hardChannel.MeasureType != nIndex)
                            {
                                hardChannel.SetMeasureType(nIndex, Channel.IniCfgQuery.GetMeasureTypeDefaultMeterage(nIndex));
                            }
                            string blowuId = chnInfo.GetBlowUpChannelId();
                            if (!String.IsNullOrEmpty(blowuId))
                            {
                                hardChannel.m_nRepairChannelID = ObdeVio.ExtFun.ToShort(blowuId);
                            }
                            else if (hardChannel.m_nRepairChannelID != -1)
                            {
                                hardChannel.m_nRepairChannelID = -1;
                            }
                            Channel.OutMeasureChnParam outparam = hardChannel.m_MeasureInfo as Channel.OutMeasureChnParam;
                            if (outparam != null)
                            {
                                // Tests MeasureType after SetMeasureType above, so a channel just
                                // switched to 153 also gets the three initial values.
                                if (hardChannel.MeasureType == 153)
                                {
                                    outparam.m_fltInitalVlt =
                                        chnInfo.InitPressure;
                                    outparam.m_fltInitalResistance =
                                        chnInfo.InitResis;
                                    outparam.m_fltRLead =
                                        chnInfo.LeadResis;
                                }
                                  
                                outparam.m_fltPrefixPlus = chnInfo.PrefixPlus;
                                outparam.m_fltPostPuls = chnInfo.PostPlus;
                            }
                            
                            // Same parse rule as for pressure rows: on a failed parse the full
                            // value is kept and fltvalue stays 0 for the check below.
                            float fltvalue = 0;
                            if (Single.TryParse(chnInfo.Rand, out fltvalue))
                            {
                                hardChannel.m_fltFullValue = fltvalue;
                            }
                            //保存修改内容；
                            m_HardwareUser.ChangeOutChannelInfo(hardChannel);
                            // Same three post-save checks as the pressure output path, each
                            // writing the detail prefix itself.
                            if (nIndex != hardChannel.MeasureType)
                            {
                                dirty = true;
                                string warningInfo = string.Format(ObdeVio.MultiLanguage.GetText(1397), chnInfo.MeasureName);
                                AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                                AppendString(strBuilder, warningInfo, curPoint, differentPointCount);
                            }
                            if (Math.Abs(hardChannel.m_fltFullValue - fltvalue) > 0.0000000001)
                            {
                                dirty = true;
                                AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                                AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1319),
                                    curPoint, differentPointCount);
                            }
                            bool isDiff = false;
                            if (hardChannel.m_nRepairChannelID == -1)
                            {
                                if (chnInfo.BlowUpChannelName != "")
                                {
                                    isDiff = true;
                                }
                            }
                            else if (chnInfo.BlowUpChannelName !=
                                MSOffice.MeasureTempChanInfo.GetBlowUpChannelNameByRepairId(hardChannel.m_nRepairChannelID))
                            {
                                isDiff = true;
                            }
                            if (isDiff)
                            {
                                dirty = true;
                                AppendString(strBuilder, nEndStr, curPoint, differentPointCount);
                                AppendString(strBuilder, ObdeVio.MultiLanguage.GetText(1394),
                                        curPoint, differentPointCount);
                            }
                            if (dirty)
                            {
                                AppendNewLine(strBuilder, ref curPoint, differentPointCount);
                            }
                        }                       
                    }
                }
                // Final pass: every input channel with no matched row gets a use-status 0 entry.
                // The inner scan compares channels with == and costs input count times matched
                // count.
                m_MainConroller.ShowTip(ObdeVio.MultiLanguage.GetText(1331), false);
                for (int j = 0; j < lstInChannel.Count; j++)
                {
                    bool fIsGet = false;
                    for (int jj = 0; jj < changeChannelList.Count; jj++)
                    {
                        if (changeChannelList[jj] == lstInChannel[j])
                        {
                            fIsGet = true;
                            break;
                        }
                    }
                    if (!fIsGet)
                    {
                        Channel.Channel_Key_Value cKeyValue = new Channel.Channel_Key_Value(lstInChannel[j]);
                        cKeyValue.m_bStatus = 0;
                        lstChamgeInfo.Add(cKeyValue);
                    }
                }
                // The list is empty only when there are no input channels and no input rows were
                // matched.
                if (lstChamgeInfo.Count > 0)
                {
                    m_HardwareUser.ChangeChannelUseFlag(lstChamgeInfo);
                }
                // Runs after every parameter write and use-flag change. SetupHardWare is given the
                // keys of all channels in the online group, then GetNIAndPFIParam is called.
                m_HardwareUser.SetupHardWare(m_OnlineGroupChannelManage.GetAllChannelKey());
                m_HardwareUser.GetNIAndPFIParam();
                this.m_MainConroller.HideTip();
                // Cleared only on this path; if an exception is caught, the flag keeps its earlier
                // value.
                m_IsChannelParamChange = false;
                String tmpMessage = strBuilder.ToString();
                // The report is returned when anything was written to it. A fully clean import
                // returns text 7275 instead.
                if(!String.IsNullOrEmpty(tmpMessage))
                {
                    message = tmpMessage;
                }
                else
                {
                    message = ObdeVio.MultiLanguage.GetText(7275);
                }
                tmpMessage = null;
                strBuilder = null;
                // Restarts sampling. This is reached only when nothing has thrown, and the early
                // return on empty input restarts sampling on its own.
                m_MainConroller.ScopSample();
            }
            catch (Exception ex)
            {
                // Hides the tip and logs the message and stack trace at Error level. The exception
                // text becomes message, and the method then falls through to return true.
                this.m_MainConroller.HideTip();
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                message = ex.Message;
            }
            return true;
        }        
        
        /// <summary>
        /// Reports m_IsChannelParamChange, which a successful import clears and
        /// SetChannelParamChange can set to any value.
        /// </summary>
        public bool IsChannelParamChange()
        {
            return m_IsChannelParamChange;
        }

        /// <summary>
        /// Stores the given value as is; it stays until the next call here or the next successful
        /// import.
        /// </summary>
        public void SetChannelParamChange(bool bChange)
        {
            m_IsChannelParamChange = bChange;
        }

    }

}
