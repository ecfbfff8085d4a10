/*
 * Manages a single injection algorithm (type 50) together with the group's PenYouParam object,
 * which holds the input signals, start angle, cycle count and tooth count. The algorithm is
 * created on demand by CreateDHAlgorithm, LinkSourceSignal or ChangeInputSignal through
 * CreatePenYouAlgorithm, and each of these reuses an existing one instead of adding a second. At
 * creation the group's parameter object is assigned to the algorithm, so values set through the
 * accessors here are the ones the algorithm was given. Loading reads the parameter node before the
 * base group loads, and saving writes the parameters before the base group saves. Clone gives the
 * copy its own parameter object and points the copied algorithm at it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using AnalysisInterface;

namespace Algorithm
{
    /// <summary>
    /// 辗轧算法组,为纯功能类
    /// </summary>
    public class InjectionGroup : Group
    {
        /// <summary>
        /// 辗轧参数类
        /// </summary>
        private PenYouParam m_PenYouParam;
        /// <summary>
        /// Sets group type 50, which is the only type CreateDHAlgorithm accepts, and creates the
        /// parameter object that every algorithm made by this group will receive.
        /// </summary>
        public InjectionGroup()
        {
            m_GroupType = 50;
            m_GroupName = "PenYou";
            m_PenYouParam = new PenYouParam();
        }
        /// <summary>
        /// 创建算法
        /// </summary>
        /// <param name="t">算法类型</param>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            // Any type other than 50 leaves this null, so the caller gets null back.
            DHAlgorithm alg = null;
            //创建辗轧算法
            if (t == 50)
            {
                alg = CreatePenYouAlgorithm();
            }
            return alg;
        }

        /// <summary>
        /// 获取辗轧算法
        /// </summary>
        /// <returns></returns>
        public InjectionAlogrithm GetInjectionAlgorithm()
        {
            // Takes the first algorithm whose type is ALG_INJECTION and returns it only if it is
            // an InjectionAlogrithm; otherwise it returns null, as it does when no such algorithm
            // exists.
            DHAlgorithm alg = Algorithms.Where(info => info.GetAlgorithmType() == AlgType.ALG_INJECTION).FirstOrDefault();
            if (alg is InjectionAlogrithm)
            {
                return alg as InjectionAlogrithm;
            }
            else if (alg == null)
            {
                return null;
            }
            else
                return null;

        }

        /// <summary>
        /// 为算法链接上游信号源
        /// </summary>
        /// <param name="souresignal"></param>
        /// <returns></returns>
        public List<Signal> LinkSourceSignal(Signal souresignal)
        {
            InjectionAlogrithm alg = null;
            // If the list is empty, an algorithm is created first; otherwise the first entry is
            // taken as the injection algorithm and the signal is linked to it.
            if (Algorithms.Count == 0)
            {
                alg = CreatePenYouAlgorithm();
            }
            else
            {
                alg = Algorithms[0] as InjectionAlogrithm;
            }
            return alg.LinkSourceSignal(souresignal);
        }

        /// <summary>
        /// 根据信号流水号从辗轧算法中删除对应的参考信号。
        /// </summary>
        /// <param name="_signal">参考信号</param>
        public void DelAlgBySignal(Signal _signal)
        {
            // A null signal or an empty algorithm list returns at once without doing anything.
            if (_signal == null)
            {
                return;
            }
            if (Algorithms.Count == 0)
            {
                return;
            }
            else
            {
                // Signals are matched by serial number, not by reference, so a different Signal
                // instance with the same serial still counts; removal is attempted only when such
                // a match is found among the first algorithm's source signals.
                bool flag = false;
                foreach (Signal _temp in Algorithms[0].SourceSignals)
                {
                    if (_temp.GetSerialNumber() == _signal.GetSerialNumber())
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                {
                    return;
                }
                (Algorithms[0] as InjectionAlogrithm).DelSelectSignal(_signal);
            }
        }

        /// <summary>
        /// 创建辗轧算法，一个算法组仅允许创建一个辗轧算法
        /// </summary>
        /// <returns>辗轧算法</returns>
        private InjectionAlogrithm CreatePenYouAlgorithm()
        {
           InjectionAlogrithm alg = null;
            // When an injection algorithm already exists, the first list entry is returned
            // unchanged; this keeps the group at one algorithm.
            if (GetInjectionAlgorithm() == null)
            {
                alg = new InjectionAlogrithm();
            }
            else
            {
                return Algorithms[0] as InjectionAlogrithm;
            }
              // The parameters are assigned before InitialAlgorithm and AddAlgorithm run, so the
              // new algorithm already has them when it is initialised and added to the group.
              alg.m_PenYouParam = m_PenYouParam;
              InitialAlgorithm(alg);
              AddAlgorithm(alg);
              return alg;
        }

        /// <summary>
        /// 改变算法组中辗轧算法的输入参考信号
        /// </summary>
        /// <param name="oldSignal"></param>
        /// <param name="newSignal"></param>
        public void ChangeInputSignal(Signal oldSignal, Signal newSignal)
        {
            InjectionAlogrithm alg = GetInjectionAlgorithm();
            // A null new signal changes nothing; with no algorithm yet, one is created and the
            // signal is linked to it.
            if (newSignal == null)
            {
                return;
            }
            else if (alg != null)
            {
                alg.LinkInputSignal(oldSignal, newSignal);
            }
            else
            {
                CreatePenYouAlgorithm().LinkInputSignal(oldSignal, newSignal);
            }
        }     

        /// <summary>
        /// 复制算法组
        /// </summary>
        /// <param name="cloneParentAnalysis"></param>
        /// <param name="passparam"></param>
        /// <param name="strDirectory"></param>
        /// <param name="bNew"></param>
        /// <returns></returns>
        public override Group Clone(Analysis cloneParentAnalysis,PassParam passparam, string strDirectory, bool bNew)
        {
            // If the base clone is not an InjectionGroup, injgroup is null and null is returned.
            Group group = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            InjectionGroup injgroup = group as InjectionGroup;
            if (injgroup != null)
            {
                // The copy receives its own parameter object from Clone, and its algorithm, if
                // any, is repointed to that object so that both refer to the same instance.
                injgroup.m_PenYouParam = this.m_PenYouParam.Clone(); ;
                InjectionAlogrithm m_Alg = injgroup.GetInjectionAlgorithm();
                if (m_Alg != null)
                {
                    m_Alg.m_PenYouParam = injgroup.m_PenYouParam;
                }
            }
            return injgroup;
            
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // Parameters are read from a "PenYouParam" child node before the base group loads;
            // without that node the current values are kept.
            XmlNode objNode = node.SelectSingleNode("PenYouParam");
            if (objNode != null)
            {
                m_PenYouParam.ReadAlgParam(objNode);
            }
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            // The parameters are written into the same element as the base group's data, ahead of
            // it.
            m_PenYouParam.SaveAlgParam(node);
            base.SaveGroup(node);
        }

        #region 辗轧算法相关属性接口函数
        /// <summary>
        /// 获取辗轧下游信号
        /// </summary>
        /// <returns></returns>
        public Signal GetInjLowSignal()
        {
            // Both branches return the stored low input signal, so this may be null.
            if (m_PenYouParam.m_InputSignalLow == null)
                return null;
            else
                return m_PenYouParam.m_InputSignalLow;
        }
        /// <summary>
        /// 获取辗轧下游信号流水号
        /// </summary>
        /// <returns></returns>
        public string GetLowSignalSerial()
        {
            // Returns the stored serial string directly; it is updated by SetInjLowSignal only
            // when the signal there is not null.
            return m_PenYouParam.m_StrLowSingalSerial;
        }
        /// <summary>
        /// 获取下游信号的类型
        /// </summary>
        /// <returns></returns>
        public int GetLowSignalType()
        {
            return m_PenYouParam.m_LowSignalType;
        }
        /// <summary>
        /// 设置辗轧下游参考信号
        /// </summary>
        /// <param name="signal"></param>
        public void SetInjLowSignal(Signal signal)
        {
            // A null signal clears the reference, but the stored type and serial number keep their
            // previous values.
            m_PenYouParam.m_InputSignalLow = signal;
            if (signal != null)
            {
                m_PenYouParam.SetLowSignalInfo(signal.GetSignalType(), signal.GetSerialNumber());
            }
        }
        /// <summary>
        /// 获取辗轧信号上游信号
        /// </summary>
        /// <returns></returns>
        public Signal GetInjHighSignal()
        {
            if (m_PenYouParam.m_InputSignalHigh == null)
                return null;
            else
                return m_PenYouParam.m_InputSignalHigh;
        }
        /// <summary>
        /// 获取辗轧上游信号流水号
        /// </summary>
        /// <returns></returns>
        public string GetHighSignalSerial()
        {
            return m_PenYouParam.m_StrHighSingalSerial;
        }
        /// <summary>
        /// 获取上游信号的类型
        /// </summary>
        /// <returns></returns>
        public int GetHighSignalType()
        {
            return m_PenYouParam.m_HighSignalType;
        }
        /// <summary>
        /// 设置辗轧上游参考的信号
        /// </summary>
        /// <param name="signal"></param>
        public void SetInjHighSignal(Signal signal)
        {
            // As with the low signal, null clears only the reference and leaves the stored type
            // and serial unchanged.
            m_PenYouParam.m_InputSignalHigh = signal;
            if (signal != null)
            {
                m_PenYouParam.SetHighSignalInfo(signal.GetSignalType(), signal.GetSerialNumber());
            }
        }
        /// <summary>
        /// 获取统计的初始角
        /// </summary>
        /// <returns></returns>
        public float GetStartAngle()
        {
            return m_PenYouParam.m_StartAngle;
        }
        /// <summary>
        /// 设置计算齿间角的开始角
        /// </summary>
        /// <param name="startAngle"></param>
        public void SetStartAngle(float startAngle)
        {
            // The group value is set first, and then the same angle is copied into the parameters
            // of each InjectionSignal among the algorithm's output signals; other output signal
            // types are skipped.
            m_PenYouParam.m_StartAngle = startAngle;
            InjectionAlogrithm alg = GetInjectionAlgorithm();
            if (alg != null)
            {
                foreach (Signal signal in alg.DesSignals)
                {
                    if (signal is InjectionSignal)
                    {
                        (signal as InjectionSignal).GetPenYouAttri().m_PenYouParam.m_StartAngle = startAngle;
                    }
                }
            }
        }

        /// <summary>
        /// 获取算法的旋转周期
        /// </summary>
        /// <returns></returns>
        public int GetCycleTimes()
        {
            return m_PenYouParam.m_CycleTimes;
        }
        /// <summary>
        /// 设置旋转周期
        /// </summary>
        /// <param name="cycleTimes"></param>
        public void SetCycleTimes(int cycleTimes)
        {
            // Only the group parameter changes; unlike SetStartAngle, nothing is copied to the
            // output signals.
            m_PenYouParam.m_CycleTimes = cycleTimes;
        }
        /// <summary>
        /// 获取算法的齿个数
        /// </summary>
        /// <returns></returns>
        public int GetTeethCount()
        {
            return m_PenYouParam.m_TeethCount;
        }
        /// <summary>
        /// 设置分析计算齿间角的齿个数
        /// </summary>
        /// <param name="teethCount"></param>
        public void SetTeethCount(int teethCount)
        {
            // Only the group parameter changes; existing output signals are not updated.
            m_PenYouParam.m_TeethCount = teethCount;
        }


        #endregion
    }
}
