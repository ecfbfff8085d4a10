/*
 * Computes a dump result from one source signal. Linking a source replaces all sources and
 * destinations and creates one DumpSignal as the destination. Each data change of the source then
 * runs a recalculation. UpdateDataSource and CalData send all their queries through one shared
 * QueryCommand: they set m_OperateID, call chat.Query, and read the reply from m_wParam before
 * sending the next query. The result, frequency and digit count are written into the dump
 * attributes, and the destination then fires its change event.
 */
using System;
using Algorithm;
using System.Xml;
using Display;
using DisplayCommon;

namespace ProjectModel
{
    public class DumpAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Must be assigned before a data change arrives, because every query in the update goes
        /// through it.
        /// </summary>
        public Chat chat;
        
        //保存发送的命令
        protected QueryCommand queryCommand;
        private object locker;

        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam,string strDirectory,bool bNew)
        {

            DumpAlgorithm targrtDumpAlg = (DumpAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            // The clone resets its destination signals (bResetSignal is true) but keeps the file
            // data.
            targrtDumpAlg.PrepareAlgModule(false, true);
            return targrtDumpAlg;
        }

        public override Signal CreateSignal(int type)
        {
            Signal signal = null;
            switch (type)
            {
                // Only type 801 produces a signal. For any other type this returns null.
                case 801:
                    signal = CreateDumpSignal(null);
                    break;
                default:
                    signal = null;
                    break;
            }
            return signal;

        }

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {

            XmlNode algNode = node.SelectSingleNode("DumpParam");
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }
        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement algElement = null;
            // Writes an empty DumpParam element, then lets the base class save its own data.
            algElement = node.OwnerDocument.CreateElement("DumpParam");
            node.AppendChild(algElement); 

          
            base.SaveAlgorithm(node);
        }
        protected override void InitAttriAndHeader(Signal signal)
        {
            DumpSignal dumpSignal = signal as DumpSignal; 
            // A DumpSignal skips the base attribute and header setup. Every other signal type gets
            // it.
            if (dumpSignal!=null)
            {

                return;

            }
                base.InitAttriAndHeader(signal);

        }

        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            
            foreach (Signal item in this.DesSignals)
            {
                

            }
            

            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }


        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (args == null)
                return;
            if (args.datachangesignal == null)
                return;
            try
            {

                float fltmondaliaty, fltca;
                DumpSignal dumpsignal = GetDump(801);

                queryCommand.m_OperateID = 18;
                chat.Query(queryCommand);
                int type=(int)queryCommand.m_wParam;

                // The calculation runs only when the reply is 2. Any other reply stores -1 for
                // both the result and the frequency.
                if (type == 2)
                {
                    CalData(args.datachangesignal,out fltmondaliaty,out fltca);
                }
                else
                {
                    fltmondaliaty = fltca = -1f;
                }

                // The reply to this query is read later as the digit count.
                queryCommand.m_OperateID = 21;
                chat.Query(queryCommand);

                // If no destination of type 801 exists, dumpsignal is null. The exception lands in
                // the empty catch and no event fires.
                DumpAttri attri = dumpsignal.GetDumpAttri();

                attri.CalResult = fltmondaliaty;


                attri.Freq = fltca;


                attri.Digits = (int)queryCommand.m_wParam;


                dumpsignal.FireDataChangedEvent(false);
            }
            catch
            {

            }
        }
        private void CalData(Signal signal,out float fltResult,out float fltFreq)
        {
            // Both outputs stay 0 if there are fewer than two cursors or no x positions are read.
            fltResult = fltFreq = 0f;

            queryCommand.m_OperateID = 19;
            chat.Query(queryCommand);
            CURSOR cur = (CURSOR)(queryCommand.m_wParam);
            if (cur.GetCursorCount() < 2)
                return;

            queryCommand.m_OperateID = 34;
            chat.Query(queryCommand);
            Position position = (Position)(queryCommand.m_wParam);
            long startpos = position.ScreenStartPos;

            // Cursor positions are relative to the screen, so adding ScreenStartPos makes them
            // absolute. For example, cursors at 40 and 10 with a start of 1000 give lStart 1010,
            // lEnd 1040 and 31 samples, both ends included.
            long lStart = System.Math.Min(cur.GetCursorPos(0), cur.GetCursorPos(1)) + startpos;

            long lEnd = System.Math.Max(cur.GetCursorPos(0), cur.GetCursorPos(1)) + startpos;

            float[] fltamp=null;

            float[] fltxpos=null;

            signal.ReadBlockDataFromBuffer(position.BlockIndex, (int)lStart, (int)(lEnd - lStart + 1), ref fltamp, ref fltxpos);

            queryCommand.m_OperateID = 14;

            if (fltxpos.Length==0)
            {

                return;
            }
            chat.Query(queryCommand);
            // When the axis reply is 2, amplitudes become 20·log10. Values are first raised to a
            // floor of 0.000001, which keeps the log finite and bottoms out at -120, while 0.1
            // becomes -20.
            if (fltamp != null && (AXIS_Y_TYPE)queryCommand.m_wParam == (AXIS_Y_TYPE)2)
            {
                for (int i = 0; i < fltamp.Length; i++)
                {
                    if (fltamp[i] < 0.000001)
                    {
                        fltamp[i] = 0.000001f;
                        
                    }
                        fltamp[i] = (float)(20 * Math.Log10(fltamp[i]));
                }
            }

            // The same axis check tells CalcDump whether the amplitudes are logarithmic. The
            // sample count comes from the x positions.
            DumpCal.CalcDump((AXIS_Y_TYPE)queryCommand.m_wParam == (AXIS_Y_TYPE)2, fltxpos, fltamp, fltxpos.Length, out fltResult, out fltFreq);

            // The result is scaled by 100, so 0.035 becomes 3.5.
            fltResult = fltResult * 100f;

        }
        // 组添加信号时连接源信号，返回目标信号
        public override System.Collections.Generic.List<Signal> LinkSignal(params Signal[] sourceSignal)
        {
            // Only the first source is used. An empty array throws before anything is linked.
            LinkSourceSignal(sourceSignal[0]);
            return DesSignals;
        }

        public Signal LinkSourceSignal(Signal sourcesignal)
        {
            Signal Sysignal = null;

            if (sourcesignal == null)
                return Sysignal;

            // Clearing sources and destinations first makes relinking replace the old link instead
            // of adding another one.
            this.DeleteAllSourceSignal();
            this.DeleteAllDesSignal();
            this.AddSourceSignal(sourcesignal);

            if (this.DesSignals.Count == 0)
            {
                Sysignal = CreateDumpSignal(sourcesignal);
            }

            // The new destination is marked real-time and given status 0.
            Sysignal.GetAttri().m_IsRealTime = true;

            Sysignal.SetSignalStatus(0);

            // An invalid source marks the destination with validity 3. The destination is still
            // returned, so the link stays in place.
            if (sourcesignal.IsSignalValid() != true)
            {
                this.DesSignals[0].SetValid(3);


                return Sysignal;
            }

            return Sysignal;
        }

        protected DumpSignal CreateDumpSignal(Signal inputSignal)
        {
            DumpSignal dumpSignal = null;
            dumpSignal = new DumpSignal();

            // With a null input, as from CreateSignal, the new signal keeps its default name and
            // color.
            if (inputSignal != null)
            {
                dumpSignal.ChangeSignalName(inputSignal.GetName());
                dumpSignal.SetColor(inputSignal.GetColor());
                dumpSignal.InitSignal(inputSignal);
            }

            InitAttriAndHeader(dumpSignal);

            InitSignal(dumpSignal);

            // Registering the signal as a destination is what lets GetDump find it during updates.
            AddDesSignal(dumpSignal);

            return dumpSignal;
        }

        private DumpSignal GetDump(int nType)
        {

            // Returns the first DumpSignal destination whose type matches, or null if there is
            // none.
            Signal signal = this.DesSignals.Find(F => F is DumpSignal && (F as DumpSignal).GetAttri().m_SignalType == nType);
            return signal as DumpSignal;
        }
        /// <summary>
        /// 增加源信号
        /// </summary>
        /// <param name="signal"></param>
        private void AddStakeSourceSinal(Signal signal)
        {

            
            this.AddSourceSignal(signal);


            // After the source list changes, the parameter signal files are reset.
            this.AllParamSignalFileReset();
        }

        /// <summary>
        /// 删除源信号
        /// </summary>
        /// <param name="signal"></param>
        private void DeleteStakeSourceSignal(Signal signal)
        {
            this.DeleteSourceSignal(signal);
            
            this.AllParamSignalFileReset();
        }
        public DumpAlgorithm()
        {
            queryCommand = new QueryCommand(18);

            locker = new Object();
        }
    }
}
