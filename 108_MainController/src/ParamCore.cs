/*
 * Applies measurement types and parameter values from configuration tables to hardware channels,
 * then reports which values did not take. Each MeasureParam row names its target channel in a base
 * column, chosen per measure type through chnIDs, as a one-based "mac-chn" string.
 * ChangeAllChnMeasureType and CheckLoadParamCorrect parse that cell, store zero-based IDs back
 * into it with SetMacChnID, and look up the channel. GetNeedChangeParamID, ChangeAllChnParam and
 * ChangeAllChnBufferParam only read those stored IDs and match them against the dicChn map that
 * ChangeAllChnMeasureType returns, so that method must run first. CheckLoadParamCorrect marks each
 * cell's IsUsed, and GetShowText turns those flags into a summary message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObdeVio;
using Channel;
using MSOffice;
using Common;

namespace MainController
{
    public class ParamCore
    {
        /// <summary>
        /// Both fields start null and must be assigned before any instance method runs: m_HardWare
        /// does the batch parameter writes and reads, and m_GroupChannelManage resolves a (mac,
        /// channel) pair to a HardChannel.
        /// </summary>
        public IHardWareCtrl m_HardWare = null;
        public GroupChannelManage m_GroupChannelManage = null;
        //主控通道管理类

        /// <summary>
        /// 当需要修改通道类型时调用
        /// </summary>
        /// <param name="measureParams">Excel中的各类型配置</param>
        /// <param name="chnIDs">配置键值对<通道类型ID，基础料列下标ID></param>
        /// <param name="dicChn">需要被修改类型的通道</param>
        public void ChangeAllChnMeasureType(Dictionary<int, MeasureParam> measureParams,
            Dictionary<int, int> chnIDs, out Dictionary<Mac_Key, HardChannel> dicChn)
        {
            // Resolves every row's channel, records it in dicChn, and changes the measure type
            // only on channels whose current type differs, with one ModifyParam call per measure
            // type.
            IHardWareCtrl hardWare = m_HardWare;
            // dicChn gets every resolved channel, including those whose type already matches,
            // because the later parameter methods use it as the set of channels to update.
            dicChn = new Dictionary<Mac_Key, HardChannel>();
            foreach (KeyValuePair<int, MeasureParam> item in measureParams)
            {
                int MeasureType = item.Key;
                MeasureParam measureParam = item.Value;
                // A measure type is skipped entirely if it is invalid or has no base column in
                // chnIDs.
                if (measureParam.IsValid && chnIDs.ContainsKey(MeasureType))//基础料列有配置
                {
                    List<Channel_Key> chns = new List<Channel_Key>();
                    int cloumn = chnIDs[MeasureType];
                    for (int i = 0; i < measureParam.ChnValues.Count; i++)
                    {
                        // Rows whose value count differs from the header count are skipped without
                        // SetMacChnID, so their cells keep whatever MacID/ChnID they held before.
                        if (measureParam.ChnValues[i].Count == measureParam.ChnNames.Count)//校验该电器的参数项数目需要与配置项数目一致
                        {
                            List<ChnValue> chnValues = measureParam.ChnValues[i];
                            // Since the row length equals the header count here, this rejects a
                            // base column index at or beyond the number of headers.
                            if (chnValues.Count <= cloumn)//配置失败的情况
                                continue;
                            // Only the first two dash-separated parts are used: "3-12" gives macID
                            // 3 and chnID 12 before the shift below, and "3-12-7" gives the same.
                            string[] chnIDArr = chnValues[cloumn].Value.Split('-');
                            int macID, chnID;
                            //当配置的基础料列值为空或者值异常时
                            if (chnIDArr == null || chnIDArr.Length < 2 || !int.TryParse(chnIDArr[0], out macID) 
                                || !int.TryParse(chnIDArr[1], out chnID))
                            {
                                // Marking the cell -1/-1 ensures later lookups by MacID/ChnID
                                // miss, because dicChn only receives keys with non-negative IDs.
                                chnValues[cloumn].SetMacChnID(-1, -1);
                                continue;
                            }
                            chnIDArr = null;
                            // One-based to zero-based: "3-12" becomes macID 2, chnID 11, while
                            // "0-5" becomes -1 and is rejected just below.
                            macID -= 1;  //主控下标均从零开始
                            chnID -= 1;
                            if (macID < 0 || chnID < 0)
                            {
                                chnValues[cloumn].SetMacChnID(-1, -1);
                                continue;
                            }
                            chnValues[cloumn].SetMacChnID(macID, chnID); 
                            // When no analog channel exists at that position, the cell keeps the
                            // IDs set above but the channel is not added to dicChn, so later
                            // methods skip the row.
                            HardChannel hardChn = m_GroupChannelManage.GetAnalogChannel(macID, chnID);
                            if (hardChn != null)
                            {
                                Mac_Key key = new Mac_Key();
                                key.macID = macID;
                                key.chnID = chnID;
                                // Indexer assignment lets two rows that point at the same channel
                                // overwrite each other instead of throwing on a duplicate key.
                                dicChn[key] = hardChn;

                                // Channels already of this measure type are not queued; a channel
                                // named by two rows of the same type can be queued twice.
                                if (hardChn.MeasureType != MeasureType)
                                {
                                    Channel_Key channel = new Channel_Key(hardChn);
                                    chns.Add(channel);
                                }
                            }
                            else
                                continue;
                        }
                    }
                    if (chns.Count > 0)
                    {
                        // Parameter 4 carries the measure type, written with the MeasureParam's
                        // Name as its value; GetNeedChangeParamID excludes 4 for this reason.
                        hardWare.ModifyParam(chns, 4, measureParam.Name, false, true);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the distinct parameter IDs that still need a batch write across every row whose
        /// stored channel is in dicChn, in first-seen order; the caller can pass each ID to
        /// ChangeAllChnParam.
        /// </summary>
        public List<int> GetNeedChangeParamID(Dictionary<int, MeasureParam> measureParams,
            Dictionary<int, int> chnIDs, Dictionary<Mac_Key, HardChannel> dicChn)
        {
            List<int> ids = new List<int>();
            foreach (KeyValuePair<int, MeasureParam> item in measureParams)
            {
                int MeasureType = item.Key;
                MeasureParam measureParam = item.Value;
                if (measureParam.IsValid && chnIDs.ContainsKey(MeasureType))//基础料列有配置
                {
                    int cloumn = chnIDs[MeasureType];
                    for (int i = 0; i < measureParam.ChnValues.Count; i++)
                    {
                        if (measureParam.ChnValues[i].Count == measureParam.ChnNames.Count)//校验该电器的参数项数目需要与配置项数目一致
                        {
                            List<ChnValue> chnValues = measureParam.ChnValues[i];
                            if (chnValues.Count <= cloumn)//配置失败的情况
                                continue;
                            // The key comes from IDs stored earlier by SetMacChnID; a row marked
                            // -1/-1 never matches.
                            Mac_Key key = new Mac_Key();
                            key.macID = chnValues[cloumn].MacID;
                            key.chnID = chnValues[cloumn].ChnID;
                            HardChannel hardChn;
                            if (dicChn.TryGetValue(key, out hardChn))
                            {
                                for (int j = 0; j < measureParam.ChnNames.Count; j++)
                                {
                                    int ID = measureParam.ChnNames[j].ID;
                                    // Excluded are IDs 90, 4 (the type, already written) and 106
                                    // (also skipped by CheckLoadParamCorrect), plus IDs accepted
                                    // by IsCanModifyParam, which ChangeAllChnBufferParam writes
                                    // per channel instead.
                                    if (measureParam.ChnNames[j].IsValid
                                        && ID != 90
                                        && ID != 4
                                        && ID != 106
                                        && !ParamShowDefine.IsCanModifyParam(ID)
                                        && !ids.Contains(ID))
                                    {
                                        //需要修改的参数项ID，是有效参数项，且该通道需要修改类型则修改
                                        ids.Add(ID);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return ids;
        }

        /// <summary>
        /// Writes one parameter to every resolved channel, grouping channels by the target value
        /// string so each distinct value costs one hardware call. Example: three channels wanting
        /// "10", "10" and "20" give two ModifyParam calls.
        /// </summary>
        public void ChangeAllChnParam(Dictionary<int, MeasureParam> measureParams,
            Dictionary<int, int> chnIDs, Dictionary<Mac_Key, HardChannel> dicChn, int paramID)
        {
            Dictionary<string, List<Channel_Key>> paramValues = new Dictionary<string, List<Channel_Key>>();
            foreach (KeyValuePair<int, MeasureParam> item in measureParams)
            {
                int MeasureType = item.Key;
                MeasureParam measureParam = item.Value;
                if (measureParam.IsValid && chnIDs.ContainsKey(MeasureType))//基础料列有配置
                {
                    int cloumn = chnIDs[MeasureType];
                    for (int i = 0; i < measureParam.ChnValues.Count; i++)
                    {
                        if (measureParam.ChnValues[i].Count == measureParam.ChnNames.Count)//校验该电器的参数项数目需要与配置项数目一致
                        {
                            List<ChnValue> chnValues = measureParam.ChnValues[i];
                            if (chnValues.Count <= cloumn)//配置失败的情况
                                continue;
                            Mac_Key key = new Mac_Key();
                            key.macID = chnValues[cloumn].MacID;
                            key.chnID = chnValues[cloumn].ChnID;
                            HardChannel hardChn;
                            if (dicChn.TryGetValue(key, out hardChn))
                            {
                                for (int j = 0; j < measureParam.ChnNames.Count; j++)
                                {
                                    // Index j addresses both ChnNames and chnValues, which is
                                    // sound because the count check above makes them the same
                                    // length; if several headers share paramID, the channel is
                                    // queued once per header.
                                    if (measureParam.ChnNames[j].IsValid && measureParam.ChnNames[j].ID == paramID)
                                    {
                                        Channel_Key channel = new Channel_Key(hardChn);
                                        // Grouping is by exact string, so "10" and "10.0" form
                                        // separate groups and separate writes.
                                        if (paramValues.ContainsKey(chnValues[j].Value))
                                        {
                                            paramValues[chnValues[j].Value].Add(channel);
                                        }
                                        else
                                        {
                                            List<Channel_Key> chns = new List<Channel_Key>();
                                            chns.Add(channel);
                                            paramValues[chnValues[j].Value] = chns;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // One batch write per distinct value, each with its own list of channels.
            foreach (KeyValuePair<string, List<Channel_Key>> item in paramValues)
            {
                m_HardWare.ModifyParam(item.Value, paramID, item.Key, false, true);
            }
        }

        /// <summary>
        /// Writes the parameters that IsCanModifyParam accepts, which is the complement of that
        /// part of the GetNeedChangeParamID filter, directly on each HardChannel rather than
        /// through a batch call on m_HardWare.
        /// </summary>
        public void ChangeAllChnBufferParam(Dictionary<int, MeasureParam> measureParams,
            Dictionary<int, int> chnIDs, Dictionary<Mac_Key, HardChannel> dicChn)
        {
            foreach (KeyValuePair<int, MeasureParam> item in measureParams)
            {
                int MeasureType = item.Key;
                MeasureParam measureParam = item.Value;
                if (measureParam.IsValid && chnIDs.ContainsKey(MeasureType))//基础料列有配置
                {
                    int cloumn = chnIDs[MeasureType];
                    for (int i = 0; i < measureParam.ChnValues.Count; i++)
                    {
                        if (measureParam.ChnValues[i].Count == measureParam.ChnNames.Count)//校验该电器的参数项数目需要与配置项数目一致
                        {
                            List<ChnValue> chnValues = measureParam.ChnValues[i];
                            if (chnValues.Count <= cloumn)//配置失败的情况
                                continue;
                            Mac_Key key = new Mac_Key();
                            key.macID = chnValues[cloumn].MacID;
                            key.chnID = chnValues[cloumn].ChnID;
                            HardChannel hardChn;
                            if (dicChn.TryGetValue(key, out hardChn))
                            {
                                for (int j = 0; j < measureParam.ChnNames.Count; j++)
                                {
                                    int ID = measureParam.ChnNames[j].ID;
                                    if (measureParam.ChnNames[j].IsValid 
                                        && ParamShowDefine.IsCanModifyParam(ID))
                                    {
                                        //修改缓存电器切割值
                                        hardChn.ModifyParam(ID, chnValues[j].Value, false);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-resolves each row's channel with the same parsing and -1/-1 rules as
        /// ChangeAllChnMeasureType, then reads each valid parameter back from hardware and sets the
        /// cell's IsUsed to whether it equals the configured string.
        /// </summary>
        public void CheckLoadParamCorrect(Dictionary<int, MeasureParam> measureParams, Dictionary<int, int> chnIDs)
        {
            int cloumn = 0;
            int i = 0;
            int j = 0;
            foreach (KeyValuePair<int, MeasureParam> item in measureParams)
            {
                int MeasureType = item.Key;
                MeasureParam measureParam = item.Value;
                if (measureParam.IsValid && chnIDs.ContainsKey(MeasureType))//基础料列有配置
                {
                    cloumn = chnIDs[MeasureType];
                    for (i = 0; i < measureParam.ChnValues.Count; i++)
                    {
                        if (measureParam.ChnValues[i].Count == measureParam.ChnNames.Count)//校验该电器的参数项数目需要与配置项数目一致
                        {
                            List<ChnValue> chnValues = measureParam.ChnValues[i];
                            // Rows skipped here or at the checks above keep their previous IsUsed
                            // flags, and GetShowText later reads those flags as they stand.
                            if (chnValues.Count <= cloumn)//配置失败的情况
                                continue;
                            string[] chnIDArr = chnValues[cloumn].Value.Split('-');
                            int macID, chnID;
                            //当配置的基础料列值为空或者值异常时
                            if (chnIDArr == null || chnIDArr.Length < 2 || !int.TryParse(chnIDArr[0], out macID) 
                                || !int.TryParse(chnIDArr[1], out chnID))
                            {
                                chnValues[cloumn].SetMacChnID(-1, -1);
                                continue;
                            }
                            chnIDArr = null;
                            macID -= 1;  //主控下标均从零开始
                            chnID -= 1;
                            if (macID < 0 || chnID < 0)
                            {
                                chnValues[cloumn].SetMacChnID(-1, -1);
                                continue;
                            }
                            chnValues[cloumn].SetMacChnID(macID, chnID);
                            HardChannel hardChn = m_GroupChannelManage.GetAnalogChannel(macID, chnID);
                            if (hardChn != null)
                            {
                                /*校验项目参数正确*/
                                for (j = 0; j < measureParam.ChnNames.Count; j++)
                                {
                                    // Cells under invalid headers are not touched, so their IsUsed
                                    // keeps its earlier value.
                                    if (measureParam.ChnNames[j].IsValid)
                                    {
                                        // IsUsed is set true first and cleared only on a mismatch,
                                        // so parameter 106 always counts as applied. The
                                        // comparison is exact string inequality.
                                        chnValues[j].IsUsed = true;
                                        int paramid = measureParam.ChnNames[j].ID;
                                        if (paramid != 106
                                            && m_HardWare.GetParamValue(hardChn, measureParam.ChnNames[j].ID) != chnValues[j].Value)
                                        {
                                            chnValues[j].IsUsed = false;
                                        }
                                    }
                                }
                            }
                            else
                                continue;//表计配置关联失败或表计设置不正确
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true with message 16138 as soon as any measure type has no rows, before checking
        /// anything else. Otherwise it returns whether any row had a cell with IsUsed false, with
        /// text set to either the failure list or the success text 201 followed by 272.
        /// </summary>
        public static bool GetShowText(Dictionary<int, MeasureParam> measureParams, out string text)
        {
            foreach (KeyValuePair<int, MeasureParam> item in measureParams)
            {
                MeasureParam m = item.Value;
                if (m.ChnValues.Count == 0)
                {
                    text = MultiLanguage.GetText(16138);
                    return true;
                }
            }

            StringBuilder sb = new StringBuilder();
            //检查修改失败通道，需要提示用户
            sb.AppendLine(MultiLanguage.GetText(352));
            bool fail = false;
            int i = 0;
            int j = 0;

            foreach (KeyValuePair<int, MeasureParam> item in measureParams)
            {
                MeasureParam m = item.Value;
                for (i = 0; i < m.ChnValues.Count; i++)
                {
                    // bAllChn becomes true if at least one cell in the row is marked used; bFail
                    // becomes true if at least one is not.
                    bool bAllChn = false;
                    bool bFail = false; //不是全部修改失败
                    for (j = 0; j < m.ChnValues[i].Count; j++)
                    {
                        if (m.ChnValues[i][j].IsUsed)
                            bAllChn = true;
                        else
                            bFail = true;
                    }
                    // A row with no used cells, including an empty row, is reported only by its
                    // first cell's value (empty text if it has none) followed by ", ".
                    if (!bAllChn)
                    {
                        //全部修改失败
                        fail = true;
                        sb.AppendFormat("{0}, ", m.ChnValues[i].Count > 0 ? m.ChnValues[i][0].Value : string.Empty);
                    }
                    else
                    {
                        // A partly failed row is written as its first cell's value, then each
                        // failed cell's value. Example: cells A used, B and C failed give "A: B |C
                        // |, ". A row with every cell used adds nothing.
                        if (bFail)
                        {
                            //部分修改失败
                            fail = true;
                            sb.AppendFormat("{0}: ", m.ChnValues[i][0].Value);
                        }
                        for (j = 0; j < m.ChnValues[i].Count; j++)
                        {
                            if (!m.ChnValues[i][j].IsUsed)
                            {
                                sb.AppendFormat("{0} |", m.ChnValues[i][j].Value);
                            }
                        }
                        if (bFail)
                            sb.Append(", ");
                    }
                }
            }
            if (fail)
            {
                string t = sb.ToString();
                // Every failed entry ends with ", ", so dropping the last two characters removes
                // the trailing separator: "A: B |C |, " becomes "A: B |C |".
                t = t.Substring(0, t.Length - 2);
                text = t;
            }
            else
                text = MultiLanguage.GetText(201) + MultiLanguage.GetText(272);
            return fail;
        }
    }
}
