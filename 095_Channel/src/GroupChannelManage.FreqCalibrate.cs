/*
 * Answers whole-project questions by looping over m_lstGroupChannel and combining each group's own
 * answer, and writes calibration results for analog channels to files. The checks cover GPS sync,
 * digital channels, sample-frequency agreement, the highest frequency and whether client serials
 * match the codes returned by AuthQuery.GetClientCode. Both export methods get the analog channels
 * from GetChannelBaseChannelStyle and use the same inclusion test: the isEvsaLinScrew argument or
 * the channel's own m_bEvsaLinJianDingSuccess flag. Each deletes an existing target file first, so
 * the output holds only what the call writes. The group lists are only read here, never changed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using ObdeVio;

namespace Channel
{
    public partial class GroupChannelManage
    {
        //判断是否可以采用GPS同步，针对当前已加载的工程
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsCanUseGPSSync()
        {
            int nGPSGroupNum = 0;
            // Sync needs at least two groups that support it, so zero or one group returns false
            // at once; for example, three groups of which two report true give a count of 2 and
            // return true.
            if (m_lstGroupChannel.Count <= 1)
            {
                return false;
            }
            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                if (m_lstGroupChannel[i].IsCanUseGPSSync() == true)
                {
                    nGPSGroupNum++;
                }
            }
            return nGPSGroupNum >= 2;
        }

        //如果有任何一个组存在数字输入或数字输出通道，就返回true
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsExistIOChn()
        {
            bool bExist = false;
            if (m_lstGroupChannel.Count == 0)
            {
                return false;
            }
            // The loop stops at the first group that reports a digital channel, so later groups
            // are not queried.
            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                if (m_lstGroupChannel[i].IsExistIOChn() == true)
                {
                    bExist = true;
                    break;
                }
            }
            return bExist;
        }

        //判断各个通道组是否采样率是否一致
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsAllGroupSameFreq()
        {
            int nSampleMode;
            int nSampleBlockSize;
            float fltFreq;
            bool bSame = true;
            int i;
            if (m_lstGroupChannel.Count == 0)
            {
                return true;
            }
            // Group 0 is the reference: its mode, block size and frequency are what every later
            // group is compared against.
            nSampleMode = m_lstGroupChannel[0].GetSampleParam().m_nSampleMode;
            nSampleBlockSize = m_lstGroupChannel[0].GetSampleParam().m_nSampleBlockSize;
            fltFreq = m_lstGroupChannel[0].GetSampleParam().GetSampleFreq();
            if (m_lstGroupChannel.Count == 1)
            {
                return bSame;
            }
            for (i = 1; i < m_lstGroupChannel.Count; i++)
            {
                // Frequencies count as equal within 0.1, so 1000.0 and 1000.05 match but 1000.0
                // and 1000.2 do not.
                if (Math.Abs(m_lstGroupChannel[i].GetSampleParam().GetSampleFreq() - fltFreq) > 0.1f)
                {
                    bSame = false;
                    break;
                }
                // Block sizes are compared only when the reference group's sample mode is 1; the
                // modes of the other groups are never compared.
                if (nSampleMode == 1)
                {
                    if (m_lstGroupChannel[i].GetSampleParam().m_nSampleBlockSize != nSampleBlockSize)
                    {
                        bSame = false;
                        break;
                    }
                }
            }

            return bSame;
        }

        /// <summary>
        /// Returns false as soon as any group's frequency is above the limit; a frequency equal to
        /// the limit passes, and an empty group list returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsAllChannelGroupSampleContinue(float fltMaxContinueFreq)
        {
            int i;
            for (i = 0; i < m_lstGroupChannel.Count; i++)
            {
                if (m_lstGroupChannel[i].GetSampleParam().GetSampleFreq() > fltMaxContinueFreq)
                {
                    return false;
                }
            }

            return true;
        }

        //判断各个通道是否采样率是否一致
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsAllChannelSameFreq()
        {
            int i;
            // Delegates the per-channel check to each group and returns true when there are no
            // groups.
            for (i = 0; i < m_lstGroupChannel.Count; i++)
            {
                if (m_lstGroupChannel[i].IsAllChannelSameFreq() == false)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 所有的通道的采样率是否都是1
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsAllChannelSampleRateOne()
        {
            // Checks the sample rate of every channel in every group; with no channels
            // at all this returns true.
            List<HardChannel> lstChn;
            int i, j;
            for (i = 0; i < m_lstGroupChannel.Count; i++)
            {
                lstChn = m_lstGroupChannel[i].GetAllChannel();
                for (j = 0; j < lstChn.Count; j++)
                {
                    if (lstChn[j].GetSampleRate() != 1)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetMaxSampleFreq()
        {
            float fltMaxSampleFreq;
            int i;
            
            // With no groups, 1000 is returned as the default maximum.
            if (m_lstGroupChannel.Count == 0)
            {
                return 1000;
            }
            // Group 0's frequency seeds the running maximum, so a single group returns its own
            // frequency.
            fltMaxSampleFreq = m_lstGroupChannel[0].GetSampleParam().GetSampleFreq();
            for (i = 0; i < m_lstGroupChannel.Count; i++)
            {
                if (m_lstGroupChannel[i].GetSampleParam().GetSampleFreq() > fltMaxSampleFreq)
                {
                    fltMaxSampleFreq = m_lstGroupChannel[i].GetSampleParam().GetSampleFreq();
                }
            }
            return fltMaxSampleFreq;
        }

        //判断输出的通道组的采样率是否和其他设定的采样率相同
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsOutDataSameFreq(float fltFreq)
        {
            int i;
            
            // Unlike IsAllGroupSameFreq, this uses exact float equality with no tolerance; an
            // empty output group list returns true.
            for (i = 0; i < m_lstOutDataSourceChnGroup.Count; i++)
            {
                if (m_lstOutDataSourceChnGroup[i].GetSampleParam().GetSampleFreq() != fltFreq)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 获得IO通道的所有IO通道
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<HardChannel> GetIOChannel()
        {
            List<HardChannel> lstRet = new List<HardChannel>();
            List<HardChannel> lstIOChn;
            // Results are concatenated in group order, so the list is empty when there are no
            // groups.
            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                lstIOChn = m_lstGroupChannel[i].GetIOChannel();
                lstRet.AddRange(lstIOChn);
            }
            return lstRet;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveCalibrateCoief(string strFilePath, bool isEvsaLinScrew)
        {
            IniRead iniRead;
            int i, nTotalNum = 0, nAnalogNum, nCalibrateNum = 0, nUnCalibrateNum = 0;
            List<HardChannel> lstAnalogChn;
            string strMac, strValid, strDate;
            bool isEvsaLinUse = false;
            // Deleting first means the INI output starts empty and holds only what this call
            // writes.
            if (File.Exists(strFilePath) == true)
            {
                File.Delete(strFilePath);
            }
            iniRead = new IniRead(strFilePath);
            for (i = 0; i < m_lstGroupChannel.Count; i++)
            {
                // The total counts every channel of every group, not just analog ones.
                nTotalNum += m_lstGroupChannel[i].GetAllChannel().Count;
            }
            // Section and key names come from MultiLanguage text; the analog, calibrated and
            // uncalibrated counts are written after the loop because only then are they known.
            iniRead.WriteInt(ObdeVio.MultiLanguage.GetText(1376), ObdeVio.MultiLanguage.GetText(1377), nTotalNum);
            lstAnalogChn = GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            nAnalogNum = lstAnalogChn.Count;
            // A channel is exported when isEvsaLinScrew is set or its own EvsaLin check succeeded;
            // any other channel counts as uncalibrated and gets no section. So calibrated plus
            // uncalibrated always equals the analog count.
            for (i = 0; i < lstAnalogChn.Count; i++)
            {
                isEvsaLinUse = false;
                if (isEvsaLinScrew == true)
                {
                    isEvsaLinUse = true;
                }
                else if (lstAnalogChn[i].m_CalibrateParam.m_bEvsaLinJianDingSuccess == true)
                {
                    isEvsaLinUse = true;
                }
                // A channel that fails the inclusion test is counted as uncalibrated but gets no
                // section, so calibrated plus uncalibrated always equals the analog count.
                if (isEvsaLinUse == false)
                {
                    nUnCalibrateNum++;
                    continue;
                }
                // m_bUseResult sets the status; for example, 5 analog channels where one fails the
                // test and one has m_bUseResult false give calibrated 3, uncalibrated 2, and 4
                // sections written.
                if (lstAnalogChn[i].m_CalibrateParam.m_bUseResult == true)
                {
                    nCalibrateNum++;
                    strValid = "√";
                    strDate = lstAnalogChn[i].m_CalibrateParam.m_strTime;
                    if (String.IsNullOrEmpty(strDate) == true)
                    {
                        strDate = "--";
                    }
                }
                else
                {
                    nUnCalibrateNum++;
                    strValid = "×";
                    strDate = "--";
                }
                // The section name uses the zero-based machine and channel IDs each plus one, so
                // machine 0 channel 3 gives 1 and 4.
                strMac = "{0}-{1}".MultiLanguguageFormat(lstAnalogChn[i].m_nMachineID + 1, lstAnalogChn[i].m_nMacChnID + 1);
                // The formula text is stored with its first two characters removed; a string
                // shorter than two characters would make Substring throw.
                iniRead.WriteString(strMac, "y", lstAnalogChn[i].m_CalibrateParam.GetMultinomiaFormula(true).Substring(2));
                iniRead.WriteString(strMac, "status", strValid);
                // The time key is written only for a real date, never for the "--" placeholder.
                if (strDate != "--")
                {
                    iniRead.WriteString(strMac, "time", strDate);
                }
            }
            iniRead.WriteInt(ObdeVio.MultiLanguage.GetText(1376), ObdeVio.MultiLanguage.GetText(1378), nAnalogNum);
            iniRead.WriteInt(ObdeVio.MultiLanguage.GetText(1376), ObdeVio.MultiLanguage.GetText(1379), nCalibrateNum);
            iniRead.WriteInt(ObdeVio.MultiLanguage.GetText(1376), ObdeVio.MultiLanguage.GetText(1380), nUnCalibrateNum);
        }


        /// <summary>
        /// Writes one header line per exported channel, then its formula text; only channels whose
        /// result is in use and that pass the EvsaLin check are written. Returns false if the loop
        /// throws, true otherwise.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SaveCalibrateValue(string strFilePath, bool isEvsaLinScrew)
        {
            StreamWriter Wstream = null;
            int i;
            bool isEvsaLinUse = false;
            bool bSuccess = false;
            string strLine;
            if (File.Exists(strFilePath))
            {
                File.Delete(strFilePath);
            }
            // The file was just deleted, so opening it in append mode still starts it empty;
            // exceptions from this constructor occur outside the try and reach the caller instead
            // of producing false.
            Wstream = new StreamWriter(strFilePath, true, Encoding.Default);
            if (Wstream != null)
            {
                try
                {
                    List<HardChannel> lstAnalogChn = GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
                    for (i = 0; i < lstAnalogChn.Count; i++)
                    {
                        // Here m_bUseResult is tested before the inclusion test, and a channel
                        // must pass both to be written.
                        if (lstAnalogChn[i].m_CalibrateParam.m_bUseResult == false)
                        {
                            continue;
                        }
                        isEvsaLinUse = false;
                        if (isEvsaLinScrew == true)
                        {
                            isEvsaLinUse = true;
                        }
                        else if (lstAnalogChn[i].m_CalibrateParam.m_bEvsaLinJianDingSuccess == true)
                        {
                            isEvsaLinUse = true;
                        }

                        if (isEvsaLinUse == true)
                        {
                            // The header is a localized prefix followed by the one-based machine
                            // and channel IDs and a CRLF; the formula that follows is written
                            // whole, without the Substring used in the INI export and without an
                            // added line break.
                            strLine = "{0}{1}-{2}\r\n".MultiLanguguageFormat(ObdeVio.MultiLanguage.GetText(1381), lstAnalogChn[i].m_nMachineID + 1, lstAnalogChn[i].m_nMacChnID + 1);
                            Wstream.Write(strLine);
                            Wstream.Write(lstAnalogChn[i].m_CalibrateParam.GetMultinomiaFormula(true));
                        }
                    }
                    Wstream.Flush();
                    Wstream.Close();
                    Wstream = null;
                    bSuccess = true;
                }
                catch (Exception)
                {
                    Wstream.Flush();
                    Wstream.Close();
                    Wstream = null;
                    bSuccess = false;
                }
            }
            return bSuccess;
        }

        //判断客户端授权码是否正确
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsClientSNCorrect()
        {
            List<string> strClientSN = ObdeVio.AuthQuery.GetClientCode();

            // No client codes at all means the check fails before any group is inspected.
            if (strClientSN.Count == 0)
            {
                return false;
            }
            int i;
            int j;
            string str;
            bool isCorrect;
            // If any client code equals the demo serial, every group is accepted without comparing
            // serials.
            for (i = 0; i < strClientSN.Count; i++)
            {
                if (strClientSN[i] == ChannelGroup.DEMO_CLIENTSN)
                {
                    return true;
                }
            }
            // Groups with a demo serial are skipped; every other group's serial must appear in the
            // client list, and an empty group list returns true.
            for (i = 0; i < m_lstGroupChannel.Count; i++)
            {
                //只要有一个和本机不同就是错误应答
                if (m_lstGroupChannel[i].IsDemoSN() == false)
                {
                    str = m_lstGroupChannel[i].GetClientSN();
                    isCorrect = false;
                    for (j = 0; j < strClientSN.Count; j++)
                    {
                        if (str == strClientSN[j])
                        {
                            isCorrect = true;
                            break;
                        }
                    }
                    if (isCorrect == false)
                    {
                        return false;
                    }
                }
            }
            return true;
        }


        //获得不正确的通道SN;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> GetWrongClientSN()
        {
            // Uses the same matching as IsClientSNCorrect but collects mismatches instead, with no
            // demo-code shortcut; an empty client list therefore reports every non-demo group's
            // serial, once per group.
            List<string> strClientSN = ObdeVio.AuthQuery.GetClientCode();
            List<string> strWrongClientSN = new List<string>();
            int i;
            int j;
            string str;
            bool isCorrect;
            for (i = 0; i < m_lstGroupChannel.Count; i++)
            {
                //只要有一个和本机不同就是错误应答
                if (m_lstGroupChannel[i].IsDemoSN() == false)
                {
                    str = m_lstGroupChannel[i].GetClientSN();
                    isCorrect = false;
                    for (j = 0; j < strClientSN.Count; j++)
                    {
                        if (str == strClientSN[j])
                        {
                            isCorrect = true;
                            break;
                        }
                    }
                    if (isCorrect == false)
                    {
                        strWrongClientSN.Add(str);
                    }
                }
            }
            return strWrongClientSN;
        }


        //每个通道组的仪器类型号
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<int> GetInstrumentType()
        {
            // One entry per group, in the same order as m_lstGroupChannel.
            List<int> lstType = new List<int>();
            int i;
            for (i = 0; i < m_lstGroupChannel.Count; i++)
            {
                lstType.Add(m_lstGroupChannel[i].GetInstrumentType());
            }
            return lstType;
        }
    }
}
