/*
 * Links one source signal to a single GeneSignal destination and recomputes that destination
 * whenever source data changes. UpdateDataSource gets the samples between the two chart cursors
 * through GetDoubleCursorData. CalData passes them to CalFreqGene.Cal in auto-dB mode. The value,
 * peak frequency and display digits are stored in the signal's GeneAttri, then its change event
 * fires. All chart queries share one queryCommand: its operation id is switched before each call
 * and m_wParam is read right after. chat must therefore be assigned before any update, and calls
 * must not interleave.
 */
using System;
using System.Linq;
using System.Xml;
using Algorithm;
using Display;
using ObdeVio;

namespace ProjectModel
{
    /// <summary>
    /// 变质基因算法
    /// </summary>
    public class GeneAlgorithm: DHAlgorithm
    {
        protected QueryCommand queryCommand = new QueryCommand(QUERY_ID.OPERATE_QUERY_CURSORTYPE);
        object locker = new object(); // 锁
        public Display.Chat chat;

        #region 保存加载 参数定义
        /// <summary>
        /// 克隆
        /// </summary>
        /// <param name="bNew"></param>
        /// <param name="strDirectory"></param>
        /// <returns></returns>
        public override DHAlgorithm Clone(Algorithm.Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The clone is re-prepared at once with PrepareAlgModule(false, true) before it is
            // returned.
            GeneAlgorithm clone = (GeneAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            clone.PrepareAlgModule(false, true);
            return clone;
        }

        /// <summary>
        /// 创建通道
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override Signal CreateSignal(int type)
        {
            // Only the gene type yields a signal; any other type returns null.
            Signal signal = null;
            switch (type)
            {
                case SpoilageGeneDefine.Signal_Type_Gene:
                    signal = CreateGeneSignal(null);
                    break;
                default:
                    break;
            }
            return signal;
        }

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            node.SelectSingleNode(SpoilageGeneDefine.Xml_GeneParam);
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        public override void SaveAlgorithm(XmlElement node)
        {
            // An empty GeneParam element is appended before the base class writes its own data.
            XmlElement nodeParam = node.OwnerDocument.CreateElement(SpoilageGeneDefine.Xml_GeneParam);
            node.AppendChild(nodeParam);
            base.SaveAlgorithm(node);
        }

        #endregion

        /// <summary>
        /// 初始化属性和通道文件头
        /// </summary>
        /// <param name="signal"></param>
        protected override void InitAttriAndHeader(Signal signal)
        {
            // Gene signals keep the attribute and header built in their constructor; base
            // initialisation is skipped only for them.
            GeneSignal geneSig = signal as GeneSignal;
            if (geneSig != null)
            {
                return;
            }
            base.InitAttriAndHeader(signal);
        }


        /// <summary>
        /// 准备算法模块
        /// </summary>
        /// <param name="bDelFileData"></param>
        /// <param name="bResetSignal"></param>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            foreach (Signal item in DesSignals)
            {
            }
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        /// <summary>
        /// 通道数据变换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (args == null || args.datachangesignal == null)
            {
                return;
            }
            try
            {
                // If no gene destination exists, this is null; the first use below then throws,
                // and the catch leaves everything unchanged.
                GeneSignal signal = GetGene(SpoilageGeneDefine.Signal_Type_Gene);


                // 计算数据
                queryCommand.m_OperateID = QUERY_ID.OPERATE_QUERY_DBVALUE;
                chat.Query(queryCommand);
                float fltDB = (float)(double)queryCommand.m_wParam;

                float geneValue;
                float freq;
                CalData(out geneValue, out freq);

                // 赋值
                queryCommand.m_OperateID = QUERY_ID.OPERATE_QUERY_Y_DIGITS;
                // Reuses the shared command; m_wParam now holds the digit count read below.
                chat.Query(queryCommand);

                GeneAttri att = signal.GetGeneAttri();
                att.CalResult = geneValue;
                att.Freq = freq;
                att.Digits = (int)queryCommand.m_wParam;

                // The change event fires only after all three attribute values are set.
                signal.FireDataChangedEvent(false);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 获取双光标数据
        /// </summary>
        /// <param name="yValue"></param>
        /// <param name="xValue"></param>
        /// <returns></returns>
        public bool GetDoubleCursorData(out float[] yValue, out float[] xValue)
        {
            yValue = null;
            xValue = null;
            bool bRet = false;
            // Only the first source signal is read.
            if (SourceSignals.Count > 0)
            {
                Signal signal = SourceSignals[0];
                queryCommand.m_OperateID = QUERY_ID.OPERATE_GET_CURSORVALUE;
                chat.Query(queryCommand);
                CURSOR cursor = (CURSOR)queryCommand.m_wParam;
                // Exactly two cursors are required; any other count leaves both outputs null and
                // returns false.
                if (cursor.GetCursorCount() == 2) // 必须是双光标
                {
                    // 获取当前间隙
                    queryCommand.m_OperateID = QUERY_ID.OPERATE_QUERY_POSITION;
                    chat.Query(queryCommand);
                    Position pos = (Position)queryCommand.m_wParam;
                    long lastBlockStartPos = pos.ScreenStartPos;

                    // Cursor positions are screen-relative, so the screen start is added; e.g.
                    // cursors 120 and 40 with start 1000 read from 1040 to 1120, 81 samples
                    // inclusive.
                    long xMin = Math.Min(cursor.GetCursorPos(0), cursor.GetCursorPos(1)) + lastBlockStartPos;
                    long xMax = Math.Max(cursor.GetCursorPos(0), cursor.GetCursorPos(1)) + lastBlockStartPos;
                    int nGetCount = signal.ReadBlockDataFromBuffer(pos.BlockIndex, (int)xMin, (int)(xMax - xMin + 1), ref yValue, ref xValue);
                    if (nGetCount > 0)
                    {
                        bRet = true;
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// 基因计算
        /// </summary>
        /// <param name="geneValue"></param>
        /// <param name="fltFreq"></param>
        /// <returns></returns>
        private void CalData(out float geneValue, out float fltFreq)
        {
            // -1 marks "no result" and is shown as "--" by SpoilageGeneControl; if Cal itself
            // rejects the data, it resets both outputs to 0 instead.
            geneValue = -1;
            fltFreq = -1;
            float[] yValue;
            float[] xValue;
            bool IsSuccess = GetDoubleCursorData(out yValue, out xValue);
            if (IsSuccess)
            {
                if (xValue.Length != 0)
                {
                    // Auto mode overwrites this starting value with the measured level, capped at
                    // the same default.
                    float fltDB = WpfSpoilageGene.DefaultDB;
                    CalFreqGene.Cal(ref fltDB, xValue, yValue, out geneValue,
                        out fltFreq, true);
                }
            }
        }


        // 组添加信号时连接源信号，返回目标信号
        public override System.Collections.Generic.List<Signal> LinkSignal(params Signal[] sourceSignal)
        {
            // Only the first argument is linked; extra signals are ignored.
            LinkSourceSignal(sourceSignal[0]);
            return DesSignals;
        }

        /// <summary>
        /// 链接通道
        /// </summary>
        /// <param name="sourcesignal"></param>
        /// <returns></returns>
        public Signal LinkSourceSignal(Algorithm.Signal sourcesignal)
        {
            Signal desSignal = null;
            if (sourcesignal == null)
            {
                return desSignal;
            }
            // Previous links are removed first, so one call rebinds the algorithm to this source
            // alone.
            DeleteAllSourceSignal();
            DeleteAllDesSignal();

            AddSourceSignal(sourcesignal);

            if (DesSignals.Count == 0)
            {
                desSignal = CreateGeneSignal(sourcesignal);
            }

            // The destination is marked real-time and switched on regardless of source validity;
            // an invalid source only flags it as an error.
            desSignal.GetAttri().m_IsRealTime = true;
            desSignal.SetSignalStatus(SignalAttri.SIGNAL_STATUS_ON);

            if (!sourcesignal.IsSignalValid())
            {
                DesSignals[0].SetValid(SignalAttri.SIGNAL_VALID_ERROR);
            }
            return desSignal;
        }

        protected GeneSignal CreateGeneSignal(Signal inputSignal)
        {
            GeneSignal geneSignal = new GeneSignal();

            // Without an input signal, the name, colour and InitSignal copy are skipped.
            if (inputSignal != null)
            {
                geneSignal.ChangeSignalName(inputSignal.GetName());
                geneSignal.SetColor(inputSignal.GetColor());
                geneSignal.InitSignal(inputSignal);
            }

            // Registration as a destination comes last, after initialisation.
            InitAttriAndHeader(geneSignal);
            InitSignal(geneSignal);
            AddDesSignal(geneSignal);

            return geneSignal;
        }

        private GeneSignal GetGene(int nType)
        {
            // Matches the first gene destination of the given type.
            Signal signal = DesSignals.Find(
                (Signal F) => 
                { 
                    return F is GeneSignal && (F as GeneSignal).GetAttri().m_SignalType == nType; 
                });
            return signal as GeneSignal;
        }


        #region 通道

        private void AddStakeSourceSinal(Signal signal)
        {
            this.AddSourceSignal(signal);
            // Every source change is followed by a reset of all parameter signal files.
            AllParamSignalFileReset();
        }

        private void DeleteStakeSourceSignal(Signal signal)
        {
            this.DeleteSourceSignal(signal);
            AllParamSignalFileReset();
        }


        #endregion

    }
}
