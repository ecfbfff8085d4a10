/*
 * Gathers the parameters of every channel in the online channel groups and exports them, either as
 * spreadsheet data or as XML. SaveParamToExcel walks the channels once. For each measure type it
 * builds one column layout, which is cached in dicMeasure and dicMeasureParam. For each channel it
 * adds one row of values, and then it hands the whole per-type dictionary to MSOffice.MSExcel in a
 * single call. SaveParam writes the group channel state and the analysis state under two child
 * elements of the given node, and only then raises paramSaveHandler so that listeners see the
 * filled node.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics;
using Algorithm;
using Common;
using Channel;
using System.Windows;

namespace MainController
{
    public partial class ParamOperator : IParamOperator
    {
        /// <summary>
        /// 保存Excel表格
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool SaveParamToExcel(string fileName)
        {
            // The stopwatch times two phases separately, collecting the values and writing the
            // workbook; both times only go to the console and do not affect the result.
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // The channels of the instrument groups are exported, of every style. When there are
            // none, it returns false before any file is written.
            List<HardChannel> listChannels = m_OnlineGroupChannelManage.GetChannelBaseChannelStyle(CHANNEL_STYLE.CS_UNKNOW);

            if (listChannels == null || listChannels.Count == 0)
            {
                return false;
            }

            // dicMeasure caches the reshaped column list for each measure type, so
            // GetShowParamList and the edits below run once per type. dicMeasureParam holds, for
            // each type, the column headers plus one value row per channel, and it is exactly what
            // MSExcel receives.
            Dictionary<int, List<ShowParamInfo>> dicMeasure = new Dictionary<int, List<ShowParamInfo>>();
            Dictionary<int, MSOffice.MeasureParam> dicMeasureParam = new Dictionary<int,MSOffice.MeasureParam>();
            IHardWareCtrl hardWareCtrl = m_HardwareUser;

            foreach (HardChannel channel in listChannels)
            {
                int nMeasureType = channel.MeasureType;
                List<ShowParamInfo> listParams;
                if (dicMeasure.ContainsKey(nMeasureType))
                {
                    listParams = dicMeasure[nMeasureType];
                }
                else
                {
                    // The first channel of each measure type decides the columns for that type.
                    // Later channels of the same type reuse them, even when their instrument or
                    // interface type differs.
                    listParams = hardWareCtrl.GetShowParamList(channel.m_nInstrumentType, channel.m_nInterfaceType, channel.MeasureType);
                    if (listParams == null || listParams.Count == 0)
                    {
                        // An empty result is not cached, so the next channel of the same measure
                        // type queries the hardware controller again.
                        continue;
                    }

                    // Only the first entry with ID 5 is removed, because the loop stops after one
                    // removal.
                    for (int i = 0; i < listParams.Count; ++i)
                    {
                        if (listParams[i].ShowParamID == 5)
                        {
                            listParams.RemoveAt(i);
                            break;
                        }
                    }

                    // Channels of measure type 6 also lose their first entry with ID 15.
                    if (nMeasureType == 6)
                    {
                        for (int i = 0; i < listParams.Count; ++i)
                        {
                            if (listParams[i].ShowParamID == 15)
                            {
                                listParams.RemoveAt(i);
                                break;
                            }
                        }
                    }

                    // Each Insert(0) goes in front of the earlier ones, so the fixed columns end
                    // up reversed: 106, 107, 3, 108, 219, 220, 80, 7, then 6 when IsShowCoief is
                    // true, then 90, followed by the list returned by the hardware controller.
                    ShowParamInfo info = new ShowParamInfo();
                    info.ShowParamID = 90;
                    info.ShowType = ShowParamInfo.SHOW_TYPE_COMBOX;
                    listParams.Insert(0, info);

                    if (channel.IsShowCoief())
                    {
                        info = new ShowParamInfo();
                        info.ShowParamID = 6;
                        info.ShowType = ShowParamInfo.SHOW_TYPE_EDIT;
                        listParams.Insert(0, info);
                    }

                    info = new ShowParamInfo();
                    info.ShowParamID = 7;
                    info.ShowType = ShowParamInfo.SHOW_TYPE_EDIT;
                    listParams.Insert(0, info);

                    info = new ShowParamInfo();
                    info.ShowParamID = 80;
                    info.ShowType = ShowParamInfo.SHOW_TYPE_COMBOX;
                    listParams.Insert(0, info);

                    info = new ShowParamInfo();
                    info.ShowParamID = 220;
                    info.ShowType = ShowParamInfo.SHOW_TYPE_EDIT;
                    listParams.Insert(0, info);

                    info = new ShowParamInfo();
                    info.ShowParamID = 219;
                    info.ShowType = ShowParamInfo.SHOW_TYPE_EDIT;
                    listParams.Insert(0, info);

                    info = new ShowParamInfo();
                    info.ShowParamID = 108;
                    info.ShowType = ShowParamInfo.SHOW_TYPE_EDIT;
                    listParams.Insert(0, info);

                    info = new ShowParamInfo();
                    info.ShowParamID = 3;
                    info.ShowType = ShowParamInfo.SHOW_TYPE_COMBOX;
                    listParams.Insert(0, info);

                    info = new ShowParamInfo();
                    info.ShowParamID = 107;
                    info.ShowType = ShowParamInfo.SHOW_TYPE_EDIT;
                    listParams.Insert(0, info);

                    info = new ShowParamInfo();
                    info.ShowParamID = 106;
                    info.ShowType = ShowParamInfo.SHOW_TYPE_EDIT;
                    listParams.Insert(0, info);

                    // Strain meters get IDs 29 to 33 appended at the end of the list; every other
                    // channel gets 138 and 139 instead.
                    if (channel.IsStrainMeter())
                    {
                        info = new ShowParamInfo();
                        info.ShowParamID = 29;
                        info.ShowType = ShowParamInfo.SHOW_TYPE_EDIT;
                        listParams.Add(info);

                        info = new ShowParamInfo();
                        info.ShowParamID = 30;
                        info.ShowType = ShowParamInfo.SHOW_TYPE_EDIT;
                        listParams.Add(info);

                        info = new ShowParamInfo();
                        info.ShowParamID = 31;
                        info.ShowType = ShowParamInfo.SHOW_TYPE_EDIT;
                        listParams.Add(info);

                        info = new ShowParamInfo();
                        info.ShowParamID = 32;
                        info.ShowType = ShowParamInfo.SHOW_TYPE_EDIT;
                        listParams.Add(info);

                        info = new ShowParamInfo();
                        info.ShowParamID = 33;
                        info.ShowType = ShowParamInfo.SHOW_TYPE_EDIT;
                        listParams.Add(info);

                        // Because this runs after 29 to 33 are appended, an entry with ID 217 is
                        // moved behind them.
                        for (int i = 0; i < listParams.Count; ++i)
                        {
                            if (listParams[i].ShowParamID == 217)
                            {
                                ShowParamInfo param = listParams[i];
                                listParams.Remove(param);
                                listParams.Add(param);
                                break;
                            }
                        }
                    }
                    else
                    {
                        info = new ShowParamInfo();
                        info.ShowParamID = 138;
                        info.ShowType = ShowParamInfo.SHOW_TYPE_COMBOX;
                        listParams.Add(info);

                        info = new ShowParamInfo();
                        info.ShowParamID = 139;
                        info.ShowType = ShowParamInfo.SHOW_TYPE_EDIT;
                        listParams.Add(info);
                    }

                    // ID 90 is pulled out of the fixed front columns and made the last column for
                    // every type. For a strain meter the tail therefore reads 29, 30, 31, 32, 33,
                    // 217, 90.
                    for (int i = 0; i < listParams.Count; ++i)
                    {
                        if (listParams[i].ShowParamID == 90)
                        {
                            ShowParamInfo param = listParams[i];
                            listParams.Remove(param);
                            listParams.Add(param);
                            break;
                        }
                    }

                    dicMeasure[nMeasureType] = listParams;
                }

                if (listParams.Count == 0)
                {
                    continue;
                }

                // Headers are built once per type, from the first channel that reaches this point.
                // IDs that IniCfgQuery does not know or cannot name are skipped, so ChnNames can
                // be shorter than listParams.
                if (!dicMeasureParam.ContainsKey(nMeasureType))
                {
                    dicMeasureParam[nMeasureType] = new MSOffice.MeasureParam();
                    dicMeasureParam[nMeasureType].Name = Channel.IniCfgQuery.GetMeasureTypeName(nMeasureType);

                    for (int i = 0; i < listParams.Count; ++i)
                    {
                        MSOffice.ChnName chnName = new MSOffice.ChnName();
                        if (!Channel.IniCfgQuery.IsExistParamID(nMeasureType, listParams[i].ShowParamID))
                        {
                            continue;
                        }
                        if (!Channel.IniCfgQuery.GetParamNameByID(nMeasureType, listParams[i].ShowParamID, out chnName.Name))
                        {
                            continue;
                        }
                        chnName.ID = listParams[i].ShowParamID;
                        chnName.IsCombox = ShowParamInfo.SHOW_TYPE_COMBOX==listParams[i].ShowType;
                        dicMeasureParam[nMeasureType].ChnNames.Add(chnName);
                    }
                }

                // Values are built by walking ChnNames rather than listParams, so each row holds
                // exactly one value per header, in the same order.
                List<MSOffice.ChnValue> listChnValue = new List<MSOffice.ChnValue>();
                List<MSOffice.ChnName> listChnName = dicMeasureParam[nMeasureType].ChnNames;

                for (int i = 0; i < listChnName.Count; ++i)
                {
                    MSOffice.ChnValue chnValue = new MSOffice.ChnValue();
                    
                    int nShowParamID = listChnName[i].ID;
                    // Columns 7 and 106 are filled from the channel object itself; every other
                    // column asks the hardware controller.
                    if (nShowParamID == 7)
                    {
                        chnValue.Value = channel.GetUnit();
                    }
                    else if (nShowParamID == 106)
                    {
                        // The zero-based machine and channel indices are shown one-based. For
                        // example, machine 0 and channel 3 give "1-4".
                        chnValue.Value = string.Format("{0}-{1}",
                            channel.m_nMachineID + 1,
                            channel.m_nMacChnID + 1);
                    }
                    else
                    {
                        chnValue.Value = hardWareCtrl.GetParamValue(channel, nShowParamID);

                        //数据库中选择值范围
                        if (listChnName[i].IsCombox)
                        {
                            // Only combo columns get a list of choices; for the other columns
                            // Options is left as constructed.
                            chnValue.Options = hardWareCtrl.GetParamSelectValue(channel, nShowParamID);
                        }
                    }
                    listChnValue.Add(chnValue);

                }
                // One row is appended per channel, in the order of listChannels, under that
                // channel's measure type.
                dicMeasureParam[nMeasureType].ChnValues.Add(listChnValue);
            }

            //准备excel数据
            sw.Stop();
            Console.WriteLine("SaveParamToExcel prepareparam " + sw.ElapsedMilliseconds.ToString());
            sw.Restart();

            // The save-select-value flag is passed through unchanged, and the writer's result
            // becomes this method's return value.
            bool bok = MSOffice.MSExcel.SaveParamToExcel(fileName, dicMeasureParam, m_bSaveSelectValue);

            sw.Stop();
            Console.WriteLine("MSExcel.SaveParamToExcel " + sw.ElapsedMilliseconds.ToString());
            return bok;
        }

        /// <summary>
        /// Appends a GroupChannelManage child and an AnalysisManage child to node, filling each
        /// from the matching online manager, and then notifies subscribers.
        /// </summary>
        public void SaveParam(XmlElement node)
        {
            // The element is created from node's owner document, so it belongs to the same
            // document and can be appended to node.
            XmlElement groupChannelManage = node.OwnerDocument.CreateElement("GroupChannelManage");
            m_OnlineGroupChannelManage.Save(groupChannelManage);
            node.AppendChild(groupChannelManage);

            // The analysis element is appended after the group channel element, so it always
            // follows that element among node's children.
            XmlElement analysisManage = node.OwnerDocument.CreateElement("AnalysisManage");
            m_OnlineAnalysisManage.SaveAnalysis(analysisManage);
            node.AppendChild(analysisManage);

            // The event is raised only after both children are appended, so a subscriber gets a
            // node that already holds them and can add its own content. Without a subscriber
            // nothing is raised.
            if (paramSaveHandler != null)
            {
                paramSaveHandler(this, new ParamSaveEvent(node));
            }
        }
    }


}
