/*
 * Computes a stake value from the gap between two cursors on a linked source signal and publishes
 * it on a single output StakeSignal. LinkSourceSignal makes the source the only one and creates
 * the output. UpdateDataSource then asks `chat` for the cursor type and, when it is 2, the cursor
 * positions. It turns their sample gap into a time using the source's sample frequency and hands
 * that to StakeCal. `stakeParam` is saved and loaded under a StakeParam XML element, and separate
 * copies of it are written into each output's attribute whenever outputs are prepared, created or
 * recalculated.
 */
using System;
using System.Xml;
using System.Windows.Markup;
using System.Xml.Schema;
using Algorithm;
using Display;

namespace ProjectModel
{
    public class StakeAlgorithm : DHAlgorithm
    {
        public StakeParam stakeParam;		// 算法的参数
        public Chat chat;
        /// <summary>
        /// Reused for both cursor queries: m_OperateID is set before each Query call and the reply
        /// comes back in m_wParam.
        /// </summary>
        protected QueryCommand queryCommand;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)	// 克隆函数
        {
            StakeAlgorithm algorithm = (StakeAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);

            // The clone gets its own parameter copy, and PrepareAlgModule then pushes copies of it
            // into the clone's outputs.
            algorithm.stakeParam = stakeParam.Clone();
            algorithm.PrepareAlgModule(false, true);

            return algorithm;
        }



        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StakeAlgorithm()
        {
            queryCommand = new QueryCommand(QUERY_ID.OPERATE_QUERY_CURSORTYPE);
        }



        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override Signal CreateSignal(int type)
        {
            Signal signal = null;

            switch (type)
            {

                // Only type 800 is recognised; any other type returns null. With a null input, the
                // new signal takes no name, colour or data from a source.
                case 800:
                    signal = CreateStakeSignal(null);
                    break;
            }
            return signal;
        }




        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            XmlNode currentNode;

            currentNode = node.SelectSingleNode("StakeParam");
            // Parameters are read only when a StakeParam child exists, so older nodes without it
            // keep the current values.
            if (currentNode != null)
            {
                stakeParam.ReadAlgParamEx(node);
           
            }

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);	// 调用父类函数
        }



        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement element;

            XmlDocument doc = node.OwnerDocument;
            // Parameters are written as a child element before the base class saves its own data,
            // matching what LoadDHAlgorithm looks for.
            element = doc.CreateElement("StakeParam");
            stakeParam.SaveAlgParamEx(element);
            node.AppendChild(element);

            base.SaveAlgorithm(node);
        }




        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void InitAttriAndHeader(Signal signal)
        {
            StakeSignal s = signal as StakeSignal;
            if (s == null)
                return;
            StakeAttri attri = s.GetStakeAttri();
            // Each output gets its own copy, so later edits to stakeParam do not reach it until it
            // is copied again.
            attri.stakeParam = stakeParam.Clone();

            base.InitAttriAndHeader(signal);
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Every output is expected to be a StakeSignal; the `as` result is dereferenced
            // without a check.
            foreach (Signal des in DesSignals)
            {
                StakeSignal s = des as StakeSignal;
                StakeAttri naa = s.GetStakeAttri();
                naa.stakeParam = stakeParam.Clone();
            }
          

            base.PrepareAlgModule(bDelFileData, bResetSignal);

        }



        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            StakeSignal des;


            if (args == null)
                return;

            if (args.datachangesignal == null)
                return;


            // Nothing is recalculated or fired unless calculation is needed and a status is on.
            if (IsNeedCal() == false || IsExistStatusOn() == false)
                return;


            // An output of type 800 must already exist, and `chat` must be assigned, for the rest
            // of this method to run.
            des = GetStake(800);      // 得到同类型且同源信号的输出信号

            queryCommand.m_OperateID = QUERY_ID.OPERATE_QUERY_CURSORTYPE;
            chat.Query(queryCommand);


            // A cursor type of 2 is the only case that yields a measured result; any other type
            // stores -1 as "no result".
            if ((int)queryCommand.m_wParam == 2)
            {
                queryCommand.m_OperateID = QUERY_ID.OPERATE_GET_CURSORVALUE;
                chat.Query(queryCommand);

                CURSOR curso1 = (CURSOR)queryCommand.m_wParam;
                // Example: cursors at 1200 and 700 give delt 500; at a sample frequency of 1000,
                // waveSpeed is 500 / 1000 = 0.5. The long is promoted, so this is float division.
                long delt = Math.Abs(curso1.GetCursorPos(0) - curso1.GetCursorPos(1));
                float sampleFreq = args.datachangesignal.GetSampleFreq();
                float waveSpeed = delt / sampleFreq;

                float result = 0;

                try
                {
                    // The second argument is WaveSpeedValue when IsWaveSpeed is set, otherwise
                    // WaveLengthValue, and the flag is the inverse of IsWaveSpeed. Any exception
                    // is swallowed, leaving result at 0.
                    result = StakeCal.ShowWavespeedOrStakelength(waveSpeed, stakeParam.IsWaveSpeed ? stakeParam.WaveSpeedValue : stakeParam.WaveLengthValue, !stakeParam.IsWaveSpeed);
                }
                catch (Exception)
                {

                }

                des.GetStakeAttri().CalResult = result;

            }
            else
            {
                des.GetStakeAttri().CalResult = -1;
            }

            // The output's parameter copy is refreshed on every update, so it matches the
            // parameters used for this result.
            des.GetStakeAttri().stakeParam = stakeParam.Clone();

            // The output's listeners are notified before the base class handles the change.
            des.FireDataChangedEvent(false);
            base.UpdateDataSource(this, args);

            return;

        }

        

        // 组添加信号时连接源信号，返回目标信号
        public override System.Collections.Generic.List<Signal> LinkSignal(params Signal[] sourceSignal)
        {
            // Only the first source is used; the array must hold at least one element.
            LinkSourceSignal(sourceSignal[0]);
            return DesSignals;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Signal LinkSourceSignal(Signal sourcesignal)
        {
            Signal des = null;

            if (sourcesignal == null)
            {
                return null;
            }

            // 清除与源信号的关联
            DeleteAllSourceSignal();
            // All existing source and output links are cleared first, so the algorithm ends up
            // with just this one source.
            DeleteAllDesSignal();

            base.AddSourceSignal(sourcesignal);

            if (DesSignals.Count == 0)
            {
                des = CreateStakeSignal(sourcesignal);
            }
            des.GetAttri().m_IsRealTime = true;
            des.SetSignalStatus(0);
            // An invalid source marks the first output with validity 0x03.
            if (!sourcesignal.IsSignalValid())
                DesSignals[0].SetValid(0x03);


            return des;
        }



        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected StakeSignal CreateStakeSignal(Signal inputSignal)
        {
            StakeSignal newStakeSignal = new StakeSignal();     // 创建新的计算消息对象

            if (inputSignal != null)
            {
                newStakeSignal.ChangeSignalName(inputSignal.GetName());
                newStakeSignal.SetColor(inputSignal.GetColor());
                newStakeSignal.InitSignal(inputSignal);
            }

            // Attributes and the parameter copy are set before the signal is initialised and
            // registered as an output.
            InitAttriAndHeader(newStakeSignal);	// 初始化新消息的属性

            InitSignal(newStakeSignal);
            AddDesSignal(newStakeSignal);


            return newStakeSignal;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private StakeSignal GetStake(int nType)
        {
            // Returns the first StakeSignal whose type matches, or null when none does.
            Signal des = DesSignals.Find(F => (F is StakeSignal) && (F as StakeSignal).GetStakeAttri().m_SignalType == nType);
            return des as StakeSignal;

        }



        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddStakeSourceSinal(Signal signal)
        {
            base.AddSourceSignal(signal);

            // Changing a source resets the files of all parameter signals.
            AllParamSignalFileReset();

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DeleteStakeSourceSignal(Signal signal)
        {
            base.DeleteSourceSignal(signal);

            AllParamSignalFileReset();
        }

        

    }
}
