/*
 * Drives one output line of the digital I/O device from the batch value alarm rule: when a
 * selected signal stays at or above the alarm value for the trigger hold time, the configured
 * output level is set and held for the output hold time, then the line returns to its idle level.
 * SetParam must be called before SendStatusToYHDevice, which does nothing while no parameters are
 * set. Per-signal trigger start times in m_DicTrigInfo and the output state in m_IsOutput are
 * reset together by InitIOStatus.
 */
using System.Collections.Generic;
using ObdeVio;

namespace Algorithm
{
    public class YanHuaIOControl
    {
        #region 变量
        private BatchvalCalParam m_YHIOParam;
        /// <summary>
        /// Replaced in the constructor by the YHDescription value read from the hardware ini file.
        /// </summary>
        private string YHDeviceDescription = "USB-4711A,BID#0";

        private double m_StartOutTime;
        private bool m_IsOutput;
        /// <summary>
        /// Key is the group channel ID in the high 32 bits plus the signal's position in the
        /// selection list; value is the time in ms at which that signal first reached the alarm
        /// value.
        /// </summary>
        private Dictionary<long, double> m_DicTrigInfo;
        private TestVectory m_TestVectory;
        private float m_SampleFreq;

        private bool m_bIsInitSuccess;
        #endregion 变量

        public YanHuaIOControl()
        {
            m_DicTrigInfo = new Dictionary<long, double>();
            ReadDeviceInfo();
            m_TestVectory = new TestVectory(YHDeviceDescription);
            m_bIsInitSuccess = m_TestVectory.GetIsInitSuccess();
        }

        private void ReadDeviceInfo()
        {
            CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);
            YHDeviceDescription = ini.ReadString("SystemParameter", "YHDescription", "");
        }

        public void SetParam(BatchvalCalParam param, float sampleFreq)
        {
            m_YHIOParam = param;
            m_SampleFreq = sampleFreq;
            InitIOStatus();
        }

        private void InitIOStatus()
        {
            m_IsOutput = false;
            m_DicTrigInfo.Clear();
            // The idle level is the opposite of the output type: output type 1 gives idle 0, and
            // output type 0 or less gives idle 1.
            int outTypeValue = (m_YHIOParam.m_nOutTypeValue > 0) ? 0 : 1;
            SetIOChannelStatus(m_YHIOParam.m_nChannelID, outTypeValue);
        }

        public void SendStatusToYHDevice(int groupChannelID, List<int> lSelectSignalID, List<float[]> sourceDatas, long dataPos, int perSignalDatasCount)
        {
            int nSignalCount = lSelectSignalID.Count;
            if (m_YHIOParam == null || groupChannelID < 0 || sourceDatas.Count == 0 || sourceDatas[0].Length != perSignalDatasCount)
            {
                return;
            }
            // Times are in ms from the stream start: dataPos 20000 at 10000 Hz gives 2000 ms, the
            // same unit as the hold times in the parameters.
            double timestamp = dataPos / m_SampleFreq * 1000;
            // While an output is held, whole blocks are ignored; the first block arriving after
            // OutKeepTime has passed resets the line and all trigger starts before scanning.
            if (m_IsOutput && (timestamp - m_StartOutTime) <= m_YHIOParam.m_dOutKeepTime)
            {
                return;
            }
            if (m_IsOutput && (timestamp - m_StartOutTime) > m_YHIOParam.m_dOutKeepTime)
            {
                InitIOStatus();
            }

            bool bIsBreak = false;
            long posKey = -1;
            double tmpTimestamp = 0;
            // Any exception, for example a signal ID outside sourceDatas, is swallowed, keeping
            // whatever trigger entries and output state were set so far.
            try
            {
                for (int j = 0; j < perSignalDatasCount; j++)
                {
                    if (bIsBreak)
                    {
                        break;
                    }
                    // At 1000 Hz with TrigKeepTime 2000 and AlarmValue 250, a signal at 250 or
                    // more from sample time 0 fires at 2000 ms; a single sample below 250 removes
                    // its start and the wait begins again.
                    tmpTimestamp = timestamp + j / m_SampleFreq * 1000;
                    for (int i = 0; i < nSignalCount; i++)
                    {
                        // The sample is read from sourceDatas at the signal ID, while the key uses
                        // the list position i.
                        posKey = (((long)groupChannelID) << 32) + i;
                        int signalID = lSelectSignalID[i];
                        if (!m_DicTrigInfo.ContainsKey(posKey))
                        {
                            if (sourceDatas[signalID][j] >= m_YHIOParam.m_dAlarmValue)
                            {
                                m_DicTrigInfo.Add(posKey, tmpTimestamp);
                            }
                            continue;
                        }

                        if (sourceDatas[signalID][j] < m_YHIOParam.m_dAlarmValue)
                        {
                            m_DicTrigInfo.Remove(posKey);
                        }
                        else if ((tmpTimestamp - m_DicTrigInfo[posKey]) >= m_YHIOParam.m_dTrigKeepTime)
                        {
                            // On firing, the rest of the block is skipped and no further start
                            // times are recorded from it.
                            m_IsOutput = true;
                            m_StartOutTime = tmpTimestamp;
                            SetIOChannelStatus(m_YHIOParam.m_nChannelID, m_YHIOParam.m_nOutTypeValue);
                            bIsBreak = true;
                            break;
                        }
                    }
                }
            }
            catch
            {

            }
        }

        private void SetIOChannelStatus(int channelID, int outType)
        {
            if (channelID < 0 || channelID > 7)
            {
                return;
            }
            if (m_bIsInitSuccess)
            {
                bool fg = m_TestVectory.SetPortVal(channelID, outType);

                if (fg == false)
                {
                    Utility.WriteLog("设置研华设备输出电平失败!", Utility.LogLevel.Warn);
                }
            }
        }
    }
}
