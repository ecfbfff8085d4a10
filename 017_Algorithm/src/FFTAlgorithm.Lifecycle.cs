/*
 * Saves, loads, clones and resets an FFT-based algorithm node and keeps its output signals' units
 * in step with the source signal. Saving and loading use child XML elements named FileName,
 * FileSuffix, FFTSel, FFTAlgParam and XML_ZOOMFFTFILENAME, and the base class handles its own part
 * afterwards. PrepareAlgModule sets up the averagers, the overlap wrappers and the window from
 * m_FFTSel and m_FFTAlgParam. Clone calls it once the settings have been copied. PrepareSample and
 * StopSample bracket a sampling run, opening and finalizing files on the algorithm returned by
 * GetSaveDataAlgorithm. Both PrepareAlgModule and PrepareSample zero the averaging-count signals.
 */
namespace Algorithm
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Xml;

    public partial class FFTAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Writes five named child elements, and then the base class appends its own.
        /// LoadDHAlgorithm looks up the same names, so renaming an element here stops saved files
        /// from loading these values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement newChild = null;
            newChild = node.OwnerDocument.CreateElement("FileName");
            newChild.InnerText = m_FileName;
            node.AppendChild(newChild);
            newChild = node.OwnerDocument.CreateElement("FileSuffix");
            newChild.InnerText = m_FileSuffix;
            node.AppendChild(newChild);
            newChild = node.OwnerDocument.CreateElement("FFTSel");
            m_FFTSel.Save(newChild);
            node.AppendChild(newChild);
            newChild = node.OwnerDocument.CreateElement("FFTAlgParam");
            m_FFTAlgParam.SaveAlgParam(newChild);
            node.AppendChild(newChild);
            newChild = node.OwnerDocument.CreateElement("XML_ZOOMFFTFILENAME");
            newChild.InnerText = m_ZoomFFTFileName;
            node.AppendChild(newChild);
            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// Every element is optional: if one is missing, the field keeps its current value. Lookups
        /// are by name, so the read order does not need to match the write order in SaveAlgorithm.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            XmlNode oNode = null;
            oNode = node.SelectSingleNode("FileSuffix");
            if (oNode != null)
            {
                m_FileSuffix = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("FileName");
            if (oNode != null)
            {
                m_FileName = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("FFTSel");
            if (oNode != null)
            {
                m_FFTSel.Load(oNode);
            }
            oNode = node.SelectSingleNode("FFTAlgParam");
            if (oNode != null)
            {
                m_FFTAlgParam.ReadAlgParam(oNode);
            }
            oNode = node.SelectSingleNode("XML_ZOOMFFTFILENAME");
            if (oNode != null)
            {
                m_ZoomFFTFileName = oNode.InnerText;
            }
            // The base class loads only after this class's own fields have been read.
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// The base Clone builds the copy, which is cast to FFTAlgorithm. The two parameter objects
        /// are copied through their own Clone methods rather than assigned, and the strings are
        /// assigned directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            FFTAlgorithm newFFTAlg = (FFTAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            newFFTAlg.m_FFTAlgParam = m_FFTAlgParam.Clone();
            newFFTAlg.m_FFTSel = m_FFTSel.Clone();
            newFFTAlg.m_FileName = m_FileName;
            newFFTAlg.m_FileSuffix = m_FileSuffix;
            newFFTAlg.m_ZoomFFTFileName = m_ZoomFFTFileName;
            // PrepareAlgModule reads m_FFTSel and m_FFTAlgParam, so it has to run after they are
            // copied. Because bDelFileData is false, no stored file is deleted before the copy's
            // file is created or opened in strDirectory.
            newFFTAlg.PrepareAlgModule(false, true);
            newFFTAlg.CreateOrOpenFile(strDirectory, bNew);
            return newFFTAlg;
        }

        /// <summary>
        /// The variable num starts at 1000 and is replaced by the first output signal's analysis
        /// frequency when there is one. It is used only for the window setup.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            float num = 1000f;
            WindowParam nowwinprop = null;
            if (m_DesSignals.Count > 0)
            {
                num = m_DesSignals[0].GetAnalysisFreq();
            }
            if (m_FFTSel.m_bAverage)
            {
                // When averaging is on, the averager takes the block size, average type and count,
                // and the wrapper uses the configured overlap. The wrapper's third argument is 10
                // online and 0 offline.
                m_CplxAverage.SetAttribute(GetAnalysisBlockSize(), m_FFTAlgParam.m_nAverageType, m_FFTAlgParam.m_nAverageCount);
                m_CplxAverage.ResetAverage();
                if (m_IsOnLineStatus)
                {
                    m_averagefftwrap.SetWrapInfo(GetAnalysisBlockSize(), m_FFTAlgParam.m_nOverlap, 10);
                }
                else
                {
                    m_averagefftwrap.SetWrapInfo(GetAnalysisBlockSize(), m_FFTAlgParam.m_nOverlap, 0);
                }
                // Zoom averaging is set up only offline and only when an output signal exists,
                // because its length comes from GetZoomFFTLen on the first signal.
                if (m_FFTSel.m_IsZoomFFT && (!m_IsOnLineStatus) && (m_DesSignals.Count > 0))
                {
                    m_ZoomFFTCplxAverage.SetAttribute(GetZoomFFTLen(m_DesSignals[0]), m_FFTAlgParam.m_nAverageType, m_FFTAlgParam.m_nAverageCount);
                    m_ZoomFFTCplxAverage.ResetAverage();
                    m_zoomfftwrap.SetWrapInfo(GetZoomFFTAnalysisBlockSize(), m_FFTAlgParam.m_nOverlap, 0);
                }
            }
            else
            {
                // When averaging is off, both averagers are cleared, overlap is 0, and the
                // wrapper's third argument is 1 online and 0 offline.
                m_CplxAverage.Clear();
                m_ZoomFFTCplxAverage.Clear();
                if (m_IsOnLineStatus)
                {
                    m_averagefftwrap.SetWrapInfo(GetAnalysisBlockSize(), 0, 1);
                }
                else
                {
                    m_averagefftwrap.SetWrapInfo(GetAnalysisBlockSize(), 0, 0);
                }
                if (m_FFTSel.m_IsZoomFFT && (!m_IsOnLineStatus))
                {
                    m_zoomfftwrap.SetWrapInfo(GetZoomFFTAnalysisBlockSize(), 0, 0);
                }
            }
            // The expected value is applied to both averagers in either mode.
            m_CplxAverage.SetExpValue(m_FFTAlgParam.m_expValue);
            m_ZoomFFTCplxAverage.SetExpValue(m_FFTAlgParam.m_expValue);
            // A user-defined window type is never passed on. A cloned window parameter set with
            // its type changed to Hanning is used instead, so m_FFTAlgParam itself stays
            // unchanged.
            if (m_FFTAlgParam.m_WindowParam.m_nWinType == WIN_TYPE.EUSERDEFINE)
            {
                nowwinprop = m_FFTAlgParam.m_WindowParam.Clone();
                nowwinprop.m_nWinType = WIN_TYPE.WIN_TYPE_HANNING;
                m_AddWindow.SetAttribute(nowwinprop, GetAnalysisBlockSize(), num);
            }
            else
            {
                m_AddWindow.SetAttribute(m_FFTAlgParam.m_WindowParam, GetAnalysisBlockSize(), num);
            }
            // Both wrappers are reset even when zoom FFT is off.
            m_averagefftwrap.ReSet();
            m_zoomfftwrap.ReSet();
            // File data is deleted only on request, and the zoom file only when zoom FFT is
            // enabled.
            if (bDelFileData)
            {
                m_DataOperator.DelFile();
                if (m_FFTSel.m_IsZoomFFT)
                {
                    m_ZoomFFTDataOperator.DelFile();
                }
            }
            ResetAveCountSignalAveCount();
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        /// <summary>
        /// Zeroes the count on this algorithm's averaging-count signal and, when an associated
        /// algorithm is set, on that algorithm's signal too.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetAveCountSignalAveCount()
        {
            ResetAveCountSignalAveCount(this);
            if (m_AssicateAlgorithm != null)
            {
                ResetAveCountSignalAveCount(m_AssicateAlgorithm as FFTAlgorithm);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetAveCountSignalAveCount(FFTAlgorithm alg)
        {
            // When the algorithm has no averaging-count signal, nothing is changed.
            Signal target = alg.GetFftAveCountSignal();
            if (target != null)
            {
                FFTAveCountSignal signal2 = target as FFTAveCountSignal;
                signal2.SetAveCount(0);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int NeedOneBlockBufferSize(ref int nTmpBufferSize)
        {
            // Adds GetAnalysisBlockSize() * 4 * 7 to the running total before the base class adds
            // its own share. For example, a block size of 1024 adds 28672.
            nTmpBufferSize += GetAnalysisBlockSize() * 0x4 * 7;
            return base.NeedOneBlockBufferSize(ref nTmpBufferSize);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            FFTAlgorithm assfftalg = null;
            // Base preparation runs first, and then degStartTime restarts at zero.
            base.PrepareSample(sampleinfo);
            this.degStartTime = 0.0;
            // The saving algorithm opens its fast-save file, mapped with
            // sampleinfo.m_NumberOfBytesToMap bytes. This step is skipped when that algorithm is
            // not an FFTAlgorithm.
            assfftalg = GetSaveDataAlgorithm(false) as FFTAlgorithm;
            if (assfftalg != null)
            {
                assfftalg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
            // Follows the same split as PrepareAlgModule: clear when not averaging, reset when
            // averaging. The zoom wrapper and averager are touched only offline with zoom FFT
            // enabled.
            if (!m_FFTSel.m_bAverage)
            {
                m_CplxAverage.Clear();
            }
            else
            {
                m_CplxAverage.ResetAverage();
            }
            m_averagefftwrap.ReSet();
            if (m_FFTSel.m_IsZoomFFT && (!m_IsOnLineStatus))
            {
                m_zoomfftwrap.ReSet();
                if (!m_FFTSel.m_bAverage)
                {
                    this.m_ZoomFFTCplxAverage.Clear();
                }
                else
                {
                    this.m_ZoomFFTCplxAverage.ResetAverage();
                }
            }
            this.ResetAveCountSignalAveCount();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // With storing on, the file in m_AlgDir is created or opened with bNew true; otherwise
            // the data files are deleted. Neither argument is read.
            if (IsStore())
            {
                CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                m_DataOperator.DelFile();
                if (m_FFTSel.m_IsZoomFFT)
                {
                    m_ZoomFFTDataOperator.DelFile();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void StopSample()
        {
            // Finalizes the run on the saving algorithm by resetting its averager and updating its
            // file length. The zoom file length is updated only when zoom FFT is enabled.
            FFTAlgorithm assfftalg = GetSaveDataAlgorithm(false) as FFTAlgorithm;
            if (assfftalg != null)
            {
                assfftalg.m_CplxAverage.ResetAverage();
                assfftalg.m_DataOperator.ModifyFileLength();
                if (m_FFTSel.m_IsZoomFFT)
                {
                    m_ZoomFFTDataOperator.ModifyFileLength();
                }
            }
            // Both spectrum buffers are replaced by empty arrays once sampling stops.
            m_aSpec = new fcomplex[0];
            m_aSpecZoomFFT = new fcomplex[0];
            base.StopSample();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetFileOperatorCount()
        {
            return 1;
        }

        /// <summary>
        /// Maps a type code to a factory: 0xb creates an FFT signal, 0xc an averaged FFT signal,
        /// 0x9e an averaging-count signal, and 0xb0 a zoom FFT signal using the current averaging
        /// flag. Any other code returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Signal CreateSignal(int _type)
        {
            Signal signal = null;
            switch (_type)
            {
                case 0xb:
                    signal = CreateFFTSignal(null, 0);
                    break;
                case 0xc:
                    signal = CreateAveFFTSignal(null, 0);
                    break;
                case 0x9e:
                    signal = CreateFFTAveCountSignal(null);
                    break;
                case 0xb0:
                    signal = CreateZoomFFTSignal(null, 0, m_FFTSel.m_bAverage);
                    break;
            }
            return signal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void signal_EventUnitChanged(object sender, SignalInfoChangeEventArgs e)
        {
            // Events without a changed signal are ignored.
            if (e.datachangesignal == null)
            {
                return;
            }
            int i = 0;
            // For each FFT, averaged FFT or zoom FFT output, GetSignalUnit derives the unit from
            // the signal's FFT attribute type, the configured spectrum type and the source's new
            // unit. Outputs of any other type are left alone.
            while (i < DesSignals.Count)
            {
                if (DesSignals[i].GetSignalType() == 0xb)
                {
                    FFTSignal signal = DesSignals[i] as FFTSignal;
                    if (signal != null)
                    {
                        string fFTUnit = GetSignalUnit(signal.GetFFTAttri().m_nType, m_FFTAlgParam.m_nSpectrumType, e.datachangesignal.GetUnit());
                        signal.SetFFTUnit(fFTUnit);
                    }
                }
                else if (DesSignals[i].GetSignalType() == 0xc)
                {
                    AverageFFTSignal signal2 = DesSignals[i] as AverageFFTSignal;
                    if (signal2 != null)
                    {
                        string str2 = GetSignalUnit(signal2.GetFFTAttri().m_nType, m_FFTAlgParam.m_nSpectrumType, e.datachangesignal.GetUnit());
                        // Averaged FFT signals take the unit through SetUnit, while the other two
                        // kinds use SetFFTUnit.
                        signal2.SetUnit(str2);
                    }
                }
                else if (DesSignals[i].GetSignalType() == 0xb0)
                {
                    ZoomFFTSignal signal3 = DesSignals[i] as ZoomFFTSignal;
                    if (signal3 != null)
                    {
                        string str3 = GetSignalUnit(signal3.GetFFTAttri().m_nType, m_FFTAlgParam.m_nSpectrumType, e.datachangesignal.GetUnit());
                        signal3.SetFFTUnit(str3);
                    }
                }
                i++;
            }
        }
    }
}
