/*
 * Builds a text summary of the test parameters in an Excel import template and compares the
 * measure types of temperature and pressure hardware channels with stored channel info.
 * LoadParamBaseInfoFromExcel reads the sheets through MSExcel and resolves each sheet's measure
 * type ID and column parameter IDs through IniCfgQuery. It then counts channels per measure type
 * and the distinct values in two parameter columns, and formats a localized message. The two Check
 * methods share one pattern: they look up each hardware channel's stored info, set a caller-owned
 * flag when the measure type name differs, and append that channel's detail to a shared
 * StringBuilder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Channel;
using ObdeVio;
using Common;
using MSOffice;
using System.Runtime.CompilerServices;

namespace MainController
{
    ///////////////////////////////////////////////////////
    /// 参数提取，从文件中加载试验参数
    ///////////////////////////////////////////////////////

    public partial class ParamOperator : IParamOperator
    {
        #region 加载参数  导入用excel模板加载参数

        /// <summary>
        /// 导入用excel模板加载参数
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string LoadParamBaseInfoFromExcel(string path)
        {
            // An empty string is returned when no summary can be built, so callers can test for
            // emptiness instead of null.
            string strMessage = "";
            Dictionary<string, MSOffice.MeasureParam> dicMeasureParam = MSOffice.MSExcel.LoadParamFromExcel(path);
            //ChnID列表，每次遍历通道名称的参数通道ID的时候，查看通道名称是否已编辑加载过，防止重复加载
            List<string> arrParamChnID = new List<string>();

            List<string> arrParamChannelName = new List<string>();
            // Keyed by resolved measure type ID, so two sheets that resolve to the same ID
            // overwrite each other and the one enumerated later wins.
            Dictionary<int, MSOffice.MeasureParam> dicImportParam = new Dictionary<int, MSOffice.MeasureParam>();
            int nTryID = 0;
            foreach (KeyValuePair<string, MSOffice.MeasureParam> de in dicMeasureParam)
            {
                // The validity flag is written to the same object that is then stored in
                // dicImportParam, so it is still readable there when the summary condition is
                // checked below.
                dicMeasureParam[de.Key].IsValid = IniCfgQuery.GetMeasureTypeID(de.Key, out nTryID);
                dicImportParam[nTryID] = de.Value;
            }
            // The source dictionary is no longer needed once every entry has been rekeyed by
            // measure type ID.
            dicMeasureParam.Clear();
            dicMeasureParam = null;
            List<ParamChnInfo> measureTypeList = new List<ParamChnInfo>();
            int measureType;
            foreach (KeyValuePair<int, MSOffice.MeasureParam> measureparam in dicImportParam)
            {
                measureType = measureparam.Key;
                MSOffice.MeasureParam param = measureparam.Value;
                for (int i = 0; i < param.ChnNames.Count; i++)
                {
                    // Each column header is resolved to a parameter ID within this measure type;
                    // the ID checks in the row loop below compare against these resolved values.
                    param.ChnNames[i].IsValid = IniCfgQuery.GetParamIDByName(measureType, param.ChnNames[i].Name, out param.ChnNames[i].ID);
                }
                bool bExist = false;  //是否存在
                ParamChnInfo measureTypeInfo = null;
                foreach (var item in measureTypeList)
                {
                    //存在参数测量和同测量方式的结构则使用之前的结构
                    if (item.MeasureType == measureType)
                    {
                        bExist = true;
                        measureTypeInfo = item;
                        break;
                    }
                }
                //不存在添加新的结构
                if (!bExist)
                {
                    measureTypeInfo = new ParamChnInfo();
                    measureTypeInfo.MeasureType = measureType;
                    measureTypeInfo.Name = IniCfgQuery.GetMeasureTypeName(measureType);
                    measureTypeList.Add(measureTypeInfo);
                }
                // Each entry of ChnValues is one spreadsheet row, indexed in the same column order
                // as ChnNames.
                foreach (List<MSOffice.ChnValue> chnValues in param.ChnValues)
                {
                    for (int index = 0; index < param.ChnNames.Count; index++)
                    {
                        // Only columns whose resolved ID is 3 add to the channel count, one per
                        // non-empty, non-OFF cell.
                        if (param.ChnNames[index].ID == 3)
                        {
                            //为空或者为OFF的时候忽略该行剩余的通道
                            if (string.IsNullOrEmpty(chnValues[index].Value) || chnValues[index].Value == "OFF")
                            {
                                // This break leaves the whole column loop for the row, so later
                                // columns of that row are not counted or scanned for IDs 219 and
                                // 220 either. For example, a row whose ID 3 cells read A, B, OFF
                                // adds 2 and stops at OFF.
                                break;
                            }
                            measureTypeInfo.ChnCount++;
                        }
                        //如果是参数通道名称，判断是否是已经加载过的，没有加载过就加入该名称ID
                        if (param.ChnNames[index].ID == 219 && !string.IsNullOrEmpty(chnValues[index].Value))
                        {
                            // Distinct values only: two rows that both hold the same value in an
                            // ID 219 column add one entry.
                            if (!arrParamChnID.Contains(chnValues[index].Value))
                            {
                                arrParamChnID.Add(chnValues[index].Value);//加载ID到数组
                            }
                        }
                        //如果该通道名称是排序参数
                        if (param.ChnNames[index].ID == 220 && !string.IsNullOrEmpty(chnValues[index].Value))
                        {
                            // Same de-duplication as above, for values in ID 220 columns.
                            if (!arrParamChannelName.Contains(chnValues[index].Value))//排序通道加入之前已加载的通道名称里面
                            {
                                arrParamChannelName.Add(chnValues[index].Value);
                            }
                        }
                    }
                }
            }
            // Sums the per-measure-type counts, e.g. counts 3 and 2 give 5 for the first line of
            // the message.
            int nTotalCnt = 0;
            foreach (ParamChnInfo param in measureTypeList)
            {
                nTotalCnt += param.ChnCount;
            }
            // The summary is built only when the first imported measure type's first column name
            // is valid and at least one channel was counted. Otherwise an empty string is
            // returned. The first entry is taken in insertion order, whatever its measure type ID.
            if (measureTypeList.Count > 0 && dicImportParam.Count > 0 && dicImportParam.Values.First().ChnNames.Count > 0 && dicImportParam.Values.First().ChnNames[0].IsValid && nTotalCnt > 0)
            {
                //排序，按照测量方式由小到大
                measureTypeList.Sort(new Comparison<ParamChnInfo>(MEASURETYPESORT));
                // Format text 50931 takes the total as its single argument; each measure type with
                // a non-zero count then adds a line such as Name:3.
                strMessage = string.Format(MultiLanguage.GetText(50931), nTotalCnt);
                foreach (ParamChnInfo info in measureTypeList)
                {
                    // Measure types whose rows were all empty or OFF stay in the list with a count
                    // of zero and are skipped here.
                    if (info.ChnCount == 0)
                    {
                        continue;
                    }
                    strMessage = strMessage + Environment.NewLine + info.Name + ":" + info.ChnCount;
                }
                // When the sort feature is enabled, two more lines are appended: the distinct ID
                // 219 value count through text 50934 and the distinct ID 220 value count through
                // text 50935.
                if (EIDAssManage.m_bSupportSort == true)
                {
                    string strChnName = strMessage;
                    string[] strTmep = new string[5];
                    strTmep[0] = strChnName;
                    strTmep[1] = Environment.NewLine;
                    strTmep[2] = string.Format(MultiLanguage.GetText(50934), arrParamChnID.Count);
                    strTmep[3] = Environment.NewLine;
                    strTmep[4] = string.Format(MultiLanguage.GetText(50935), arrParamChannelName.Count);
                    strMessage = strTmep[0] + strTmep[1] + strTmep[2] + strTmep[3] + strTmep[4] ;
                }
            }
            // The rekeyed dictionary is cleared before returning; the message string is the only
            // result.
            dicImportParam.Clear();
            dicImportParam = null;
            return strMessage;
        }

        #endregion  结束
        /// <summary>
        /// 按测量方式排序的回调函数
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int MEASURETYPESORT(ParamChnInfo first, ParamChnInfo second)
        {
            // Orders by MeasureType ascending: with 5 against 2 it returns 1, so the type with ID
            // 2 is listed first.
            if (first.MeasureType > second.MeasureType)
            {
                return 1;
            }
            else if (first.MeasureType == second.MeasureType)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// 检测温度通道的测量方式是否改变
        /// </summary>
        /// <param name="isNiChannel"></param>
        /// <param name="hardChannels"></param>
        /// <param name="sisTempInfo"></param>
        /// <param name="builder"></param>
        /// <param name="bExistMeasureChange"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckTemperatureChannelsMeasureType(bool isNiChannel, List<HardChannel> hardChannels, List<MeasureTempChanInfo> sisTempInfo, ref StringBuilder builder, ref bool bExistMeasureChange)
        {
            // The flag is only ever set to true here and never reset, so the caller must
            // initialise it and can run several checks against the same flag and builder.
            for (int i = 0; i < hardChannels.Count; i++)
            {
                HardChannel tempChannel = hardChannels[i];
                // The lookup uses the NI flag together with the machine ID and the machine channel
                // ID; channels with no stored info are skipped and cannot set the flag.
                MeasureTempChanInfo info = sisTempInfo.GetFeachInfo(isNiChannel, tempChannel.m_nMachineID, tempChannel.m_nMacChnID);
                if (info != null)
                {
                    // The comparison is by measure type name, not by ID, so it depends on
                    // IniCfgQuery returning the same name text that was stored in
                    // info.MeasureName.
                    string measureName = IniCfgQuery.GetMeasureTypeName(tempChannel.MeasureType);
                    //如果测量方式不相同则发生改变
                    if (measureName != info.MeasureName)
                    {
                        bExistMeasureChange = true;  //改变标志为true
                        // Each changed channel appends its signal detail followed by a colon, with
                        // no other separator, so the caller formats the final list.
                        string Value = info.GetSignalDetail() + ":";
                        builder.Append(Value);
                    }
                }
            }
        }
        /// <summary>
        /// 检测压力通道的测量方式是否改变
        /// </summary>
        /// <param name="isNiChannel"></param>
        /// <param name="hardChannels"></param>
        /// <param name="sisPressInfo"></param>
        /// <param name="builder"></param>
        /// <param name="bExistMeasureChange"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckPressChannelsMeasureType(bool isNiChannel, List<HardChannel> hardChannels, List<MeasureTempChanInfo> sisPressInfo, ref StringBuilder builder, ref bool bExistMeasureChange)
        {
            // Mirrors the temperature check for pressure channels and uses the same
            // MeasureTempChanInfo lookup.
            for (int i = 0; i < hardChannels.Count; i++)
            {
                HardChannel pressChannel = hardChannels[i];
                // Pressure channels are matched on the same NI flag, machine ID and machine
                // channel ID key as temperature channels.
                MeasureTempChanInfo info = sisPressInfo.GetFeachInfo(isNiChannel, pressChannel.m_nMachineID, pressChannel.m_nMacChnID);
                if (info != null)
                {
                    string measureName = IniCfgQuery.GetMeasureTypeName(pressChannel.MeasureType);
                    //如果测量方式不相同则发生改变
                    if (measureName != info.MeasureName)
                    {
                        // Sets the shared flag that the temperature check may already have set;
                        // once true, it stays true for the caller.
                        bExistMeasureChange = true;  //改变标志为true
                        string Value = info.GetSignalDetail() + ":";
                        builder.Append(Value);
                    }
                }
            }
        }
    }
}
