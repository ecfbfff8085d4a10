/*
 * Drives one calculation for an SPW group by handing the numeric work to an ISubAlgorithm strategy
 * chosen from a measurement-way number, while this class validates parameters, rebuilds output
 * files and signals, and notifies results. Caculate runs a fixed order: CheckValid, ResetOutput,
 * PrepareAlgModule, CreateOrOpenFile (offline only), then the strategy's Execute, and shows any
 * error text in a message box. The outputFiles array is allocated by the strategy's
 * InitOutputFiles and then shared by the close, delete, clear and file-creation paths. All
 * parameters come from the parent group, which must be an SPWGroup for GroupParameters to be
 * non-null.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows;


using ObdeVio;

#endregion


using CommonControl;
namespace Algorithm
{
    ///<summary>
    /// Aoustic Power and Sound Intensity Module Implement Class.
    ///</summary>
    public class SPWAlgorithm : DHAlgorithm
    {        
        /// <summary>
        /// Strategy set by ChangeSubAlgo; the delegating methods below test it for null before use,
        /// and Caculate ends silently when it is null.
        /// </summary>
        private ISubAlgorithm subAlgoImpl;
        /// <summary>
        /// Output file operators allocated by the strategy's InitOutputFiles through a ref
        /// argument; null until ResetOutput or LoadDHAlgorithm has run, which is why the close,
        /// delete, clear and create paths test it first.
        /// </summary>
        private SourceDataOperator[] outputFiles;

        /// <summary>
        /// this is a place holder method for our UI to use as binding target.
        /// so DO NOT change it's signature.
        /// </summary>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Empty body: a data-change event delivered here starts no work, so results are
            // produced only by calling Caculate.
            ;
        }
        
        /// <summary>
        /// begin calculating the power and sound intensity
        /// </summary>
        public void Caculate()
        {
            //the default error string.
            //all the function called in the following code will return an error.msg
            //in that case.
            string error = "unknown error";

            // Any exception shows whatever error text has been set so far (the default if none)
            // and writes the full exception text to the error log.
            try
            {
                // Without a strategy there is nothing to run, so the call ends with no message at
                // all.
                if (subAlgoImpl == null) return;

                // FJudgeRows is emptied at the start of every run, before validation.
                GroupParameters.FJudgeRows.Clear();

                //1. to judge whether the input parameters are valid.                
                var feedBack=CheckValid(ref error);
                // CheckValid has already put a localized message into error; outputs have not been
                // reset yet, so the results of the previous run stay in place.
                if (!feedBack)
                {
                    MessageBox.Show(error);
                    return;
                }

                //2. do some prepare work.
                //reset the output.
                ResetOutput();
                // With bDelFileData true the override clears the data of every output file, then
                // passes both flags on to the base preparation.
                PrepareAlgModule(true, true);

                //Create or Open the signal file
                if (!m_IsOnLineStatus)
                {
                    // Offline only: files are created in the algorithm directory; the override
                    // forwards to the strategy only when outputFiles exists, which ResetOutput has
                    // just ensured when a strategy is set.
                    CreateOrOpenFile(m_AlgDir, true);
                    base.SetAlgSignalStatus(1);
                }

                //3. call the sub implementation Execute method.
                var power = m_AssicateAlgorithm == null ? this : m_AssicateAlgorithm as SPWAlgorithm;
                // Output files are taken from the associated algorithm when m_AssicateAlgorithm is
                // set, otherwise from this instance; the sample frequency comes from the first
                // source signal, so at least one source signal must be linked.
                feedBack = subAlgoImpl.Execute(m_SourceSignals,
                        m_DesSignals, power.outputFiles,
                        GroupParameters, m_SourceSignals[0].GetSampleFreq(), ref error);

                // On a strategy failure the destination signals are not notified and no completion
                // message appears.
                if (!feedBack)
                {
                    MessageBox.Show(error);
                    return;
                }

                //since we always assume the calculate is done one time,
                //that's different with other algorithm types.
                //,so when the Execute calculate is done, we must
                //fire the CalculatedDataChanged to act as notification
                //that's the way we used always used, and it will reduce unnecessay
                //calculation.                
                for (int i = 0; i < m_DesSignals.Count; i++)
                {
                    // Each destination signal raises its data-changed event once, after the whole
                    // calculation, instead of once per computed block.
                    m_DesSignals[i].FireDataChangedEvent(false);
                }

                // Localized completion message, shown only after every destination signal has been
                // notified.
                MessageBox.Show(MultiLanguage.GetText(1004));
            }
            catch (Exception err)
            {
                MessageBox.Show(error);
                Utility.WriteLog(err.ToString(), Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// Replaces the strategy by measurement way: 1 gives SPProjectAlogImpl, 2
        /// SPSimpletAlogImpl, 3 SPPrecisionAlgoImpl, 4 SIDiscretedAlgoImpl and 5
        /// SIContinousAlgoImpl; any other value throws NotSupportedException and leaves the
        /// previous strategy in place.
        /// </summary>
        public void ChangeSubAlgo(int mesureWay, int surfaceOrPath)
        {
            if (1 == mesureWay)
            {
                subAlgoImpl = new SPProjectAlogImpl();
            }
            else if (2 == mesureWay)
            {
                subAlgoImpl = new SPSimpletAlogImpl();
            }
            else if (3 == mesureWay)
            {
                subAlgoImpl = new SPPrecisionAlgoImpl();
            }
            else if (4 == mesureWay)
            {
                subAlgoImpl = new SIDiscretedAlgoImpl();
            }
            else if (5 == mesureWay)
            {
                subAlgoImpl = new SIContinousAlgoImpl();
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Returns false with a localized message in error at the first failing check, in this
        /// order: non-zero item count, serial list length equal to the count, every serial found
        /// among source signals, the same two checks for background noise when needed, every serial
        /// signal holding at least one analysis block, and for way 5 every scan count equal to 2.
        /// </summary>
        private bool CheckValid(ref string error)
        {
            if (GroupParameters.InputItemsCount == 0)
            {
                error = MultiLanguage.GetText(357);
                return false;
            }

            // SerialNumberSet is a ';'-separated list with one entry per input item; "a;b;c" with
            // InputItemsCount 3 passes, while "a;b;c;" splits into four entries, the last one
            // empty, and fails the length check.
            var serias = GroupParameters.SerialNumberSet.Split(new char[] { ';' });
            if (serias.Length != GroupParameters.InputItemsCount)
            {
                error = MultiLanguage.GetText(357);
                return false;
            }

            foreach (var serial in serias)
            {
                // An empty entry such as the middle one of "a;;b" fails here even when the entry
                // count matches.
                if (string.IsNullOrEmpty(serial) || (SPWHelper.Find(m_SourceSignals, serial) == null))
                {
                    error = MultiLanguage.GetText(18501);
                    return false;
                }
            }

            // Background noise signals are required when noise correction is applied with mode 2,
            // and always for measurement ways 3 and 4 whatever the flag says.
            var needBackgroudNoise = GroupParameters.ApplyBackgroundNoise &&
                  GroupParameters.BackgroundNoiseMode == 2;

            needBackgroudNoise = needBackgroudNoise
                                || (GroupParameters.MesureWayID == 3)
                                || (GroupParameters.MesureWayID == 4);

            if (needBackgroudNoise)
            {
                // Same ';' format and one-entry-per-item rule as the serial list, with each entry
                // resolved against the source signals.
                var nuiseArrays = GroupParameters.BackgroudNoiseSet.Split(new char[] { ';' });
                if (nuiseArrays.Length != GroupParameters.InputItemsCount)
                {
                    error = MultiLanguage.GetText(357);
                    return false;
                }

                foreach (var noise in nuiseArrays)
                {
                    if (string.IsNullOrEmpty(noise) || (SPWHelper.Find(m_SourceSignals, noise) == null))
                    {
                        error = MultiLanguage.GetText(18501);
                        return false;
                    }
                }
            }

            // Find cannot fail here because the first loop already returned on any serial it could
            // not resolve; a signal with fewer samples than AnlysisBlockSize fails, e.g. 1000
            // samples against a block of 2048.
            foreach (var series in serias)
            {
                var signal = SPWHelper.Find(m_SourceSignals, series);
                if (signal.GetTotalDataCount() < GroupParameters.AnlysisBlockSize)
                {
                    error = MultiLanguage.GetText(8215);
                    return false;
                }
            }

            if (GroupParameters.MesureWayID == 5)
            {
                // Each entry returned by GetScanCount must be exactly 2; counts {2, 2, 3} fail on
                // the third entry.
                var counts = SPWHelper.GetScanCount(GroupParameters);
                for (int i = 0; i < counts.Count; i++)
                {
                    var c = counts[i];
                    if (c != 2)
                    {
                        error = MultiLanguage.GetText(8217);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Rebuilds outputs from scratch: deletes the output files, lets the strategy allocate new
        /// file operators, clears the signal types and destination signals, has the strategy create
        /// new destination signals and then initialises each one; does nothing without a strategy.
        /// </summary>
        private void ResetOutput()
        {
            if (subAlgoImpl != null)
            {
                DelAllFile();
                subAlgoImpl.InitOutputFiles(m_FileName, GroupParameters, ref outputFiles);
                // The type list is emptied here and passed to InitOutputSignals together with the
                // emptied destination list.
                m_ExistSignalTypes.Clear();
                DeleteAllDesSignal();
                subAlgoImpl.InitOutputSignals(m_SourceSignals, m_ExistSignalTypes, m_DesSignals,
                   m_FileName, GroupParameters);

                foreach (var item in m_DesSignals)
                {
                    // Base header fields are applied first and the strategy's second, through the
                    // override further down.
                    InitAttriAndHeader(item);
                    InitSignal(item);

                    //set ouline status
                    item.SetOnLineStatus(m_IsOnLineStatus);

                    //保存信号属性有效性: 模块初始化时，应输入设置了sensitive freqency response file,根据此文件设频率范围参数
                    CheckAllSignalValid();
                }
            }
        }
        
        #region constructor
        ///<summary>
        ///Contructor of SPWAlgorithm 
        ///</summary>
        public SPWAlgorithm()
        {
            // Algorithm type 1 and a new GUID as base file name; SaveAlgorithm persists this name
            // and Clone copies it.
            m_AlgorithmType = 1;
            //uuid
            m_FileName = Guid.NewGuid().ToString();

            // Four signal type codes registered at construction; ResetOutput clears this list
            // before the strategy rebuilds outputs.
            m_ExistSignalTypes.Add(112);
            m_ExistSignalTypes.Add(113);
            m_ExistSignalTypes.Add(114);
            m_ExistSignalTypes.Add(115);

            // Measurement way 1 is selected so a strategy exists before any parameters are loaded;
            // LoadDHAlgorithm replaces it using the saved measurement way.
            ChangeSubAlgo(1, 1);
        }

        /// <summary>
        /// Null when there is no parent group or the parent is not an SPWGroup.
        /// </summary>
        private SPWGroupParameters GroupParameters
        {
            get
            {
                var group = m_ParentGroup as SPWGroup;
                if (group != null)
                {
                    return group.Parameters;
                }
                return null;
            }
        }
        #endregion


        #region ILink Interface
        /// <summary>
        /// Set Source Signal
        /// </summary>
        public void LinkSignal(List<Signal> Sourcesignal)
        {
            // A null list leaves the current sources untouched; any other list replaces all
            // sources, added in list order.
            if (Sourcesignal == null)
                return;
            DeleteAllSourceSignal();
            foreach (Signal signal in Sourcesignal)
            {
                AddSourceSignal(signal);
            }
        }
        #endregion

        /// <summary>
        /// Creates the signal through the strategy with the current parameters and file name,
        /// initialises it and adds it to the destinations; returns null when no strategy is set.
        /// </summary>
        public override Signal CreateSignal(int signaltype)
        {
            Signal ret = null;
            if (subAlgoImpl != null)
            {
                ret = subAlgoImpl.CreateSignal(signaltype,
                    GroupParameters,
                    m_FileName);
                InitSignal(ret);
                AddDesSignal(ret);
            }
            return ret;
        }

        protected override void InitAttriAndHeader(Signal signal)
        {
            base.InitAttriAndHeader(signal);
            // Strategy header fields are applied only when both a strategy and group parameters
            // exist.
            if (subAlgoImpl != null && GroupParameters != null)
            {
                subAlgoImpl.InitAttriAndHeader(signal, GroupParameters);
            }
        }

        /// <summary>
        /// Close SourceDataOperator File
        /// </summary>
        public override  void CloseFile()
        {
            // Base files are closed first, then every output file operator.
            base.CloseFile();

            if (outputFiles != null)
            {
                Array.ForEach(outputFiles,item=> item.CloseFile());
            }
        }

        /// <summary>
        /// del SourceDataOperator File
        /// </summary>
        public override void DelAllFile()
        {
            // Output files are deleted before the base deletes its own files, the reverse of the
            // order used by CloseFile.
            if (outputFiles != null)
            {
                Array.ForEach(outputFiles, item=>item.DelFile());                
            }

            base.DelAllFile();
        }

        /// <summary>
        /// Forwards to the strategy only when output files exist, passing the base instant block
        /// size and sample frequency along with the destination signals.
        /// </summary>
        protected override void CreateOrOpenFile(string strDir, bool bCreate)
        {
            if (subAlgoImpl != null && outputFiles!=null)
            {
                subAlgoImpl.CreateOrOpenFile(strDir, bCreate,
                    GroupParameters, m_FileName,
                    m_DesSignals, outputFiles,
                    m_SampleDataCollect, GetInstantBlockSize(), GetSampleFreq());
            }
        }

        /// <summary>
        /// For each destination whose serial number is in the list, saving on makes the strategy
        /// create output files and saving off deletes every output file; the file action covers all
        /// output files and repeats once for each matching destination.
        /// </summary>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            for (int i = 0; (i < DesSignals.Count); ++i)
            {
                if (lstSignalSerialNumber.Contains(DesSignals[i].GetSerialNumber()))
                {
                    if (bSaveFile)
                    {
                        if (subAlgoImpl != null)
                        {
                            subAlgoImpl.CreateOrOpenFile(m_AlgDir, true,
                                GroupParameters, m_FileName,
                                m_DesSignals, outputFiles,
                                m_SampleDataCollect, GetInstantBlockSize(), GetSampleFreq());
                        }
                    }
                    else 
                    {
                        Array.ForEach(outputFiles, item=>item.DelFile());                        
                    }
                }
            }
        }

        /// <summary>
        /// Save SPWAlg Status to XML
        /// </summary>
        /// <param name="node"></param>
        public override void SaveAlgorithm(System.Xml.XmlElement node)
        {
            // FileName and FileSuffix child elements are written before the base appends its own
            // data; LoadDHAlgorithm reads them back by the same element names.
            System.Xml.XmlElement nodeFileName = node.OwnerDocument.CreateElement("FileName");
            nodeFileName.InnerText = m_FileName;
            node.AppendChild(nodeFileName);

            nodeFileName = node.OwnerDocument.CreateElement("FileSuffix");
            nodeFileName.InnerText = m_FileSuffix;
            node.AppendChild(nodeFileName);

            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// Load SPWAlg from XNML Node
        /// </summary>
        /// <param name="node"></param>
        public override void LoadDHAlgorithm(System.Xml.XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // A missing element keeps the current value, e.g. the GUID set by the constructor.
            System.Xml.XmlNode FileName = node.SelectSingleNode("FileName");
            if (FileName != null)
            {
                m_FileName = FileName.InnerText;
            }
            FileName = node.SelectSingleNode("FileSuffix");
            if (FileName != null)
            {
                m_FileSuffix = FileName.InnerText;
            }

            // The parent must already be an SPWGroup with parameters here; the strategy and its
            // output file operators are rebuilt before the base load runs.
            ChangeSubAlgo(GroupParameters.MesureWayID, GroupParameters.SurfaceOrPathID);

            if (subAlgoImpl != null)
            {
                subAlgoImpl.InitOutputFiles(m_FileName, GroupParameters, ref outputFiles);
            }

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// Clone of the signal
        /// </summary>
        /// <param name="cloneParentGroup"></param>
        /// <returns></returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The clone shares this instance's file name, keeps its file data (bDelFileData false)
            // while passing bResetSignal true, and then creates or opens its files in the target
            // directory.
            SPWAlgorithm algo = (SPWAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            algo.m_FileName = this.m_FileName;
            algo.PrepareAlgModule(false, true);
            algo.CreateOrOpenFile(strDirectory, bNew);
            return algo;
        }

        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Output file data is cleared only when bDelFileData is true and files exist; the base
            // preparation runs in either case.
            if (bDelFileData && outputFiles != null)
            {
                Array.ForEach(outputFiles, item => item.ClearData());
            }

            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        /// <summary>
        /// 设置重算状态（所有算法模块，都被设为重算状态）
        /// </summary>
        public void FireAllParamSignalFileReset()
        {
            base.AllParamSignalFileReset();
        }
    }
}
