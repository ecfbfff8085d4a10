/*
 * Computes, for every source signal, the mean over two sample windows shifted by a screen start
 * offset, plus their difference. It packs these values as floats into one stat record, saves the
 * record, hands the per-source list to EventChange and tells each destination signal its data
 * changed. LinkSourceSignal or AddTurnSourceSinal creates a single tunnel destination signal whose
 * attributes and header InitAttriAndHeader and InitAlgParam keep in step with the source list. A
 * data file holds a file header, then the signal header, then the records, and parameters
 * round-trip through XML. The static name counter is shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;
using ObdeVio;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    public class TunnelAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Receives one Filldata per source signal, in source order, after each ReCalc.
        /// </summary>
        public delegate void HandleFillData(List<Filldata> ls);

        #region
        /// <summary>
        /// XML element name under which the static naming counter is saved and restored.
        /// </summary>
        public const string XML_NVIRCOUNT = "nVirCount";
        public static int[] SupportSignalType;
        /// <summary>
        /// Invoked by ReCalc only when a handler is attached.
        /// </summary>
        public HandleFillData EventChange;
        /// <summary>
        /// Holds window bounds, screen start, signal and value counts; cloned into each destination
        /// signal's attributes and into clones of this algorithm.
        /// </summary>
        public TunnelAlgParam m_TurnAlgParam;
        /// <summary>
        /// Static, so every instance draws from one sequence; LoadDHAlgorithm overwrites it from
        /// XML so names continue after a reload.
        /// </summary>
        private static int m_nVirCount;
        #endregion
        #region
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TunnelAlgorithm()
            : base()
        {
            // A fresh GUID per instance keeps data file names distinct; Clone and LoadDHAlgorithm
            // may overwrite it afterwards.
            m_TurnAlgParam = new TunnelAlgParam();
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".tun";
            // The static constructor runs before any instance constructor, so SupportSignalType is
            // already filled here.
            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_AlgorithmType = AlgotithmType.ALG_Tunnel_Type;
        }
        #endregion
        #region method
        [MethodImpl(MethodImplOptions.NoInlining)]
        static TunnelAlgorithm()
        {
            SupportSignalType = new int[1];
            SupportSignalType[0] = SignalType.TUN_WAVE_TYPE;
            m_nVirCount = 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReCalc()
        {
            AllParamSignalFileReset();

            // Screen start offset added to both window bounds for every source.
            long j = m_TurnAlgParam.m_nScreenStartPos;
            List<Filldata> ls = new List<Filldata>();
            // Flat layout with m_nValueCount slots per source, of which the loop below fills the
            // first three.
            float[] buffer = new float[m_TurnAlgParam.m_nSignalCount * m_TurnAlgParam.m_nValueCount];

            long firstLeft = m_TurnAlgParam.m_nFirstLeft;
            long firstRight = m_TurnAlgParam.m_nFirstRight;
            long secondLeft = m_TurnAlgParam.m_nSecondLeft;
            long secondRight = m_TurnAlgParam.m_nSecondRight;
            // Swapping lets the bounds be entered in either order, keeping left at most right.
            if (m_TurnAlgParam.m_nFirstLeft > m_TurnAlgParam.m_nFirstRight)
            {
                firstLeft = m_TurnAlgParam.m_nFirstRight;
                firstRight = m_TurnAlgParam.m_nFirstLeft;
            }
            if (m_TurnAlgParam.m_nSecondLeft > m_TurnAlgParam.m_nSecondRight)
            {
                secondLeft = m_TurnAlgParam.m_nSecondRight;
                secondRight = m_TurnAlgParam.m_nSecondLeft;
            }

            // Both averagers are reused for every source; when a read yields no samples
            // CalcAverageValue is skipped and GetAverageValue returns whatever the averager
            // already holds.
            AverageCalc averagl = new AverageCalc();
            AverageCalc averagr = new AverageCalc();
            float[] buffer2 = null;
            float[] buffer3 = null;
            long left;
            long right;

            for (int i = 0; i < SourceSignals.Count; i++)
            {
                Filldata fd = new Filldata();
                fd.name = SourceSignals[i].GetName();

                #region
                // Example: bounds 10 and 20 with offset 100 give left 110, right 121, so 11
                // samples are read and both ends are included; equal bounds request a count of 0.
                left = firstLeft + j;
                right = firstRight + j;
                if (left != right)
                {
                    right++;
                }

                buffer2 = null;
                buffer3 = null;
                // Reads right-left samples starting at left into buffer2; buffer2 must come back
                // non-null because the next check only tests its length.
                SourceSignals[i].ReadSerialDataFromFile(0, left, (right - left), ref buffer2, ref buffer3, false);
                if (buffer2.Length != 0)
                {
                    averagl.CalcAverageValue(buffer2);
                }
                fd.leftflt = (float)averagl.GetAverageValue();
                #endregion

                #region
                // Same inclusive window computation as the first window, using the second bounds.
                left = secondLeft + j;
                right = secondRight + j;
                if (left != right)
                {
                    right++;
                }

                // Only buffer2 is reset here; buffer3 keeps what the first read left in it.
                buffer2 = null;
                SourceSignals[i].ReadSerialDataFromFile(0, left, (right - left), ref buffer2, ref buffer3, false);
                if (buffer2.Length != 0)
                {
                    averagr.CalcAverageValue(buffer2);
                }
                fd.rightflt = (float)averagr.GetAverageValue();
                #endregion

                // Second window minus first, e.g. left 2.5 and right 4.0 give 1.5.
                fd.flt = fd.rightflt - fd.leftflt;
                ls.Add(fd);

                // Source i uses slots i*valueCount to i*valueCount+2; with a value count of 3,
                // source 1 fills slots 3, 4 and 5.
                buffer[i * m_TurnAlgParam.m_nValueCount] = fd.leftflt;
                buffer[i * m_TurnAlgParam.m_nValueCount + 1] = fd.rightflt;
                buffer[i * m_TurnAlgParam.m_nValueCount + 2] = fd.flt;
            }

            #region
            // Four bytes per float; BlockCopy copies the raw float bytes, matching the
            // 4*signals*values record size given to SetParam.
            byte[] buffer1 = new byte[buffer.Length * 4];
            Buffer.BlockCopy(buffer, 0, buffer1, 0, buffer1.Length);
            SaveStatData(buffer1);
            // Listeners get the list before destination signals are told to refresh.
            if (EventChange != null)
            {
                EventChange(ls);
            }
            #endregion

            #region
            for (int x = 0; x < DesSignals.Count; x++)
            {
                DesSignals[x].FireDataChangedEvent(false);
            }
            #endregion
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // In online status, or with no destination signal, no file is opened.
            if (m_IsOnLineStatus)
            {
                return;
            }
            if (DesSignals.Count == 0)
            {
                return;
            }

            // Only the first destination signal is bound to the data operator and described by the
            // file header.
            Signal signal = DesSignals[0];

            signal.SetDataOperator(m_DataOperator);

            // Record size is 4 bytes per float times signals times values, e.g. 2 sources and 3
            // values give 24 bytes.
            m_DataOperator.SetParam(m_SampleDataCollect, 
            4 * m_TurnAlgParam.m_nSignalCount * m_TurnAlgParam.m_nValueCount, 
            GetInstantBlockSize(), GetSampleFreq(), 1, 0);

            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, false, true);
            // A new file gets a fresh header with flag 0; an existing file's header is read back
            // into the signal.
            if (bCreate == true)
            {
                SaveFileHeader(0);
            }
            else
            {
                ReadFileHeader();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            if (m_DataOperator == null)
            {
                return;
            }

            // Requires at least one destination signal; CreateOrOpenFile checks this before
            // calling.
            Signal signal = DesSignals[0];
            if (!signal.IsStoreData())
            {
                return;
            }

            FileHeadInfo fileHead = new FileHeadInfo();

            // One signal header, sized from the marshalled header type.
            fileHead.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);

            byte[] bufferFileHead = ObjectBytesMutualConvert.ObjectToBytes(fileHead);
            // File header goes at offset 0 and the signal header directly after it, the layout
            // ReadFileHeader expects.
            m_DataOperator.WriteHeadData(0, bufferFileHead, 0, bufferFileHead.Length);

            byte[] bufferSignal1 = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
            m_DataOperator.WriteHeadData(bufferFileHead.Length, bufferSignal1, 0, bufferSignal1.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadFileHeader()
        {
            if (m_IsOnLineStatus)
            {
                return;
            }

            #region Read Head
            if (m_DataOperator == null)
            {
                return;
            }

            Signal signal = DesSignals[0];
            if (!signal.IsStoreData())
            {
                return;
            }

            FileHeadInfo fileHead = new FileHeadInfo();
            // Reads the fixed-size FileHeadInfo from the start of the file, mirroring
            // SaveFileHeader.
            byte[] fileHeadBuffer = new byte[Marshal.SizeOf(typeof(FileHeadInfo))];
            m_DataOperator.ReadHeadData(fileHeadBuffer, 0, fileHeadBuffer.Length);
            fileHead = ObjectBytesMutualConvert.BytesToObject(fileHeadBuffer, 0, fileHeadBuffer.Length,
                fileHead.GetType()) as FileHeadInfo;

            // A missing or incorrect flag leaves the signal's current header untouched.
            if (fileHead == null || !fileHead.IsFlagCorrect())
            {
                return;
            }

            byte[] headbuffer = new byte[fileHead.GetSignalHeaderSize()];
            // The signal header starts at GetHeadInfoSize() and its length comes from the file
            // header.
            m_DataOperator.ReadHeadData(headbuffer, fileHead.GetHeadInfoSize(),
                headbuffer.Length);
            SignalHeader TempSignalHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(headbuffer, 0, headbuffer.Length,
                signal.GetHeaderType());
            signal.SetHeader(TempSignalHeader);
            #endregion
        }
        #endregion
        #region SourceSignal and DesSignal.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
        {
            // After sources are replaced the count may differ, so parameters and destination
            // attributes are rebuilt without clearing file data.
            bool retVal = base.RepalceSourceSignalAfterOpenRun(ifind);
            InitAlgParam(false);
            return retVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            // Returns true whatever the base call reports.
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
            InitAlgParam(false);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitAlgParam(bool bDelFileData)
        {
            // Signal count follows the current source list, so the record size here and the ReCalc
            // buffer agree.
            m_TurnAlgParam.m_nSignalCount = SourceSignals.Count;

            m_DataOperator.SetParam(m_SampleDataCollect, 
            4 * m_TurnAlgParam.m_nSignalCount * m_TurnAlgParam.m_nValueCount, GetInstantBlockSize(), 
            GetSampleFreq(), 1, 0);

            if (bDelFileData)
            {
                m_DataOperator.ClearData();
            }

            for (int i = 0; i < DesSignals.Count; i++)
            {
                // Each destination must be a TunnelSignal, as the next line dereferences the cast
                // result.
                TunnelSignal signal = DesSignals[i] as TunnelSignal;

                // Each signal gets its own copy, so later edits to m_TurnAlgParam don't alter
                // stored attributes.
                signal.GetTurnnelAttri().TunAlgParam = m_TurnAlgParam.Clone();

                signal.GetTurnnelAttri().SignalNames = new string[SourceSignals.Count];
                for (int j = 0; j < SourceSignals.Count; j++)
                {
                    signal.GetTurnnelAttri().SignalNames[j] = SourceSignals[j].GetName();
                }

                // Fixed at 3, the number of values ReCalc writes per source.
                signal.GetTurnnelHeader().m_nValueCount = 3;
                signal.GetTurnnelHeader().m_nSignalCount = SourceSignals.Count;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Parameters and record size are set before the base preparation runs.
            InitAlgParam(bDelFileData);

            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            base.ChangeSaveFileStatus(lstSignalSerialNumber, bSaveFile);

            // When the first destination stores data the file is created anew; otherwise it is
            // deleted.
            if (DesSignals.Count != 0 && DesSignals[0].IsStoreData())
            {
                CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                m_DataOperator.DelFile();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DelAllFile()
        {
            // This algorithm's data file is deleted before the base deletes the rest.
            m_DataOperator.DelFile();
            base.DelAllFile();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CloseFile()
        {
            m_DataOperator.CloseFile();
            base.CloseFile();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected long SaveStatData(byte[] buffer)
        {
            // Data is written through the algorithm GetSaveDataAlgorithm(false) returns; if that
            // isn't a TunnelAlgorithm nothing is saved and 0 is returned.
            TunnelAlgorithm alg1 = GetSaveDataAlgorithm(false) as TunnelAlgorithm;
            if (alg1 == null)
            {
                return 0;
            }
            return alg1.m_DataOperator.SaveStatData(0, 1, buffer);
        }

        /// <summary>
        /// Left empty, so source data changes don't trigger a recompute; results come only from
        /// ReCalc.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Signal> LinkSourceSignal(List<Signal> lstsignal)
        {
            // Null or empty input returns a new empty list and keeps the existing links.
            if (lstsignal == null || lstsignal.Count == 0)
            {
                return new List<Signal>();
            }
            // Any existing source and destination links are dropped before the new set is linked.
            DeleteAllSourceSignal();
            DeleteAllDesSignal();

            bool bIsValid = true;
            for (int i = 0; i < lstsignal.Count; i++)
            {
                AddSourceSignal(lstsignal[i]);

                // Every source is added even if invalid; one invalid source is enough to mark the
                // result invalid.
                if (!lstsignal[i].IsSignalValid())
                {
                    bIsValid = false;
                }
            }

            // The first source seeds the new destination signal's settings.
            Signal signal = lstsignal[0];

            if (DesSignals.Count == 0)
            {
                CreateTunnelSignal(signal);
            }

            // Offline, the status is set to read-stop and a new data file is created.
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(AlgorithmStatus.ALG_READSTOP);
                CreateOrOpenFile(m_AlgDir, true);
            }

            if (!bIsValid)
            {
                // Any invalid source marks the destination with the lost-data status.
                DesSignals[0].SetValid((int)SignalStatus.Det_LostData);
            }

            return m_DesSignals;
        }
        #endregion
        #region param
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string GetSignalName(int signaltype)
        {
            // The signal type is not used; the counter at 1 yields "Tunnel1" and then becomes 2.
            string name = "Tunnel";
            name = name + (m_nVirCount).ToString();
            m_nVirCount++;

            return name;
        }
        #endregion
        #region source signal 
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitAttriAndHeader(Signal signal)
        {
            base.InitAttriAndHeader(signal);

            // Signals other than TunnelSignal get only the base initialisation.
            TunnelSignal chanDetSignal = signal as TunnelSignal;
            if (chanDetSignal == null)
            {
                return;
            }

            TurnnelAttri attri = chanDetSignal.GetTurnnelAttri();
            attri.TunAlgParam = m_TurnAlgParam.Clone();

            attri.SignalNames = new string[SourceSignals.Count];
            for (int i = 0; i < SourceSignals.Count; i++)
            {
                attri.SignalNames[i] = SourceSignals[i].GetName();
            }

            TunnelHeader header = chanDetSignal.GetTurnnelHeader();
            header.m_nValueCount = 3;
            header.m_nSignalCount = SourceSignals.Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TunnelSignal CreateTunnelSignal(Signal inputSignal)
        {
            TunnelSignal retVal = new TunnelSignal();
            // Each created signal consumes one counter value, even if it is later discarded.
            string name = GetSignalName(retVal.GetSignalType());
            retVal.ChangeSignalName(name);
            if (inputSignal != null)
            {
                // A null input, as from CreateSignal, skips copying settings from a source.
                retVal.InitSignal(inputSignal);
            }
            InitAttriAndHeader(retVal);
            InitSignal(retVal);
            AddDesSignal(retVal);
            return retVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Signal CreateSignal(int _type)
        {
            // Only the tunnel wave type is created here; any other type gives null.
            if (_type == SignalType.TUN_WAVE_TYPE)
            {
                return CreateTunnelSignal(null);
            }
            return null;
        }
        #endregion
        #region file
    
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // Parameters are cloned and the file name and suffix copied, so the clone uses the
            // same file name in strDirectory.
            TunnelAlgorithm alg = (TunnelAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);

            alg.m_TurnAlgParam = m_TurnAlgParam.Clone();
            alg.m_FileName = m_FileName;
            alg.m_FileSuffix = m_FileSuffix;

            // Preparation runs first so the data operator has its record size before the file is
            // opened.
            alg.PrepareAlgModule(false, true);
            alg.CreateOrOpenFile(strDirectory, bNew);

            return alg;
        }
    
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // A missing TunAlgParam element keeps the current parameters.
            XmlNode paramnode = node.SelectSingleNode("TunAlgParam");
            if (paramnode != null)
            {
                m_TurnAlgParam.ReadAlgParamEx(paramnode);
            }

            ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
            ExtFun.GetValue(node, "FileName", ref m_FileName);

            #region
            // Overwrites the static counter for every instance, not just this one.
            ExtFun.GetValue(node, XML_NVIRCOUNT, ref m_nVirCount);
            #endregion

            // Own fields are read before the base loads the rest.
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveAlgorithm(XmlElement node)
        {
            // Element name must match the one LoadDHAlgorithm selects.
            XmlElement paramnode = node.OwnerDocument.CreateElement("TunAlgParam");
            m_TurnAlgParam.SaveAlgParamEx(paramnode);
            node.AppendChild(paramnode);

            ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
            ExtFun.AddChild(node, "FileName", m_FileName);

            #region
            ExtFun.AddChild(node, XML_NVIRCOUNT, m_nVirCount);
            #endregion

            base.SaveAlgorithm(node);
        }
        #endregion
        #region do work
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void StopSample()
        {
            base.StopSample();
        }
        #endregion
        #region tunnel source signals
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddTurnSourceSinal(Signal signal)
        {
            // The first source goes through LinkSourceSignal so the destination and file get
            // created; later sources are appended and files reset.
            if (DesSignals.Count == 0)
            {
                LinkSourceSignal(new List<Signal>() { signal });
                return;
            }

            AddSourceSignal(signal);
            AllParamSignalFileReset();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReSetParam()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DelTurnSourceSignal(Signal signal, bool bCal)
        {
            // Deletes the source; with bCal the results are recomputed at once over the remaining
            // sources.
            DeleteSourceSignal(signal);
            if (bCal)
            {
                ReCalc();
            }
        }
        #endregion
    }
}
