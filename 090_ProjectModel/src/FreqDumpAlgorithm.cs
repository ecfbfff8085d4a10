/*
 * Computes a dump coefficient and its frequency from the samples between the two chart cursors of
 * one linked source signal, and stores them on a single output FreqDumpSignal. LinkSourceSignal
 * replaces any previous source and output, and creates the output from the source's name and
 * colour. On each source data change, UpdateDataSource queries the chart through the chat object
 * with one reused QueryCommand. It calls CalData to read the block between the cursors and pass it
 * to the native calculation, then writes result, frequency and digit count into the output's
 * attributes and fires its change event. The chat field must be set before any update arrives.
 */
using System;
using System.Linq;
using Algorithm;
using Display;
using System.Xml;

namespace ProjectModel
{
    public class FreqDumpAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// One command object is reused for every chart query, and each Query call overwrites
        /// m_wParam, so each answer must be read before the next query is sent.
        /// </summary>
        protected QueryCommand queryCommand = new QueryCommand(18);
        private object locker = new object();
        public Chat chat;

        #region Algorithm Overrides

        /// <summary>
        /// After the base copy, the clone is prepared with bDelFileData false and bResetSignal
        /// true.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            FreqDumpAlgorithm freqDumpAlgorithm = (FreqDumpAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            freqDumpAlgorithm.PrepareAlgModule(false, true);
            return freqDumpAlgorithm;
        }

        /// <summary>
        /// Only the dump type produces a signal, and any other type returns null. The signal made
        /// here has no input, so no name or colour is copied into it.
        /// </summary>
        public override Signal CreateSignal(int type)
        {
            Signal signal = null;
            switch (type)
            {
                case FreqDumpDefine.Signal_Type_Dump:
                    {
                        signal = CreateDumpSignal(null);
                    }
                    break;
            }

            return signal;
        }

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            XmlNode ndDump = node.SelectSingleNode(FreqDumpDefine.Xml_DumpParam);
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// Writes an empty DumpParam marker element ahead of the base algorithm content.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement ndMain = node.OwnerDocument.CreateElement(FreqDumpDefine.Xml_DumpParam);
            node.AppendChild(ndMain);

            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// A FreqDumpSignal already sets its attribute and header types in its constructor, so the
        /// base initialisation runs only for other signals.
        /// </summary>
        protected override void InitAttriAndHeader(Signal signal)
        {
            var freqDumpSignal = signal as FreqDumpSignal;
            if (freqDumpSignal != null)
            {
                return;
            }

            base.InitAttriAndHeader(signal);
        }
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            foreach (Signal src in DesSignals)
            {               
            }
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }
        #endregion

        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (args == null || args.datachangesignal == null) return;

            // Any exception from the queries or the calculation is caught, and the output's change
            // event is then not fired for that update.
            try
            {
                // Takes the first output signal whose attribute carries the dump type code.
                FreqDumpSignal dumpSignal = this.GetDump(FreqDumpDefine.Signal_Type_Dump);

                queryCommand.m_OperateID = QUERY_ID.OPERATE_QUERY_CURSORTYPE;
                this.chat.Query(queryCommand);
                int curveCount = (int)queryCommand.m_wParam;
                float fltResult;
                float fltFreq;
                // A result is computed only when the chart has the double cursor (type 2); otherwise
                // both values become -1, which the display shows as "--".
                if (curveCount == 2)
                {
                    CalData(args.datachangesignal, out fltResult, out fltFreq);
                }
                else
                {
                    fltResult = fltFreq = -1;
                }

                FreqDumpAttri dump = dumpSignal.GetDumpAttri();
                dump.CalResult = fltResult;
                dump.Freq = fltFreq;

                queryCommand.m_OperateID = QUERY_ID.OPERATE_QUERY_Y_DIGITS;
                this.chat.Query(queryCommand);
                // The Y digits query supplies the decimal count used for formatting.
                dump.Digits = (int)queryCommand.m_wParam;

                // Fired only after all three values are set, so a listener reads one consistent
                // update.
                dumpSignal.FireDataChangedEvent(false);
            }
            catch (System.Exception ex)
            {
            }

        }

        /// <summary>
        /// Reads the samples between the two cursors from the block the chart is showing and runs
        /// the native dump calculation on them. It returns the result as a percentage together with
        /// its frequency, or 0 for both when there are fewer than two cursors or no samples.
        /// </summary>
        private void CalData(Signal signal, out float fltResult, out float fltFreq)
        {
            queryCommand.m_OperateID = QUERY_ID.OPERATE_GET_CURSORVALUE;
            this.chat.Query(queryCommand);
            CURSOR cursor = (CURSOR)queryCommand.m_wParam;
            // Fewer than two cursors gives 0 for both values, not the -1 of the cursor type check.
            if (cursor.GetCursorCount() >= 2)
            {
                queryCommand.m_OperateID = QUERY_ID.OPERATE_QUERY_POSITION;
                this.chat.Query(queryCommand);
                Position position = (Position)queryCommand.m_wParam;
                long screenStart = position.ScreenStartPos;
                // Cursor positions are screen-relative, so adding the screen start gives buffer
                // positions, with the lower cursor first. For example, cursors at 40 and 10 with a
                // screen start of 100 give startPos 110 and endPos 140, and 31 samples are read
                // with both ends included.
                long startPos = (int)Math.Min(cursor.GetCursorPos(0), cursor.GetCursorPos(1)) + screenStart;
                long endPos = (int)Math.Max(cursor.GetCursorPos(0), cursor.GetCursorPos(1)) + screenStart;

                float[] pYdata = null;
                float[] pXdata = null;
                signal.ReadBlockDataFromBuffer(position.BlockIndex, (int)startPos, (int)(endPos - startPos + 1), ref pXdata, ref pYdata);

                // The Y-axis type query is set up here but is only sent when there is data to
                // process.
                queryCommand.m_OperateID = QUERY_ID.OPERATE_QUERY_YTYPE;
                fltResult = 0;
                fltFreq = 0;

                if (pYdata.Length > 0)
                {
                    this.chat.Query(queryCommand);
                    if (pXdata != null)
                    {
                        // In dB mode each X value is floored at 1e-6 and converted with 20·log10,
                        // so 0.5 becomes about -6.02 and 0 becomes -120.
                        if ((AXIS_Y_TYPE)queryCommand.m_wParam == AXIS_Y_TYPE.AXIS_YTYPE_DB)
                        {
                            for (int i = 0; i < pXdata.Length; i++)
                            {
                                if (pXdata[i] < 1e-6)
                                {
                                    pXdata[i] = 1e-6f;
                                }
                                pXdata[i] = (float)(20 * Math.Log10(pXdata[i]));
                            }
                        }
                    }
                    // The arguments are positional: the Y array goes first, the X array second,
                    // and the Y length is the count.
                    FreqDumpCal.CalcDump((AXIS_Y_TYPE)queryCommand.m_wParam == AXIS_Y_TYPE.AXIS_YTYPE_DB, pYdata, pXdata, pYdata.Length, out fltResult, out fltFreq);

                    // Scaled by 100 because the control appends "%", so a result of 0.035 is shown
                    // as 3.5.
                    fltResult *= 100;
                }
            }
            else
            {
                fltResult = fltFreq = 0;
            }
        }

        // 组添加信号时连接源信号，返回目标信号
        public override System.Collections.Generic.List<Signal> LinkSignal(params Signal[] sourceSignal)
        {
            // Only the first source is linked, and any further arguments are ignored.
            LinkSourceSignal(sourceSignal[0]);
            return DesSignals;
        }

        public Signal LinkSourceSignal(Signal sourcesignal)
        {
            Signal signal = null;
            if (sourcesignal == null) return signal;

           
            // Existing sources and outputs are removed first, so after linking the algorithm holds
            // this one source.
            DeleteAllSourceSignal();
            DeleteAllDesSignal();
            AddSourceSignal(sourcesignal);

            if (DesSignals.Count == 0)
            {
                // The output takes the source's name and colour and is initialised from it.
                signal = CreateDumpSignal(sourcesignal);
            }
            signal.GetAttri().m_IsRealTime = true;
            signal.SetSignalStatus(SignalAttri.SIGNAL_STATUS_ON);

            // When the source is invalid, the output signal is marked with an error validity
            // state.
            if (!sourcesignal.IsSignalValid())
            {
                DesSignals[0].SetValid(SignalAttri.SIGNAL_VALID_ERROR);
            }
            
            return signal;
        }

        #region Signal Impl
        /// <summary>
        /// Creates an output signal and, when an input is given, copies its name, colour and
        /// initial state. It then runs attribute, header and signal initialisation and registers
        /// the signal as an output of this algorithm.
        /// </summary>
        protected FreqDumpSignal CreateDumpSignal(Signal inputSignal)
        {
            FreqDumpSignal signal = new FreqDumpSignal();
            if (inputSignal != null)
            {
                signal.ChangeSignalName(inputSignal.GetName());
                signal.SetColor(inputSignal.GetColor());
                signal.InitSignal(inputSignal);
            }
            InitAttriAndHeader(signal);
            InitSignal(signal);
            AddDesSignal(signal);
            return signal;
        }

        private FreqDumpSignal GetDump(int nType)
        {
            // Returns null when no output signal of the requested type exists.
            Signal stat = DesSignals.Find(F => (F is FreqDumpSignal) && ((F as FreqDumpSignal).GetAttri().m_SignalType == nType));
            return stat as FreqDumpSignal;
        }
        #endregion

        /// <summary>
        /// Each source change made through these helpers is followed by AllParamSignalFileReset.
        /// </summary>
        private void AddStakeSourceSinal(Signal signal)
        {
            AddSourceSignal(signal);

            AllParamSignalFileReset();
        }
        private void DeleteStakeSourceSignal(Signal signal)
        {
            DeleteSourceSignal(signal);

            AllParamSignalFileReset();
        }

    }
}
