/*
 * Computes instantaneous rotation speed in deg/s from a source channel whose values are used as
 * counts of clock ticks, paired with a key-phase channel. PrepareSample picks the first source
 * signal, finds the key-phase signal through the parent time analysis and resets the running
 * state. UpdateDataSource then scans each newly synchronised section and records marked sample
 * positions, each with the tick count found key-offset samples later. It turns those counts into
 * times and rates and sends them to the destination buffer, the jump-data check and the data file.
 * Offline the algorithm writes its own file; online no file is opened here, and records go to the
 * algorithm returned by GetSaveDataAlgorithm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DHB = ObdeVio.ExtFun;
using ObdeVio;
using Channel;

namespace Algorithm
{
    public class TorqueAlgorithm_InstantDegS : TorqueAlgorithm
    {
        /// <summary>
        /// Key-phase channel found in PrepareSample; the scan tests its samples for the values 0
        /// and 1.
        /// </summary>
        Signal m_KeyPhaseSignal;
        /// <summary>
        /// First source signal at PrepareSample; its values are used as tick counts.
        /// </summary>
        Signal m_Source;
        /// <summary>
        /// Next write position in the destination signal's statistics buffer, advanced by the
        /// number of points saved.
        /// </summary>
        Int64 m_nSaveIndex;
        /// <summary>
        /// Time of the last computed point in seconds, carried across calls so that added tick
        /// times continue from it.
        /// </summary>
        double m_TotalTime;
        /// <summary>
        /// True until the first point after PrepareSample has been timed from its sample position.
        /// </summary>
        bool m_bFirstDeal;
        /// <summary>
        /// Distance in samples between a marked position and the source value taken for it: 3
        /// unless the query supplies keyoffset.
        /// </summary>
        int m_keyoffset;
        /// <summary>
        /// True while a run opened by a near-zero source sample with key 0 is open; kept across
        /// sections and calls.
        /// </summary>
        bool m_BIsSaveRotate;

        public TorqueAlgorithm_InstantDegS()
        {
            m_AlgorithmType = (int)DHAlgorithmType.ALGORITHM_TORSIONAL_STATIC;
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_INSTANT_DEG_S);
            m_FileSuffix = ".torIDegS";

        }

        //连接扭矩算法的源信号时调用
        //要根据通道信息创建信号
        //把信号添加到信号链里面
        public TorqueSignal  LinkSourceSignal(Signal sourcesignal, ChannelGroup groupchannel, HardChannel channel,string strSerialNumber)
        {
            // Adds the source and creates its single instant deg/s destination signal. Online the
            // given serial number is used; offline a new GUID is used, and the file is created at
            // once in m_AlgDir.
            this.AddSourceSignal(sourcesignal);
            TorqueSignal stsignal = CreateTorqueSignal(SIGNAL_TYPE.SIGNAL_TYPE_INSTANT_DEG_S);
            if (m_IsOnLineStatus == true)
            {
                stsignal.SetSerialNumber(strSerialNumber.ToString());
            }
            else
            {
                stsignal.SetSerialNumber(Guid.NewGuid().ToString());
            }
            stsignal.UpdateSignalAttri(channel, groupchannel, false);
            stsignal.GetTorqueAttri().m_IsInside = false;
            this.PrepareAlgModule(false, true);
            if (m_IsOnLineStatus == false)
            {
                SetAlgSignalStatus(1); 
                CreateOrOpenFile(m_AlgDir, true);
            }

            return stsignal;
        }

        protected override void CreateOrOpenFile(string directory, bool isCreate)
        {
            // Online nothing is opened, so file writes go through the saving algorithm; a newly
            // created file gets its header written at once.
            if (m_IsOnLineStatus == true)
            {
                return;
            }
            m_DataOperator.SetParam(m_SampleDataCollect, 16,
                    GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            m_DataOperator.OpenFile(directory, m_FileName, m_FileSuffix, isCreate, true, true);
            if (isCreate == true)
            {
                SaveFileHeader(0);
            }
        }

        #region 扭矩数据处理

        public override void PrepareSample(Sample_Info sampleInfo)
        {
            base.PrepareSample(sampleInfo);
            Int32 i;
            // Removes only the first transient-RPM source signal, if there is one.
            for (i = 0; i < m_SourceSignals.Count; i++)
            {
                if (m_SourceSignals[i].GetSignalType() == (int)SignalType.SIGNAL_TRANSIENT_RPM)
                {
                    base.DeleteSourceSignal(m_SourceSignals[i]);
                    break;
                }
            }
            m_keyoffset = 3;
            // If keyoffset is present but not a number, TryParse writes 0 into m_keyoffset, so
            // values are taken at the marked sample itself.
            string tempoffset = m_Query.GetDataValue("keyoffset");
            if (!string.IsNullOrEmpty(tempoffset))
            {
                Int32.TryParse(tempoffset, out m_keyoffset);
            }
            // Cleared first, so with no source signal UpdateDataSource returns early.
            m_Source = null;
            //用于关键相位数据源
            if (base.SourceSignals.Count > 0)
            {
                m_Source = base.SourceSignals[0];
            }

            // The key-phase signal is found by the first destination signal's group, machine,
            // channel and cell. Without a time analysis or a destination signal, the field keeps
            // its earlier value.
            AnalysisTime analysis = GetParentAnalysis() as AnalysisTime;
            if (analysis != null)
            {

                if (base.DesSignals.Count > 0)
                {
                    HardWareSignal hardsignal = (HardWareSignal)base.DesSignals[0];
                    HardChnAttri attri = hardsignal.GetHardChnAttri();
                    m_KeyPhaseSignal = analysis.FindKeySignal(attri.m_nChannelGroupID, attri.m_MachineIP, attri.m_nChnID, attri.m_MacCellID);
                }
            }
            
            //把关键相位信号放到信号链，不同通道若有不同的lField,就找不到位置了，若为同一通道，该问题可以忽略
            base.AddSourceSignal(m_KeyPhaseSignal);
            // Reset per run, so the first point is timed from its sample position and saves start
            // at buffer position 0.
            m_bFirstDeal = true;
            m_ProcessData.Reset();
            m_TotalTime = 0;
            m_nSaveIndex = 0;
        }

        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            //定义变量记录源信号位置
            bool bOK = false;
            Int32 index = 0;
            // index receives the instant index used for every read and save below; lstpos lists
            // the new sections common to all source signals.
            List<DATAPOS> lstpos = m_ProcessData.GetSyncPos(this.SourceSignals, out index, out bOK);

            //具体算法处理。。。
            if (m_KeyPhaseSignal == null || m_Source == null || lstpos.Count == 0)
            {
                return;
            }

            List<Int64> keypos = new List<Int64>();
            List<float> averagevalue = new List<float>();
            TorqueSignal torquesignal = (TorqueSignal)this.m_DesSignals[0];
            TorqueChnAttri param = torquesignal.GetTorqueAttri();
            Int64 frequency =param.m_Freq;
            Int32 key_offset = m_keyoffset;
            
            bool bFired = false;
            

            for (Int32 i = 0; i < lstpos.Count; i++)
            {
                // No processed position is set for sections shorter than the offset.
                if (lstpos[i].nPerDataCount >= key_offset)
                {
                    keypos.Clear();
                    averagevalue.Clear();
                    float[] aKeyData = null;
                    float[] aSourceData = null;
                    float[] xData = null;
                    Int64 nKeyRealCount = m_KeyPhaseSignal.ReadSerialDataFromBuffer(index, lstpos[i].nTotalDataPos, (Int32)lstpos[i].nPerDataCount, ref aKeyData, ref xData, false);
                    Int64 nSourceRealCount = m_Source.ReadSerialDataFromBuffer(index, lstpos[i].nTotalDataPos, (Int32)lstpos[i].nPerDataCount, ref aSourceData, ref xData, false);

                    // Both channels must return the full section; otherwise nothing is recorded
                    // and no processed position is set for it.
                    if (nKeyRealCount == nSourceRealCount && nSourceRealCount == lstpos[i].nPerDataCount)
                    {
                        // j stops key_offset before the end, so aSourceData[j + key_offset] stays
                        // in range. A near-zero source with key 0 records the point and opens a
                        // run. While a run is open, a non-zero source with key 0 is recorded. Key
                        // 1 is recorded and closes the run.
                        for (Int32 j = 0; j < nSourceRealCount-key_offset; j++)
                        {
                            if (Math.Abs(aSourceData[j]) < 1e-10)
                            {
                                if (aKeyData[j] == 0)
                                {
                                    Int64 keyposvalue = lstpos[i].nTotalDataPos + j;
                                    keypos.Add(keyposvalue);
                                    averagevalue.Add(aSourceData[j+key_offset]);
                                    m_BIsSaveRotate = true;
                                }
                            }
                            if (m_BIsSaveRotate == true) 
                            {
                                if (aSourceData[j] != 0 && aKeyData[j] == 0)
                                {
                                    Int64 keyposvalue = lstpos[i].nTotalDataPos + j;
                                    keypos.Add(keyposvalue);
                                    averagevalue.Add(aSourceData[j + key_offset]);
                                }
                            }

                            if (aKeyData[j] == 1)
                            {
                                m_BIsSaveRotate = false;
                                Int64 keyposvalue = lstpos[i].nTotalDataPos + j;
                                keypos.Add(keyposvalue);
                                averagevalue.Add(aSourceData[j + key_offset]);
                            }
                        }
                        //设置处理过的源数据的位置timeData.Count
                        m_ProcessData.SetPosCount(index, lstpos[i].nTotalDataPos + lstpos[i].nPerDataCount - key_offset);
                        if (keypos.Count != 0)
                        {
                            double[] timeData = new double[keypos.Count];
                            float[] rpmData = new float[keypos.Count];
                            // Degrees per tick count: one pulse spans 360 / pulse degrees, and a
                            // count at m_Freq lasts count / m_Freq seconds. Example: freq 1000000
                            // and pulse 60 give a = 6000000, so a count of 10000 gives 600 deg/s
                            // over 0.01 s.
                            double a = ((double)360) * param.m_Freq / param.m_nPulse;
                        
                            int nStart = 0;
                            // The first point of a run has no earlier time, so its time is its
                            // sample position divided by the sample rate.
                            if (m_bFirstDeal == true)
                            {
                                nStart = 1;
                                m_TotalTime = keypos[0] / torquesignal.GetSampleFreq();
                                timeData[0] = m_TotalTime;
                                if (averagevalue[0] != 0)
                                {
                                    rpmData[0] = (float)(a / averagevalue[0]);
                                }
                                else
                                {
                                    rpmData[0] = 0;
                                }
                                m_bFirstDeal = false;
                            }
                            for (Int32 j = nStart; j < keypos.Count; j++)
                            {
                                // A zero count resets the time to the point's sample position and
                                // gives rate 0; otherwise the time advances by count / frequency.
                                // Example: a count of 10000 at 1000000 adds 0.01 s.
                                if (averagevalue[j] == 0)
                                {
                                    m_TotalTime = keypos[j] / torquesignal.GetSampleFreq();
                                }
                                else
                                {
                                    m_TotalTime += (averagevalue[j] / frequency);
                                }

                                timeData[j] = m_TotalTime;
                                if (averagevalue[j] != 0)
                                {
                                    rpmData[j] = (float)(a / averagevalue[j]);
                                }
                                else
                                {
                                    rpmData[j] = 0;
                                }
                            }

                            //保存数据
                            DealJumpData(m_DesSignals[0], keypos.Count, timeData, rpmData);
                            SaveDataToFile(index, keypos, timeData, averagevalue);
                            m_DesSignals[0].SaveStatDataToBuffer(index, (Int32)m_nSaveIndex, keypos.Count, rpmData, timeData, false);
                            m_nSaveIndex += keypos.Count;
                            bFired = true;
                        }
                    }
                }
            }


            // Destination signals are notified once per call, and only if some section produced
            // points.
            if (bFired == true)
            {
                for (Int32 i = 0; i < m_DesSignals.Count; i++)
                {
                    m_DesSignals[i].FireDataChangedEvent(false);
                }
            }
        }

        private void SaveDataToFile(Int32 nInstantIndex, List<Int64> keypos, double[] xDatas, List<float> averagevalue)
        {
            // Packs each point into 24 bytes in BitConverter's byte order and writes them all in
            // one call through the saving algorithm's operator; nothing is written without that
            // algorithm.
            TorqueAlgorithm_InstantDegS anaAlg = GetSaveDataAlgorithm(true) as TorqueAlgorithm_InstantDegS;

            if (anaAlg == null)
            {
                return;
            }

                
            int iLength = keypos.Count *sizeof(double)*3;
            byte[] aData = new byte[iLength];

            int id = 0;
            // Continuous mode writes the 64-bit position as its high and then its low 32 bits,
            // then time and count as doubles. Example: position 0x100000005 is written as high 1
            // and low 5.
            if (m_SampleDataCollect.IsContinueSample())
            {
                for (int i = 0; i < keypos.Count; i++)
                {
                    uint high = (uint)(keypos[i] >> 32);
                    uint low = (uint)(keypos[i] & 0xFFFFFFFFL);

                    byte[] bHigh = BitConverter.GetBytes(high);
                    Buffer.BlockCopy(bHigh, 0, aData, id, sizeof(Int32));
                    id += sizeof(Int32);
                     byte[] bLow = BitConverter.GetBytes(low);
                    Buffer.BlockCopy(bLow, 0, aData, id, sizeof(Int32));
                    id += sizeof(Int32);

                    byte[] bValue = BitConverter.GetBytes(xDatas[i]);
                    Buffer.BlockCopy(bValue, 0, aData, id, sizeof(double));
                    id += sizeof(double);
                    bValue = BitConverter.GetBytes((double)averagevalue[i]);
                    Buffer.BlockCopy(bValue, 0, aData, id, sizeof(double));
                    id += sizeof(double);
                }
            }
            else
            {
                // Other modes write the instant index, then only the low 32 bits of the position,
                // then time and count as doubles.
                byte[] bInst = BitConverter.GetBytes(nInstantIndex);
                for (int i = 0; i < keypos.Count; i++)
                {
                    Buffer.BlockCopy(bInst, 0, aData, id, sizeof(Int32));
                    id += sizeof(Int32);
                    uint  keyPos = (uint)keypos[i];
                    byte[] bkeyPos= BitConverter.GetBytes(keyPos);
                    Buffer.BlockCopy(bkeyPos, 0, aData, id, sizeof(int));
                    id += sizeof(int);

                    byte[] bValue = BitConverter.GetBytes(xDatas[i]);
                    Buffer.BlockCopy(bValue, 0, aData, id, sizeof(double));
                    id += sizeof(double);
                    bValue = BitConverter.GetBytes((double)averagevalue[i]);
                    Buffer.BlockCopy(bValue, 0, aData, id, sizeof(double));
                    id += sizeof(double);
                }
            }

            anaAlg.m_DataOperator.SaveMultiStaticData(aData, 0, iLength);
            aData = null;
        }

        //暂时接口方便现在调用
        protected void DealJumpData(Signal signal, int saveCount, double[] fltTimeDatas, float[] fltyDatas)
        {
            // Only continuous-sample signals are checked. Jumps found in the computed times and
            // rates go to the signal's buffer, and also to the file when the signal stores data.
            if(signal.IsContinueSampleMode() == false)
            {
                return;
            }
            //查找跳变、坏数据
            JUMPDATA[] lstJumpData = signal.GetJumpData().PickStatJumpData(
                                saveCount, fltTimeDatas, fltyDatas, signal.GetSampleFreq(), 1.0);

            if (lstJumpData == null || lstJumpData.Length == 0)
            {
                return;
            }

            signal.SaveJumpDataToBuffer(lstJumpData);

            if(signal.IsStoreData())
            {
                SaveJumpData(lstJumpData);
            }
        }

        protected void SaveJumpData(JUMPDATA [] lstJumpData)
        {
            // Writes through the algorithm returned by GetSaveDataAlgorithm(false); nothing is
            // written when that is not an instant deg/s algorithm.
            TorqueAlgorithm_InstantDegS anaAlg = GetSaveDataAlgorithm(false) as TorqueAlgorithm_InstantDegS;

            if (anaAlg != null)
            {
                anaAlg.m_DataOperator.SaveJumpData(lstJumpData, 0);
            }
        }
        #endregion
    }
}
