/*
 * Static helpers that match, copy and sort trigger-condition data between LevelTrigCondition
 * records, hardware signals and hardware channels. Matching compares channel style, cell ID,
 * channel ID, group channel ID, IP string and signal type. The IsExist overloads scan a list with
 * the IsSame overloads and report the first match. The CopyData overloads move identity and
 * trigger settings from a signal and its channel into a condition, from one condition to another,
 * or back into the channel. Their IO branches use per-output OutTrigParam entries keyed by data
 * index, while other signal types use the channel-wide m_TrigInfo. The remaining helpers map
 * ChannelType to the integer signal codes and back, and sort channels into lists by kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using Channel;

namespace ParamCommonControl
{
    class SignalTrigHelper
    {
        /// <summary>
        /// Integer signal-type codes compared with HardWareSignal.GetSignalType() and
        /// LevelTrigCondition.m_SignalType; GetSignalType and GetChannelType translate between
        /// these codes and ChannelType.
        /// </summary>
        private const int SignalTypeNone = 0;
        private const int SignalTypeAd = 1;
        private const int SignalTypeIo = 55;
        private const int SignalTypeOut = 74;
        private const int SignalTypeValrolorIo = 150;

        /// <summary>
        /// Trigger-type value that CopyData writes for IO and ValrolorIo signals before any
        /// per-channel polarity is applied.
        /// </summary>
        private const int TrigTypeBoth = 5;

        /// <summary>
        /// Channel-style codes compared with HardChannel.m_nChannelStyle in FillList and passed to
        /// GetChannelBaseChannelStyle in FillHardChannels.
        /// </summary>
        private const int ChannelStyleTime = 0;
        private const int ChannelStyleOut = 10;
        private const int ChannelStyleValrolorIo = 16;

        /// <summary>
        /// ÅÐ¶Ï²úÉúäÈÖµµÄÊý¾Ý×Ü¹ÜµÀºÍ²É¼¯¹ÜµÀ£¨MAC£©Ïà¶ÔÓÚÆäËû²É¼¯¹ÜµÀµÄÎ»ÖÃÊÇ·ñÓÐÌá¸ß
        /// </summary>
        /// <param name="level1">Ô­·¢ÉúäÈÖµµÄÊý¾Ý×Ü¹ÜµÀºÍ²É¼¯¹ÜµÀ£¨MAC£©</param>
        /// <param name="level2">ÐÂ²éÕÒµ½µÄ·¢ÉúäÈÖµµÄÊý¾Ý×Ü¹ÜµÀºÍ²É¼¯¹ÜµÀ£¨MAC£©</param>
        public static bool IsSame(LevelTrigCondition level1, LevelTrigCondition level2)
        {
            bool value = false;
            // m_nSignalIndex is compared here for every signal type, unlike the signal overload
            // below. Trigger levels, trigger type and deal type take no part, so two conditions on
            // the same input with different thresholds count as the same. Both arguments are
            // dereferenced, so neither may be null.
            if (level1.m_nChannelStyle == level2.m_nChannelStyle
                && level1.m_nCellID == level2.m_nCellID
                && level1.m_nChannelID == level2.m_nChannelID
                && level1.m_nGroupChannelID == level2.m_nGroupChannelID
                && level1.m_strIP == level2.m_strIP
                && level1.m_SignalType == level2.m_SignalType
                && level1.m_nSignalIndex == level2.m_nSignalIndex)
            {
                value = true;
            }
            return value;
        }

        /// <summary>
        /// Matches a condition against a signal's channel attributes. The data index is checked
        /// only for IO signals, so for any other type every signal on the same channel matches one
        /// condition. The signal is dereferenced without a null check.
        /// </summary>
        public static bool IsSame(LevelTrigCondition levelTrigCondition, HardWareSignal signal)
        {
            bool value = false;
            HardChnAttri attriInfo = signal.GetHardChnAttri();
            if (levelTrigCondition.m_nChannelStyle == attriInfo.m_nChannelStyle
                && levelTrigCondition.m_nCellID == attriInfo.m_MacCellID
                && levelTrigCondition.m_nChannelID == attriInfo.m_nChnID
                && levelTrigCondition.m_nGroupChannelID == attriInfo.m_nChannelGroupID
                && levelTrigCondition.m_strIP == attriInfo.m_MachineIP
                && levelTrigCondition.m_SignalType == signal.GetSignalType())
            {
                // For example, a condition with index 3 matches an IO signal whose GetDataIndex()
                // is 3 but not one returning 4, while an AD signal matches on channel identity
                // alone.
                if (signal.GetSignalType() == SignalTypeIo)
                {
                    if (levelTrigCondition.m_nSignalIndex == signal.GetDataIndex())
                    {
                        value = true;
                    }
                }
                else
                {
                    value = true;
                }
            }
            return value;
        }

        /// <summary>
        /// ÅÐ¶ÏÊÇ·ñ´æÔÚ²»±È½Ïtype»òÕßValueµÄTrigconditionÊý¾ÝÔÚÓÒ²ß²ß»®ÖÐ
        /// ²»ÄÜÅ×³öÒì³££º±»Ö÷Ïß³ÌÄÚµÄÈë¿Úº¯ÊýµÄtry...catch²¶Íâ£¬¸Ãº¯ÊýÄÚ²¿²»ÄÜ³öÏÖ²»¿ÉÏû³ýµÄÒì³£
        /// </summary>
        public static bool IsExist(List<LevelTrigCondition> lsttrigCondition, LevelTrigCondition trigCondition)
        {
            bool value = false;
            // A null list, an empty list or a null condition returns false without scanning. Only
            // whether a match exists is used; the matched element is discarded.
            if (lsttrigCondition != null && lsttrigCondition.Count > 0 && trigCondition != null)
            {
                LevelTrigCondition temp = lsttrigCondition.Where(s => SignalTrigHelper.IsSame(s, trigCondition)).FirstOrDefault();
                value = temp != null;
            }

            return value;
        }

        /// <summary>
        /// Ê¶±ðÒªÌí¼ÓµÄÐÅºÅÊÇ·ñÔÚÒÑÉè¶¨µÄ·¢ÉúäÈÖµµÄÐÅºÅ Áê±íÖÐ
        /// </summary>
        public static bool IsExist(List<LevelTrigCondition> lsttrigCondition, HardWareSignal signal)
        {
            bool value = false;
            // Same guards as the condition overload; the lookup stops at the first entry that
            // IsSame accepts for this signal.
            if (lsttrigCondition != null && lsttrigCondition.Count > 0 && signal!=null)
            {
                LevelTrigCondition temp = lsttrigCondition.Where(s => SignalTrigHelper.IsSame(s, signal)).FirstOrDefault();
                value = temp != null;
            }
            return value;
        }
        /// <summary>
        /// Ê¶±ðÊÇ·ñÒÑÉû³ö·¢ÉúäÈÖµÊý¾Ý
        /// </summary>
        public static bool IsExist(List<LevelTrigCondition> lsttrigCondition, LevelTrigCondition trigCondition,
            out LevelTrigCondition level)
        {
            // level is cleared first so the out parameter is assigned on every path. On success it
            // is the list's own element, so changes made through it affect the list entry.
            level = null;
            bool value = false;
            if (lsttrigCondition != null && lsttrigCondition.Count > 0 && trigCondition != null)
            {
                level = lsttrigCondition.Where(s => SignalTrigHelper.IsSame(s, trigCondition)).FirstOrDefault();
                value = level != null;
            }
            return value;
        }

        /// <summary>
        /// ¸´ÖÆÊý¾Ý
        /// </summary>
        public static void CopyData(HardWareSignal signal, ref LevelTrigCondition levelTrigCondition)
        {
            // Copies channel identity and signal type. m_nSignalIndex is written only for IO
            // signals, so other types keep whatever index the condition already held. Trigger
            // levels and deal type are left untouched.
            HardChnAttri attriInfo = signal.GetHardChnAttri();
            levelTrigCondition.m_nChannelStyle = attriInfo.m_nChannelStyle;
            levelTrigCondition.m_nCellID = attriInfo.m_MacCellID;
            levelTrigCondition.m_nChannelID = attriInfo.m_nChnID;
            levelTrigCondition.m_nGroupChannelID = attriInfo.m_nChannelGroupID;
            levelTrigCondition.m_strIP = attriInfo.m_MachineIP;

            levelTrigCondition.m_SignalType = signal.GetSignalType();
            
            //ÑÓ³¤°å¿¨»òIO²É¼¯°å²úÉúäÈÖµÊý¾Ý
            if (signal.GetSignalType() == SignalTypeIo)
            {
                levelTrigCondition.m_nSignalIndex = signal.GetDataIndex();
            }

            //Á½ÖÖÇé¿ö±£ÁôÔ­Çé£º
            //1£ºmoogio°å¿¨
            //2£ºÊä³öÊý¾Ý£¨´ÓIOÊä³öµÄÊý¾Ý£©
            if (signal.GetSignalType() == SignalTypeIo
                || signal.GetSignalType() == SignalTypeValrolorIo)
            {
                // IO and ValrolorIo signals are forced to the both-edges trigger type; other types
                // keep their existing trigger type.
                levelTrigCondition.m_TrigType = TrigTypeBoth;
            }
        }

        /// <summary>
        /// ¸´ÖÆ×Ü¹ÜµÀÊý¾Ý£¨µçÆ½²úÉúäÈÖµÊ±£©
        /// </summary>
        public static void CopyData(HardChannel hardChn, HardWareSignal signal, ref LevelTrigCondition trigCondition)
        {
            // Returns with no change when the condition or channel is null; the signal itself is
            // not checked.
            if (trigCondition == null || hardChn == null)
            {
                return;
            }

            // Identity is copied first, which for IO and ValrolorIo signals also sets the
            // both-edges type. The steps below may then overwrite that type.
            CopyData(signal, ref trigCondition);

            if (signal.GetSignalType() == SignalTypeIo)
            {
                // The IO path takes polarity and deal type from the first OutTrigParam whose
                // m_nOutIndex equals the signal's data index. With no such entry, the type stays
                // at the both-edges value and the deal type keeps its old value.
                IOChnParam chnParam = hardChn.m_MeasureInfo as IOChnParam;
                List<OutTrigParam> outParam = chnParam.m_TrigParam;
                foreach (OutTrigParam out1 in outParam)
                {
                    if (out1.m_nOutIndex == signal.GetDataIndex())
                    {
                        trigCondition.m_TrigType = out1.m_nTriggerPolarity;
                        trigCondition.m_DealType = out1.m_nTriggerDealType;
                        break;
                    }
                }
            }
            else
            {
                // Non-IO signals take levels, polarity and deal type from the channel's
                // m_TrigInfo, so a ValrolorIo condition ends up with the channel polarity rather
                // than the forced both-edges value.
                trigCondition.m_fltTriggerLevel = hardChn.m_TrigInfo.m_fltTriggerLevel;
                trigCondition.m_fltDbTriggerLevel = hardChn.m_TrigInfo.m_fltDBTrigValue;

                trigCondition.m_TrigType = hardChn.m_TrigInfo.m_nTriggerPolarity;
                trigCondition.m_DealType = hardChn.m_TrigInfo.m_nDealType;
            }
        }
        /// <summary>
        /// Copies identity, both trigger levels, trigger and deal types, signal index and signal
        /// type from the first argument into the second. The source comes first in the argument
        /// list. It does nothing when either argument is null.
        /// </summary>
        public static void CopyData(LevelTrigCondition trigCondition2, ref LevelTrigCondition trigCondition1)
        {
            if (trigCondition1 == null || trigCondition2 == null)
            {
                return;
            }

            trigCondition1.m_nChannelStyle = trigCondition2.m_nChannelStyle;
            trigCondition1.m_nCellID = trigCondition2.m_nCellID;
            trigCondition1.m_nChannelID = trigCondition2.m_nChannelID;
            trigCondition1.m_nGroupChannelID = trigCondition2.m_nGroupChannelID;
            trigCondition1.m_strIP = trigCondition2.m_strIP;
            trigCondition1.m_fltTriggerLevel = trigCondition2.m_fltTriggerLevel;
            trigCondition1.m_fltDbTriggerLevel = trigCondition2.m_fltDbTriggerLevel;

            trigCondition1.m_TrigType = trigCondition2.m_TrigType;
            trigCondition1.m_DealType = trigCondition2.m_DealType;

            trigCondition1.m_nSignalIndex = trigCondition2.m_nSignalIndex;
            trigCondition1.m_SignalType = trigCondition2.m_SignalType;
        }
        /// <summary>
        /// Writes trigger settings back into the hardware channel. IO signals go into the
        /// OutTrigParam keyed by data index; other signals go into m_TrigInfo. triggerLevel is not
        /// used on the IO path, and trigValue fills both m_fltTriggerValue and m_fltDBTrigValue.
        /// </summary>
        public static void CopyData(bool isTrigger, float triggerLevel, float trigValue, int trigType, int dealType,
            HardWareSignal signal, ref HardChannel hardChannel)
        {
            if (signal.GetSignalType() == SignalTypeIo)
            {
                OutTrigParam outTrigParam = GetOutTrigParam(hardChannel, signal);

                if (outTrigParam == null)
                {
                    // A missing entry is created and appended to the channel's list, so later
                    // GetOutTrigParam calls for the same index find it instead of adding another.
                    outTrigParam = new OutTrigParam();
                    outTrigParam.m_nOutIndex=(signal.GetDataIndex());
                    IOChnParam chnParam = hardChannel.m_MeasureInfo as IOChnParam;
                    chnParam.m_TrigParam.Add(outTrigParam);
                }
                outTrigParam.m_bTrigger = isTrigger;
                outTrigParam.SetTriggerPolarity(trigType);
                outTrigParam.SetTriggerDealType(dealType);
            }
            else
            {
                hardChannel.m_TrigInfo.m_bTrigger = isTrigger;
                hardChannel.m_TrigInfo.m_fltTriggerLevel = triggerLevel;
                hardChannel.m_TrigInfo.m_fltTriggerValue = trigValue;
                hardChannel.m_TrigInfo.m_fltDBTrigValue = trigValue;
                hardChannel.m_TrigInfo.SetTriggerPolarity(trigType);
                hardChannel.m_TrigInfo.SetDealType(dealType);
            }
        }

        public static void FillList(HardChannel hardChannel, ref List<HardChannel> lstTimeHard,
            ref List<HardChannel> lstValrolorIO, ref List<HardChannel> lstOutData,ref List<HardChannel> lstIO)
        {
            // Adds the channel to one list by kind, skipping channels already present according to
            // Contains. The IO check comes first, so an IO channel never reaches the style lists.
            // Styles other than the three handled are ignored.
            if (hardChannel.IsIOChannel())
            {
                if (!lstIO.Contains(hardChannel))
                {
                    lstIO.Add(hardChannel);
                }
            }
            else
            {
                int chnStyle = hardChannel.m_nChannelStyle;
                switch (chnStyle)
                {
                    case ChannelStyleTime://Ä£ÄâÍ¨µÀ
                        if (!lstTimeHard.Contains(hardChannel))
                        {
                            lstTimeHard.Add(hardChannel);
                        }
                        break;
                    case ChannelStyleValrolorIo://valrolor io°å¿¨
                        if (!lstValrolorIO.Contains(hardChannel))
                        {
                            lstValrolorIO.Add(hardChannel);
                        }
                        break;
                    case ChannelStyleOut:
                        if (!lstOutData.Contains(hardChannel))
                        {
                            lstOutData.Add(hardChannel);
                        }
                        break;
                    default:
                        break;
                }
            }

        }
        /// <summary>
        /// Íê³É¶ÔlstHardChannelµÄ¸³Öµ£º½«HardChannelManageÖÐµÄÒ»¸öÖÆ¶¨Ä£ÄâÍ¨µÀ¸³ÖµÓÐlstHardChannel
        /// </summary>
        public static void FillHardChannels(ChannelType channelType, GroupChannelManage chnMgr, ref List<HardChannel> lstHard)
        {
            // Appends to lstHard without clearing it. ChannelType.Non and any other unhandled
            // value add nothing.
            if (channelType == ChannelType.AnalogChannel)
            {
                lstHard.AddRange(chnMgr.GetChannelBaseChannelStyle(ChannelStyleTime));
            }
            else if (channelType == ChannelType.OutChannel)
            {
                lstHard.AddRange(chnMgr.GetChannelBaseChannelStyle((CHANNEL_STYLE)ChannelStyleOut));
            }
            else if (channelType == ChannelType.ValrolorIo)
            {
                List<HardChannel> lstTmp = chnMgr.GetChannelBaseChannelStyle((CHANNEL_STYLE)ChannelStyleValrolorIo);
                foreach (HardChannel chn in lstTmp)
                {
                    // Only ValrolorIo channels with an ID of 31 or lower are kept; higher IDs never
                    // appear as trigger sources.
                    if(chn.m_nChannelID<=31)
                    lstHard.Add(chn);
                }
            }
            else if (channelType == ChannelType.IoChannel)
            {
                lstHard.AddRange(chnMgr.GetIOChannel());
            }
        }

        public static int GetSignalType(ChannelType channelType)
        {
            // Unhandled channel types fall through to SignalTypeNone (0).
            int value = SignalTypeNone;
            if (channelType == ChannelType.AnalogChannel)
            {
                value = SignalTypeAd;
            }
            else if (channelType == ChannelType.OutChannel)
            {
                value = SignalTypeOut;
            }
            else if (channelType == ChannelType.ValrolorIo)
            {
                value = SignalTypeValrolorIo;
            }
            else if (channelType == ChannelType.IoChannel)
            {
                value = SignalTypeIo;
            }
            return value;
        }

        public static ChannelType GetChannelType(int signalType)
        {
            // Inverse of GetSignalType. Zero and unknown codes give ChannelType.Non, so IoChannel
            // maps to 55 and back, while Non maps to 0 and back to Non.
            ChannelType type = ChannelType.Non;
            if (signalType == SignalTypeAd)
            {
                type = ChannelType.AnalogChannel;
            }
            else if (signalType == SignalTypeOut)
            {
                type = ChannelType.OutChannel;
            }
            else if (signalType == SignalTypeValrolorIo)
            {
                type = ChannelType.ValrolorIo;
            }
            else if (signalType == SignalTypeIo)
            {
                type = ChannelType.IoChannel;
            }

            return type;
        }

        public static List<LevelTrigCondition> GetModifyLevelTrigConditions(List<TriggerCondition> lstTrig)
        {
            // Keeps triggers that are checked, flagged IsConsiderWhenSetValue and carry a level
            // condition. The returned items are the triggers' own condition objects, so editing
            // them edits the triggers.
            List<LevelTrigCondition> lstTrigLevCon = lstTrig
                .Where(s => s.IsConsiderWhenSetValue && s.IsCheck && s.m_LevelTrigCondition != null)
                    .Select(s => s.m_LevelTrigCondition).ToList();

            return lstTrigLevCon;
        }

        public static OutTrigParam GetOutTrigParam(HardChannel hardChannel, HardWareSignal hardWareSignal)
        {
            // Linear search for the first OutTrigParam whose output index equals the signal's data
            // index; null when none matches.
            OutTrigParam outTrigParam = null;
            IOChnParam chnparam = hardChannel.m_MeasureInfo as IOChnParam;
            for (int j = 0; j < chnparam.m_TrigParam.Count; j++)
            {
                OutTrigParam tmpTrigParam = chnparam.m_TrigParam[j];
                if (tmpTrigParam.m_nOutIndex == hardWareSignal.GetDataIndex())
                {
                    outTrigParam = tmpTrigParam;
                    break;
                }
            }
            return outTrigParam;
        }
    }
}
