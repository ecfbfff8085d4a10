/*
 * Works out which options a parameter offers for a set of hardware channels. Channels are first
 * sorted into groups whose members match on interface, instrument, channel and measure type, with
 * extra fields or forced single-channel groups for some parameter IDs. Options are then fetched
 * once per group, using the group's first channel. The public GetSelectItems keeps only the first
 * channel's options that every group of the remaining channels also offers. GetItems reads a
 * group's stored Items through a ParamGroupChannelMgr list, and fetches per channel when no group
 * is found.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Channel;
using Common;

namespace ParamSetup
{
    /// <summary>
    /// 参数相关扩展方法
    /// 主要用于实现模拟界面参数设置模块的相关处理逻辑
    /// </summary>
    internal static class ParamHelper
    {
        #region 选择项相关处理

        #region 获取单个通道的可选项相关方法

        /// <summary>
        /// 获取选择参数的备选项集合
        /// </summary>
        /// <param name="iHardWareCtrl">硬件控制接口</param>
        /// <param name="paramId">参数</param>
        /// <param name="hardChannel">通道</param>
        private static List<string> GetSelectItems(IHardWareCtrl iHardWareCtrl, int paramId, HardChannel hardChannel)
        {
            // The amplitude range (I3000SetupParamID.幅值量程) is looked up by the channel's
            // MeasureType in the ini configuration, so it does not depend on the hardware
            // interface. Every other parameter is asked of the hardware for this specific channel.
            List<string> lstSelectVal = null;

            if (paramId == (int)I3000SetupParamID.幅值量程)
            {
                // 测量模式为通道独立控制，量程通过初始化文件获取
                lstSelectVal = IniCfgQuery.GetMeterageByMeasureType(hardChannel.MeasureType);
            }
            else
            {
                lstSelectVal = iHardWareCtrl.GetParamSelectValue(hardChannel, paramId);
            }

            return lstSelectVal;
        }

        #endregion

        #region 组合通道的可选项相关方法

        /// <summary>
        /// 获取组合后通道集合
        /// </summary>
        /// <param name="lstChannel">通道集合</param>
        /// <returns>分类后，带通道集合的对象列表</returns>
        private static List<ParamGroupChannel> GetParamGroupChannes(List<HardChannel> lstChannel)
        {
            // Groups are kept in order of first appearance, and each group's first channel stands
            // for the whole group when later channels are matched.
            List<ParamGroupChannel> lstParamGroupChannels = new List<ParamGroupChannel>();

            // 逐一处理各个通道
            for (int i = 0; i < lstChannel.Count; i++)
            {
                // 当前要处理的通道
                HardChannel curchannel = lstChannel[i];

                // Example: channels A(type X), B(type Y), C(type X) give groups [A, C] and [B]; C
                // is compared with A and B only as group heads.
                ParamGroupChannel paramGroupChannel = null;

                // 寻找一个与curchannel的类型匹配的已存在的项（这里的匹配指curchannel和已存在项的类型项是一致的，除了通道的编号等）
                for (int j = 0; j < lstParamGroupChannels.Count; j++)
                {
                    // 已存在项中，一个分类项的内的第一个通道
                    HardChannel chnIn = lstParamGroupChannels[j].Channels[0];

                    // The channel number is not part of this key, so channels that differ only by
                    // number fall into the same group.
                    if (curchannel.m_nInterfaceType == chnIn.m_nInterfaceType &&
                        curchannel.m_nInstrumentType == chnIn.m_nInstrumentType &&
                        curchannel.ChannelType == chnIn.ChannelType &&
                        curchannel.MeasureType == chnIn.MeasureType)
                    {
                        paramGroupChannel = lstParamGroupChannels[j];

                        break;
                    }
                }

                // No existing group matched, so this channel starts a new group and becomes its
                // head.
                if (paramGroupChannel == null)
                {
                    // 性质与已有的均不相同，所以是一个新的项
                    ParamGroupChannel paramGroupChannelAdd = new ParamGroupChannel();

                    paramGroupChannelAdd.Channels.Add(curchannel);

                    lstParamGroupChannels.Add(paramGroupChannelAdd);
                }
                else
                {
                    // 存在项匹配，则进行归类
                    paramGroupChannel.Channels.Add(curchannel);
                }
            }

            // An empty channel list yields an empty group list.
            return lstParamGroupChannels;;
        }

        #region [用于桥路分组]
        /// <summary>
        /// 获取通道集合按桥路分组的相关信息
        /// </summary>
        /// <param name="lstChannel">通道集合</param>
        private static List<ParamGroupChannel> GetBridgeParamGroupChannes(List<HardChannel> lstChannel)
        {
            // Grouping for the three bridge-related parameter IDs chosen in GetFilterParamList;
            // the same four-field key as the general grouping, except for NPIEZO channels.
            List<ParamGroupChannel> lstParamGroupChannels = new List<ParamGroupChannel>();

            // 逐一处理通道集合
            for (int i = 0; i < lstChannel.Count; i++)
            {
                // 当前要处理的通道
                HardChannel curchannel = lstChannel[i];

                // Every NPIEZO channel gets a group of its own. Because the key below also
                // compares instrument type, a non-NPIEZO channel can never join such a group, so
                // NPIEZO groups always keep exactly one channel.
                if (curchannel.m_nInstrumentType == (int)IntrumentType.INSTRUMENT_NPIEZO)
                {
                    // 当前要处理的通道为NPieZo仪表类型的通道，所以不需要与已存在项进行比较，直接归到一个新项即可

                    ParamGroupChannel paramGroupChannel = new ParamGroupChannel();

                    paramGroupChannel.Channels.Add(curchannel);

                    lstParamGroupChannels.Add(paramGroupChannel);
                }
                else
                {
                    // 当前要处理的通道不是NPieZo仪表类型的通道，所以要与已存在项进行比较

                    ParamGroupChannel paramGroupChannel = null;

                    // 寻找一个与curchannel的类型匹配的已存在的项（这里的匹配指curchannel和已存在项的类型项是一致的，除了通道的编号等）
                    for (int j = 0; j < lstParamGroupChannels.Count; j++)
                    {
                        // 已存在项中，一个分类项的内的第一个通道
                        HardChannel chnIn = lstParamGroupChannels[j].Channels[0];

                        // Same key as the general grouping; NPIEZO group heads never match here
                        // because their instrument type differs.
                        if (curchannel.m_nInterfaceType == chnIn.m_nInterfaceType &&
                            curchannel.m_nInstrumentType == chnIn.m_nInstrumentType &&
                            curchannel.ChannelType == chnIn.ChannelType &&
                            curchannel.MeasureType == chnIn.MeasureType)
                        {
                            paramGroupChannel = lstParamGroupChannels[j];

                            break;
                        }
                    }

                    if (paramGroupChannel == null)
                    {
                        // 性质与已有的均不相同，所以是一个新的项
                        ParamGroupChannel paramGroupChannelAdd = new ParamGroupChannel();

                        paramGroupChannelAdd.Channels.Add(curchannel);

                        lstParamGroupChannels.Add(paramGroupChannelAdd);
                    }
                    else
                    {
                        // 存在项匹配，则进行归类
                        paramGroupChannel.Channels.Add(curchannel);
                    }

                }
            }

            // One group per NPIEZO channel, plus one group per distinct key among the other
            // channels.
            return lstParamGroupChannels;
        }
        #endregion

        #region [用于输入方式分组]
        /// <summary>
        /// 获取通道集合按输入方式分组的相关信息
        /// </summary>
        /// <param name="lstChannel">通道集合</param>
        private static List<ParamGroupChannel> GetInputModeParamGroupChannes(List<HardChannel> lstChannel)
        {
            // Grouping for the input-mode parameter: NPIEZO and MULTIPOINT channels are kept
            // single, and the others also have to agree on the TEDS sensor flag.
            List<ParamGroupChannel> lstParamGroupChannels = new List<ParamGroupChannel>();

            // 逐一处理通道集合
            for (int i = 0; i < lstChannel.Count; i++)
            {
                // 当前要处理的通道
                HardChannel curchannel = lstChannel[i];

                // NPieZo仪表类型的通道相关处理
                if (curchannel.m_nInstrumentType == (int)IntrumentType.INSTRUMENT_NPIEZO ||
                    curchannel.m_nInstrumentType == (int)IntrumentType.INSTRUMENT_MULTIPOINT)
                {
                    // 当前要处理的通道为NPieZo仪表类型的通道，所以不需要与已存在项进行比较，直接归到一个新项即可

                    ParamGroupChannel paramGroupChannel = new ParamGroupChannel();

                    // Both NPIEZO and MULTIPOINT channels take this branch, so each of them gets
                    // its own group and its options are fetched separately.
                    paramGroupChannel.Channels.Add(curchannel);

                    lstParamGroupChannels.Add(paramGroupChannel);
                }
                else
                {
                    // 当前要处理的通道不是NPieZo仪表类型的通道，所以要与已存在项进行比较

                    ParamGroupChannel paramGroupChannel = null;

                    // 寻找一个与curchannel的类型匹配的已存在的项（这里的匹配指curchannel和已存在项的类型项是一致的，除了通道的编号等）
                    for (int j = 0; j < lstParamGroupChannels.Count; j++)
                    {
                        // 已存在项中，一个分类项的内的第一个通道
                        HardChannel chnIn = lstParamGroupChannels[j].Channels[0];

                        // The TEDS sensor flag is added to the key, so two otherwise equal
                        // channels, one with a TEDS sensor and one without, land in separate
                        // groups.
                        if (curchannel.m_nInterfaceType == chnIn.m_nInterfaceType &&
                            curchannel.m_nInstrumentType == chnIn.m_nInstrumentType &&
                            curchannel.ChannelType == chnIn.ChannelType &&
                            curchannel.MeasureType == chnIn.MeasureType && curchannel.m_bTEDSSensor == chnIn.m_bTEDSSensor)
                        {
                            paramGroupChannel = lstParamGroupChannels[j];

                            break;
                        }
                    }

                    if (paramGroupChannel == null)
                    {
                        // 性质与已有的均不相同，所以是一个新的项
                        ParamGroupChannel paramGroupChannelAdd = new ParamGroupChannel();

                        paramGroupChannelAdd.Channels.Add(curchannel);

                        lstParamGroupChannels.Add(paramGroupChannelAdd);
                    }
                    else
                    {
                        // 存在项匹配，则进行归类
                        paramGroupChannel.Channels.Add(curchannel);
                    }
                }
            }

            return lstParamGroupChannels;;
        }
        #endregion

        #region [用于上限频率分组]
        /// <summary>
        /// 获取通道集合按上限频率分组的相关信息
        /// </summary>
        /// <param name="lstChannel">通道集合</param>
        private static List<ParamGroupChannel> GetUpFreqParamGroupChannes(List<HardChannel> lstChannel)
        {
            // Grouping for the upper-frequency parameter: no channel is forced into a group of its
            // own, but the key adds the TEDS flag and m_AcquisitionInfo.m_bWidthFreq.
            List<ParamGroupChannel> lstParamGroupChannels = new List<ParamGroupChannel>();

            // 逐一处理各个通道
            for (int i = 0; i < lstChannel.Count; i++)
            {
                // 当前要处理的通道
                HardChannel curchannel = lstChannel[i];
                ParamGroupChannel paramGroupChannel = null;

                // 寻找一个与curchannel的类型匹配的已存在的项（这里的匹配指curchannel和已存在项的类型项是一致的，除了通道的编号等）
                for (int j = 0; j < lstParamGroupChannels.Count; j++)
                {
                    // 已存在项中，一个分类项的内的第一个通道
                    HardChannel chnIn = lstParamGroupChannels[j].Channels[0];

                    // Channels with different m_bWidthFreq values are split here, so each setting
                    // gets its own option fetch.
                    if (curchannel.m_nInterfaceType == chnIn.m_nInterfaceType &&
                        curchannel.m_nInstrumentType == chnIn.m_nInstrumentType &&
                        curchannel.ChannelType == chnIn.ChannelType &&
                        curchannel.MeasureType == chnIn.MeasureType && curchannel.m_bTEDSSensor == chnIn.m_bTEDSSensor
                        && curchannel.m_AcquisitionInfo.m_bWidthFreq == chnIn.m_AcquisitionInfo.m_bWidthFreq)
                    {
                        paramGroupChannel = lstParamGroupChannels[j];

                        break;
                    }
                }

                if (paramGroupChannel == null)
                {
                    // 性质与已有的均不相同，所以是一个新的项
                    ParamGroupChannel paramGroupChannelAdd = new ParamGroupChannel();

                    paramGroupChannelAdd.Channels.Add(curchannel);

                    lstParamGroupChannels.Add(paramGroupChannelAdd);
                }
                else
                {
                    // 存在项匹配，则进行归类
                    paramGroupChannel.Channels.Add(curchannel);
                }
            }

            return lstParamGroupChannels;
        }
        #endregion

        #region [用于满量程电压值分组]

        /// <summary>
        /// 获取通道集合按满量程电压值分组的相关信息
        /// </summary>
        /// <param name="lstChannel">通道集合</param>
        private static List<ParamGroupChannel> GetVoltFullValuEParamGroupChannes(List<HardChannel> lstChannel)
        {
            // Grouping for the full-scale voltage parameter: the key adds the TEDS flag and
            // m_nUseCoiefType to the four base fields.
            List<ParamGroupChannel> lstParamGroupChannels = new List<ParamGroupChannel>();

            // 逐一处理各个通道
            for (int i = 0; i < lstChannel.Count; i++)
            {
                // 当前要处理的通道
                HardChannel curchannel = lstChannel[i];
                ParamGroupChannel paramGroupChannel = null;

                // 寻找一个与curchannel的类型匹配的已存在的项（这里的匹配指curchannel和已存在项的类型项是一致的，除了通道的编号等）
                for (int j = 0; j < lstParamGroupChannels.Count; j++)
                {
                    // 已存在项中，一个分类项的内的第一个通道
                    HardChannel chnIn = lstParamGroupChannels[j].Channels[0];

                    // m_nUseCoiefType must match as well, so channels that differ only in this
                    // value are queried separately.
                    if (curchannel.m_nInterfaceType == chnIn.m_nInterfaceType &&
                        curchannel.m_nInstrumentType == chnIn.m_nInstrumentType &&
                        curchannel.ChannelType == chnIn.ChannelType &&
                        curchannel.MeasureType == chnIn.MeasureType && curchannel.m_bTEDSSensor == chnIn.m_bTEDSSensor
                        && curchannel.m_nUseCoiefType == chnIn.m_nUseCoiefType)
                    {
                        paramGroupChannel = lstParamGroupChannels[j];

                        break;
                    }
                }

                if (paramGroupChannel == null)
                {
                    // 性质与已有的均不相同，所以是一个新的项
                    ParamGroupChannel paramGroupChannelAdd = new ParamGroupChannel();

                    paramGroupChannelAdd.Channels.Add(curchannel);

                    lstParamGroupChannels.Add(paramGroupChannelAdd);
                }
                else
                {
                    // 存在项匹配，则进行归类
                    paramGroupChannel.Channels.Add(curchannel);
                }
            }

            return lstParamGroupChannels;
        }
        #endregion

        #endregion

        #region 公共方法

        #region 获取所有通道公共备选项集合的方法

        /// <summary>
        /// 获取所有通道公共备选项集合
        /// </summary>
        /// <param name="lstAll">通道集合</param>
        /// <param name="iHardWareCtrl">硬件控制接口</param>
        /// <param name="paramId">参数ID</param>   
        public static List<string> GetSelectItems(this List<HardChannel> lstAll, IHardWareCtrl iHardWareCtrl, int paramId)
        {           
            // 获取第一个通道的备选项集合
            List<string> lstSelect0 = GetSelectItems(iHardWareCtrl, paramId, lstAll[0]);

            // The call above reads lstAll[0], so lstAll must hold at least one channel, or it
            // throws ArgumentOutOfRangeException.
            List<string> lstResult = null;

            // With a single channel its own list is returned unchanged, which may be null if the
            // fetch returned null.
            if (lstAll.Count == 1)
            {
                // 要处理的通道只有1个，所以可直接返回第一个通道的备选项集合
                lstResult = lstSelect0;
            }
            else
            {
                // 克隆出一个list           
                List<HardChannel> lstChnClone = new List<HardChannel>(lstAll);
                // The copy leaves the caller's list untouched; the first channel is dropped
                // because its options are already in lstSelect0 and serve as the base set to
                // filter.
                lstChnClone.RemoveAt(0);

                // 获取经过分类处理后的集合
                List<ParamGroupChannel> lstTemp = GetFilterParamList(lstChnClone, iHardWareCtrl, paramId);
             
                // 处理共有项
                lstResult = new List<string>();

                // 当 “第一个通道的备选项集合” 不为空时，逐一处理
                if (lstSelect0 != null && lstSelect0.Count > 0)
                {
                    // An option survives only if every group's Items contains it. Example: first
                    // channel ["1V","5V","10V"], groups ["1V","5V"] and ["5V","10V"] give ["5V"].
                    // The result keeps the order of the first channel's list.
                    bool isFind;
                    List<string> lstTempSelect;

                    // 依次处理 lstSelect0 内的各项，寻找一个在 lstTemp 内的各项内均存在的备选项，存在则添加到lstSelect容器内
                    foreach (string select0 in lstSelect0)
                    {
                        isFind = true;

                        foreach (ParamGroupChannel tempParamGroupChannel in lstTemp)
                        {
                            lstTempSelect = tempParamGroupChannel.Items;

                            // A group with null or empty Items rejects every option, so such a
                            // group makes the whole result empty.
                            if (lstTempSelect == null || lstTempSelect.Count == 0 || !lstTempSelect.Contains(select0))
                            {
                                isFind = false;

                                break;
                            }
                        }

                        if (isFind)
                        {
                            lstResult.Add(select0);
                        }
                    }
                }
            }

            // For two or more channels the result is never null; it is empty when the first
            // channel offers nothing.
            return lstResult;
        }
        #endregion

        #region 获取过滤后的参数相关集合
        /// <summary>
        /// 计算按参数分组后的相关信息
        /// </summary>
        /// <param name="lstAll">通道集合</param>
        /// <param name="iHardWareCtrl">硬件控制接口</param>
        /// <param name="paramId">参数ID</param>
        public static List<ParamGroupChannel> GetFilterParamList(this List<HardChannel> lstAll, IHardWareCtrl iHardWareCtrl, int paramId)
        {
            // The checks run in order, so any ID for which IsAllowCombineGetSelectValue is true
            // uses the general grouping, even if a branch below also names it.
            List<ParamGroupChannel> lstParamGroupChannels;

            // 对通道集合进行分类
            if (ParamShowDefine.IsAllowCombineGetSelectValue(paramId))
            {
                // 支持组合获取选择项
                lstParamGroupChannels = GetParamGroupChannes(lstAll);
            }
            else if (paramId == (int)I3000SetupParamID.工作电流参考值 ||
                      paramId == (int)I3000SetupParamID.采样类型 || 
                      paramId == (int)I3000SetupParamID.TEDS安时间平台)
            {
                // Bridge grouping: NPIEZO channels stay in single-channel groups.
                lstParamGroupChannels = GetBridgeParamGroupChannes(lstAll);
            }
            // 输入方式
            else if (paramId == (int)I3000SetupParamID.输入方式)
            {
                lstParamGroupChannels = GetInputModeParamGroupChannes(lstAll);
            }
            //上限频率
            else if (paramId == (int)I3000SetupParamID.上限频率)
            {
                lstParamGroupChannels = GetUpFreqParamGroupChannes(lstAll);
            }
            // 满量程电压值
            else if (paramId == (int)I3000SetupParamID.满量程电压值)
            {
                lstParamGroupChannels = GetVoltFullValuEParamGroupChannes(lstAll);
            }
            else 
            {
                // For any other parameter no grouping is done: each channel forms a group of one,
                // so options are fetched once per channel.
                lstParamGroupChannels = new List<ParamGroupChannel>();

                for (int i = 0; i < lstAll.Count; i++)
                {
                    ParamGroupChannel paramGroupChannels = new ParamGroupChannel();
                    paramGroupChannels.Channels.Add(lstAll[i]);
                    lstParamGroupChannels.Add(paramGroupChannels);
                }
            }

            // Only the option fetch below is timed; the elapsed milliseconds go to the console
            // together with the parameter ID.
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // 依次获取各个分类中的可选项
            for (int i = 0; i < lstParamGroupChannels.Count; i++)
            {
                // 通道对象
                ParamGroupChannel item = lstParamGroupChannels[i];

                // One fetch per group, made with its first channel. The other channels of the
                // group get no call of their own, and all of them share this same list instance.
                item.Items = GetSelectItems(iHardWareCtrl, paramId, item.Channels[0]);
            }
            sw.Stop();
            Console.WriteLine("GetFilterParamList paramID " + paramId + " time " + sw.ElapsedMilliseconds);
            // Each returned group has Items set, possibly to null if the fetch returned null.
            return lstParamGroupChannels;
        }

        #endregion

        #endregion
        #endregion


        #region 通道参数设置面板配置项克隆方法

        /// <summary>
        /// 克隆参数信息
        /// </summary>
        /// <param name="lstTemp">要克隆的参数信息</param>
        /// <returns>克隆的参数信息</returns>
        public static List<ShowParamInfo> CloneParamInfos(this List<ShowParamInfo> lstTemp)
        {
            // Builds a new ShowParamInfo for each entry, in the same order, and assigns the nine
            // properties listed below. Changing a flag on a clone does not touch the source entry.
            List<ShowParamInfo> lstCloneShow = new List<ShowParamInfo>();

            foreach (var item in lstTemp)
            {
                ShowParamInfo clone = new ShowParamInfo();

                clone.CategoryName = item.CategoryName;
                clone.ShowParamName = item.ShowParamName;
                clone.Description = item.Description;
                clone.ShowParamID = item.ShowParamID;
                clone.ShowType = item.ShowType;
                clone.CanEditParam = item.CanEditParam;
                clone.IsNeedHardSet = item.IsNeedHardSet;
                clone.IsRefresh = item.IsRefresh;
                clone.IsOpenEdit = item.IsOpenEdit;

                lstCloneShow.Add(clone);
            }

            return lstCloneShow;
        }

        #endregion

        #region 参数值获取扩展方法

        /// <summary>
        /// 获取指定参数的参数值
        /// </summary>
        /// <param name="hardChannel">通道</param>
        /// <param name="hardWareCtrl">硬件控制接口</param>
        /// <param name="paramId">参数ID</param>
        /// <param name="lstMgr">组合通道分组管理类集合</param>
        public static List<string> GetItems(this HardChannel hardChannel, IHardWareCtrl hardWareCtrl, int paramId, List<ParamGroupChannelMgr> lstMgr)
        {
            // Without a manager list, or without a group for this parameter or channel, the
            // options are fetched for this channel alone.
            if (lstMgr == null)
            {
                return GetSelectItems(hardWareCtrl, paramId, hardChannel);
            }

            // If several managers share this parameter ID, the first one in the list is used.
            ParamGroupChannelMgr foundMgr = null;

            for (int i = 0; i < lstMgr.Count; i++)
            {
                if (lstMgr[i].ParamId == paramId)
                {
                    foundMgr = lstMgr[i];
                    break;
                }
            }

            if (foundMgr == null)
            {
                return GetSelectItems(hardWareCtrl, paramId, hardChannel);
            }

            ParamGroupChannel foundGroup = null;

            foreach (var item in foundMgr.GroupChannels)
            {
                // List.Contains decides membership through HardChannel's equality, so the channel
                // passed in must be the same instance (or an equal one) as the one stored in the
                // group.
                if (item.Channels.Contains(hardChannel))
                {
                    foundGroup = item;
                    break;
                }
            }

            if (foundGroup == null)
            {
                return GetSelectItems(hardWareCtrl, paramId, hardChannel);
            }

            // The group's stored list is returned as is, so it is the same instance for every
            // channel in the group. It is null if the group's Items was never filled.
            return foundGroup.Items;
        }

        #endregion
    }
}
