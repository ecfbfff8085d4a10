/*
 * Configures and persists a swept-frequency algorithm that derives output signals from input
 * signals. Each parameter setter writes one field of m_SweptAlgParam and then calls
 * AllParamSignalFileReset, so every change goes through the same reset step. The per-method
 * toggles either create a result signal for every input listed in m_DesOperators or remove the
 * matching outputs and their files, keeping m_DesOperators and DesSignals in step.
 * ChangeSaveFileStatus opens or deletes result files for chosen outputs. SaveAlgorithm writes the
 * file name, suffix, input-to-output mapping and parameters to XML before the base class adds its
 * own data.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Collections.Generic;
using DHCompute;
using ObdeVio;
using TalveDor;
using System.Windows.Forms;

namespace Algorithm
{
    #region Swept类

    /**
        @class Algorithm::SweptAlgorithm
        @brief 扫频算法计算类
    */
    public partial class SweptAlgorithm : DHAlgorithm
    {
        public SweptAlgParam m_SweptAlgParam;
        /* Parent算法参数指针 */
        public SweptAlgParam m_ParentSweptAlgParam;

        /// <summary>
        /// Maps an input key ID to the outputs built from it. Each entry's m_DesOperator list pairs
        /// an output signal serial number with the operator whose file holds that output's results.
        /// ChangeCalMethod, ChangeSaveFileStatus and SaveAlgorithm all walk this map.
        /// </summary>
        protected Dictionary<string, SweptDesInfo> m_DesOperators;
        protected bool m_isProcess;
        protected object m_lock;
        private double m_StartPos = 0;

        /// <summary>
        /// The constructor copies these into m_ExistSignalTypes, so they are the signal types a new
        /// instance starts out listing.
        /// </summary>
        static public int[] SupportSignalType = { SignalType.SIGNALTYPE_TIME, SignalType.SIGNALTYPE_MULTICHECK, SignalType.SIGNALTYPE_COMPDATA };    // 支持的信号类型

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SweptAlgorithm()
            : base()
        {
            m_lock = new object();
            // A fresh GUID gives each instance its own file name. SaveAlgorithm writes it out
            // under SweptFileName, together with the suffix set just below.
            m_FileName = Guid.NewGuid().ToString();

            /* 初始化参数 */
            m_SweptAlgParam = new SweptAlgParam();
            m_FileSuffix = ".swept";

            m_DesOperators = new Dictionary<string, SweptDesInfo>();

            m_ExistSignalTypes.AddRange(SupportSignalType);

            m_AlgorithmType = AlgorithmType.ALGORITHM_SWEPT;
        }

        #region 参数设置

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDiscerningMethod(int type)
        {
            m_SweptAlgParam.DiscerningMethod = type;
            
            this.AllParamSignalFileReset();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCycCount(int count)
        {
            m_SweptAlgParam.m_CycCount = count;
            this.AllParamSignalFileReset();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSweptType(int type)
        {
            m_SweptAlgParam.SweptType = type;
            
            this.AllParamSignalFileReset();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSweptDirection(int direction)
        {
            m_SweptAlgParam.m_nSweptDirection = direction;
            this.AllParamSignalFileReset();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSweptStartFreq(float startFreq)
        {
            m_SweptAlgParam.StartFreq = startFreq;
            // Keeps the range non-empty. With EndFreq 50, setting StartFreq to 100 moves EndFreq
            // to 101. Equal values also trigger it, so a start and end of 100 give an end of 101.
            if (m_SweptAlgParam.StartFreq >= m_SweptAlgParam.EndFreq)
            {
                m_SweptAlgParam.EndFreq = m_SweptAlgParam.StartFreq + 1;
            }

            this.AllParamSignalFileReset();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSweptEndFreq(float endFreq)
        {
            m_SweptAlgParam.EndFreq = endFreq;

            if (m_SweptAlgParam.EndFreq <= m_SweptAlgParam.StartFreq)
            {
                m_SweptAlgParam.EndFreq = 1;
            }
            
            this.AllParamSignalFileReset();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSweptRapidity(float sweptRapidity)
        {
            m_SweptAlgParam.m_fltSweptRapidity = sweptRapidity;
            this.AllParamSignalFileReset();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSpectrumLines(int lines)
        {
            m_SweptAlgParam.SpectrumLines = lines;
            
            this.AllParamSignalFileReset();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAutoStop(bool autoStop)
        {
            m_SweptAlgParam.m_bAutoStop = autoStop;
            this.AllParamSignalFileReset();
        }

        #endregion 参数设置

        #region 算法方法计算判别量设置

        /// <summary>
        /// Sets the single current method stored in the parameters. Unlike the per-method toggles
        /// below, it neither creates nor removes any output signal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeCalMethod(SaoPinCalMethod calMethod)
        {
            m_SweptAlgParam.m_CalMethod = calMethod;
            this.AllParamSignalFileReset();
        }

        #region 计算方法移除

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeCalMethodAmp(bool isCal)
        {
            // Returns early when the flag already has this value, so repeating a call neither
            // builds a second output per input nor reruns the removal scan. The Ave, Rms, Filter
            // and Harmonic toggles use the same guard.
            if (m_SweptAlgParam.m_CalPeak == isCal)
            {
                return;
            }
            else
                m_SweptAlgParam.m_CalPeak = isCal;
            
            ChangeCalMethod(isCal, SaoPinCalMethod.SAOPIN_PEAK);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeCalMethodAve(bool isCal)
        {
            if (m_SweptAlgParam.m_CalAve == isCal)
            {
                return;
            }
            else
                m_SweptAlgParam.m_CalAve = isCal;
            
            ChangeCalMethod(isCal, SaoPinCalMethod.SAOPIN_AVE);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeCalMethodRms(bool isCal)
        {
            if (m_SweptAlgParam.m_CalRms == isCal)
            {
                return;
            }
            else
                m_SweptAlgParam.m_CalRms = isCal;
            
            ChangeCalMethod(isCal, SaoPinCalMethod.SAOPIN_RMS);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeCalMethodFilter(bool isCal)
        {
            if (m_SweptAlgParam.m_CalFilter == isCal)
            {
                return;
            }
            else
                m_SweptAlgParam.m_CalFilter = isCal;
            
            ChangeCalMethod(isCal, SaoPinCalMethod.SAOPIN_FILETR);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeCalMethodHarmonic(bool isCal)
        {
            if (m_SweptAlgParam.m_CalHarmonic == isCal)
            {
                return;
            }
            else
                m_SweptAlgParam.m_CalHarmonic = isCal;
            
            ChangeCalMethod(isCal, SaoPinCalMethod.SAOPIN_HARMONIC);
        }

        /// <summary>
        /// Shared by the toggles. Enabling builds one output of the given method for each key in
        /// m_DesOperators whose signal FindDesSignal can find, and skips keys it cannot resolve.
        /// Disabling removes every output whose own attribute records this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChangeCalMethod(bool isCal, SaoPinCalMethod type)
        {
            if (isCal)
            {
                foreach (var desInfo in m_DesOperators)
                {
                    Signal signal = FindDesSignal(desInfo.Key);

                    if (signal != null)
                        CreateSignal(signal, type);
                }
                return;
            }

            // Removed signals are collected first and passed to DelDesSignal only after the
            // scan. This means DesSignals and the operator lists are not touched by that call
            // while they are being iterated.
            List<Signal> desSignals = new List<Signal>();
            for (int i = 0; i < DesSignals.Count; i++)
            {
                var desSignal = DesSignals[i] as SweptSignal;
                // Outputs are matched by the method stored in each signal's own attribute, not by
                // the current m_CalMethod, so only outputs built for this method are removed.
                if (desSignal == null || ((SweptAttri)desSignal.GetAttri()).m_SweptAlgParam.m_CalMethod != type)
                    continue;

                bool removed = false;
                foreach (var desInfo in m_DesOperators)
                {
                    var oldMethodDesInfo = desInfo.Value;
                    // Only the first matching operator entry is dropped, and its file is deleted
                    // before the entry leaves the list. The removed flag then stops the search
                    // across the remaining inputs.
                    for (int j = 0; j < oldMethodDesInfo.m_DesOperator.Count; j++)
                    {
                        if (oldMethodDesInfo.m_DesOperator[j].m_DesSignalSerialNumber == desSignal.GetSerialNumber())
                        {
                            oldMethodDesInfo.m_DesOperator[j].m_TargetOperator.DelFile();
                            oldMethodDesInfo.m_DesOperator.RemoveAt(j);
                            removed = true;
                            break;
                        }
                    }

                    if (removed)
                        break;
                }

                // The signal is queued for deletion even when no operator entry matched its serial
                // number.
                desSignals.Add(desSignal);
            }

            for (int i = 0; i < desSignals.Count; i++)
            {
                DelDesSignal(desSignals[i]);
            }
        }
        #endregion 计算方法移除

        #endregion 算法方法计算判别量设置

        /** 改变结果文件保存状态 */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // Only outputs whose serial numbers appear in the list are affected. All others keep
            // their current file state.
            if (bSaveFile)
            {
                foreach (var parent in m_DesOperators)
                {
                    var desInfo = parent.Value;

                    foreach (var child in desInfo.m_DesOperator)
                    {
                        if (lstSignalSerialNumber.Contains(child.m_DesSignalSerialNumber))
                        {
                            Signal signal = FindDesSignal(child.m_DesSignalSerialNumber);
                            // Creates or reopens the result file for this output in the algorithm
                            // directory.
                            CreateOrOpenFile(signal, m_AlgDir, true);
                        }
                    }
                }
            }
            else
            {
                foreach (var parent in m_DesOperators)
                {
                    var desInfo = parent.Value;

                    foreach (var child in desInfo.m_DesOperator)
                    {
                        if (lstSignalSerialNumber.Contains(child.m_DesSignalSerialNumber))
                        {
                            // Deletes the result file but keeps the operator entry, so the output
                            // is still found here if saving is turned back on later.
                            child.m_TargetOperator.DelFile();
                        }
                    }
                }
            }
        }

        #region 算法保存

        /** 保存算法数据到文件 */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement fileElement;
            fileElement = node.OwnerDocument.CreateElement("SweptFileName");
            fileElement.InnerText = m_FileName;
            node.AppendChild(fileElement);

            fileElement = node.OwnerDocument.CreateElement("FileSuffix");
            fileElement.InnerText = m_FileSuffix;
            node.AppendChild(fileElement);

            /* 保存模式判别后的路径 */
            foreach (var info in m_DesOperators)
            {
                // Writes one DesOperators element per input. Outputs are named OutputKeyID, then
                // OutputKeyID1, OutputKeyID2 and so on. For example, an input with three outputs
                // gives OutputKeyID, OutputKeyID1 and OutputKeyID2, and DesCount 3 is saved so a
                // reader knows how many to expect.
                var emFileInfo = node.OwnerDocument.CreateElement("DesOperators");
                var desInfo = info.Value;
                ExtFun.AddChild(emFileInfo, "InputKeyID", info.Key);
                ExtFun.AddChild(emFileInfo, "DesCount", info.Value.m_DesOperator.Count);
                int i = 0;
                foreach (var child in desInfo.m_DesOperator)
                {
                    if (i == 0)
                        ExtFun.AddChild(emFileInfo, "OutputKeyID", child.m_DesSignalSerialNumber);
                    else
                    {
                        string keyID = "OutputKeyID" + i.ToString();
                        ExtFun.AddChild(emFileInfo, keyID, child.m_DesSignalSerialNumber);
                    }
                    i++;
                }
                node.AppendChild(emFileInfo);
            }

            /* 增加Swept算法参数记录单元 */
            m_SweptAlgParam.SaveAlgParam(node);

            // fileElement still refers to the FileSuffix node, which is already a child.
            // XmlNode.AppendChild moves an existing child rather than copying it, so this places
            // FileSuffix after the parameter elements without adding a second copy.
            node.AppendChild(fileElement);

            // The base class writes its own data last, after all swept-specific elements.
            base.SaveAlgorithm(node);
        }
        #endregion

    }
    #endregion Swept类
}
