/*
 * Manages a group of sound-coefficient algorithms that share one master parameter set. Each
 * algorithm the group creates gets its own clone of that set, so after creation a setting reaches
 * existing algorithms only through the group's Set methods. Those methods write the master copy
 * first, then forward the same value to each sound-coefficient algorithm in the group. The
 * parameters are persisted as a SoundCoefficientParam child beside the base group's data, and
 * cloning the group clones them too. Octave index changes also recompute the derived start
 * position, band count and frequency range before forwarding.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace Algorithm
{
    class SoundCoefficientGroup:Group
    {
        /// <summary>
        /// The field is public and mutable. The Set methods keep it and the algorithms in step,
        /// while writing its fields directly updates only the group's copy.
        /// </summary>
        public SoundCoefficientParam m_Param;
        public SoundCoefficientGroup()
        {
            // Fixes the group type code and name, and starts with a fresh parameter object that
            // LoadGroup or the Set methods fill in later.
            m_GroupType = 8;
            m_GroupName = "SoundCoefficient";
            m_Param = new SoundCoefficientParam();
        }

        /// <summary>
        /// Returns the live object, not a copy. Changes made through it are saved with the group
        /// and inherited by algorithms created afterwards, but they do not reach algorithms that
        /// already exist.
        /// </summary>
        public SoundCoefficientParam GetSoundCoefficientParam()
        {
            return m_Param;
        }

        /// <summary>
        /// The parameter clone is attached before InitialAlgorithm and AddAlgorithm run, so those
        /// calls already see a parameter object separate from the group's.
        /// </summary>
        public SoundCoefficientAlgorithm CreateSoundCoefficientAlgorithm()
        {
            SoundCoefficientAlgorithm pAlgorithm = new SoundCoefficientAlgorithm();
            pAlgorithm.m_Param = m_Param.Clone();
            InitialAlgorithm(pAlgorithm);
            AddAlgorithm(pAlgorithm);
            return pAlgorithm;
        }

        ///<summary>
        ///创建指定算法。
        ///</summary>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            // Only AT_CpbWeiSoundTSPAlg is handled. Any other t returns null, so callers must
            // check the result.
            DHAlgorithm dhAlgorithm = null;
            if (t == (int)TestDH.AlgorithmType.AT_CpbWeiSoundTSPAlg)
            {
                dhAlgorithm = CreateSoundCoefficientAlgorithm();
            }

            return dhAlgorithm;
        }

        /// <summary>
        /// Writes the base group data first, then the parameters under a SoundCoefficientParam
        /// child of the same node, which LoadGroup looks up by that name.
        /// </summary>
        public override void SaveGroup(XmlElement node)
        {
            base.SaveGroup(node);
            XmlElement paramNode = node.OwnerDocument.CreateElement("SoundCoefficientParam");
            m_Param.SaveParam(paramNode);
            node.AppendChild(paramNode);
        }
        public override void LoadGroup(XmlNode node, String m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
            XmlNode paramNode = node.SelectSingleNode("SoundCoefficientParam");
            // A node without a SoundCoefficientParam child leaves m_Param at its current values.
            if (paramNode != null)
            {
                m_Param.LoadParam(paramNode);
            }
        }
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passParam, String strDirectory, bool bNew)
        {
            // The as cast yields null if base.Clone returns anything other than a
            // SoundCoefficientGroup, and the next line then throws. base.Clone must therefore
            // produce an instance of this class.
            SoundCoefficientGroup pNewGroup = base.Clone(cloneParentAnalysis, passParam, strDirectory, bNew) as SoundCoefficientGroup;
            // The new group gets its own parameter object from m_Param.Clone instead of sharing
            // this group's.
            pNewGroup.m_Param = m_Param.Clone();
            return pNewGroup;
        }

        /// <summary>
        /// 该分析是否支持 数学计算 FFT
        /// </summary>
        /// <returns></returns>
        public override bool IsSupportEditMath()
        {
            return true;
        }

		protected override List<int> GetAllDesSignalID()
		{
            // Builds a new list from the supported signal types, so a caller that edits the
            // returned list leaves SupportSignalType unchanged.
            List<int> signalTypeList = new List<int>();
            signalTypeList.AddRange(SoundCoefficientAlgorithm.SupportSignalType);
            return signalTypeList;
		}

        /// <summary>
        /// 设置声压值
        /// 单位Pa
        /// </summary>
        public void SetSoundPressureValue(float value)
        {
            // The master copy is updated first, so algorithms created later inherit the value
            // through the clone. The foreach casts every element of Algorithms to
            // SoundCoefficientAlgorithm and throws InvalidCastException if it meets another
            // algorithm type; the for loops further down skip such entries with as instead.
            m_Param.m_fltBaseSoundPress = value;
            foreach (SoundCoefficientAlgorithm alg in Algorithms)
            {
                alg.SetSoundPressureValue(value);
            }
        }
        /// <summary>
        /// 设置环境湿度
        /// 单位%
        /// </summary>
        public void SetHumidity(float value)
        {
            m_Param.m_fltHumidity = value;
            foreach (SoundCoefficientAlgorithm alg in Algorithms)
            {
                alg.SetHumidity(value);
            }
        }

        /// <summary>
        /// 设置环境温度
        /// 单位K
        /// </summary>
        public void SetEnviroTemperature(float value)
        {
            m_Param.m_fltEnviroTemperature = value;
            foreach (SoundCoefficientAlgorithm alg in Algorithms)
            {
                alg.SetEnviroTemperature(value);
            }
        }

        /// <summary>
        /// 设置环境压力
        /// 单位大气压
        /// </summary>
        public void SetEnviroPressure(double value)
        {
            // This follows the same order as the other environment setters, but the value is a
            // double, while the others take float.
            m_Param.m_dbEnviroPressure = value;
            foreach (SoundCoefficientAlgorithm alg in Algorithms)
            {
                alg.SetEnviroPressure(value);
            }
        }


        /// <summary>
        /// 设置麦克风位置
        /// 单位cm
        /// </summary>
        public void SetMicrophonePosition(float value)
        {
            m_Param.m_MicrophonePosition = value;
            foreach (SoundCoefficientAlgorithm alg in Algorithms)
            {
                alg.SetMicrophonePosition(value);
            }
        }
        /// <summary>
        /// 设置麦克风间距
        /// 单位cm
        /// </summary>
        public void SetMicrophoneDistance(float value)
        {
            m_Param.m_MicrophoneDistance = value;
            foreach (SoundCoefficientAlgorithm alg in Algorithms)
            {
                alg.SetMicrophoneDistance(value);
            }
        }

        #region
        /// <summary>
        /// 设置倍频类型
        /// </summary>
        public void SetOctType(OCTAVE_TYPE type)
        {
            // Only the octave type is stored here. In this class, the start position, band count
            // and frequency range that depend on it are recomputed only by SetStartFreqIndex and
            // SetEndFreqIndex. Each algorithm receives the type twice, through SetOctType and then
            // SetSignalInside.
            m_Param.m_OctaveType = type;
            // The as cast skips any algorithm that is not a SoundCoefficientAlgorithm instead of
            // throwing.
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                SoundCoefficientAlgorithm alg = m_Algorithms[i] as SoundCoefficientAlgorithm;
                if (alg != null)
                {
                    alg.SetOctType(type);
                    alg.SetSignalInside(type);
                }
            }
        }
        /// <summary>
        /// 获取分析块大小
        /// </summary>
        public int GetAnalysisBlockSize()
        {
            // Returns the master value. It agrees with existing algorithms as long as changes go
            // through SetAnalysisBlockSize.
            return m_Param.m_AnalysisBlockSize;
        }
        /// <summary>
        /// 设置分析块大小
        /// </summary>
        public void SetAnalysisBlockSize(int blockSize)
        {
            m_Param.m_AnalysisBlockSize = blockSize;
            foreach (SoundCoefficientAlgorithm alg in Algorithms)
            {
                alg.SetAnalysisBlockSize(blockSize);
            }
        }

        /// <summary>
        /// 获取窗类型
        /// </summary>
        public WIN_TYPE GetWindowType()
        {
            return m_Param.m_WinType;
        }
        /// <summary>
        /// 设置窗类型
        /// </summary>
        public void SetWindowType(WIN_TYPE winType)
        {
            m_Param.m_WinType = winType;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                SoundCoefficientAlgorithm alg = m_Algorithms[i] as SoundCoefficientAlgorithm;
                if (alg != null)
                {
                    alg.SetWindowType(winType);
                }
            }
        }

        /// <summary>
        /// 设置平均类型
        /// </summary>
        public void SetAvgType(AVERAGE_TYPE type)
        {
            m_Param.m_AvgType = type;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                SoundCoefficientAlgorithm alg = m_Algorithms[i] as SoundCoefficientAlgorithm;
                if (alg != null)
                {
                    alg.SetAvgType(type);
                }
            }
        }

        /// <summary>
        /// 设置起始频率
        /// </summary>
        public void SetStartFreq(float freq)
        {
            // SetStartFreq and SetEndFreq write the frequencies directly. The index setters below
            // overwrite the same fields with values computed from the octave indices, so whichever
            // runs last decides the stored range.
            m_Param.m_StartFreq = freq;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                SoundCoefficientAlgorithm alg = m_Algorithms[i] as SoundCoefficientAlgorithm;
                if (alg != null)
                {
                    alg.SetStartFreq(freq);
                }
            }
        }
        /// <summary>
        /// 设置截至频率
        /// </summary>
        public void SetEndFreq(float freq)
        {
            m_Param.m_EndFreq = freq;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                SoundCoefficientAlgorithm alg = m_Algorithms[i] as SoundCoefficientAlgorithm;
                if (alg != null)
                {
                    alg.SetEndFreq(freq);
                }
            }
        }
        /// <summary>
        /// 设置传递函数类型
        /// </summary>
        public void SetTransType(int type)
        {
            m_Param.m_TransType = type;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                SoundCoefficientAlgorithm alg = m_Algorithms[i] as SoundCoefficientAlgorithm;
                if (alg != null)
                {
                    alg.SetTransType(type);
                }
            }
        }

        /// <summary>
        /// 设置相干函数类型
        /// </summary>
        public void SetCheckType(int type)
        {
            m_Param.m_CheckType = type;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                SoundCoefficientAlgorithm alg = m_Algorithms[i] as SoundCoefficientAlgorithm;
                if (alg != null)
                {
                    alg.SetCheckType(type);
                }
            }
        }


        /// <summary>
        /// 设置衰减前信号1
        /// </summary>
        public void SetPreSignal1(Signal signal)
        {
            // The same signal is handed to the master parameters and to each algorithm.
            m_Param.m_PreSignal1 = signal;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                SoundCoefficientAlgorithm alg = m_Algorithms[i] as SoundCoefficientAlgorithm;
                if (alg != null)
                {
                    alg.SetPreSignal1(signal);
                }
            }
        }
        /// <summary>
        /// 设置衰减前信号2
        /// </summary>
        public void SetPreSignal2(Signal signal)
        {
            m_Param.m_PreSignal2 = signal;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                SoundCoefficientAlgorithm alg = m_Algorithms[i] as SoundCoefficientAlgorithm;
                if (alg != null)
                {
                    alg.SetPreSignal2(signal);
                }
            }
        }

        /// <summary>
        /// 设置衰减后信号1
        /// </summary>
        public void SetAfterSignal1(Signal signal)
        {
            m_Param.m_AfterSignal1 = signal;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                SoundCoefficientAlgorithm alg = m_Algorithms[i] as SoundCoefficientAlgorithm;
                if (alg != null)
                {
                    alg.SetAfterSignal1(signal);
                }
            }
        }
        /// <summary>
        /// 设置衰减后信号2
        /// </summary>
        public void SetAfterSignal2(Signal signal)
        {
            m_Param.m_AfterSignal2 = signal;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                SoundCoefficientAlgorithm alg = m_Algorithms[i] as SoundCoefficientAlgorithm;
                if (alg != null)
                {
                    alg.SetAfterSignal2(signal);
                }
            }
        }

        /// <summary>
        /// 设置实时信号1
        /// </summary>
        public void SetNowSignal1(Signal signal)
        {
            m_Param.m_NowSignal1 = signal;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                SoundCoefficientAlgorithm alg = m_Algorithms[i] as SoundCoefficientAlgorithm;
                if (alg != null)
                {
                    alg.SetNowSignal1(signal);
                }
            }
        }
        /// <summary>
        /// 设置实时信号2
        /// </summary>
        public void SetNowSignal2(Signal signal)
        {
            m_Param.m_NowSignal2 = signal;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                SoundCoefficientAlgorithm alg = m_Algorithms[i] as SoundCoefficientAlgorithm;
                if (alg != null)
                {
                    alg.SetNowSignal2(signal);
                }
            }
        }

        /// <summary>
        /// 设置混合响应X
        /// </summary>
        public void SetHcInfo(fcomplex[] yData, float[] xData)
        {
            // Both arrays are stored by reference in the master copy and passed to each algorithm.
            // Editing their elements afterwards changes the data all of them see.
            m_Param.m_HcYdata = yData;
            m_Param.m_HcXdata = xData;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                SoundCoefficientAlgorithm alg = m_Algorithms[i] as SoundCoefficientAlgorithm;
                if (alg != null)
                {
                    alg.SetHcInfo(yData, xData);
                }
            }
        }

        //获取倍频程类型
        public OCTAVE_TYPE GetOctaveType()
        {
            return m_Param.m_OctaveType;
        }

        /// <summary>
        /// Recomputes the octave-derived fields of m_Param in one call. The octave type, weight
        /// type and the high and low indices go in; the start position, center frequency count and
        /// start and end frequencies come out. The weight type and both indices are passed by ref,
        /// so the call may adjust them. Callers pass true after changing the low index and false
        /// after changing the high one.
        /// </summary>
        private void CalStartPosAndFreqNum(bool bChangeLow)
        {
            Octave.GetOctaveFreqNumAndStartPos((int)m_Param.m_OctaveType, ref m_Param.m_WeightType, ref m_Param.m_OctaveHighIndex, ref m_Param.m_OctaveLowIndex, out m_Param.m_StartPos, out m_Param.m_CenterFreqNum, out m_Param.m_StartFreq, out m_Param.m_EndFreq, bChangeLow);
        }

        //获取起始频率
        public float GetStartFreq()
        {
            // Returns whichever start frequency was written last, either by SetStartFreq or by the
            // recompute in SetStartFreqIndex or SetEndFreqIndex.
            return m_Param.m_StartFreq;
        }

        public void SetStartFreqIndex(int index)
        {
            m_Param.m_OctaveLowIndex = index;
            // The index is stored before the recompute reads it. The value forwarded below is read
            // back from m_Param afterwards, because the ref argument may have been adjusted, so
            // algorithms can receive a different index than the one passed in.
            CalStartPosAndFreqNum(true);

            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                SoundCoefficientAlgorithm alg = this.Algorithms[i] as SoundCoefficientAlgorithm;
                if (alg != null)
                {
                    alg.SetStartFreqIndex(m_Param.m_OctaveLowIndex);
                }
            }
        }

        //获取截至频率
        public float GetEndFreq()
        {
            return m_Param.m_EndFreq;
        }
        public void SetEndFreqIndex(int index)
        {
            m_Param.m_OctaveHighIndex = index;
            // Same sequence as SetStartFreqIndex, but it passes false so the recompute treats the
            // high index as the one just changed.
            CalStartPosAndFreqNum(false);
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                SoundCoefficientAlgorithm alg = this.Algorithms[i] as SoundCoefficientAlgorithm;
                if (alg != null)
                {
                    alg.SetEndFreqIndex(m_Param.m_OctaveHighIndex);
                }
            }
        }
        #endregion
    }
}
