/*
 * Builds a text report of the acquisition channels. For every hard channel that the group manager
 * returns, each signal that AnalysisTime attaches to that channel gets one block of label/value
 * pairs, ended by a line break. Labels come from MultiLanguage by numeric ID. Which fields appear
 * depends on the signal type, the analog coefficient mode, the strain display parameters and the
 * hardware's show-parameter list. GetSelectVal supplies the show-parameter values, reading the
 * hardware when online and the stored channel otherwise, so all three public fields must be set
 * before GetChnDetail runs.
 */
using System;
using System.Collections.Generic;
using ObdeVio;
using System.Text;
using System.Windows.Forms;
using Common;
using Channel;
using Algorithm;

namespace Project
{
    public class ChannelDetail
    {
        /// <summary>
        /// Supplies the channel list, and GetSelectVal uses it to resolve parsed channel IDs back
        /// to channels.
        /// </summary>
        public GroupChannelManage m_Manage;
        /// <summary>
        /// Maps hard channels to their signals and reports whether the hardware is online.
        /// </summary>
        public AnalysisTime m_AnalysisTime;
        /// <summary>
        /// Supplies the show-parameter list for each instrument and interface, and live parameter
        /// values when online.
        /// </summary>
        public IHardWareCtrl m_HardWareCtrl;

        //取采集通道详细信息
        public string GetChnDetail()
        {
            // A null list and an empty list both return an empty string, the same result as having
            // nothing to report.
            List<HardChannel> resortChs = m_Manage.GetAllChannel();
            if (resortChs == null)
            {
                return "";
            }
            if (resortChs.Count == 0)
            {
                return "";
            }

            // Labels are looked up once before the loops rather than once for each signal.
            string chnName = MultiLanguage.GetText(4102);
            string sigName = MultiLanguage.GetText(419);
            string Standard = MultiLanguage.GetText(405);
            string Transmit = MultiLanguage.GetText(435);
            string CHORIG = MultiLanguage.GetText(623);
            string DispMode = MultiLanguage.GetText(437);
            string calibrate = MultiLanguage.GetText(1900);
            string point = MultiLanguage.GetText(1901);
            string point1 = MultiLanguage.GetText(4103);
            string elasticity = MultiLanguage.GetText(1903);
            string posion = MultiLanguage.GetText(445);
            string refStrain = MultiLanguage.GetText(438);
            string standardStrain = MultiLanguage.GetText(439);
            string strainPosion = MultiLanguage.GetText(440);

            StringBuilder sb = new StringBuilder();
            for (int chIndex = 0; chIndex < resortChs.Count; chIndex++)
            {
                HardChannel hc = resortChs[chIndex];
                // A channel with several signals produces one block per signal, and each block
                // repeats the channel-level fields. A channel with no signals adds nothing.
                List<Signal> Signals = m_AnalysisTime.GetSignalsBaseHardChannel(hc);
                for (int j = 0; j < Signals.Count; j++)
                {
                    Signal sl = Signals[j];
                    int nSignalType = sl.GetSignalType();

                    ExtFun.AddParamValue(sb, chnName, hc.GetChannelName());
                    ExtFun.AddParamValue(sb, sigName, sl.GetName());
                    ExtFun.AddParamValue(sb, Standard, sl.GetSignalDetail());

                    if (ParamVisiblity.IsMeterageVisible(nSignalType))
                    {
                        ExtFun.AddParamValue(sb, Transmit, IniCfgQuery.GetMeasureMeterageName(hc.m_nMeterageType));
                    }
                    if (ParamVisiblity.IsUnitVisible(sl))
                    {
                        ExtFun.AddParamValue(sb, CHORIG, hc.GetFactUnit());
                    }

                    // At most one coefficient line is written. Mode 1 writes the K and B
                    // coefficient detail, mode 2 writes the calibration parameter detail, and any
                    // other value writes the transfer factor.
                    if (hc.IsAnalogChn() && hc.IsShowCoief())
                    {
                        if (hc.m_nUseCoiefType == 1)
                        {
                            ExtFun.AddParamValue(sb, point, CalibrateCoief.GetDetail(hc.m_CalirateCoief.m_dbKCoief, hc.m_CalirateCoief.m_dbBCoief));
                        }
                        else if (hc.m_nUseCoiefType == 2)
                        {
                            ExtFun.AddParamValue(sb, calibrate, hc.m_CalibrateParam.GetDetail());
                        }
                        else
                        {
                            ExtFun.AddParamValue(sb, DispMode, hc.m_fltTransFactor.ToString());
                        }
                    }

                    if (ParamVisiblity.IsPianYiVisible(nSignalType))
                    {
                        string PianYi = sl.GetAttri().m_OffsetCoief.ToString();
                        ExtFun.AddParamValue(sb, point1, PianYi);
                    }

                    // The display-parameter ID list from StrainParam decides which of the five
                    // strain values are printed. Nothing is printed when m_MeasureInfo is not a
                    // StrainParam.
                    if (hc.MeasureType == 2)
                    {
                        int nMeasureMeterage = hc.m_nMeterageType;
                        int nMeasureType = hc.GetBridgeType();
                        List<int> param = StrainParam.GetDisplayParam(nMeasureMeterage, nMeasureType, hc.m_AmplifierInfo.m_bCustomBridgeVol);
                        bool bIsStrainSystem = param.Contains(29);
                        bool bContansSensCoef = param.Contains(31);
                        bool bContainsRlead = param.Contains(30);
                        bool bContainsElasticity = param.Contains(33);
                        bool bContainsPosion = param.Contains(32);

                        StrainParam sp = hc.m_MeasureInfo as StrainParam;
                        if (sp != null)
                        {
                            if (bIsStrainSystem)
                            {
                                ExtFun.AddParamValue(sb, elasticity, sp.m_fltRStrain.ToString());
                            }
                            if (bContansSensCoef)
                            {
                                ExtFun.AddParamValue(sb, posion, sp.m_fltSenseCoief.ToString());
                            }
                            if (bContainsRlead)
                            {
                                ExtFun.AddParamValue(sb, refStrain, sp.m_fltRLead.ToString());
                            }
                            if (bContainsElasticity)
                            {
                                ExtFun.AddParamValue(sb, standardStrain, sp.m_fltElasticity.ToString());
                            }
                            if (bContainsPosion)
                            {
                                ExtFun.AddParamValue(sb, strainPosion, sp.m_fltPosion.ToString());
                            }
                        }
                    }

                    // Extra fields from the hardware's list are appended, each labelled with its
                    // own ShowParamName.
                    List<ShowParamInfo> showList = m_HardWareCtrl.GetShowParamList(hc.m_nInstrumentType, hc.m_nInterfaceType, hc.MeasureType);
                    if (showList != null && showList.Count > 0)
                    {
                        foreach (ShowParamInfo info in showList)
                        {
                            string val = GetSelectVal(hc, info.ShowParamID);
                            ExtFun.AddParamValue(sb, info.ShowParamName, val);
                        }
                    }

                    // Ends this signal's block with CRLF.
                    sb.Append("\r\n");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the text for one show parameter of a channel. When online, the value comes from
        /// the hardware. When offline, ID 15 uses AnalysisTime's repair channel name and other IDs
        /// read the channel's stored value. Only ID 137 is post-processed after that.
        /// </summary>
        private string GetSelectVal(HardChannel hardChannel, int ShowParamID)
        {
            string ret = "";
            if (hardChannel == null)
            {
                return "";
            }

            if (m_AnalysisTime.IsOnLine)
            {
                ret = m_HardWareCtrl.GetParamValue(hardChannel, ShowParamID);
            }
            else if (ShowParamID == 15)
            {
                ret = m_AnalysisTime.GetRepairChnName(hardChannel);
            }
            else
            {
                hardChannel.GetParamValue(ShowParamID, ref ret);
            }

            // For ID 137, ret is treated as '|'-separated channel numbers, and each number becomes
            // its signal's name, joined with ", ". For example, "3|x|5" yields the names for
            // channels 3 and 5, and "x" is skipped.
            if (ShowParamID != 137)
            {
                return ret;
            }

            string[] arr = ret.Split('|');
            string mname = "";
            if (arr != null)
            {
                // One key is built from the source channel. For each parsed number, its
                // machine-channel and channel IDs are overwritten, while its other fields stay as
                // built.
                Channel_Key ck = new Channel_Key(hardChannel);
                for (int j = 0; j < arr.Length; j++)
                {
                    int p2 = 0;
                    if (!int.TryParse(arr[j], out p2))
                        continue;
                    ck.m_nMacChnID = p2;
                    ck.m_nChannelID = p2;

                    ChannelGroup dw;
                    HardChannel hc;
                    // Entries that fail to parse, match no channel or have no signal are skipped
                    // without error. If none resolve, the result is an empty string.
                    if (!m_Manage.GetChannel(ck, out dw, out hc))
                        continue;

                    Signal sgn = m_AnalysisTime.GetSignalBaseHardChannel(hc);
                    if (sgn == null)
                        continue;

                    if (mname == "")
                        mname = sgn.GetName();
                    else
                        mname = mname + ", " + sgn.GetName();
                }
            }
            return mname;
        }
    }
}
