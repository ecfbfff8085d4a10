/*
 * Produces one destination signal from a bound speed signal. LinkSourceSignal creates the
 * destination and, offline, its file. PrepareSample looks up the bound speed and key-phase signals
 * through the parent AnalysisTime and adds the speed signal as a source. UpdateDataSource then
 * fetches pending speed blocks, scales each value by 6, saves it, checks it for jumps, buffers it
 * and fires change events. File writes go through the algorithm returned by
 * GetSaveDataAlgorithm(false).
 */
using System;
using System.Collections.Generic;

using System.Xml.XPath;

using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 扭矩平均功率
    /// </summary>
    public class TorqueAlgorithm_Average : TorqueAlgorithm
    {
        /// <summary>
        /// Both signals are looked up in PrepareSample from the destination signal's group,
        /// machine, key and cell IDs, and stay null when they are not found.
        /// </summary>
        Signal m_KeyPhaseSignal;   //同步信号
        Signal m_RotateSignal;       //转速信号
        int m_nSaveIndex;

        public TorqueAlgorithm_Average()
            :base()
        {
            m_AlgorithmType = 24;
            m_ExistSignalTypes.Add(181);
            m_FileSuffix = ".torAverageDegS";
        }

        /// <summary>
        /// 关联算法
        /// </summary>
        public TorqueSignal LinkSourceSignal(Channel.ChannelGroup groupchannel, Channel.HardChannel channel, string strSerialNumber)
        {
            TorqueSignal dessignal;
            dessignal = CreateTorqueSignal(181);
            // Online uses the caller's serial number; offline uses a GUID.
            if (m_IsOnLineStatus)
            {
                dessignal.SetSerialNumber(strSerialNumber.ToString());
            }
            else
            {
                dessignal.SetSerialNumber(System.Guid.NewGuid().ToString());
            }
            dessignal.UpdateSignalAttri(channel, groupchannel, false);
            dessignal.GetTorqueAttri().m_IsInside = false;
            PrepareAlgModule(false, true);
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(1);
                CreateOrOpenFile(m_AlgDir, true);
            }
            return dessignal;
        }
        #region 文件

        /// <summary>
        /// 创建或打开文件
        /// </summary>
        protected override void CreateOrOpenFile(string directory, bool isCreate)
        {
            //实时分析不打开文件
            if (m_IsOnLineStatus)
            {
                return;
            }
            // Each point takes Torque_SingleDataBytes bytes. Opening an existing file reads no
            // header back.
            m_DataOperator.SetParam(m_SampleDataCollect, (int)TORQUE_FACTOR.Torque_SingleDataBytes,
                    GetInstantBlockSize(), GetSampleFreq(), 1);
            m_DataOperator.OpenFile(directory, m_FileName, m_FileSuffix, isCreate, true);
            if (isCreate)
            {
                SaveFileHeader(0);
            }
		}
        #endregion  文件
        
        #region 采集时数据的准备和释放
        /// <summary>
        /// 采集前更新信号
        /// </summary>
        /// <param name="sampleInfo"></param>
        public override void PrepareSample(Sample_Info sampleInfo)
        {
            base.PrepareSample(sampleInfo);
            // Sources and lookups are reset on every acquisition. DesSignals must hold at least
            // one signal, and if the analysis is missing or the first destination is not a
            // TorqueAverageDeg_SSignal, m_RotateSignal stays null and UpdateDataSource does
            // nothing.
            DeleteAllSourceSignal();
            m_RotateSignal = null;
            m_KeyPhaseSignal = null;
            AnalysisTime analysis = GetParentAnalysis() as AnalysisTime;
            TorqueAverageDeg_SSignal  torqueRotateSignal = DesSignals[0] as TorqueAverageDeg_SSignal;
            if (analysis != null && torqueRotateSignal != null)
            {
                TorqueChnAttri torqueAttri = torqueRotateSignal.GetTorqueAttri();
                m_RotateSignal = analysis.FindAnalogRenneliaSignal(torqueAttri.m_nChannelGroupID,
                    torqueAttri.m_MachineIP, torqueAttri.m_nBindKeyID, torqueAttri.m_nBindCellID);
                m_KeyPhaseSignal = analysis.FindKeySignal(torqueAttri.m_nChannelGroupID,
                    torqueAttri.m_MachineIP, torqueAttri.m_nBindKeyID, torqueAttri.m_nBindCellID);
            }

            //-- 添加源信号
            AddSourceSignal(m_RotateSignal);
            m_nSaveIndex = 0;
        }

        #endregion 采集时数据的准备和释放

        #region 处理和保存数据
        /// <summary>
        /// 更新数据源
        /// </summary>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (m_RotateSignal == null)
            {
                return;
            }
            bool bIsFlag = false;
            int i = 0;
            List<DATAPOS> lstpos;
            float[] pTmpValue = null;
            int nCount = 0;
            // Fetches all pending speed values into pTmpValue, with lstpos listing consecutive
            // blocks; false means there is nothing to process.
            bool destatus = m_ProcessData.GetProcessData(m_RotateSignal, ref pTmpValue, 0, out nCount, out lstpos, out bIsFlag);
            if (!destatus)
            {
                return;
            }
            // The end position is the last block's start plus its count; for example, start 2048
            // with 1024 points gives 3072, which is recorded with nCount.
            long nMaxDataPos = lstpos[lstpos.Count - 1].nTotalDataPos + lstpos[lstpos.Count - 1].nPerDataCount;
            m_ProcessData.SetPosCount(nCount, nMaxDataPos);
            long nDataPos = 0;
            int nDataCount = 0;
            int j = 0;
            // Blocks lie back to back in pTmpValue, and j is the running start of the current
            // block; blocks of 1024 and 512 start at 0 and 1024.
            for (int m = 0; m < lstpos.Count; m++)
            {
                nDataPos = lstpos[m].nTotalDataPos;
                nDataCount = (int)lstpos[m].nPerDataCount;

                for (i = 0; i < nDataCount; i++)
                {
                    // Scaling is done in place before saving, so file data, jump checks and the
                    // signal buffer all see the scaled values.
                    pTmpValue[i + j] = pTmpValue[i + j] * 6;
                }
                SaveData(0, nDataPos, nDataCount, pTmpValue, j);

                DealJumpData(DesSignals[0], 0, nDataPos, nDataCount, pTmpValue, j);

                //缓冲存储
                DesSignals[0].SaveSerialDataToBuffer(0, nDataPos, nDataCount, pTmpValue, j);

                j += nDataCount;
            }
            //处理和保存后触发值更新事件
            for (i = 0; i < m_DesSignals.Count; i++)
            {
                // Events fire once after all blocks have been processed, not once per block.
                m_DesSignals[i].FireDataChangedEvent();
            }
        }

        /// <summary>
        /// 处理突跳数据
        /// </summary>
        protected void DealJumpData(Signal signal, int nInstantIndex, long nPos, int nDataCount, float[] lstBuffer, int offset)
        {
            // A null or empty result ends here. Otherwise the jumps are buffered on the signal and
            // written to file only if the signal stores data.
            JUMPDATA[] lstdealjump = signal.GetJumpData().PickJumpData(nInstantIndex, nPos,
                                                    nDataCount, lstBuffer, offset, signal.GetSampleFreq());
            if (lstdealjump == null || lstdealjump.Length == 0)
            {
                return;
            }
            // 数据处理保存到自己的缓存中
            signal.SaveJumpDataToBuffer(lstdealjump);

            if (signal.IsStoreData())
            {
                SaveJumpData(lstdealjump);
            }
        }
        /// <summary>
        /// 保存突跳数据
        /// </summary>
        /// <param name="lstJumpData"></param>
        protected void SaveJumpData(JUMPDATA[] lstJumpData)
        {
            // No save algorithm means the jumps are not written.
            TorqueAlgorithm_Average save = GetSaveDataAlgorithm(false) as TorqueAlgorithm_Average;
            if (save != null)
            {
                save.m_DataOperator.SaveJumpData(lstJumpData, 0);
            }
        }

        /// <summary>
        /// 保存连续数据
        /// </summary>
        /// <param name="nPerChnCount"></param>
        /// <param name="buffer"></param>
        public long SaveData(int nTrigBlockIndex, long nDataPos, int nPerChnCount, float[] buffer, int offset)
        {
            TorqueAlgorithm_Average save = GetSaveDataAlgorithm(false) as TorqueAlgorithm_Average;
            if (save == null)
            {
                // Returns 0 when there is no save algorithm; otherwise it returns whatever
                // SaveSerialData returns.
                return 0;
            }

            return save.m_DataOperator.SaveSerialData(nTrigBlockIndex, nDataPos, nPerChnCount, buffer, offset);
        }

		#endregion
    }
}
