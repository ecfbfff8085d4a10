/*
 * Holds a list of experiments plus parallel lists of per-experiment settings (repair, algorithm,
 * trig, Feach, Jump and Fake entries), all linked by ExperimentIndex rather than by list position.
 * Edits that insert, remove or resize experiments shift ExperimentIndex across every list and call
 * InitInfo to recompute global segment numbers, per-experiment part numbers, start positions and
 * start times. ResteBufferInfo turns experiments that have an AlgorithmInfo and selected segments
 * into groups inside m_BufferInfo, and most position and time lookups delegate to that buffer.
 * Those lookups therefore reflect the lists as they were at the last ResteBufferInfo call. The
 * whole state can be written to and read back from a single XML element.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace DrateZa
{
    public class ExperimentInfoMgr
    {
        /// <summary>
        /// Experiment indices are zero-based, matching the renumbering to list position in
        /// AdjustExperimentInfoByExperimentIndex, while InitInfo numbers segments and parts
        /// starting from 1.
        /// </summary>
        public const int StartExperimentIndex = 0;
        public const int StartSegmentIndex = 1;
        public const int StartPartIndex = 1;

        /// <summary>
        /// Element name of the container node; SaveLayOut writes it and LoadLayOut looks it up, so
        /// both must use the same value.
        /// </summary>
        const string Xml_ExperimentInfoMgr = "ExperimentInfoMgr";

        #region list

        public List<ExperimentInfo> ExperimentInfos { get; set; }
        public List<RepairInfo> RepairInfos { get; set; }
        public List<AlgorithmInfo> AlgorithmInfos { get; set; }
        public List<TrigInfo> TrigInfos { get; set; }
        public List<FeachInfo> FeachInfos { get; set; }
        public List<JumpInfo> JumpInfos { get; set; }
        
        public List<FakeInfo> FakeInfos { get; set; }

        /// <summary>
        /// Filled by ResteBufferInfo from the experiment and algorithm lists; the position, time
        /// and area queries further down read from it, so it goes stale after edits until it is
        /// rebuilt.
        /// </summary>
        BufferInfo m_BufferInfo;

        public ExperimentInfoMgr()
        {
            ExperimentInfos = new List<ExperimentInfo>();
            RepairInfos = new List<RepairInfo>();
            AlgorithmInfos = new List<AlgorithmInfo>();
            TrigInfos = new List<TrigInfo>();
            m_BufferInfo = new BufferInfo();
            FakeInfos = new List<FakeInfo>();
            FeachInfos = new List<FeachInfo>();
            JumpInfos = new List<JumpInfo>();
        }

        /// <summary>
        /// Rebuilds the buffer's group list in place through GetAreaInfo; the boolean result saying
        /// whether any group was produced is discarded here.
        /// </summary>
        public void ResteBufferInfo()
        {
            GetAreaInfo(ref m_BufferInfo.m_GroupInfos);
        }

        /// <summary>
        /// Hands out a copy made by BufferInfo.Clone, so callers get the buffer's state without
        /// holding the manager's own instance.
        /// </summary>
        public BufferInfo GetCloneBufferInfo()
        {
            return m_BufferInfo.Clone();
        }

        /// <summary>
        /// Replaces the current contents with clones of the given items; the caller's list and its
        /// objects stay separate from the stored ones.
        /// </summary>
        public void FillExperimentInfos(List<ExperimentInfo> lst)
        {
            ExperimentInfos.Clear();
            foreach (ExperimentInfo ef in lst)
            {
                ExperimentInfos.Add(ef.Clone());
            }
        }

        public void FillRepairInfos(List<RepairInfo> lst)
        {
            RepairInfos.Clear();
            foreach (RepairInfo ef in lst)
            {
                RepairInfos.Add(ef.Clone());
            }
        }

        /// <summary>
        /// Unlike AddAlgorithmInfos and the other Add methods, this stores the caller's object
        /// itself, so later changes to it show up in the manager.
        /// </summary>
        public void AddAlgorithmInfo(AlgorithmInfo info)
        {
            AlgorithmInfos.Add(info);
        }

        /// <summary>
        /// Appends clones without clearing first, so calling it twice with the same items yields
        /// duplicate entries per ExperimentIndex.
        /// </summary>
        public void AddAlgorithmInfos(List<AlgorithmInfo> lstAlgorithmInfo)
        {
            foreach (AlgorithmInfo ef in lstAlgorithmInfo)
            {
                AlgorithmInfos.Add(ef.Clone());
            }
        }

        /// <summary>
        /// Appends a clone at the end without checking for an existing entry with the same
        /// ExperimentIndex; InsertTrigInfo is the replacing variant.
        /// </summary>
        public void AddTrigInfo(TrigInfo info)
        {
            TrigInfos.Add(info.Clone());
        }

        public void AddFeachInfo(FeachInfo info)
        {
            FeachInfos.Add(info.Clone());
        }

        public void AddJumpInfo(JumpInfo info)
        {
            JumpInfos.Add(info.Clone());
        }

        public void AddFakeInfo(FakeInfo fakeInfo)
        {
            FakeInfos.Add(fakeInfo.Clone());
        }

        /// <summary>
        /// Changes only the first entry with the matching ExperimentIndex; if none matches, nothing
        /// happens and no entry is created.
        /// </summary>
        public void ChangeFakeInfo(int experimentIndex, object obj)
        {
            foreach (FakeInfo ef in FakeInfos)
            {
                if (ef.ExperimentIndex == experimentIndex)
                {
                    ef.ChangeValue(obj);
                    break;
                }
            }
        }

        /// <summary>
        /// Forwards the trig type and value to the first TrigInfo whose ExperimentIndex matches;
        /// with no match the call is silently a no-op.
        /// </summary>
        public void ChangeTrigInfo(int experimentIndex, TrigType trigType, object obj)
        {
            foreach (TrigInfo ef in TrigInfos)
            {
                if (ef.ExperimentIndex == experimentIndex)
                {
                    ef.ChangeTrigInfo(trigType, obj);
                    break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns an empty list rather than null when the experiment is not found, so callers can
        /// iterate the result directly.
        /// </summary>
        public List<SegmentInfo> GetSegmentInfos(int experimentIndex, List<int> lstIndex)
        {
            ExperimentInfo info = FindExperimentInfo(experimentIndex);
            if (info == null)
            {
                return new List<SegmentInfo>();
            }

            return info.GetSegmentInfos(lstIndex);
        }

        #region count

        /// <summary>
        /// Finds the highest per-part rate, SampleFreq divided by that part's analysis block size,
        /// over experiments that have an AlgorithmInfo, and converts it to a digit count. The
        /// running maximum starts at 10, so lower rates never lower it and the result is at least
        /// 2.
        /// </summary>
        public int GetDigitalCount()
        {
            float sampleFreq = 10;
            AlgorithmInfo algorithmInfo;
            float tmp;
            foreach (ExperimentInfo info in ExperimentInfos)
            {
                algorithmInfo = FindAlgorithmInfo(info.ExperimentIndex);
                if (algorithmInfo == null)
                {
                    continue;
                }

                foreach (SegmentInfo segmentInfo in info.SegmentInfos)
                {
                    foreach (PartInfo partInfo in segmentInfo.PartInfos)
                    {
                        // Rate of one part after grouping samples into analysis blocks; for
                        // example a SampleFreq of 1000 with a block size of 4 gives 250.
                        tmp =
                            partInfo.SampleFreq /
                            algorithmInfo.GetAnalysisBlockSize(partInfo.Index);
                        if (tmp > sampleFreq)
                        {
                            sampleFreq = tmp;
                        }
                    }
                }
            }

            int digitalCount = CalDigitalCount(sampleFreq);
            return digitalCount;
        }

        /// <summary>
        /// Counts how many times the period 1/sampleFreq must be multiplied by 10 to reach at least
        /// 1, starting from 1. For 250: 0.004 becomes 0.04, 0.4, then 4, giving 4. For 10: 0.1
        /// becomes 1 after one step, giving 2.
        /// </summary>
        static int CalDigitalCount(float sampleFreq)
        {
            int digitalCount = 1;
            double value = 1/(double) sampleFreq;

            while (value < 1)
            {
                value = value*10;
                digitalCount++;
                // Caps the result at 10 so a very high rate cannot make the loop run long or
                // produce an excessive digit count.
                if (digitalCount >= 10)
                {
                    break;
                }
            }

            return digitalCount;
        }
        #endregion


        #region edit

        /// <summary>
        /// Keeps ExperimentIndex consistent across all lists after ExperimentInfos has already been
        /// changed. It first renumbers experiments to their list positions and recomputes derived
        /// data, then shifts every other list's entries at or after experimentIndex by one.
        /// </summary>
        void AdjustExperimentInfoByExperimentIndex(int experimentIndex, bool isAdd)
        {
            // Sets ExperimentIndex equal to the list position, so after an insert or removal the
            // experiment indices are again 0, 1, 2 with no gaps.
            for (int i = 0; i < ExperimentInfos.Count; i++)
            {
                ExperimentInfo info = ExperimentInfos[i];
                info.ExperimentIndex = i;
            }

            // Must follow the renumbering so segment numbers, part numbers, start positions and
            // start times are recomputed for the new order.
            InitInfo(ExperimentInfos);

            for (int i = 0; i < AlgorithmInfos.Count; i++)
            {
                AlgorithmInfo info = AlgorithmInfos[i];
                // For an insert every entry from the new index onward moves up by one; for a
                // removal the entry with this index was already deleted, so only later entries
                // remain here and move down by one. Example: removing 2 turns indices 0,1,3,4 into
                // 0,1,2,3.
                if (info.ExperimentIndex >= experimentIndex)
                {
                    if (isAdd)
                    {
                        info.ExperimentIndex = info.ExperimentIndex + 1;
                    }
                    else
                    {
                        info.ExperimentIndex = info.ExperimentIndex - 1;
                    }
                }
            }

            for (int i = 0; i < RepairInfos.Count; i++)
            {
                RepairInfo info = RepairInfos[i];
                if (info.ExperimentIndex >= experimentIndex)
                {
                    if (isAdd)
                    {
                        info.ExperimentIndex = info.ExperimentIndex + 1;
                    }
                    else
                    {
                        info.ExperimentIndex = info.ExperimentIndex - 1;
                    }
                }
            }

            for (int i = 0; i < TrigInfos.Count; i++)
            {
                TrigInfo info = TrigInfos[i];
                if (info.ExperimentIndex >= experimentIndex)
                {
                    if (isAdd)
                    {
                        info.ExperimentIndex = info.ExperimentIndex + 1;
                    }
                    else
                    {
                        info.ExperimentIndex = info.ExperimentIndex - 1;
                    }
                }
            }

            for (int i = 0; i < FakeInfos.Count; i++)
            {
                FakeInfo info = FakeInfos[i];
                if (info.ExperimentIndex >= experimentIndex)
                {
                    if (isAdd)
                    {
                        info.ExperimentIndex = info.ExperimentIndex + 1;
                    }
                    else
                    {
                        info.ExperimentIndex = info.ExperimentIndex - 1;
                    }
                }
            }

            for (int i = 0; i < FeachInfos.Count; i++)
            {
                FeachInfo info = FeachInfos[i];
                if (info.ExperimentIndex >= experimentIndex)
                {
                    if (isAdd)
                    {
                        info.ExperimentIndex = info.ExperimentIndex + 1;
                    }
                    else
                    {
                        info.ExperimentIndex = info.ExperimentIndex - 1;
                    }
                }
            }

            for (int i = 0; i < JumpInfos.Count; i++)
            {
                JumpInfo info = JumpInfos[i];
                if (info.ExperimentIndex >= experimentIndex)
                {
                    if (isAdd)
                    {
                        info.ExperimentIndex = info.ExperimentIndex + 1;
                    }
                    else
                    {
                        info.ExperimentIndex = info.ExperimentIndex - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Places the new experiment right after the one whose index is one less, then shifts all
        /// settings lists. Settings for the new experiment should be added through the Insert*
        /// methods after this call, because any entry already at that index would be shifted up as
        /// well.
        /// </summary>
        public void InsertExperimentInfo(ExperimentInfo experimentInfo)
        {
            int experimentIndex = experimentInfo.ExperimentIndex;

            // Placement only happens when an experiment with index experimentIndex - 1 exists, so
            // an index of 0 or an empty list leaves ExperimentInfos unchanged while the shifting
            // below still runs.
            for (int i = 0; i < ExperimentInfos.Count; i++)
            {
                ExperimentInfo info = ExperimentInfos[i];
                if (info.ExperimentIndex == experimentIndex - 1)
                {
                    ExperimentInfos.Insert(i + 1, experimentInfo);
                    break;
                }
            }

            AdjustExperimentInfoByExperimentIndex(experimentIndex, true);
        }

        /// <summary>
        /// Replaces any existing entry for the same experiment, then inserts the new one right
        /// after the entry for the previous experiment to keep the list ordered by ExperimentIndex.
        /// If no entry has index one less, for example index 0 or an empty list, the new entry is
        /// not added and the old one stays removed.
        /// </summary>
        public void InsertAlgorithmInfo(AlgorithmInfo algorithmInfo)
        {
            for (int i = 0; i < AlgorithmInfos.Count; i++)
            {
                AlgorithmInfo tmpAlgorithmInfo = AlgorithmInfos[i];
                if (tmpAlgorithmInfo.ExperimentIndex == algorithmInfo.ExperimentIndex)
                {
                    AlgorithmInfos.Remove(tmpAlgorithmInfo);
                    break;
                }
            }

            for (int i = 0; i < AlgorithmInfos.Count; i++)
            {
                AlgorithmInfo info = AlgorithmInfos[i];
                if (info.ExperimentIndex == algorithmInfo.ExperimentIndex - 1)
                {
                    AlgorithmInfos.Insert(i + 1, algorithmInfo);
                    break;
                }
            }
        }

        /// <summary>
        /// Same replace-then-place-after-predecessor rule as InsertAlgorithmInfo, applied to
        /// RepairInfos, including the case where nothing is added when no predecessor entry exists.
        /// </summary>
        public void InsertRepairInfo(RepairInfo repairInfo)
        {
            for (int i = 0; i < RepairInfos.Count; i++)
            {
                RepairInfo tmpRepairInfo = RepairInfos[i];
                if (tmpRepairInfo.ExperimentIndex == repairInfo.ExperimentIndex)
                {
                    RepairInfos.Remove(tmpRepairInfo);
                    break;
                }
            }

            for (int i = 0; i < RepairInfos.Count; i++)
            {
                RepairInfo info = RepairInfos[i];
                if (info.ExperimentIndex == repairInfo.ExperimentIndex - 1)
                {
                    RepairInfos.Insert(i + 1, repairInfo);
                    break;
                }
            }
        }

        /// <summary>
        /// Same replace-then-place-after-predecessor rule as InsertAlgorithmInfo, applied to
        /// TrigInfos.
        /// </summary>
        public void InsertTrigInfo(TrigInfo trigInfo)
        {
            for (int i = 0; i < TrigInfos.Count; i++)
            {
                TrigInfo tmpTrigInfo = TrigInfos[i];
                if (tmpTrigInfo.ExperimentIndex == trigInfo.ExperimentIndex)
                {
                    TrigInfos.Remove(tmpTrigInfo);
                    break;
                }
            }

            for (int i = 0; i < TrigInfos.Count; i++)
            {
                TrigInfo info = TrigInfos[i];
                if (info.ExperimentIndex == trigInfo.ExperimentIndex - 1)
                {
                    TrigInfos.Insert(i + 1, trigInfo);
                    break;
                }
            }
        }

        /// <summary>
        /// Same replace-then-place-after-predecessor rule as InsertAlgorithmInfo, applied to
        /// FakeInfos.
        /// </summary>
        public void InsertFakeInfo(FakeInfo fakeInfo)
        {
            for (int i = 0; i < FakeInfos.Count; i++)
            {
                FakeInfo tmpFakeInfo = FakeInfos[i];
                if (tmpFakeInfo.ExperimentIndex == fakeInfo.ExperimentIndex)
                {
                    FakeInfos.Remove(tmpFakeInfo);
                    break;
                }
            }

            for (int i = 0; i < FakeInfos.Count; i++)
            {
                FakeInfo info = FakeInfos[i];
                if (info.ExperimentIndex == fakeInfo.ExperimentIndex - 1)
                {
                    FakeInfos.Insert(i + 1, fakeInfo);
                    break;
                }
            }
        }

        /// <summary>
        /// Same replace-then-place-after-predecessor rule as InsertAlgorithmInfo, applied to
        /// JumpInfos.
        /// </summary>
        public void InsertJumpInfo(JumpInfo jumpInfo)
        {
            for (int i = 0; i < JumpInfos.Count; i++)
            {
                JumpInfo tmpJumpInfo = JumpInfos[i];
                if (tmpJumpInfo.ExperimentIndex == jumpInfo.ExperimentIndex)
                {
                    JumpInfos.Remove(tmpJumpInfo);
                    break;
                }
            }

            for (int i = 0; i < JumpInfos.Count; i++)
            {
                JumpInfo info = JumpInfos[i];
                if (info.ExperimentIndex == jumpInfo.ExperimentIndex - 1)
                {
                    JumpInfos.Insert(i + 1, jumpInfo);
                    break;
                }
            }
        }

        /// <summary>
        /// Removes the experiment and the first matching entry from each settings list, and only
        /// then shifts indices. The order matters: shifting first would move a later experiment's
        /// entries onto this index and they would be deleted instead.
        /// </summary>
        public void RemoveExperimentInfo(int experimentIndex)
        {
            for (int i = 0; i < ExperimentInfos.Count; i++)
            {
                ExperimentInfo info = ExperimentInfos[i];
                if (info.ExperimentIndex == experimentIndex)
                {
                    ExperimentInfos.Remove(info);
                    break;
                }
            }

            for (int i = 0; i < AlgorithmInfos.Count; i++)
            {
                AlgorithmInfo info = AlgorithmInfos[i];
                if (info.ExperimentIndex == experimentIndex)
                {
                    AlgorithmInfos.Remove(info);
                    break;
                }
            }

            for (int i = 0; i < RepairInfos.Count; i++)
            {
                RepairInfo info = RepairInfos[i];
                if (info.ExperimentIndex == experimentIndex)
                {
                    RepairInfos.Remove(info);
                    break;
                }
            }


            for (int i = 0; i < TrigInfos.Count; i++)
            {
                TrigInfo info = TrigInfos[i];
                if (info.ExperimentIndex == experimentIndex)
                {
                    TrigInfos.Remove(info);
                    break;
                }
            }

            for (int i = 0; i < FakeInfos.Count; i++)
            {
                FakeInfo info = FakeInfos[i];
                if (info.ExperimentIndex == experimentIndex)
                {
                    FakeInfos.Remove(info);
                    break;
                }
            }

            for (int i = 0; i < FeachInfos.Count; i++)
            {
                FeachInfo info = FeachInfos[i];
                if (info.ExperimentIndex == experimentIndex)
                {
                    FeachInfos.Remove(info);
                    break;
                }
            }

            for (int i = 0; i < JumpInfos.Count; i++)
            {
                JumpInfo info = JumpInfos[i];
                if (info.ExperimentIndex == experimentIndex)
                {
                    JumpInfos.Remove(info);
                    break;
                }
            }

            // Passing false decrements the indices of entries after the removed one and renumbers
            // experiments by position.
            AdjustExperimentInfoByExperimentIndex(experimentIndex, false);
        }

        /// <summary>
        /// Sets rather than adds to the experiment's SuspendTime, then recomputes start times so
        /// every later experiment starts after the new pause.
        /// </summary>
        public void AddSenconds(int experimentIndex, float second)
        {
            for (int i = 0; i < ExperimentInfos.Count; i++)
            {
                ExperimentInfo info = ExperimentInfos[i];
                if (info.ExperimentIndex == experimentIndex)
                {
                    info.SuspendTime = second;
                    break;
                }
            }

            InitInfo(ExperimentInfos);
        }
        #endregion

        #region others

        /// <summary>
        /// Number of saved data items that come before this experiment in the buffer, as computed
        /// during the last ResteBufferInfo.
        /// </summary>
        public long GetStartSavePos(int experimentIndex)
        {
            long pos = m_BufferInfo.GetHaveSaveDataCount(experimentIndex);
            return pos;
        }

        public long GetSerialStartPos(int experimentIndex)
        {
            return m_BufferInfo.GetSerialStartPos(experimentIndex);
        }

        public float GetExperimentStartTime(int experimentIndex)
        {
            return m_BufferInfo.GetExperimentStartTime(experimentIndex);
        }

        /// <summary>
        /// An experiment takes part in processing exactly when it has an AlgorithmInfo; only such
        /// experiments get groups in GetAreaInfo and count in GetDigitalCount and
        /// GetTotalDataCount.
        /// </summary>
        public bool IsDealExperiment(int experimentIndex)
        {
            return FindAlgorithmInfo(experimentIndex) != null;
        }

        //若为全自动，返回false
        public bool IsHandAdd(int experimentIndex)
        {
            // Defaults to true when the experiment has no AlgorithmInfo, so a missing algorithm is
            // treated as manual.
            bool isHand = true;
            AlgorithmInfo info = FindAlgorithmInfo(experimentIndex);
            if (info != null)
            {
                isHand = info.IsHand;
            }

            return isHand;
        }
        #endregion

        #region Find

        /// <summary>
        /// Linear search returning the first experiment with this index, or null; the other Find
        /// methods below follow the same first-match-or-null rule on their own lists.
        /// </summary>
        public ExperimentInfo FindExperimentInfo(int experimentIndex)
        {
            ExperimentInfo experimentInfo = null;
            foreach (ExperimentInfo info in ExperimentInfos)
            {
                if (info.ExperimentIndex == experimentIndex)
                {
                    experimentInfo = info;
                    break;
                }
            }

            return experimentInfo;
        }

        public AlgorithmInfo FindAlgorithmInfo(int experimentIndex)
        {
            AlgorithmInfo algorithmInfo = null;
            foreach (AlgorithmInfo info in AlgorithmInfos)
            {
                if (info.ExperimentIndex == experimentIndex)
                {
                    algorithmInfo = info;
                    break;
                }
            }

            return algorithmInfo;
        }

        public RepairInfo FindRepairInfo(int experimentIndex)
        {
            RepairInfo repairInfo = null;
            foreach (RepairInfo info in RepairInfos)
            {
                if (info.ExperimentIndex == experimentIndex)
                {
                    repairInfo = info;
                    break;
                }
            }

            return repairInfo;
        }

        public TrigInfo FindTrigInfo(int experimentIndex)
        {
            TrigInfo trigInfo = null;
            foreach (TrigInfo info in TrigInfos)
            {
                if (info.ExperimentIndex == experimentIndex)
                {
                    trigInfo = info;
                    break;
                }
            }

            return trigInfo;
        }

        public FakeInfo FindFakeInfo(int experimentIndex)
        {
            FakeInfo fakeInfo = null;
            foreach (FakeInfo info in FakeInfos)
            {
                if (info.ExperimentIndex == experimentIndex)
                {
                    fakeInfo = info;
                    break;
                }
            }

            return fakeInfo;
        }

        public FeachInfo FindFeachInfo(int experimentIndex)
        {
            FeachInfo info = null;
            foreach (FeachInfo ef in FeachInfos)
            {
                if (ef.ExperimentIndex == experimentIndex)
                {
                    info = ef;
                    break;
                }
            }

            return info;
        }

        /// <summary>
        /// Returns null both when no FeachInfo exists and when the stored FeachInfo's Feach is
        /// null, so callers cannot tell the two cases apart.
        /// </summary>
        public BaseFeach FindFeach(int experimentIndex)
        {
            FeachInfo info = FindFeachInfo(experimentIndex);
            if (info == null)
            {
                return null;
            }
            else
            {
                return info.Feach;
            }
        }

        public JumpInfo FindJumpInfo(int experimentIndex)
        {
            JumpInfo info = null;
            foreach (JumpInfo ef in JumpInfos)
            {
                if (ef.ExperimentIndex == experimentIndex)
                {
                    info = ef;
                    break;
                }
            }

            return info;
        }

        /// <summary>
        /// Same lookup as FindFeach for Jump entries, returning null when no JumpInfo matches the
        /// index.
        /// </summary>
        public BaseJump FindJump(int experimentIndex)
        {
            JumpInfo info = FindJumpInfo(experimentIndex);
            if (info == null)
            {
                return null;
            }
            else
            {
                return info.Jump;
            }
        }
        #endregion


        #region selected


        /// <summary>
        /// Lists, in the order of AlgorithmInfos, the indices of experiments that have both an
        /// AlgorithmInfo and an existing ExperimentInfo with at least one checked segment.
        /// </summary>
        public List<int> GetCheckedExperimentIndex()
        {
            List<int> lst = new List<int>();

            foreach (AlgorithmInfo info in AlgorithmInfos)
            {
                ExperimentInfo xxx = FindExperimentInfo(info.ExperimentIndex);
                if (xxx == null)
                {
                    continue;
                }


                //检查实验里面有没有选中的道次
                if (xxx.IsExistCheckedSegment)
                {
                    lst.Add(info.ExperimentIndex);
                }
            }


            return lst;
        }

        /// <summary>
        /// Builds the full set of segment numbers to be unselected and applies it in one pass. The
        /// target experiment's segments are all unselected when isSelect is false and all selected
        /// when it is true, while every other experiment keeps its current selection.
        /// </summary>
        public void SetExperimentSelect(int experimentIndex, bool isSelect)
        {
            List<int> lstNotSelectIndex = new List<int>();

            for (int i = 0; i < ExperimentInfos.Count; i++)
            {
                ExperimentInfo info = ExperimentInfos[i];
                if (info.ExperimentIndex == experimentIndex)
                {
                    // When isSelect is true nothing is added for this experiment, so
                    // SetNotSelectIndex will mark all of its segments selected.
                    if (!isSelect)
                    {
                        for (int j = 0; j < info.SegmentInfos.Count; j++)
                        {
                            SegmentInfo tmpInfo = info.SegmentInfos[j];
                            lstNotSelectIndex.Add(tmpInfo.Index);
                        }
                    }
                }
                else
                {
                    // Carries over the current unselected state of the other experiments so the
                    // rewrite below leaves them as they are.
                    for (int j = 0; j < info.SegmentInfos.Count; j++)
                    {
                        SegmentInfo tmpInfo = info.SegmentInfos[j];
                        if (!tmpInfo.IsSelected)
                        {
                            lstNotSelectIndex.Add(tmpInfo.Index);
                        }
                    }
                }
            }

            SetNotSelectIndex(lstNotSelectIndex);
        }

        /// <summary>
        /// Sets every segment's selection from scratch: selected unless its Index is listed. This
        /// relies on segment indices being unique across all experiments, which InitInfo ensures by
        /// numbering them globally from 1.
        /// </summary>
        public void SetNotSelectIndex(List<int> lstNotSelectSegmentIndex)
        {
            for (int i = 0; i < ExperimentInfos.Count; i++)
            {
                ExperimentInfo info = ExperimentInfos[i];
                for (int j = 0; j < info.SegmentInfos.Count; j++)
                {
                    SegmentInfo tmpInfo = info.SegmentInfos[j];
                    if (lstNotSelectSegmentIndex.Contains(tmpInfo.Index))
                    {
                        tmpInfo.SetSelected(false);
                    }
                    else
                    {
                        tmpInfo.SetSelected(true);
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart of SetNotSelectIndex: the returned global segment numbers can be passed back
        /// to it to restore the same selection.
        /// </summary>
        public List<int> GetNotSelectSegmentIndex()
        {
            List<int> lstIndex = new List<int>();
            for (int i = 0; i < ExperimentInfos.Count; i++)
            {
                ExperimentInfo info = ExperimentInfos[i];
                for (int j = 0; j < info.SegmentInfos.Count; j++)
                {
                    SegmentInfo tmpInfo = info.SegmentInfos[j];
                    if (!tmpInfo.IsSelected)
                    {
                        lstIndex.Add(tmpInfo.Index);
                    }
                }
            }

            return lstIndex;
        }

        /// <summary>
        /// Returns the global segment numbers of one experiment, or an empty list when the
        /// experiment is not found.
        /// </summary>
        public List<int> GetExperimentSegmentIndex(int experimentIndex)
        {
            List<int> lstIndex = new List<int>();
            ExperimentInfo info = FindExperimentInfo(experimentIndex);
            if (info == null)
            {
                return lstIndex;
            }

            for (int j = 0; j < info.SegmentInfos.Count; j++)
            {
                SegmentInfo tmpInfo = info.SegmentInfos[j];
                lstIndex.Add(tmpInfo.Index);
            }
            return lstIndex;
        }
        #endregion

        //用户选择区域,(为了CA的优化
        public List<SegmentInfo> GetAllSection()
        {
            // Returns the stored SegmentInfo objects themselves in experiment then segment order,
            // so changes made through the result affect the manager's data.
            List<SegmentInfo> lst = new List<SegmentInfo>();
            for (int i = 0; i < ExperimentInfos.Count; i++)
            {
                ExperimentInfo info = ExperimentInfos[i];
                for (int j = 0; j < info.SegmentInfos.Count; j++)
                {
                    SegmentInfo tmpInfo = info.SegmentInfos[j];
                    lst.Add(tmpInfo);
                }
            }
            return lst;
        }

        public void GetSegmentByTime(float startTime, float endTime,
            out List<float> lstStart, out List<float> lstEnd)
        {
            m_BufferInfo.GetTimeSegment(startTime, endTime, out lstStart,
                out lstEnd);
        }

        public void GetSegmentByPos(long startPos, long endPos,
           out List<long> lstStart, out List<long> lstEnd)
        {
            // Uses the long overload of GetTimeSegment, which works on buffer positions instead of
            // times.
            m_BufferInfo.GetTimeSegment(startPos, endPos, out lstStart,
                out lstEnd);
        }

        /// <summary>
        /// Builds one GroupInfo per AlgorithmInfo whose experiment exists, walking AlgorithmInfos
        /// in their own order. Each selected segment contributes its parts, the shared algorithm
        /// and an AreaInfo recording the data offset. Returns false when no group has any selected
        /// segment.
        /// </summary>
        bool GetAreaInfo(ref List<GroupInfo> lstGroupInfo)
        {
            lstGroupInfo.Clear();

            // Running count of saved data items across all parts of processed experiments, in
            // AlgorithmInfos order, used as each area's starting offset.
            long iGlobalElectSaveDataSum = 0;
            foreach (AlgorithmInfo algorithmInfo in AlgorithmInfos)
            {
                ExperimentInfo experimentInfo = null;
                foreach (ExperimentInfo info in ExperimentInfos)
                {
                    if (algorithmInfo.ExperimentIndex == info.ExperimentIndex)
                    {
                        experimentInfo = info;
                        break;
                    }
                }

                // Experiments without a matching ExperimentInfo are skipped and add nothing to the
                // running count.
                if (experimentInfo != null)
                {
                    GroupInfo groupInfo = new GroupInfo();
                    groupInfo.AlgorithmInfo = algorithmInfo;

                    List<PartInfo> lstParticipateInfos;
                    List<AlgorithmInfo> lstParamInfos_l;
                    List<AreaInfo> lstResultInfo_l;
                    foreach (SegmentInfo ss in experimentInfo.SegmentInfos)
                    {
                        lstParticipateInfos = new List<PartInfo>();
                        lstParamInfos_l = new List<AlgorithmInfo>();
                        lstResultInfo_l = new List<AreaInfo>();

                        // Only parts of selected segments become areas, but every part's count is
                        // added to the running sum below.
                        foreach (PartInfo pi in ss.PartInfos)
                        {
                            //使用的才是区域
                            if (ss.IsSelected)
                            {
                                lstParticipateInfos.Add(pi);
                                lstParamInfos_l.Add(algorithmInfo);
                                AreaInfo info = new AreaInfo();
                                // Offset before this part's own data is added; for example if an
                                // unselected segment holds 100 items and a selected one follows,
                                // the selected part's offset is 100.
                                info.HaveSaveDataCount = iGlobalElectSaveDataSum;
                                lstResultInfo_l.Add(info);
                            }

                            // Added for selected and unselected segments alike, so offsets keep
                            // counting data that exists even when it is not shown as an area.
                            iGlobalElectSaveDataSum +=
                                pi.GetSaveDataCount(
                                    algorithmInfo.GetAnalysisBlockSize(
                                        pi.Index));
                        }

                        // Segments that were not selected produce empty lists and are left out, so
                        // the area lists contain only selected segments.
                        if (lstParticipateInfos.Count > 0)
                        {
                            groupInfo.ListParticipateInfos.Add(
                                lstParticipateInfos);
                            groupInfo.ListAreaInfo.Add(lstResultInfo_l);
                        }
                    }

                    // Groups whose experiment has no selected segment are dropped entirely.
                    if (groupInfo.ListParticipateInfos.Count > 0)
                    {
                        lstGroupInfo.Add(groupInfo);
                    }
                }
            }

            if (lstGroupInfo.Count == 0)
            {
                return false;
            }

            return true;
        }

        public bool GetStartEndTime(out double useBeginTime, out double userEndTime)
        {
            return m_BufferInfo.GetStartEndTime(out useBeginTime,
                out userEndTime);
        }

        /// <summary>
        /// End time of the last experiment in list order, or 0 when there are none.
        /// </summary>
        public float GetEndTime()
        {
            float time = 0;
            if (ExperimentInfos.Count > 0)
            {
                time = ExperimentInfos[ExperimentInfos.Count - 1].EndTime;
            }

            return time;
        }

        //获得实验编号所表示的实验的开始时间和剩余的时长
        public void GetStartAndLeftTime(int experimentIndex,
            out float startTime, out float leftTime)
        {
            // Both outputs stay 0 when no experiment matches; leftTime can still be non-zero from
            // later experiments.
            startTime = 0;
            leftTime = 0;
            foreach (ExperimentInfo ef in ExperimentInfos)
            {
                if (ef.ExperimentIndex == experimentIndex)
                {
                    startTime = ef.StartTime;
                }

                // Sums Time of this and every higher-indexed experiment, without their
                // SuspendTime; for Times 10, 20, 30 and index 1 the result is 50.
                if (ef.ExperimentIndex >= experimentIndex)
                {
                    leftTime += ef.Time;
                }
            }
        }

        public void GetListPosOfArea(out List<long> lstStartPos, out List<long> lstEndPos)
        {
            m_BufferInfo.GetListPosOfArea(out lstStartPos, out lstEndPos);
        }

        public void GetListInfoOfArea(out List<long[]> lstlstPos,
                                             out List<long[]> lstlstSave,
                                             out List<List<ResultInfo>> lstlstResultInfo)
        {
            m_BufferInfo.GetListInfoOfArea(out lstlstPos, out lstlstSave, out lstlstResultInfo);
        }

        /// <summary>
        /// Asks the buffer for the ranges covering the requested window and converts them to result
        /// entries; an empty list comes back when no range matches.
        /// </summary>
        public List<ResultInfo> GetInfo(long findStartPos, long readCount)
        {
            List<StartEnd> lstStartEnd = m_BufferInfo.GetStartEnd(findStartPos, readCount);
            if (lstStartEnd.Count == 0)
            {
                return new List<ResultInfo>();
            }

            List<ResultInfo> lstResultInfo = lstStartEnd.GetResultInfo();
            return lstResultInfo;
        }

        /// <summary>
        /// Total count of data items in the ranges that the buffer returns for the window, 0 when
        /// there are none.
        /// </summary>
        public long GetDataCount(long findStartPos, long readCount)
        {
            long dataCount = 0;
            List<StartEnd> lstStartEnd = m_BufferInfo.GetStartEnd(findStartPos, readCount);
            if (lstStartEnd.Count == 0)
            {
                return dataCount;
            }

            for (int i = 0; i < lstStartEnd.Count; i++)
            {
                dataCount += lstStartEnd[i].GetDataCount();
            }

            return dataCount;
        }

        /// <summary>
        /// Sums the saved data count of every part in experiments that have an AlgorithmInfo, also
        /// returning the overall time span.
        /// </summary>
        public long GetTotalDataCount(out double startTime, out double endTime)
        {
            long dataCount = 0;
            AlgorithmInfo algorithmInfo;

            foreach (ExperimentInfo experimentInfo in ExperimentInfos)
            {
                algorithmInfo = FindAlgorithmInfo(experimentInfo.ExperimentIndex);
                if (algorithmInfo != null)
                {
                    foreach (SegmentInfo segmentInfo in experimentInfo.SegmentInfos)
                    {
                        foreach (PartInfo partInfo in segmentInfo.PartInfos)
                        {
                            dataCount += partInfo.GetSaveDataCount(algorithmInfo.GetAnalysisBlockSize(partInfo.Index));
                        }
                    }
                }
            }

            // Defaults of 0 and 10 are returned when there are no experiments; otherwise the span
            // runs from the first experiment's start to the last one's end.
            startTime = 0;
            endTime = 10;
            if (ExperimentInfos.Count > 0)
            {
                startTime = ExperimentInfos[0].StartTime;
                endTime = ExperimentInfos[ExperimentInfos.Count - 1].EndTime;
            }

            return dataCount;
        }

        /// <summary>
        /// Returns the buffer position of the findSaveDataCount-th item, counted from 1, among the
        /// ranges that start at findStartPos. Returns 0 when the ranges hold fewer items than
        /// requested or none at all.
        /// </summary>
        public long ReadPos(long findStartPos, long findSaveDataCount)
        {
            long pos = 0;
            List<StartEnd> lstStartEnd = m_BufferInfo.GetStartEnd(findStartPos);
            long total = 0;
            for (int i = 0; i < lstStartEnd.Count; i++)
            {
                StartEnd startEnd = lstStartEnd[i];
                long tmpCount = startEnd.GetDataCount();
                total += tmpCount;
                if (total >= findSaveDataCount)
                {
                    // Zero-based offset inside the current range. With ranges of 30 and 50 items
                    // and a target of 45, the second range brings the total to 80, giving 50 - 80
                    // + 45 - 1 = 14, which is item 45 overall.
                    long index = tmpCount - total + findSaveDataCount - 1;
                    pos = startEnd.GetPos(index);
                    break;
                }
            }

            return pos;
        }

        /// <summary>
        /// Same counting as ReadPos but returns the time of the item.
        /// </summary>
        public float ReadTime(long findStartPos, long findSaveDataCount)
        {
            float findVaule = 0;
            List<StartEnd> lstStartEnd = m_BufferInfo.GetStartEnd(findStartPos);
            long total = 0;
            for (int i = 0; i < lstStartEnd.Count; i++)
            {
                StartEnd startEnd = lstStartEnd[i];
                long tmpCount = startEnd.GetDataCount();
                total += tmpCount;
                if (total >= findSaveDataCount)
                {
                    long index = tmpCount - total + findSaveDataCount - 1;
                    findVaule = startEnd.GetTime(index);
                    break;
                }
                else if (i == lstStartEnd.Count - 1)
                {
                    // When the ranges hold fewer items than requested, the end time of the last
                    // range is returned instead of 0; with no ranges at all the result stays 0.
                    findVaule = startEnd.GetEndTime();
                    break;
                }
            }

            return findVaule;
        }

        public long GetPosByTime(float queryTime)
        {
            return m_BufferInfo.GetPosByTime(queryTime);
        }

        /// <summary>
        /// Returns the name of the first segment whose inclusive StartPos to EndPos span holds pos,
        /// or an empty string when none does.
        /// </summary>
        public string GetSegmentName(long pos)
        {
            string name = "";
            foreach (var info in ExperimentInfos)
            {
                foreach (var segment in info.SegmentInfos)
                {
                    if (pos >= segment.StartPos && pos <= segment.EndPos)
                    {
                        name = segment.Name;
                        break;
                    }
                }

                // The outer loop stops only on a non-empty name, so a matching segment with an
                // empty name lets the search continue into later experiments.
                if (!string.IsNullOrEmpty(name))
                {
                    break;
                }
            }

            return name;
        }

        //key代表position，value代表实验索引：<道次名，道次信息>
        public Dictionary<long, Tuple<SegmentInfo, int>> GetSegmentNames()
        {
            // Keys are the position of each segment's first data item, computed from its first
            // part and the algorithm's block size; experiments without an AlgorithmInfo are
            // skipped.
            Dictionary<long, Tuple<SegmentInfo, int>> dict = new Dictionary<long, Tuple<SegmentInfo, int>>();
            AlgorithmInfo algorithmInfo;
            PartInfo part;
            long pos;
            Tuple<SegmentInfo, int> value;
            foreach (var exp in ExperimentInfos)
            {
                algorithmInfo = FindAlgorithmInfo(exp.ExperimentIndex);
                if (algorithmInfo == null)
                {
                    continue;
                }

                foreach (var segment in exp.SegmentInfos)
                {
                    // Every segment of a processed experiment must have at least one part,
                    // otherwise indexing the first part throws.
                    part = segment.PartInfos[0];
                    pos = part.GetPos(0, algorithmInfo.GetAnalysisBlockSize(part.Index));
                    value = new Tuple<SegmentInfo, int>(segment, exp.ExperimentIndex);
                    // Dictionary.Add throws if two segments yield the same start position.
                    dict.Add(pos, value);

                }
            }

            return dict;
        }

        //lstPos的值代表将要查看的电解区域的起始位置，key代表查到的道次的起始位置
        public Dictionary<long, Tuple<SegmentInfo, int>> GetSegmentNames(List<long> lstPos)
        {
            // For each selected segment in a processed experiment, finds the positions from lstPos
            // that fall inside its inclusive range and keys the segment by the first of them.
            Dictionary<long, Tuple<SegmentInfo, int>> dict = new Dictionary<long, Tuple<SegmentInfo, int>>();
            AlgorithmInfo algorithmInfo;
            long startPos, endPos;
            int index1, count1;

            foreach (var exp in ExperimentInfos)
            {
                algorithmInfo = FindAlgorithmInfo(exp.ExperimentIndex);
                if (algorithmInfo == null)
                {
                    continue;
                }

                foreach (var segment in exp.SegmentInfos)
                {
                    if (!segment.IsSelected)
                    {
                        continue;
                    }

                    startPos = segment.StartPos;
                    endPos = segment.EndPos; //这个道次的起始位置和终止位置

                    // index1 holds the first position in range and count1 how many positions are
                    // in range for this segment.
                    index1 = -1;
                    count1 = 0;

                    //那个索引
                    for (int i = 0; i < lstPos.Count; i++)
                    {
                        var pos = lstPos[i];
                        if (pos >= startPos && pos <= endPos)
                        {
                            if (index1 == -1)
                            {
                                index1 = i;
                            }

                            count1++;
                        }
                    }

                    if (index1 != -1)
                    {
                        Tuple<SegmentInfo, int> value = new Tuple<SegmentInfo, int>(segment, exp.ExperimentIndex);
                        dict.Add(lstPos[index1], value);
                        // Removes count1 items starting at index1 from the caller's list, which
                        // covers exactly the matched positions only when they are contiguous, as
                        // in an ascending list. Example: [5, 120, 130, 400] with a segment
                        // spanning 100 to 200 gives key 120 and leaves [5, 400].
                        lstPos.RemoveRange(index1, count1);
                        //前面的不再计算了
                    }
                }
            }
            return dict;
        }

        public long GetPosByDataIndex(long dataIndex)
        {
            long pos = m_BufferInfo.GetPosByDataIndex(dataIndex);
            return pos;
        }

        /// <summary>
        /// Only the time is returned; the part and the init flag reported by the buffer are
        /// discarded.
        /// </summary>
        public float GetTimeByDataIndex(long dataIndex)
        {
            PartInfo partInfo;
            bool isInit;
            float time = m_BufferInfo.GetTimeByDataIndex(dataIndex, out partInfo, out isInit);
            return time;
        }

        #region change serial data

        /// <summary>
        /// Looks up the experiment and forwards to the overload below; an unknown index does
        /// nothing.
        /// </summary>
        public void ChangeSeiralData(int experimentIndex, long serialCount)
        {
            ExperimentInfo expInfo = FindExperimentInfo(experimentIndex);
            if (expInfo == null)
            {
                return;
            }

            ChangeSeiralData(expInfo, serialCount);
        }

        /// <summary>
        /// After the experiment's serial data count changes, positions and start times of all
        /// experiments are recomputed, and each algorithm's part indices are checked against its
        /// experiment's current part numbers.
        /// </summary>
        public void ChangeSeiralData(ExperimentInfo info, long serialCount)
        {
            //计算时间，
            info.ChangeSeiralData(serialCount);

            InitInfo(ExperimentInfos);
            //检查是否有多余的PartIndex
            for (int i = 0; i < AlgorithmInfos.Count; i++)
            {
                AlgorithmInfo algoInfo = AlgorithmInfos[i];
                ExperimentInfo expInfo = FindExperimentInfo(algoInfo.ExperimentIndex);
                if (expInfo != null)
                {
                    List<int> lstIndex = expInfo.GetPartIndexList();
                    algoInfo.CheckPartIndex(lstIndex);
                }
            }
        }

        #endregion

        /// <summary>
        /// 实验里面如果有继续实验，并且序列增加，要修改下面的参数
        /// </summary>
        public static void InitInfo(List<ExperimentInfo> lstInfo)
        {
            // Segment numbering runs across all experiments from 1, so the third segment overall
            // is 3 regardless of which experiment holds it; selection methods rely on this
            // uniqueness.
            int index = 1;
            //为道次添加超链接
            for (int i = 0; i < lstInfo.Count; i++)
            {
                ExperimentInfo experimentInfo = lstInfo[i];
                for (int j = 0; j < experimentInfo.SegmentInfos.Count; j++)
                {
                    var segment = experimentInfo.SegmentInfos[j];
                    segment.SetIndex(index);
                    index++;
                }
            }

            //为部分添加超链接
            for (int i = 0; i < lstInfo.Count; i++)
            {
                ExperimentInfo experimentInfo = lstInfo[i];
                // Part numbering restarts at 1 for each experiment and is carried through its
                // segments by reference, so parts are numbered 1, 2, 3 within one experiment.
                int tmpIndex = 1;
                for (int j = 0; j < experimentInfo.SegmentInfos.Count; j++)
                {
                    var segment = experimentInfo.SegmentInfos[j];
                    //连接下层
                    segment.SetPartIndex(ref tmpIndex);
                }
            }

            // Start positions are the running total of serial data counts, and start times are the
            // running total of Time plus SuspendTime. For example, Times 60 and 30 with a 5-second
            // pause after the first give start times 0 and 65.
            long globalElectSaveDataSum = 0;
            float endT = 0;
            for (int i = 0; i < lstInfo.Count; i++)
            {
                ExperimentInfo tmpInfo = lstInfo[i];
                tmpInfo.StartPos = globalElectSaveDataSum;
                tmpInfo.StartTime = endT;
                globalElectSaveDataSum += tmpInfo.GetSerialDataCount();
                endT += (tmpInfo.Time + tmpInfo.SuspendTime);
            }
        }

        /// <summary>
        /// Writes one child element per entry under a single container element, grouped by kind;
        /// LoadLayOut selects children by these element names.
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            XmlElement xmlElment = element.OwnerDocument.CreateElement(Xml_ExperimentInfoMgr);
            //ExperimentInfos
            foreach (ExperimentInfo ic in ExperimentInfos)
            {
                XmlElement p = element.OwnerDocument.CreateElement("ExperimentInfo");
                ic.SaveLayOut(p);
                xmlElment.AppendChild(p);
            }

            //RepairInfos
            foreach (RepairInfo ic in RepairInfos)
            {
                XmlElement p = element.OwnerDocument.CreateElement("RepairInfo");
                ic.SaveLayOut(p);
                xmlElment.AppendChild(p);
            }

            //AlgorithmInfos
            foreach (AlgorithmInfo ic in AlgorithmInfos)
            {
                XmlElement p = element.OwnerDocument.CreateElement("AlgorithmInfo");
                ic.SaveLayOut(p);
                xmlElment.AppendChild(p);
            }

            //TrigInfos
            foreach (TrigInfo ic in TrigInfos)
            {
                XmlElement p = element.OwnerDocument.CreateElement("TrigInfo");
                ic.SaveLayOut(p);
                xmlElment.AppendChild(p);
            }

            foreach (FakeInfo ic in FakeInfos)
            {
                XmlElement p = element.OwnerDocument.CreateElement("FakeInfo");
                ic.SaveLayOut(p);
                xmlElment.AppendChild(p);
            }

            foreach (FeachInfo ic in FeachInfos)
            {
                XmlElement p = element.OwnerDocument.CreateElement("FeachInfo");
                ic.SaveLayOut(p);
                xmlElment.AppendChild(p);
            }

            foreach (JumpInfo ic in JumpInfos)
            {
                XmlElement p = element.OwnerDocument.CreateElement("JumpInfo");
                ic.SaveLayOut(p);
                xmlElment.AppendChild(p);
            }

            element.AppendChild(xmlElment);
        }

        /// <summary>
        /// Empties every list but leaves m_BufferInfo as it was, so buffer-based queries still
        /// reflect the last ResteBufferInfo call.
        /// </summary>
        public void Clear()
        {
            ExperimentInfos.Clear();
            RepairInfos.Clear();
            AlgorithmInfos.Clear();
            TrigInfos.Clear();
            FakeInfos.Clear();
            FeachInfos.Clear();
            JumpInfos.Clear();
        }

        /// <summary>
        /// Clears first, so a node without the container element leaves the manager empty. Entries
        /// are loaded in document order per kind, and neither InitInfo nor the buffer rebuild runs
        /// here.
        /// </summary>
        public void LoadLayOut(XmlNode node)
        {
            Clear();

            XmlNode tmpNode = node.SelectSingleNode(Xml_ExperimentInfoMgr);
            if (tmpNode == null)
            {
                return;
            }

            XmlNodeList nodeList = tmpNode.SelectNodes("ExperimentInfo");
            if (nodeList != null)
            {
                for (int i = 0; i < nodeList.Count; i++)
                {
                    ExperimentInfo info = new ExperimentInfo();
                    info.LoadLayOut(nodeList[i]);
                    ExperimentInfos.Add(info);
                }
            }

            nodeList = tmpNode.SelectNodes("RepairInfo");
            if (nodeList != null)
            {
                for (int i = 0; i < nodeList.Count; i++)
                {
                    RepairInfo info = new RepairInfo();
                    info.LoadLayOut(nodeList[i]);
                    RepairInfos.Add(info);
                }
            }

            nodeList = tmpNode.SelectNodes("AlgorithmInfo");
            if (nodeList != null)
            {
                for (int i = 0; i < nodeList.Count; i++)
                {
                    AlgorithmInfo info = new AlgorithmInfo();
                    info.LoadLayOut(nodeList[i]);
                    AlgorithmInfos.Add(info);
                }
            }

            nodeList = tmpNode.SelectNodes("TrigInfo");
            if (nodeList != null)
            {
                for (int i = 0; i < nodeList.Count; i++)
                {
                    TrigInfo info = new TrigInfo();
                    info.LoadLayOut(nodeList[i]);
                    TrigInfos.Add(info);
                }
            }

            nodeList = tmpNode.SelectNodes("FakeInfo");
            if (nodeList != null)
            {
                for (int i = 0; i < nodeList.Count; i++)
                {
                    // FakeInfo is built by its own static loader instead of constructing an
                    // instance and filling it like the other kinds.
                    FakeInfo info = FakeInfo.LoadLayOut(nodeList[i]);
                    FakeInfos.Add(info);
                }
            }

            nodeList = tmpNode.SelectNodes("FeachInfo");
            if (nodeList != null)
            {
                for (int i = 0; i < nodeList.Count; i++)
                {
                    FeachInfo info = new FeachInfo();
                    info.LoadLayOut(nodeList[i]);
                    FeachInfos.Add(info);
                }
            }

            nodeList = tmpNode.SelectNodes("JumpInfo");
            if (nodeList != null)
            {
                for (int i = 0; i < nodeList.Count; i++)
                {
                    JumpInfo info = new JumpInfo();
                    info.LoadLayOut(nodeList[i]);
                    JumpInfos.Add(info);
                }
            }
        }
    }
}
