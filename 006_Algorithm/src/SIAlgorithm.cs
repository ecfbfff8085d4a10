/*
 * Computes sound intensity results from a pair of source signals. It publishes them as three
 * octave-band output signals and one overall statistic signal, each of which can also be written
 * to its own file. LinkSourceSignal builds the outputs and opens their files. PrepareAlgModule
 * sets up the two overlap splitters and the AcousticsSI engine from the parent SIGroup's
 * parameters, and PrepareSample resets them before acquisition starts. UpdateDataSource then reads
 * A and B data at the same positions, cuts it into blocks, analyses each block, and writes the
 * results to the output signals and the file operators. Output index i means the same output in
 * DesSignals, fileSuffixes, displaySuffixes and sourceDataOperators.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Runtime.InteropServices;


using AnalysisInterface;
using System.Xml;

namespace Algorithm
{
   /// <summary>
   /// Holds a number and a description for the algorithm; they are stored in the algorithm's XML
   /// under the SIAlgoParams element.
   /// </summary>
   public class SIAlgoParameters
    {
        /// <summary>
        /// Name of the XML element under which SIAlgorithm.SaveAlgorithm writes these parameters
        /// and LoadDHAlgorithm looks for them.
        /// </summary>
        public const string XML_SIALGOPARAMS = "SIAlgoParams";

        private const string XML_SIGROUP_NUMBER = "Number";
        private const string XML_SIGROUP_DESCRIPTION = "Description";

        private int number = 0;

        // 序号
        public int Number
        {
            get
            {
                return number;
            }
            set
            {
                // Assigns only when the value changes.
                if (value != number)
                {
                    number = value;
                }
            }
        }

        // 描述
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public SIAlgoParameters()
        {
            this.Number = 0;
            this.Description = null;
        }

        /// <summary>
        /// clone
        /// </summary>
        /// <param name="source"></param>
        public void CopyFrom(SIAlgoParameters source)
        {
            // Copies both values onto this instance, so the two objects stay separate after the
            // call; CloneAlgorithm uses this to carry parameters over to a clone.
            this.Number = source.Number;
            this.Description = source.Description;
        }

        /// <summary>
        /// save
        /// </summary>
        /// <param name="node"></param>
        public void WriteParameters(XmlElement node)
        {
            // Writes Number and Description as child elements of node, using node's owner document
            // to create them; LoadParameters reads back these same element names.
            XmlNode childElement = node.OwnerDocument.CreateElement(SIAlgoParameters.XML_SIGROUP_NUMBER);
            childElement.InnerText = Number.ToString();
            node.AppendChild(childElement);

            childElement = node.OwnerDocument.CreateElement(SIAlgoParameters.XML_SIGROUP_DESCRIPTION);
            childElement.InnerText = Description;
            node.AppendChild(childElement);
        }

        /// <summary>
        /// load
        /// </summary>
        /// <param name="node"></param>
        public void LoadParameters(XmlNode node)
        {
            XmlNode childElement = node.SelectSingleNode(SIAlgoParameters.XML_SIGROUP_NUMBER);
            // If the Number element is missing, the current value is kept.
            if (childElement != null)
            {
                // Parses straight into the backing field, which skips the setter; if the text is
                // not an integer, TryParse leaves number at 0.
                int.TryParse(childElement.InnerText, out number);
            }

            childElement = node.SelectSingleNode(SIAlgoParameters.XML_SIGROUP_DESCRIPTION);
            // If the Description element is missing, the current description is kept.
            if (childElement != null)
            {
                Description = childElement.InnerText;
            }
        }
    }


    /// <summary>
    /// 声强算法
    /// </summary>
    public class SIAlgorithm : DHAlgorithm
    {

        /// <summary>
        /// Analysis engine that turns one A block and one B block into intensity, level and
        /// band-total results; PrepareAlgModule configures it and PrepareSample resets its
        /// averaging.
        /// </summary>
        private AcousticsSI acousticsSI = new AcousticsSI();

        //srcdatadisk
        private SourceDataOperator[] sourceDataOperators = new SourceDataOperator[]{
            new SourceDataOperator(),new SourceDataOperator(),new SourceDataOperator(),new SourceDataOperator(),
        };
        /// <summary>
        /// One file suffix per output, in output order: the three octave outputs first, then the
        /// statistic output at index MAX_SPECTRUM_TYPE.
        /// </summary>
        private static readonly string[] fileSuffixes = new string[] { ".soctA", ".soctB", ".soctC", ".ststat" };
        /// <summary>
        /// Added to the output signal names in the same order as fileSuffixes, e.g. "micA_micB_LI"
        /// for index 2.
        /// </summary>
        private static readonly string[] displaySuffixes = new string[] { "_δpi0", "_Ld", "_LI", "_Overall" };

        /// <summary>
        /// Overlap splitters for source A and source B; they must be configured and reset together
        /// so that their block counts match in UpdateDataSource.
        /// </summary>
        private OverlapBlockData slnOverlapA = new OverlapBlockData();
        private OverlapBlockData slnOverlapB = new OverlapBlockData();

        private SIAlgoParameters parameters = new SIAlgoParameters();

        /// <summary>
        /// 构造函数
        /// </summary>
        public SIAlgorithm()
            :base()
        {
            // Declares the algorithm type and the two output signal types it produces.
            m_AlgorithmType = DH_ALGORITHM.DH_SIALG;
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_SOUNDOCT);
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_SOUNDSTAT);

            // A fresh GUID is the base name for all four output files; loading or cloning the
            // algorithm replaces it, so the files are found again.
            m_FileName = Guid.NewGuid().ToString();

            foreach (var sourceDataOperator in sourceDataOperators)
            {
                // Each file operator reserves a 4096-byte head area, which the header save and
                // read methods below write and read.
                sourceDataOperator.SetFileHeadSize(4096);
            }
        }

        public Signal SourceA
        {
            // Returns null unless exactly two sources are linked; UpdateDataSource stops early in
            // that case.
            get
            {
                if (m_SourceSignals.Count != 2)
                {
                    return null;
                }
                return m_SourceSignals[0];
            }
        }
        public Signal SourceB
        {
            get
            {
                if (m_SourceSignals.Count != 2)
                {
                    return null;
                }
                return m_SourceSignals[1];
            }
        }

        /// <summary>
        /// Does nothing if either source is null. Otherwise it clears the current setup, links A
        /// and B, and creates the outputs in index order. It then prepares the module and, when
        /// offline, creates the files and sets the signal status.
        /// </summary>
        public void LinkSourceSignal(Signal sourceA, Signal sourceB)
        {
            if (sourceA == null || sourceB == null)
            {
                return;
            }
            DelAlgorithm();
            AddSourceSignal(sourceA);
            AddSourceSignal(sourceB);
            // Creates the octave outputs at indices 0 to MAX_SPECTRUM_TYPE-1, so that DesSignals
            // positions line up with fileSuffixes and sourceDataOperators.
            for (int i = 0; i < (int)MAP_TYPE.MAX_SPECTRUM_TYPE; i++)
            {
                CreateOctaveSignal(sourceA, sourceB, m_FileName, 
                    fileSuffixes[i], displaySuffixes[i]);
            }

            // The statistic output comes right after the octave outputs and uses the last suffix
            // pair.
            int indexOffset = (int)MAP_TYPE.MAX_SPECTRUM_TYPE;
            CreatePressStatSignal(sourceA, sourceB, m_FileName, 
                    fileSuffixes[indexOffset], displaySuffixes[indexOffset]);
            // Must run after the outputs exist, because it sets up block size, overlap and sample
            // rate from the group parameters and the first source.
            PrepareAlgModule(false, true);
            if (!m_IsOnLineStatus)
            {
                CreateOrOpenFile(m_AlgDir, true);
                SetAlgSignalStatus(1);
            }
        }

        /// <summary>
        /// 新建一个octsignal
        /// </summary>
        /// <returns></returns>
        SoundOctaveSignal CreateOctaveSignal(Signal sourceA, Signal sourceB, 
            string fileName, string fileSuffix, string displayName)
        {
            // With both sources given, names the output "A_B" plus the display suffix and sets its
            // value range to 0 up to the larger of the two sources' maximum values. CreateSignal
            // passes null sources and gets an unnamed output. Either way, it applies the group
            // attributes, sets the unit to dB and appends the signal to DesSignals.
            SoundOctaveSignal signal = new SoundOctaveSignal();

            if (sourceA != null && sourceB != null)
            {
                string strSignalName = string.Format("{0}_{1}{2}", sourceA.GetName(), sourceB.GetName(), displayName);
                signal.ChangeSignalName(strSignalName);
                signal.InitSignal(sourceA);
                signal.InitSignal(sourceB);
                double maxValue = sourceA.GetMaxCoordValue() > sourceB.GetMaxCoordValue()
                    ? sourceA.GetMaxCoordValue() : sourceB.GetMaxCoordValue();
                signal.ChangeMaxMinValue(0d, maxValue);
            }
            InitAttriAndHeader(signal);
            InitSignal(signal);
            signal.SetUnit("dB");
            AddDesSignal(signal);
            return signal;
        }

        protected SoundStrengStatSignal CreatePressStatSignal(Signal sourceA, Signal sourceB, 
            string fileName, string fileSuffix, string displayName)
        {
            // Same build steps as CreateOctaveSignal, but without setting a value range.
            SoundStrengStatSignal signal = new SoundStrengStatSignal();
            if (sourceA != null && sourceB != null)
            {
                string strSignalName = string.Format("{0}_{1}{2}", sourceA.GetName(), sourceB.GetName(), displayName);
                signal.ChangeSignalName(strSignalName);
                signal.InitSignal(sourceA);
                signal.InitSignal(sourceB);
            }
            InitAttriAndHeader(signal);
            InitSignal(signal);
            signal.SetUnit("dB");
            AddDesSignal(signal);
            return signal;
        }

        void Rename()
        {

        }

        /// <summary>
        /// Creates outputs one at a time in the same order as LinkSourceSignal. For octave types,
        /// the current DesSignals count decides which map the new signal becomes, e.g. with 1
        /// output present it gets fileSuffixes[1]. If the count matches none of the three octave
        /// maps, or the type is neither octave nor statistic, it returns null.
        /// </summary>
        public override Signal CreateSignal(int _type)
        {
            Signal res = null;
            switch (_type)
            {
                case SIGNAL_TYPE.SIGNAL_SOUNDOCT:
                    int index = DesSignals.Count;
                    switch ((MAP_TYPE)index)
                    {
                        case MAP_TYPE.SPECTRUM_PHIPREOPT:
                        case MAP_TYPE.SPECTRUM_PRESSLEVEL:
                        case MAP_TYPE.SPECTRUM_STRENGTHLEVEL:
                            res = CreateOctaveSignal(null, null, m_FileName, fileSuffixes[index], displaySuffixes[index]);
                            break;
                    }
                    break;
                case SIGNAL_TYPE.SIGNAL_SOUNDSTAT:
                    // The statistic output always uses the fourth suffix pair.
                    res = CreatePressStatSignal(null, null, m_FileName, fileSuffixes[3], displaySuffixes[3]);
                    break;
            }
            return res;
        }

        protected override void InitAttriAndHeader(Signal signal)
        {
            // After the base attributes, copies the parent group's octave and averaging settings
            // into the signal so that its header describes how its data was produced.
            base.InitAttriAndHeader(signal);

            int blockSize = GroupParameters.m_SoundBaseParam.m_AnalysisBlockSize;
            if (signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_SOUNDOCT)
            {
                SoundOctaveSignal octsignal = signal as SoundOctaveSignal;
                if (octsignal == null)
                {
                    return;
                }
                //参数
                OctaveAttri attri = octsignal.GetOctaveAttri();
                // Clones the group's octave parameters, so later edits to the group do not change
                // this signal's attributes.
                attri.m_AlgParam = GroupParameters.m_OctAlgParam.Clone();

                //输出
                OctaveHeader header = octsignal.GetOctaveHeader();
                header.UpdateHeader(attri);

                octsignal.SetAnalysisBlockSize(blockSize);
            }
            else if (signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_SOUNDSTAT)
            {
                SoundStrengStatSignal statsignal = signal as SoundStrengStatSignal;
                if (statsignal == null)
                {
                    return;
                }
                //统计
                SoundTtotalStatAttri attri = statsignal.GetStatAttri();
                SoundTotalStatHeader header = statsignal.GetStatHeader();
                // The statistic header records the same averaging type and overlap that
                // PrepareAlgModule gives the overlap splitters.
                attri.m_nAverageType = GroupParameters.m_OctAlgParam.m_AverageType;
                attri.m_nOverlap = GroupParameters.m_OctAlgParam.m_Overlap;
                header.UpdateHeader(attri);

                statsignal.SetAnalysisBlockSize(blockSize);
            }
        }

        /// <summary>
        /// Writes FileName and the SIAlgoParams element before the base algorithm data;
        /// LoadDHAlgorithm reads them back under the same names.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement childElement = node.OwnerDocument.CreateElement("FileName");
            childElement.InnerText = m_FileName;
            node.AppendChild(childElement);

            childElement = node.OwnerDocument.CreateElement(SIAlgoParameters.XML_SIALGOPARAMS);
            parameters.WriteParameters(childElement);
            node.AppendChild(childElement);

            base.SaveAlgorithm(node);
        }
        /// <summary>
        /// Restores the file base name and parameters before base loading, so later file opening
        /// uses the saved name instead of the GUID made in the constructor.
        /// </summary>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            XmlNode childElement = node.SelectSingleNode("FileName");
            if (childElement != null)
            {
                m_FileName = childElement.InnerText;
            }

            childElement = node.SelectSingleNode(SIAlgoParameters.XML_SIALGOPARAMS);
            if (childElement != null)
            {
                parameters.LoadParameters(childElement);
            }
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// clone
        /// </summary>
        /// <param name="cloneParentGroup"></param>
        /// <param name="passparam"></param>
        /// <returns></returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The base clone is cast to SIAlgorithm; it then gets this algorithm's file base name
            // and a copy of its parameters before its module is prepared and its files are created
            // or opened in strDirectory.
            SIAlgorithm siAlgorithm = (SIAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            siAlgorithm.m_FileName = m_FileName;
            siAlgorithm.Parameters.CopyFrom(this.Parameters);

            //调整算法(要素)
            siAlgorithm.PrepareAlgModule(false, true);

            siAlgorithm.CreateOrOpenFile(strDirectory, bNew);
            return siAlgorithm;
        }

        /// <summary>
        /// The file operators used belong to the object returned by GetSaveDataAlgorithm, which may
        /// not be this instance; each one opens its fast-save area sized by the sample's byte
        /// count.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            var saveObj = GetSaveDataAlgorithm(false);
            var siAlgorithm = saveObj as SIAlgorithm;
            if (siAlgorithm != null)
            {
                Array.ForEach(siAlgorithm.sourceDataOperators, 
                    item => item.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap));
            }

            // Clears leftover partial blocks and averaging counts, so a new sample does not mix in
            // data from the previous one.
            slnOverlapA.ReSet(); 
            slnOverlapB.ReSet();
            acousticsSI.ResetAvetimes();
        }
        public override void StopSample()
        {
            // Before the base stop, saves the file header with flag 1 and corrects the length of
            // every output file on the saving object.
            var saveObj = GetSaveDataAlgorithm(false);
            var siAlgorithm = saveObj as SIAlgorithm;
            if (siAlgorithm != null)
            {
                siAlgorithm.SaveFileHeader(1);
                Array.ForEach(siAlgorithm.sourceDataOperators, 
                    item => item.ModifyFileLength());
            }
            base.StopSample();
        }

        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Needs both sources to be present and exactly two sources to be linked.
            if (!IsExistSourceSignal() || !IsExistStatusOn())
                return;
            if (SourceA == null || SourceB == null)
            {
                return;
            }
            try
            {
                bool bIsUpdateOver;
                int nSourceIndex;
                //已经处理的positon
                List<DATAPOS> lstAllPos = m_ProcessData.GetSyncPos(m_SourceSignals, out nSourceIndex, out bIsUpdateOver);
                if (lstAllPos.Count == 0)
                {
                    // 没有数据更新
                    return ;
                }

                // The end of the last position is recorded as processed. For example, a last
                // position at 8192 with 1024 samples gives 9216.
                long nTotalPos = lstAllPos[lstAllPos.Count - 1].nTotalDataPos + lstAllPos[lstAllPos.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(nSourceIndex, nTotalPos);

                bool isCalculate = false;
                for (int i = 0; i < lstAllPos.Count; i++)
                {
                    float[] aSerialData = null;
                    float[] bSerialData = null;
                    float[] xSerialData = null;
                    long lngCountA = SourceA.ReadSerialDataFromBuffer(nSourceIndex,
                        lstAllPos[i].nTotalDataPos, lstAllPos[i].nPerDataCount, ref aSerialData, ref xSerialData, false);
                    long lngCountB = SourceB.ReadSerialDataFromBuffer(nSourceIndex,
                        lstAllPos[i].nTotalDataPos, lstAllPos[i].nPerDataCount, ref bSerialData, ref xSerialData, false);

                    // Skips a position when A and B returned different counts or fewer samples
                    // than requested, so that the two channels always stay aligned.
                    if (lngCountA != lngCountB || lngCountB != lstAllPos[i].nPerDataCount)
                    {//数据量不一致
                        continue;
                    }

                    // Each splitter adds the new samples and returns how many full overlapped
                    // blocks are now ready; a position is skipped if none are ready or the two
                    // counts differ.
                    int blockCountA = slnOverlapA.FillData(lstAllPos[i].nTotalDataPos, aSerialData,aSerialData.Length, 0);
                    int blockCountB = slnOverlapB.FillData(lstAllPos[i].nTotalDataPos, bSerialData, aSerialData.Length, 0);
                    if (blockCountA == 0 || blockCountA != blockCountB)
                    {//填充出错 ，或数据块数不一致
                        continue;
                    }
                    
                    // Block index of the first ready block; it goes up by one per block processed
                    // below, giving each block its slot in the outputs.
                    int startBlockIndexA = slnOverlapA.GetStartBlockIndex();
                    List<float[]> lstDataBlockA = slnOverlapA.GetProcessBlockData();
                    List<float[]> lstDataBlockB = slnOverlapB.GetProcessBlockData();

                    // Not used in the loop below.
                    int mapSignalType = SIGNAL_TYPE.SIGNAL_SOUNDSTRENGTHMAP;
                    int datacount = (int)MAP_TYPE.MAX_SPECTRUM_TYPE;

                    for (int i1 = 0; i1 < blockCountA; i1++)
                    {
                        float[] aBlockData = lstDataBlockA[i1];
                        float[] bBlockData = lstDataBlockB[i1];

                        double[] LI = null, LpA=null, LpB = null;
                        double BandTotalSPL=0;
                        // Caculate fills its Li, DeltaPI0 and Ld outputs into LI, LpA and LpB
                        // here. The list below is therefore ordered DeltaPI0, Ld, Li, which
                        // matches the "_δpi0", "_Ld", "_LI" outputs.
                        Caculate(aBlockData, bBlockData, out LI, out LpA, out LpB, out BandTotalSPL);

                        List<double[]> lstLevels = new List<double[]>(datacount);
                        lstLevels.Add(LpA);
                        lstLevels.Add(LpB);
                        lstLevels.Add(LI);
                        for (int j = 0; j < datacount; j++)
                        {
                            // One value per octave centre frequency in the group parameters.
                            float[] octData = new float[GroupParameters.m_OctAlgParam.m_CenterFreqNum];
                            float fOffset = 0.0f;
                            // Only the SPECTRUM_STRENGTHLEVEL map is offset by the block's
                            // band-total level; the others use 0.
                            if (j == (int)MAP_TYPE.SPECTRUM_STRENGTHLEVEL)
                            {
                                fOffset = (float)BandTotalSPL;
                            }
                            // Maps the per-band levels to octave band values for the configured
                            // octave type, start position and band count, filling octData.
                            AcousticsConst.GetOctaveYValue(lstLevels[j], fOffset,
                                (int)GroupParameters.m_OctAlgParam.m_OctaveType, GroupParameters.m_OctAlgParam.m_StartPos,
                                GroupParameters.m_OctAlgParam.m_CenterFreqNum, octData);
                            DealOcataveData(DesSignals[j] as SoundOctaveSignal, nSourceIndex, startBlockIndexA , octData, j);
                        }
                        // The block's band-total level becomes one point of the statistic output.
                        DealStatData(DesSignals[(int)MAP_TYPE.SPECTRUM_STRENDTH_STAT] as SoundStrengStatSignal,
                            nSourceIndex, startBlockIndexA , (float)BandTotalSPL);
                        isCalculate = true;
                        ++startBlockIndexA;
                    }
                }
                // Listeners are notified only if at least one block was computed.
                if (isCalculate)
                {
                    for (int i = 0; i < m_DesSignals.Count; i++ )
                    {
                        m_DesSignals[i].FireDataChangedEvent(false);
                    }
                }
            }
            catch (System.Exception err)
            {
                // Any failure while processing is logged with its stack trace and not rethrown, so
                // one bad update does not stop later ones.
                ObdeVio.Utility.WriteLog(err.Message + err.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// Runs the AcousticsSI analysis on one A block and one B block, using the group's octave
        /// type, weighting, band range, reference intensity and pressure, and IsPlusOnly setting.
        /// It returns the intensity levels, DeltaPI0, Ld and the band-total level; the other
        /// results (valid flags, LpB, Ls) are thrown away.
        /// </summary>
        private void Caculate(float[] aSerialData, float[] bSerialData, out double[] Li,out double[] DeltaPI0,out double[] Ld, out double BandTotalSPL)
        {
            Li = null;
            double[] LpB = null;
            DeltaPI0 = null;
            Ld = null;
            BandTotalSPL = 0.0;

            bool []effict=null;

            double Ls=0;
            acousticsSI.SIAnalysis(aSerialData,bSerialData,GroupParameters.m_OctAlgParam.m_OctaveType,
                GroupParameters.m_OctAlgParam.m_WeightType,
                GroupParameters.m_OctAlgParam.m_OctaveLowIndex,GroupParameters.m_OctAlgParam.m_OctaveHighIndex,
                GroupParameters.m_SoundBaseParam.m_fltBaseSoundStreng,GroupParameters.m_SoundBaseParam.m_fltBaseSoundPress,
                GroupParameters.m_IsPlusOnly,out effict,
                out Li,out LpB,out DeltaPI0,out Ld, out Ls, out BandTotalSPL);
        }

        protected void DealOcataveData(SoundOctaveSignal signal, int nInstantIndex, int nBlockIndex, float[] octData, int index)
        {
            float[] xData = null;
            // X values are computed for all centre frequencies, starting at 0.
            signal.CalXData(0, GroupParameters.m_OctAlgParam.m_CenterFreqNum, ref xData);
            // Converts the buffer instance and block index into the signal's own block position,
            // which is used both for the memory buffer and for the file.
            int nBlockIndexProcessData = signal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
            signal.SaveBlockDataToBuffer(nBlockIndexProcessData , GroupParameters.m_OctAlgParam.m_CenterFreqNum, octData, xData, false, false);
            if (signal.IsStoreData())
            {
                int nPerCount = GroupParameters.m_OctAlgParam.m_CenterFreqNum;
                // Only outputs marked for storage write to file, through the operator at the same
                // index as the output.
                SaveOcataveData(nBlockIndexProcessData, octData, nPerCount, index);
            }
        }
        private void SaveOcataveData(int nBlockIndex, float[] buffer, int count, int index)
        {
            // Writes through the saving object's operator, so nothing is written if
            // GetSaveDataAlgorithm does not return an SIAlgorithm.
            var saveObj = GetSaveDataAlgorithm(false);
            var siAlgorithm = saveObj as SIAlgorithm;
            if (siAlgorithm != null)
            {
                siAlgorithm.sourceDataOperators[index].SaveBlockData(nBlockIndex, buffer, count);
            }
        }
        protected void DealStatData(SoundStrengStatSignal statsignal, int nInstantIndex, int nBlockIndex, float fltStat)
        {
            float[] dataX = null;
            // Gets the x value of this block and stores the statistic value with it in memory.
            statsignal.GetXData(nBlockIndex, 1, ref dataX);
            int index = statsignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
            statsignal.SaveStatDataToBuffer(nInstantIndex, index, fltStat, dataX[0], null, false);
            // Writes to the statistic file when any output is marked for storage, not only the
            // statistic output.
            if (IsStore())
            {
                // Reuses the one-element x array to carry the statistic value, so one float is
                // converted to bytes and written.
                dataX[0] = fltStat;
                byte[] octData = ConvertfloatTobyte(dataX, 1);
                SaveStatData(index, 1, octData);
            }
        }

        /// <summary>
        /// True if any output signal has storage turned on.
        /// </summary>
        private bool IsStore()
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// By default writes to the statistic operator; returns 0 when there is no saving
        /// SIAlgorithm, otherwise whatever the operator's SaveStatData returns.
        /// </summary>
        public long SaveStatData(int nBlockIndex, int nPerChnCount, byte[] buffer, int index = (int)MAP_TYPE.SPECTRUM_STRENDTH_STAT)
        {
            var saveObj = GetSaveDataAlgorithm(false);
            var siAlgorithm = saveObj as SIAlgorithm;
            if (siAlgorithm == null)
            {
                return 0L;
            }
            return siAlgorithm.sourceDataOperators[index].SaveStatData(nBlockIndex, nPerChnCount, buffer);
        }

        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Without a parent SIGroup there are no parameters, so nothing is configured and the
            // base preparation is also skipped.
            if (GroupParameters == null)
            {
                return;
            }
            int blockSize = GroupParameters.m_SoundBaseParam.m_AnalysisBlockSize;

            int overlap = 0;

            // With averaging, both splitters use the group overlap; the third value passed is 10
            // online and 0 offline. Without averaging, overlap is 0 and the third value is 1
            // online and 0 offline. A and B always get identical settings so their block counts
            // match.
            if (GroupParameters.m_OctAlgParam.m_AverageType != AVERAGE_TYPE.AVERAGE_UNKNOWN)
            {
                overlap = GroupParameters.m_OctAlgParam.m_Overlap;
                if (m_IsOnLineStatus)
                {
                    slnOverlapA.SetWrapInfo(blockSize, overlap, 10);
                    slnOverlapB.SetWrapInfo(blockSize, overlap, 10);
                }
                else
                {
                    slnOverlapA.SetWrapInfo(blockSize, overlap, 0);
                    slnOverlapB.SetWrapInfo(blockSize, overlap, 0);
                }
            }
            else
            {//不做平均
                overlap = 0;
                if (m_IsOnLineStatus)
                {
                    slnOverlapA.SetWrapInfo(blockSize, 0, 1);
                    slnOverlapB.SetWrapInfo(blockSize, 0, 1);
                }
                else
                {
                    slnOverlapA.SetWrapInfo(blockSize, 0, 0);
                    slnOverlapB.SetWrapInfo(blockSize, 0, 0);
                }
            }

            // Resetting after reconfiguring throws away any partial data kept from the old block
            // size.
            slnOverlapA.ReSet(); slnOverlapB.ReSet();

            // 采样频率
            float sampleFrq = 1000;
            if (base.SourceSignals.Count > 0)
            {
                sampleFrq = base.SourceSignals[0].GetSampleFreq();
            }

            // The engine gets the same block size and overlap as the splitters, so its averaging
            // agrees with how blocks are cut.
            acousticsSI.SetParams(sampleFrq,blockSize,overlap,GroupParameters.m_OctAlgParam.m_WindowParam.m_nWinType,
                GroupParameters.m_OctAlgParam.m_AverageType,
                GroupParameters.m_MicrophoneDistance);

            if (bDelFileData)
            {
                // File data is cleared only on request, before the base preparation runs.
                Array.ForEach(sourceDataOperators, item => item.ClearData());
            }
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }
        public override void CloseFile()
        {
            base.CloseFile();
            // Closes the base files first and then every output file operator.
            Array.ForEach(sourceDataOperators, item => item.CloseFile());
        }

        public override void DelAllFile()
        {
            Array.ForEach(sourceDataOperators, item => item.DelFile());
        }

        /// <summary>
        /// Opens the octave files in index order and then the statistic file; each call does
        /// nothing when online or when that output does not store data.
        /// </summary>
        protected override void CreateOrOpenFile(string strDir, bool bCreate)
        {
            //octave signal
            for (int i = 0; i < (int)MAP_TYPE.MAX_SPECTRUM_TYPE; i++)
            {         
                CreateOrOpenOctaveFile(strDir, bCreate, i);
            }
            CreateOrOpenStatFile(strDir, bCreate);
        }

        private void CreateOrOpenOctaveFile(string strDir,bool bCreate,int index)
        {
            if (m_IsOnLineStatus) 
                return;
            //octave signal
            SoundOctaveSignal octSignal = DesSignals[index] as SoundOctaveSignal;
            if (octSignal == null||!octSignal.IsStoreData())
                return;
            octSignal.SetDataOperator(sourceDataOperators[index]);
            // The per-block size given to the operator is four times the number of centre
            // frequencies.
            int nOctCount = 4 * GroupParameters.m_OctAlgParam.m_CenterFreqNum;
            sourceDataOperators[index].SetParam(m_SampleDataCollect, nOctCount, GetInstantBlockSize(), GetSampleFreq(), 1);
            sourceDataOperators[index].OpenFile(strDir, m_FileName, fileSuffixes[index], bCreate, false, true);

            // A new file gets a fresh header with flag 0; an existing file has its saved header
            // read back into the signal.
            if (bCreate)
            {
                SaveOctaveFileHeader(0, index);
            }
            else
            {
                ReadOctaveFileHeader(index);
            }
        }

        /// <summary>
        /// The head area is laid out as a FileHeadInfo at offset 0, followed right after it by the
        /// signal's header. ReadOctaveFileHeader reads the same layout back.
        /// </summary>
        protected void SaveOctaveFileHeader(int bCorectSaveFlag, int index)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            //检查通道是否齐全
            if (DesSignals == null || DesSignals.Count == 0)
            {
                return;
            }
            SoundOctaveSignal statSignal = DesSignals[index] as SoundOctaveSignal;
            if (statSignal == null || !statSignal.IsStoreData())
            {
                return;
            }

            //write head info
            FileHeadInfo headInfo = new FileHeadInfo();
            // Records one signal header of the signal's header type size, together with the given
            // flag.
            headInfo.SetSignalHeaderSize(1, Marshal.SizeOf(statSignal.GetHeaderType()), bCorectSaveFlag);
            byte[] buffer = ObjectBytesMutualConvert.ObjectToBytes(headInfo);
            sourceDataOperators[index].WriteHeadData(0, buffer, 0, buffer.Length);

            //write signal header
            byte[] headBuffer = ObjectBytesMutualConvert.ObjectToBytes(statSignal.GetHeader());
            sourceDataOperators[index].WriteHeadData(buffer.Length, headBuffer, 0, headBuffer.Length);

        }

        private void ReadOctaveFileHeader(int index)
        {
            if (m_IsOnLineStatus) return;

            SoundOctaveSignal octSignal = DesSignals[index] as SoundOctaveSignal;
            if (octSignal == null || !octSignal.IsStoreData())
                return;
            //read headinfo
            FileHeadInfo headInfo = new FileHeadInfo();
            // The first head read must return exactly one FileHeadInfo, or the signal keeps its
            // current header.
            int nSizeFileHead = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] headBuffer = new byte[nSizeFileHead];
            int nRetHeadCount = sourceDataOperators[index].ReadHeadData(headBuffer, 0, headBuffer.Length);
            if (nRetHeadCount != nSizeFileHead)
            {
                return;
            }
            headInfo = ObjectBytesMutualConvert.BytesToObject(headBuffer, 0, headBuffer.Length, headInfo.GetType()) as FileHeadInfo;
            //校验通过后才读入相应头区信息
            if (headInfo != null && headInfo.IsFlagCorrect())
            {
                byte[] headInfoBuffer = new byte[headInfo.GetSignalHeaderSize()];
                nRetHeadCount = sourceDataOperators[index].ReadHeadData( headInfoBuffer, headInfo.GetHeadInfoSize(), headInfoBuffer.Length);
                if (nRetHeadCount != headInfoBuffer.Length)
                {
                    return;
                }
                SignalHeader signalHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(headInfoBuffer, 0, headInfoBuffer.Length,
                    octSignal.GetHeaderType());
                octSignal.SetHeader(signalHeader);
            }
        }

        /// <summary>
        /// Same steps as CreateOrOpenOctaveFile for the statistic output, with a per-block size of
        /// 4.
        /// </summary>
        private void CreateOrOpenStatFile(string strDir, bool bCreate, int index = (int)MAP_TYPE.SPECTRUM_STRENDTH_STAT)
        {
            if (m_IsOnLineStatus)return;

            SoundStrengStatSignal statSignal = DesSignals[index] as SoundStrengStatSignal;
            if (statSignal == null || !statSignal.IsStoreData())
                return;
            statSignal.SetDataOperator(sourceDataOperators[index]);
            // Size given to the file operator for each block of the statistic output.
            int nStatCount = 4;
            sourceDataOperators[index].SetParam(m_SampleDataCollect, nStatCount, GetInstantBlockSize(), GetSampleFreq(), 1);
            sourceDataOperators[index].OpenFile(strDir, m_FileName, fileSuffixes[index], bCreate, false, true);

            if (bCreate)
            {
                SaveStatFileHeader(0, index);
            }
            else
            {
              ReadStatFileHeader(index);
            }
        }

        //包括文件头部，和DA头部
        protected void SaveStatFileHeader(int bCorectSaveFlag, int index)
        {
            if (m_IsOnLineStatus) 
            {
                return;
            }
            SoundStrengStatSignal statSignal = DesSignals[index] as SoundStrengStatSignal;
            if (statSignal == null || !statSignal.IsStoreData())
            {
                return;
            }

            //检查通道是否齐全
            if (DesSignals == null || DesSignals.Count == 0)
            {
                return;
            }

            //write head info
            FileHeadInfo headInfo = new FileHeadInfo();
            headInfo.SetSignalHeaderSize(1, Marshal.SizeOf(statSignal.GetHeaderType()), bCorectSaveFlag);
            byte[] buffer = ObjectBytesMutualConvert.ObjectToBytes(headInfo);
            sourceDataOperators[index].WriteHeadData( 0, buffer, 0, buffer.Length);

            //write signal header
            byte[] headBuffer = ObjectBytesMutualConvert.ObjectToBytes(statSignal.GetHeader());
            sourceDataOperators[index].WriteHeadData(buffer.Length, headBuffer, 0, headBuffer.Length);

        }
        /// <summary>
        /// Same validated read as ReadOctaveFileHeader, applied to the statistic output's file.
        /// </summary>
        private  void ReadStatFileHeader(int index)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            SoundStrengStatSignal statSignal = DesSignals[index] as SoundStrengStatSignal;
            if (statSignal == null || !statSignal.IsStoreData())
            {
                return;
            }

            //read headinfo
            FileHeadInfo headInfo = new FileHeadInfo();
            int nSizeFileHead = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] headBuffer = new byte[nSizeFileHead];
            int nRetHeadCount = sourceDataOperators[index].ReadHeadData(headBuffer, 0, headBuffer.Length);
            if (nRetHeadCount != nSizeFileHead)
            {
                return;
            }
            headInfo = ObjectBytesMutualConvert.BytesToObject(headBuffer, 0, headBuffer.Length, headInfo.GetType()) as FileHeadInfo;
            //校验通过后才读入相应头区信息
            if (headInfo != null && headInfo.IsFlagCorrect())
            {
                byte[] headInfoBuffer = new byte[headInfo.GetSignalHeaderSize()];
                nRetHeadCount = sourceDataOperators[index].ReadHeadData(headInfoBuffer, headInfo.GetHeadInfoSize(), headInfoBuffer.Length);
                if (nRetHeadCount != headInfoBuffer.Length)
                {
                    return;
                }
                SignalHeader signalHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(headInfoBuffer, 0, headInfoBuffer.Length,
                    statSignal.GetHeaderType());
                statSignal.SetHeader(signalHeader);
            }
        }

        /// <summary>
        /// For each output whose serial number is listed: turning saving on recreates the files for
        /// all outputs in create mode, while turning it off deletes only that output's file, using
        /// the operator at the same index.
        /// </summary>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (lstSignalSerialNumber.Contains(DesSignals[i].GetSerialNumber()))
                {
                    if (bSaveFile)
                    {//创建
                        CreateOrOpenFile(m_AlgDir, true);
                    }
                    else//删除
                    {
                        sourceDataOperators[i].DelFile();
                    }
                }

            }
        }

        /// <summary>
        /// 返回最后一个文件操作数
        /// </summary>
        /// <returns></returns>
        public override int GetFileOperatorCount()
        {
            // Three octave operators plus the statistic operator.
            return ((int)MAP_TYPE.MAX_SPECTRUM_TYPE+1);
        }

       /// <summary>
       /// Raises nBlockSize to at least the analysis block size, or to 1024 when there is no group.
       /// For example, 512 with a 2048 block size becomes 2048; 4096 stays 4096.
       /// </summary>
       public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            
            int nBlockCount = 1024;
            if (GroupParameters!= null)
            {
                nBlockCount = GroupParameters.m_SoundBaseParam.m_AnalysisBlockSize;
            }
            if (nBlockSize < nBlockCount)
            {
                nBlockSize = nBlockCount;
            }
           
        }

        /// <summary>
        /// 源信号参数发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
       protected override void signal_CoordinateChanged(object sender, SignalEventArgs e)
       {
           base.signal_CoordinateChanged(sender, e);
       }

        /// <summary>
        /// 获取当前算法组参数包对象
        /// </summary>
        /// <returns></returns>
        private SIGroupParameters GroupParameters
        {
            get
            {
                // Returns null unless the parent group is an SIGroup; the methods here check for
                // null only in PrepareAlgModule and GetMinContinueDataCount.
                SIGroup parentGroup = m_ParentGroup as SIGroup;
                if (parentGroup != null)
                {
                    return parentGroup.Parameters;
                }
                return null;
            }
        }

        /// <summary>
        /// 声强算法的参数
        /// </summary>
        public SIAlgoParameters Parameters
        {
            get
            {
                return parameters;
            }
        }

        public void FireAllParamSignalFileReset()
        {
            AllParamSignalFileReset();
        }
    }
}
