/*
 * Manages the output files and per-signal algorithm setup for a swept analysis, and works out its
 * minimum block size. Each destination signal finds its data operator by matching serial numbers
 * across the DesFile lists inside m_DesOperators. Opening or creating a file binds that operator
 * to the signal, then writes or reads a two-part header: a FileHeadInfo record at offset zero,
 * with the signal's own header straight after it. Close and delete walk the same lists, and the
 * DiscerningMethod parameter decides both which algorithm ResetAlg configures and which block-size
 * rule applies.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Windows;
using DHCompute;

namespace Algorithm
{
    public partial class SweptAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Sets the signal type codes this algorithm declares it supports, once for the type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static SweptAlgorithm()
        {
            SupportSignalType = new int[] { 34, 35 };
        }
        /// <summary>
        /// Configures one SweptDesInfo for the selected method and restarts the other, so only one
        /// of m_Alg and m_CycAlg is set up at a time; both branches copy the same five calculation
        /// flags from m_SweptAlgParam.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetAlg(float freq, SweptDesInfo info)
        {
            // Any non-zero DiscerningMethod picks the cyclic path; only zero picks the path that
            // takes sweep type, spectrum lines and sweep rapidity.
            if (this.m_SweptAlgParam.DiscerningMethod != 0)
            {
                info.m_Alg.Restart();
                info.m_CycAlg.SetParams(freq, this.m_SweptAlgParam.m_CycCount, this.m_SweptAlgParam.StartFreq, this.m_SweptAlgParam.EndFreq, this.m_SweptAlgParam.m_nSweptDirection);
                info.m_CycAlg.IsCalAve = this.m_SweptAlgParam.m_CalAve;
                info.m_CycAlg.IsCalRms = this.m_SweptAlgParam.m_CalRms;
                info.m_CycAlg.IsCalPeak = this.m_SweptAlgParam.m_CalPeak;
                info.m_CycAlg.IsCalFilter = this.m_SweptAlgParam.m_CalFilter;
                info.m_CycAlg.IsCalHarmonic = this.m_SweptAlgParam.m_CalHarmonic;
            }
            else
            {
                info.m_CycAlg.Restart();
                info.m_Alg.SetParams(this.m_SweptAlgParam.StartFreq, this.m_SweptAlgParam.EndFreq, this.m_SweptAlgParam.SweptType, this.m_SweptAlgParam.SpectrumLines, this.m_SweptAlgParam.m_fltSweptRapidity, this.m_SweptAlgParam.m_nSweptDirection, freq);
                info.m_Alg.IsCalAve = this.m_SweptAlgParam.m_CalAve;
                info.m_Alg.IsCalRms = this.m_SweptAlgParam.m_CalRms;
                info.m_Alg.IsCalPeak = this.m_SweptAlgParam.m_CalPeak;
                info.m_Alg.IsCalFilter = this.m_SweptAlgParam.m_CalFilter;
                info.m_Alg.IsCalHarmonic = this.m_SweptAlgParam.m_CalHarmonic;
            }
        }
        /// <summary>
        /// Closes every target operator in every SweptDesInfo and leaves the collections as they
        /// are.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CloseFile()
        {
            foreach (KeyValuePair<string, SweptDesInfo> current in this.m_DesOperators)
            {
                SweptDesInfo value = current.Value;
                foreach (DesFile current2 in value.m_DesOperator)
                {
                    current2.m_TargetOperator.CloseFile();
                }
            }
        }
        /// <summary>
        /// Deletes every target operator's file first, then resets the parameter-signal file state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DelAllFile()
        {
            foreach (KeyValuePair<string, SweptDesInfo> current in this.m_DesOperators)
            {
                SweptDesInfo value = current.Value;
                foreach (DesFile current2 in value.m_DesOperator)
                {
                    current2.m_TargetOperator.DelFile();
                }
            }
            this.AllParamSignalFileReset();
        }
        /// <summary>
        /// Binds and, where data is stored, creates or opens one file per destination signal, in
        /// DesSignals order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            for (int num = 0; num < base.DesSignals.Count; num++)
            {
                Signal desSignal = base.DesSignals[num];
                this.CreateOrOpenFile(desSignal, strDirectory, bCreate);
            }
        }
        /// <summary>
        /// Signals with no operator matched by serial number are skipped without error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateOrOpenFile(Signal desSignal, string strDirectory, bool bCreate)
        {
            SourceDataOperator fileOperator = this.GetDataOperatorBaseDesSignal(desSignal);
            if (fileOperator == null)
            {
                return;
            }
            // The second argument is four times m_OutDataCount times two, so an m_OutDataCount of
            // 100 passes 800.
            fileOperator.SetParam(this.m_SampleDataCollect, 4 * this.m_SweptAlgParam.m_OutDataCount * 2, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            // The operator is attached to the signal even when the signal stores no data; only the
            // file work below depends on IsStoreData.
            desSignal.SetDataOperator(fileOperator);
            if (!desSignal.IsStoreData())
            {
                return;
            }
            fileOperator.OpenFile(strDirectory, desSignal.GetSerialNumber(), this.m_FileSuffix, bCreate, false, true);
            // A new file gets a fresh header written with a correction flag of 0, while an
            // existing file has its header read back into the signal.
            if (bCreate)
            {
                this.SaveFileHeader(desSignal, fileOperator, 0);
            }
            else
            {
                this.ReadFileHeader(desSignal, fileOperator);
            }
        }
        /// <summary>
        /// Rewrites headers only for destination signals of type SIGNAL_TYPE_SAOAMP, passing the
        /// caller's flag through.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            for (int num = 0; num < base.DesSignals.Count; num++)
            {
                if (base.DesSignals[num].GetSignalType() != SIGNAL_TYPE.SIGNAL_TYPE_SAOAMP)
                {
                    continue;
                }
                SourceDataOperator fileOperator = this.GetDataOperatorBaseDesSignal(base.DesSignals[num]);
                this.SaveFileHeader(base.DesSignals[num], fileOperator, bCorectSaveFlag);
            }
        }
        /// <summary>
        /// The header layout is the FileHeadInfo bytes at offset 0, followed at once by the
        /// serialized signal header; ReadFileHeader relies on this same order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveFileHeader(Signal signal, SourceDataOperator fileOperator, int bCorectSaveFlag)
        {
            if (signal == null || fileOperator == null)
            {
                return;
            }
            if (!signal.IsStoreData())
            {
                return;
            }
            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            // Records the marshalled size of the signal's header type so a reader knows how many
            // bytes follow FileHeadInfo.
            fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);
            byte[] headInfoBytes = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
            fileOperator.WriteHeadData(0, headInfoBytes, 0, headInfoBytes.Length);
            byte[] headerBytes = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
            // The offset is the serialized FileHeadInfo length, so the signal header starts right
            // where the first record ends.
            fileOperator.WriteHeadData(headInfoBytes.Length, headerBytes, 0, headerBytes.Length);
        }
        /// <summary>
        /// Restores a signal's header from an existing file, and leaves the signal unchanged if the
        /// FileHeadInfo cannot be parsed or its flag check fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadFileHeader(Signal signal, SourceDataOperator fileOperator)
        {
            if (signal == null || fileOperator == null)
            {
                return;
            }
            if (!signal.IsStoreData())
            {
                return;
            }
            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            int headInfoSize = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] headInfoBytes = new byte[headInfoSize];
            fileOperator.ReadHeadData(headInfoBytes, 0, headInfoBytes.Length);
            fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(headInfoBytes, 0, headInfoBytes.Length, fileHeadInfo.GetType()) as FileHeadInfo;
            if (fileHeadInfo == null || !fileHeadInfo.IsFlagCorrect())
            {
                return;
            }
            byte[] headerBytes = new byte[fileHeadInfo.GetSignalHeaderSize()];
            // The read offset is the marshalled FileHeadInfo size, which must equal the serialized
            // length used when the header was written, or the header bytes will be misaligned.
            fileOperator.ReadHeadData(headerBytes, Marshal.SizeOf(fileHeadInfo), headerBytes.Length);
            SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(headerBytes, 0, headerBytes.Length, signal.GetHeaderType());
            // A clone of the deserialized header is stored, not the object built from the file
            // bytes.
            signal.SetHeader(header.Clone());
        }
        /// <summary>
        /// Re-reads headers only for SIGNAL_TYPE_SAOAMP destination signals, matching the filter
        /// used when saving.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadFileHeader()
        {
            for (int num = 0; num < base.DesSignals.Count; num++)
            {
                if (base.DesSignals[num].GetSignalType() != SIGNAL_TYPE.SIGNAL_TYPE_SAOAMP)
                {
                    continue;
                }
                SourceDataOperator fileOperator = this.GetDataOperatorBaseDesSignal(base.DesSignals[num]);
                this.ReadFileHeader(base.DesSignals[num], fileOperator);
            }
        }
        /// <summary>
        /// Linear search over every SweptDesInfo and DesFile; the first serial-number match wins,
        /// and null means a null signal or no match.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SourceDataOperator GetDataOperatorBaseDesSignal(Signal desSignal)
        {
            if (desSignal == null)
            {
                return null;
            }
            string serialNumber = desSignal.GetSerialNumber();
            foreach (KeyValuePair<string, SweptDesInfo> current in this.m_DesOperators)
            {
                SweptDesInfo value = current.Value;
                foreach (DesFile current2 in value.m_DesOperator)
                {
                    if (current2.m_DesSignalSerialNumber == serialNumber)
                    {
                        return current2.m_TargetOperator;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Raises nBlockSize to a method-dependent minimum and never lowers it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            if (this.m_SweptAlgParam.DiscerningMethod != 0)
            {
                // With any non-zero DiscerningMethod the floor is a fixed 8192.
                if (nBlockSize < 8192)
                {
                    nBlockSize = 8192;
                }
            }
            else
            {
                // Truncates SpectrumLines times 2.56, so 800 lines give 2048, and a block of 1024
                // becomes 2048.
                int minCount = (int)(this.m_SweptAlgParam.SpectrumLines * 2.56);
                if (nBlockSize < minCount)
                {
                    nBlockSize = minCount;
                }
            }
        }
    }
}
