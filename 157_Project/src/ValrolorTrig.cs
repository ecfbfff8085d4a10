/*
 * Routes incoming sample-data messages to the analysis-time store, by message type, for analog
 * groups and for out-data-source groups. When the hardware control type is not 1, each packet is
 * forwarded as it arrives. Otherwise the packet is first buffered in a per-group PickSaveData.
 * Only the ranges that GetValidDataList releases for the count last passed to DealSampleDataCount
 * are then saved, and the group's LastDealCount is advanced past them. Init must run first so the
 * group maps exist, because messages for unmapped groups are dropped on the buffered path.
 */
using System.Collections.Generic;
using Algorithm;
using Channel;

namespace Project
{
    public class ValrolorTrig : Trig
    {
        /// <summary>
        /// Count supplied by DealSampleDataCount, passed to every GetValidDataList call. It is
        /// reset to 0 on each successful Init.
        /// </summary>
        long m_nKnownSaveStatusDataCount = 0;
        /// <summary>
        /// Buffers for the analog channel groups, keyed by channel group ID and filled in Init.
        /// Only the DATAREADY and TEAM_DATAREADY messages use it.
        /// </summary>
        Dictionary<int, PickSaveData> m_DicGroup = new Dictionary<int, PickSaveData>();
        Dictionary<int, PickSaveData> m_DicOutDatagroup = new Dictionary<int, PickSaveData>();

        public override bool Init(SoftTrigCondition condition)
        {
            if (base.Init(condition))
            {
                // Clearing the count means no earlier count is carried into the new session. The
                // maps are not cleared, so entries for IDs no longer returned stay in them.
                m_nKnownSaveStatusDataCount = 0;
                List<ChannelGroup> pAllChnGroup = m_TrigBase.m_GroupChannelManage.GetAllChannelGroup();
                List<ChannelGroup> pAllOutDataSourceChnGrp = m_TrigBase.m_GroupChannelManage.GetAllOutDataSourceChnGroup();
                for (int i = 0; i < pAllChnGroup.Count; i++)
                {
                    // The third argument is 20 times the group's sample frequency, truncated to
                    // int. For example, 1000 Hz gives 20000, and 2.5 Hz gives 50.
                    PickSaveData data = new PickSaveData(pAllChnGroup[i].GetChannelNumber(), pAllChnGroup[i].GetSaveBytes(), (int)(20f * pAllChnGroup[i].GetSampleParam().GetSampleFreq()));
                    // Assigning through the indexer means a repeated group ID keeps the last
                    // group's buffer instead of throwing.
                    m_DicGroup[pAllChnGroup[i].GetChannelGroupID()] = data;
                }

                // Out-data-source groups get their own map, keyed by group ID. Both
                // OUT_DATA_SOURCE and VALROLOR_IO_SOURCE messages read from it.
                for (int i = 0; i < pAllOutDataSourceChnGrp.Count; i++)
                {
                    PickSaveData data= new PickSaveData(pAllOutDataSourceChnGrp[i].GetChannelNumber(), pAllOutDataSourceChnGrp[i].GetSaveBytes(), (int)(20f * pAllOutDataSourceChnGrp[i].GetSampleParam().GetSampleFreq()));
                    m_DicOutDatagroup[pAllOutDataSourceChnGrp[i].GetChannelGroupID()] = data;
                }

                return true;
            }


            // When base.Init fails, both maps and the count keep whatever state they already had.
            return false;
        }

        public override void DealSampleDataCount(long nDataCount)
        {
            // Only stores the value. It takes effect at the next buffered packet, where it bounds
            // which data GetValidDataList hands back.
            m_nKnownSaveStatusDataCount = nDataCount;
        }

        public override void PutInSampleData(SampleData _sampleData)
        {
            switch (_sampleData.m_nMessageID)
            {
                case (int)MESSAGEIDType.MESSAGEID_DATAREADY:
                case (int)MESSAGEIDType.MESSAGEID_TEAM_DATAREADY:
                    {
                        // Any control type other than 1 skips buffering entirely and saves the
                        // packet at its own start position and length.
                        if (m_TrigBase.m_HardWareCtrl.GetCSControlType() != 1)
                        {
                            m_TrigBase.m_AnalysisTime.SaveAnalogRebackData(_sampleData.m_nChannelGroupID, 0, _sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(0), _sampleData.GetPerChnCount(0), _sampleData.m_SampleData);
                            return;
                        }

                        // Groups not registered in Init are ignored here, so their data is neither
                        // buffered nor saved.
                        if (!m_DicGroup.ContainsKey(_sampleData.m_nChannelGroupID))
                            return;

                        PickSaveData currentSaveData = m_DicGroup[_sampleData.m_nChannelGroupID];
                        currentSaveData.AddMachineData(_sampleData.GetStartPos(0), _sampleData.GetPerChnCount(0), _sampleData.m_SampleData);

                        List<DATAPOS> DataPosList;
                        // Returning early leaves LastDealCount and the saved data position
                        // unchanged until a later packet releases data.
                        if (!currentSaveData.GetValidDataList(m_nKnownSaveStatusDataCount, out DataPosList))
                            return;
                        for (int i = 0; i < DataPosList.Count; i++)
                        {
                            byte[] buffer;
                            // A range whose buffer read returns fewer or more items than requested
                            // is not saved. LastDealCount below still moves past it.
                            if (currentSaveData.GetBuffer(DataPosList[i].nTotalDataPos, (int)DataPosList[i].nPerDataCount, out buffer) != DataPosList[i].nPerDataCount)
                                continue;
                            m_TrigBase.m_AnalysisTime.SaveAnalogRebackData(_sampleData.m_nChannelGroupID, 0, _sampleData.m_nTrigBlockIndex, DataPosList[i].nTotalDataPos, (int)DataPosList[i].nPerDataCount, buffer);
                        }
                        // The next unprocessed position is the end of the last released range. For
                        // example, a last range at position 4000 with 1000 items sets it to 5000.
                        currentSaveData.LastDealCount = DataPosList[DataPosList.Count - 1].nTotalDataPos + DataPosList[DataPosList.Count - 1].nPerDataCount;
                        // Only the analog branch records the processed position, using the group
                        // manager's overall sample frequency rather than the group's own.
                        m_TrigBase.m_AnalysisTime.SaveDataPos(m_TrigBase.m_GroupChannelManage.GetSampleFreq(), currentSaveData.LastDealCount);
                        break;
                    }
                case (int)MESSAGEIDType.MESSAGEID_OUTDATAREADY:
                    {
                        // Same pass-through rule as the analog branch, but the data goes to
                        // SaveOutDataSouceData.
                        if (m_TrigBase.m_HardWareCtrl.GetCSControlType() != 1)
                        {
                            m_TrigBase.m_AnalysisTime.SaveOutDataSouceData(_sampleData.m_nChannelGroupID, _sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(0), _sampleData.GetPerChnCount(0), _sampleData.m_SampleData);
                            return;
                        }

                        if (!m_DicOutDatagroup.ContainsKey(_sampleData.m_nChannelGroupID))
                            return;

                        List<DATAPOS> OutDataSourceDataPosList;
                        PickSaveData currentSaveData = m_DicOutDatagroup[_sampleData.m_nChannelGroupID];
                        currentSaveData.AddMachineData(_sampleData.GetStartPos(0), _sampleData.GetPerChnCount(0), _sampleData.m_SampleData);
                        // Same rules as the analog path: the count bounds what is released,
                        // partial reads are skipped, and LastDealCount ends at the last range. No
                        // data position is saved here.
                        if (!currentSaveData.GetValidDataList(m_nKnownSaveStatusDataCount, out OutDataSourceDataPosList))
                            return;
                        for (int i = 0; i < OutDataSourceDataPosList.Count; i++)
                        {
                            byte[] buffer;
                            if (currentSaveData.GetBuffer(OutDataSourceDataPosList[i].nTotalDataPos, (int)OutDataSourceDataPosList[i].nPerDataCount, out buffer) != OutDataSourceDataPosList[i].nPerDataCount)
                                continue;
                            m_TrigBase.m_AnalysisTime.SaveOutDataSouceData(_sampleData.m_nChannelGroupID, _sampleData.m_nTrigBlockIndex, OutDataSourceDataPosList[i].nTotalDataPos, (int)OutDataSourceDataPosList[i].nPerDataCount, buffer);
                        }
                        currentSaveData.LastDealCount = OutDataSourceDataPosList[OutDataSourceDataPosList.Count - 1].nTotalDataPos + OutDataSourceDataPosList[OutDataSourceDataPosList.Count - 1].nPerDataCount;
                        return;
                    }
                case (int)MESSAGEIDType.MESSAGEID_MOOGIODATAREADY:
                    {
                        // IO-source packets share the out-data-source buffers, so an ID present in
                        // both message streams feeds one PickSaveData.
                        if (m_TrigBase.m_HardWareCtrl.GetCSControlType() != 1)
                        {
                            m_TrigBase.m_AnalysisTime.SaveValrolorIOSourceData(_sampleData.m_nChannelGroupID, _sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(0), _sampleData.GetPerChnCount(0), _sampleData.m_SampleData);
                            return;
                        }

                        if (!m_DicOutDatagroup.ContainsKey(_sampleData.m_nChannelGroupID))
                            return;

                        List<DATAPOS> IOSourceDataPosList;
                        PickSaveData currentSaveData = m_DicOutDatagroup[_sampleData.m_nChannelGroupID];
                        currentSaveData.AddMachineData(_sampleData.GetStartPos(0), _sampleData.GetPerChnCount(0), _sampleData.m_SampleData);
                        if (!currentSaveData.GetValidDataList(m_nKnownSaveStatusDataCount, out IOSourceDataPosList))
                            return;
                        for (int i = 0; i < IOSourceDataPosList.Count; i++)
                        {
                            byte[] buffer;
                            if (currentSaveData.GetBuffer(IOSourceDataPosList[i].nTotalDataPos, (int)IOSourceDataPosList[i].nPerDataCount, out buffer) != IOSourceDataPosList[i].nPerDataCount)
                                continue;
                            m_TrigBase.m_AnalysisTime.SaveValrolorIOSourceData(_sampleData.m_nChannelGroupID, _sampleData.m_nTrigBlockIndex, IOSourceDataPosList[i].nTotalDataPos, (int)IOSourceDataPosList[i].nPerDataCount, buffer);
                        }
                        // This branch advances LastDealCount on the same shared buffer that
                        // OUTDATAREADY uses for that group ID.
                        currentSaveData.LastDealCount = IOSourceDataPosList[IOSourceDataPosList.Count - 1].nTotalDataPos + IOSourceDataPosList[IOSourceDataPosList.Count - 1].nPerDataCount;
                        return;
                    }
            }
        }
    }
}
