/*
 * Builds one output signal from one source signal by subtracting a baseline: the mean of the first
 * lead-in points, where the lead-in length is the advance sample time times the sample frequency.
 * LinkSignal binds the source and creates the output signal. PrepareSample and PrepareAlgModule
 * reset the baseline state so it is computed again. UpdateDataSource then takes each processed
 * batch and works out the baseline once: online by buffering incoming arrays, offline by reading
 * the source file. It subtracts the baseline and saves every chunk from the lead-in end onward to
 * the signal buffer, to the file and as jump data.
 */
namespace Algorithm
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Xml;
    using TalveDor;
    using ObdeVio;

    class OverLimitAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Signal type codes this algorithm accepts; the static constructor fills it with the
        /// single code 144, the same code CreateSignal responds to.
        /// </summary>
        public static readonly int[] SupportSignalType;

        /// <summary>
        /// Holds the advance sample time and the per-level key values and colors; each output
        /// signal receives its own copy through InitAttriAndHeader.
        /// </summary>
        public OverLimitParam m_OverLimitParam;

        /// <summary>
        /// Baseline subtracted from every output sample; it is set to 0 when the lead-in window is
        /// empty and otherwise to the mean of the lead-in points.
        /// </summary>
        private float m_AveValue = 0f;

        /// <summary>
        /// True once the baseline for the current run is known; PrepareSample and PrepareAlgModule
        /// clear it so each run recomputes the baseline.
        /// </summary>
        private bool m_IsCalAveValue = false;

        /// <summary>
        /// Online-only buffer of incoming arrays, kept until together they reach the lead-in
        /// length; DealAdvanceData_RealTime drains it, and StopSample and the prepare methods clear
        /// it.
        /// </summary>
        private List<float[]> m_lstData;

        public OverLimitAlgorithm()
        {
            m_OverLimitParam = new OverLimitParam();
            m_FileSuffix = ".OverLimit";
            // A fresh GUID gives each new instance its own data file name; LoadDHAlgorithm
            // replaces it with the stored name.
            m_FileName = Guid.NewGuid().ToString();
            m_AlgorithmType = 28;
            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_lstData = new List<float[]>();
        }

        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The base clone is cast back to this type and then given this algorithm's own
            // settings before any file is opened.
            OverLimitAlgorithm overLimitAlgorithm = (OverLimitAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            overLimitAlgorithm.m_OverLimitParam = this.m_OverLimitParam.Clone();
            overLimitAlgorithm.m_FileSuffix = this.m_FileSuffix;
            // The clone keeps the same file name and suffix, so it opens or creates the same file
            // in strDirectory.
            overLimitAlgorithm.m_FileName = this.m_FileName;
            // Resets the clone's baseline state without deleting file data, then opens the file,
            // or creates it when bNew is true.
            overLimitAlgorithm.PrepareAlgModule(false, true);
            overLimitAlgorithm.CreateOrOpenFile(strDirectory, bNew);
            return overLimitAlgorithm;
        }

        public override Signal CreateSignal(int type)
        {
            Signal result;
            // Only type 144 yields a signal; it is created without a source, so its name is left
            // unchanged.
            if (type == 144)
            {
                result = this.CreateOverLimitSignal(null);
            }
            else
            {
                result = null;
            }
            return result;
        }

        public Signal CreateOverLimitSignal(Signal signalSource)
        {
            OverLimitSignal overLimitSignal = new OverLimitSignal();
            // The signal is registered as a destination first, so DesSignals[0] refers to it in
            // the file and save methods.
            this.AddDesSignal(overLimitSignal);
            if (signalSource != null)
            {
                overLimitSignal.InitSignal(signalSource);
                // The output name is the source name plus "DA"; for example, "Ch1" becomes
                // "Ch1DA".
                string name = signalSource.GetName() + "DA";
                overLimitSignal.ChangeSignalName(name);
            }
            // Runs after renaming so the signal's attributes receive a copy of the current
            // parameters.
            this.InitAttriAndHeader(overLimitSignal);
            this.InitSignal(overLimitSignal);
            return overLimitSignal;
        }

        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            List<Signal> result;
            if (sourcesignals == null || sourcesignals.Length == 0)
            {
                // With no sources the link is unchanged and the current destination list is
                // returned.
                result = this.m_DesSignals;
            }
            else
            {
                // Any previous link is removed first; only the first given source is bound, and
                // any further sources are ignored here.
                base.DelAlgorithm();
                base.AddSourceSignal(sourcesignals[0]);
                this.CreateOverLimitSignal(sourcesignals[0]);
                this.PrepareAlgModule(false, true);
                // In offline mode a new data file is created at once in the algorithm directory.
                if (!this.m_IsOnLineStatus)
                {
                    base.SetAlgSignalStatus(1);
                    this.CreateOrOpenFile(this.m_AlgDir, true);
                }
                result = this.m_DesSignals;
            }
            return result;
        }

        protected override void InitAttriAndHeader(Signal signal)
        {
            if (signal != null)
            {
                base.InitAttriAndHeader(signal);
                // Signals of another type get only the base initialisation.
                OverLimitSignal overLimitSignal = signal as OverLimitSignal;
                if (overLimitSignal != null)
                {
                    OverLimitAttri overLimitAttri = overLimitSignal.GetOverLimitAttri();
                    if (overLimitAttri != null)
                    {
                        // Each signal keeps its own parameter copy taken at this moment, separate
                        // from m_OverLimitParam.
                        overLimitAttri.m_OverLimitParam = this.m_OverLimitParam.Clone();
                    }
                }
            }
        }

        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            // File writes go through the data operator of the algorithm returned by
            // GetSaveDataAlgorithm; if that is not an OverLimitAlgorithm, no fast-save mapping is
            // opened.
            OverLimitAlgorithm overLimitAlgorithm = this.GetSaveDataAlgorithm(false) as OverLimitAlgorithm;
            if (overLimitAlgorithm != null)
            {
                overLimitAlgorithm.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
            // Forces the baseline to be computed again for the new run and drops any partly
            // buffered lead-in.
            this.m_IsCalAveValue = false;
            this.m_lstData.Clear();
        }

        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            base.PrepareAlgModule(bDelFileData, bResetSignal);
            // Stored data is cleared only on request; the baseline state is always reset.
            if (bDelFileData)
            {
                this.m_DataOperator.ClearData();
            }
            this.m_IsCalAveValue = false;
            this.m_lstData.Clear();
        }

        /// <summary>
        /// Header layout: a FileHeadInfo block at offset 0, with the first output signal's header
        /// written directly after it. Nothing is written unless that signal is an OverLimitSignal
        /// that stores data.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (this.m_DataOperator != null)
            {
                if (this.DesSignals.Count != 0)
                {
                    OverLimitSignal overLimitSignal = this.DesSignals[0] as OverLimitSignal;
                    if (overLimitSignal != null)
                    {
                        if (overLimitSignal.IsStoreData())
                        {
                            FileHeadInfo fileHeadInfo = new FileHeadInfo();
                            // Records one signal header and its marshalled size, so ReadFileHeader
                            // knows how many bytes to read back.
                            fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(overLimitSignal.GetHeaderType()), bCorectSaveFlag);
                            byte[] signalHeaderData;
                            byte[] bytes = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
                            this.m_DataOperator.WriteHeadData(0, bytes, 0, bytes.Length);
                            signalHeaderData = ObjectBytesMutualConvert.ObjectToBytes(overLimitSignal.GetHeader());
                            this.m_DataOperator.WriteHeadData(bytes.Length, signalHeaderData, 0, signalHeaderData.Length);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the fixed-size FileHeadInfo from the start of the file. If its flag checks out,
        /// reads the signal header at the offset and size it records and applies it to the output
        /// signal; otherwise the signal's header is left as it was.
        /// </summary>
        private void ReadFileHeader()
        {
            if (this.m_DataOperator != null)
            {
                if (this.DesSignals.Count != 0)
                {
                    OverLimitSignal overLimitSignal = this.DesSignals[0] as OverLimitSignal;
                    if (overLimitSignal != null)
                    {
                        if (overLimitSignal.IsStoreData())
                        {
                            FileHeadInfo fileHeadInfo = new FileHeadInfo();
                            int nFileHeadSize = Marshal.SizeOf(typeof(FileHeadInfo));
                            byte[] fileHeadData = new byte[nFileHeadSize];
                            this.m_DataOperator.ReadHeadData(fileHeadData, 0, fileHeadData.Length);
                            fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(fileHeadData, 0, fileHeadData.Length, fileHeadInfo.GetType()) as FileHeadInfo;
                            if (fileHeadInfo != null && fileHeadInfo.IsFlagCorrect())
                            {
                                byte[] signalHeaderData = new byte[fileHeadInfo.GetSignalHeaderSize()];
                                this.m_DataOperator.ReadHeadData(signalHeaderData, fileHeadInfo.GetHeadInfoSize(), signalHeaderData.Length);
                                SignalHeader signalHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(signalHeaderData, 0, signalHeaderData.Length, overLimitSignal.GetHeaderType());
                                overLimitSignal.SetHeader(signalHeader);
                            }
                        }
                    }
                }
            }
        }

        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // Files are opened only offline; in online mode this method does nothing.
            if (!this.m_IsOnLineStatus)
            {
                if (this.DesSignals.Count != 0)
                {
                    OverLimitSignal overLimitSignal = this.DesSignals[0] as OverLimitSignal;
                    if (overLimitSignal != null)
                    {
                        if (overLimitSignal.IsStoreData())
                        {
                            this.m_DataOperator.SetParam(this.m_SampleDataCollect, 4, this.GetInstantBlockSize(), this.GetSampleFreq(), 1, 0);
                            this.m_DataOperator.OpenFile(strDirectory, this.m_FileName, this.m_FileSuffix, bCreate, true, true);
                            overLimitSignal.SetDataOperator(this.m_DataOperator);
                            // An existing file has its header loaded into the signal, and a newly
                            // created file gets a header written with flag 0.
                            if (!bCreate)
                            {
                                this.ReadFileHeader();
                            }
                            else
                            {
                                this.SaveFileHeader(0);
                            }
                        }
                    }
                }
            }
        }

        public override void DelAllFile()
        {
            // The data file is deleted before the base class removes its own files.
            if (this.m_DataOperator != null)
            {
                this.m_DataOperator.DelFile();
            }
            base.DelAllFile();
        }

        public override void CloseFile()
        {
            // The base files close first, then this algorithm's data file.
            base.CloseFile();
            if (this.m_DataOperator != null)
            {
                this.m_DataOperator.CloseFile();
            }
        }

        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // Turning saving on creates a new file in the algorithm directory; turning it off
            // deletes the data file. lstSignalSerialNumber is not consulted.
            if (bSaveFile)
            {
                this.CreateOrOpenFile(this.m_AlgDir, true);
            }
            else
            {
                this.m_DataOperator.DelFile();
            }
        }

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            if (node != null)
            {
                // File name and suffix are read before the base load runs; if OverLimitParam is
                // absent, the current parameters stay in place.
                global::ObdeVio.ExtFun.GetValue(node, "FileSuffix", ref this.m_FileSuffix);
                global::ObdeVio.ExtFun.GetValue(node, "FileName", ref this.m_FileName);
                base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
                XmlNode xmlNode = node.SelectSingleNode("OverLimitParam");
                if (xmlNode != null)
                {
                    this.m_OverLimitParam.LoadParam(xmlNode);
                }
            }
        }

        public override void SaveAlgorithm(XmlElement node)
        {
            // Writes the same element names and order that LoadDHAlgorithm reads back.
            global::ObdeVio.ExtFun.AddChild(node, "FileSuffix", this.m_FileSuffix);
            global::ObdeVio.ExtFun.AddChild(node, "FileName", this.m_FileName);
            base.SaveAlgorithm(node);
            XmlElement xmlElement = node.OwnerDocument.CreateElement("OverLimitParam");
            this.m_OverLimitParam.SaveParm(xmlElement);
            node.AppendChild(xmlElement);
        }

        private int GetStartCalPos()
        {
            // Number of lead-in points, truncated toward zero; for example, 0.5 s at 1000 Hz gives
            // 500, and 0.0015 s at 1000 Hz gives 1 (from 1.5).
            return (int)(this.m_OverLimitParam.m_AdvanceSampleTime * this.GetSampleFreq());
        }

        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            try
            {
                // Runs only when a source is linked and some output status is on; the batch is
                // ignored otherwise.
                if (base.IsExistSourceSignal() && base.IsExistStatusOn())
                {
                    OverLimitSignal overLimitSignal = this.DesSignals[0] as OverLimitSignal;
                    if (overLimitSignal != null)
                    {
                        Signal signal = this.m_SourceSignals[0];
                        int instantIndex = 0;
                        List<DATAPOS> list;
                        float[] saveData = null;
                        bool isWiring;
                        // Fills saveData with the newest processed values and list with the
                        // DATAPOS chunks that give their positions, in the order they sit in
                        // saveData.
                        bool processData = this.m_ProcessData.GetProcessData(signal, ref saveData, 0, out instantIndex, out list, out isWiring, false);
                        if (processData)
                        {
                            // Processed count is the end of the last chunk; for example, a last
                            // chunk at position 1000 holding 200 points gives 1200.
                            long nPosCount = list[list.Count - 1].nTotalDataPos + list[list.Count - 1].nPerDataCount;
                            this.m_ProcessData.SetPosCount(instantIndex, nPosCount);
                            bool bSaved = false;
                            int startCalPos = this.GetStartCalPos();
                            if (!this.m_IsCalAveValue)
                            {
                                // With no lead-in the baseline is 0, so the output equals the
                                // input.
                                if (startCalPos == 0)
                                {
                                    this.m_AveValue = 0f;
                                    this.m_IsCalAveValue = true;
                                }
                                else
                                {
                                    if (this.m_IsOnLineStatus)
                                    {
                                        // A copy is buffered because saveData is changed in place
                                        // by the subtraction below, which would otherwise alter
                                        // the buffered lead-in.
                                        float[] leadInData = new float[saveData.Length];
                                        Array.Copy(saveData, 0, leadInData, 0, saveData.Length);
                                        this.DealAdvanceData_RealTime(overLimitSignal, instantIndex, startCalPos, leadInData);
                                    }
                                    else
                                    {
                                        this.DealAdvanceData_Analysis(overLimitSignal, instantIndex, startCalPos, signal);
                                    }
                                }
                                // True only if the lead-in was completed and saved during this
                                // batch; while still buffering or waiting for file data it stays
                                // false.
                                bSaved = this.m_IsCalAveValue;
                            }
                            // Subtracts the current baseline from the whole batch, including
                            // points inside the lead-in; those points are skipped below because
                            // the lead-in is saved separately.
                            for (int i = 0; i < saveData.Length; i++)
                            {
                                saveData[i] -= this.m_AveValue;
                            }
                            int nOffset = 0;
                            // nOffset tracks the index in saveData where each chunk starts. A
                            // chunk that ends at or before startCalPos is skipped, one that
                            // crosses it is trimmed, and one that starts at or after it is saved
                            // whole. For example, with startCalPos 500 and a chunk at 400 holding
                            // 200 points, 100 points are skipped and 100 are saved at position
                            // 500.
                            for (int j = 0; j < list.Count; j++)
                            {
                                long nTotalDataPos = list[j].nTotalDataPos;
                                int nPerDataCount = (int)list[j].nPerDataCount;
                                long nUntrimmedEnd = nTotalDataPos + nPerDataCount;
                                bool bSave = false;
                                if (nTotalDataPos >= startCalPos)
                                {
                                    bSave = true;
                                }
                                else
                                {
                                    long nChunkEnd = nTotalDataPos + nPerDataCount;
                                    if (nChunkEnd > startCalPos)
                                    {
                                        bSave = true;
                                        nOffset += (int)(startCalPos - nTotalDataPos);
                                        nTotalDataPos = startCalPos;
                                        nPerDataCount = (int)(nChunkEnd - startCalPos);
                                    }
                                }
                                if (!bSave)
                                {
                                    nOffset += nPerDataCount;
                                }
                                else
                                {
                                    // nUntrimmedEnd is the untrimmed end of the chunk, used as the count
                                    // reported online when the data is not stored to file.
                                    this.SaveData(overLimitSignal, instantIndex, nTotalDataPos, nPerDataCount, saveData, nOffset, nUntrimmedEnd);
                                    nOffset += nPerDataCount;
                                    bSaved = true;
                                }
                            }
                            // Listeners are notified once per batch, and only when something was
                            // saved.
                            if (bSaved)
                            {
                                foreach (Signal current in this.m_DesSignals)
                                {
                                    current.FireDataChangedEvent(false);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown, so one failed batch does not break the
                // caller's event handling.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// Saves a range to the signal's in-memory buffer and, if the signal stores data, to file.
        /// The file save's return value replaces nTotalCount, which is what online mode reports
        /// through SetCount. Jump data is then picked from the same range.
        /// </summary>
        private void SaveData(Signal signal, int nInstantIndex, long nSavePos, int nSaveSize, float[] lstdata, int nDataOffset, long nTotalCount)
        {
            signal.SaveSerialDataToBuffer(nInstantIndex, nSavePos, nSaveSize, lstdata, nDataOffset, false);
            if (signal.IsStoreData())
            {
                nTotalCount = this.SaveData(nInstantIndex, nSavePos, nSaveSize, lstdata, nDataOffset);
            }
            if (this.m_IsOnLineStatus)
            {
                this.SetCount(nTotalCount);
            }
            this.DealJumpData(signal, nInstantIndex, nSavePos, nSaveSize, lstdata, nDataOffset);
        }

        private void DealAdvanceData_Analysis(Signal signal, int nInstantIndex, int allNeedCount, Signal sourcesignal)
        {
            float[] lstYData = null;
            float[] lstXData = null;
            // Reads the first allNeedCount source points from position 0 of the source file.
            sourcesignal.ReadSerialDataFromFile(nInstantIndex, 0L, allNeedCount, ref lstYData, ref lstXData, false);
            // If the file does not yet hold the full lead-in, nothing is saved and the flag stays
            // false, so the next batch tries again. For example, a lead-in of [1, 2, 3] gives a
            // baseline of 2 and is saved as [-1, 0, 1] at position 0.
            if (lstYData.Length == allNeedCount)
            {
                this.m_AveValue = lstYData.Average();
                for (int i = 0; i < lstYData.Length; i++)
                {
                    lstYData[i] -= this.m_AveValue;
                }
                this.SaveData(signal, nInstantIndex, 0L, allNeedCount, lstYData, 0, allNeedCount);
                this.m_IsCalAveValue = true;
            }
        }

        private void DealAdvanceData_RealTime(Signal signal, int nInstantIndex, int allNeedCount, float[] lstdata)
        {
            // Counts the points already buffered to find how many more the lead-in needs.
            int nBufferedCount = 0;
            foreach (float[] current in this.m_lstData)
            {
                nBufferedCount += current.Length;
            }
            int remainCount = allNeedCount - nBufferedCount;
            // An array shorter than the remainder is buffered whole; an array of exactly the
            // remainder or longer completes the lead-in.
            if (lstdata.Length < remainCount)
            {
                this.m_lstData.Add(lstdata);
            }
            else
            {
                // Only the missing points are taken from the array. For example, with a lead-in of
                // 500, 300 points buffered and a new array of 256, the first 200 are taken; the
                // remaining 56 are saved by the caller's chunk loop from position 500.
                float[] numArray = new float[remainCount];
                Array.Copy(lstdata, 0, numArray, 0, remainCount);
                this.m_lstData.Add(numArray);
                List<float> list = new List<float>();
                foreach (float[] current2 in this.m_lstData)
                {
                    for (int i = 0; i < current2.Length; i++)
                    {
                        float item = current2[i];
                        list.Add(item);
                    }
                }
                this.m_AveValue = list.Average();
                for (int j = 0; j < list.Count; j++)
                {
                    list[j] -= this.m_AveValue;
                }
                // The complete lead-in, with its own mean removed, is saved from position 0, and
                // the buffer is emptied.
                this.SaveData(signal, nInstantIndex, 0L, allNeedCount, list.ToArray(), 0, allNeedCount);
                this.m_IsCalAveValue = true;
                this.m_lstData.Clear();
            }
        }

        public long SaveData(int nInstantIndex, long nDataPos, int nPerChnCount, float[] buffer, int offset)
        {
            // Writes through the data operator of the algorithm GetSaveDataAlgorithm returns; if
            // that is not an OverLimitAlgorithm, nothing is written and 0 is returned.
            OverLimitAlgorithm overLimitAlgorithm = this.GetSaveDataAlgorithm(false) as OverLimitAlgorithm;
            long result;
            if (overLimitAlgorithm == null)
            {
                result = 0L;
            }
            else
            {
                result = overLimitAlgorithm.m_DataOperator.SaveSerialData(nInstantIndex, nDataPos, nPerChnCount, buffer, offset);
            }
            return result;
        }

        protected void DealJumpData(Signal signal, int nInstantIndex, long nPos, int nDataCount, float[] lstBuffer, int nDataOffset)
        {
            // Empty or null buffers are skipped. Otherwise the signal's jump-data object picks
            // entries from the given range using the signal's sample frequency; the entries are
            // kept in the signal's buffer and also stored to file when the signal stores data.
            if (lstBuffer != null)
            {
                if (lstBuffer.Length != 0)
                {
                    JUMPDATA[] lstJumpData = signal.GetJumpData().PickJumpData(nInstantIndex, nPos, nDataCount, lstBuffer, nDataOffset, signal.GetSampleFreq());
                    if (lstJumpData != null)
                    {
                        if (lstJumpData.Length != 0)
                        {
                            signal.SaveJumpDataToBuffer(lstJumpData);
                            if (signal.IsStoreData())
                            {
                                this.SaveJumpData(lstJumpData);
                            }
                        }
                    }
                }
            }
        }

        protected void SaveJumpData(JUMPDATA[] lstJumpData)
        {
            // Jump data is stored through the same saving algorithm's data operator, starting at
            // index 0 of the array.
            OverLimitAlgorithm overLimitAlgorithm = this.GetSaveDataAlgorithm(false) as OverLimitAlgorithm;
            if (overLimitAlgorithm != null)
            {
                overLimitAlgorithm.m_DataOperator.SaveJumpData(lstJumpData, 0);
            }
        }

        public override void StopSample()
        {
            OverLimitAlgorithm overLimitAlgorithm = this.GetSaveDataAlgorithm(false) as OverLimitAlgorithm;
            if (overLimitAlgorithm != null)
            {
                // The saving algorithm's file length is adjusted before the base stop runs.
                overLimitAlgorithm.m_DataOperator.ModifyFileLength();
            }
            // A partly buffered lead-in is dropped so it cannot carry over into the next run.
            this.m_lstData.Clear();
            base.StopSample();
        }

        public void SetAdvanceSampleTime(float time)
        {
            // A new advance time changes the lead-in length that GetStartCalPos returns; the reset
            // runs after the parameter is updated.
            this.m_OverLimitParam.m_AdvanceSampleTime = time;
            base.AllParamSignalFileReset();
        }

        public void SetKeyValue(int level, float keyValue)
        {
            // Updates the level's key value, resets, then notifies every output signal.
            this.m_OverLimitParam.SetKeyValue(level, keyValue);
            base.AllParamSignalFileReset();
            this.FireBaseInfoChangedEvent();
        }

        public void SetColor(int level, int color)
        {
            // Updates the level's color, resets, then notifies every output signal.
            this.m_OverLimitParam.SetColor(level, color);
            base.AllParamSignalFileReset();
            this.FireBaseInfoChangedEvent();
        }

        private void FireBaseInfoChangedEvent()
        {
            // Every destination signal must be an OverLimitSignal; the direct cast throws
            // InvalidCastException otherwise.
            foreach (Signal current in this.DesSignals)
            {
                OverLimitSignal overLimitSignal = (OverLimitSignal)current;
                overLimitSignal.FireBaseInfoChangedEvent();
            }
        }

        static OverLimitAlgorithm()
        {
            // Fills SupportSignalType with the single type code 144.
            int[] supportTypes = new int[1];
            supportTypes[0] = 144;
            SupportSignalType = supportTypes;
        }
    }
}
