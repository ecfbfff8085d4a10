/*
 * Serves as the base UserControl for the wrest-shake steps, holding the shared item, the algorithm
 * and the current preview time area. A step is set up through Init and then given its window
 * through SetTimeArea, while subclasses supply the step type, styling and disposal. In analysis
 * mode, AnalysisGetData reads the key-phase and wheel signals over that window and hands both
 * arrays to the algorithm's FillData. Subclasses report long work through the StartAnimation and
 * StopAnimation events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Algorithm;

namespace ViewControl
{
    public abstract class IStep : UserControl
    {
        /// <summary>
        /// Subclasses branch on this flag, and MeasureWrestShake reads it in Init and in its
        /// get-value handler.
        /// </summary>
        public bool m_IsAnalysis = false;
        protected PreviewInfo m_PreviewInfo;
        protected WpfWrestShake m_WrestShakeItem;
        protected WrestShakeAlgorithm m_Alg;

        public IStep()
        {
            m_PreviewInfo = null;
        }

        public abstract StepType GetStepType();

        public virtual void Init(WpfWrestShake wpfWrestShake, WrestShakeAlgorithm alg)
        {
            m_WrestShakeItem = wpfWrestShake;
            m_Alg = alg;
        }

        public virtual void SetTimeArea(PreviewInfo info)
        {
            m_PreviewInfo = info;
        }

        public abstract void SetStyleParamter(Display.StyleParamter styleParamter);

        public System.Windows.Controls.UserControl GetUserControl()
        {
            return this;
        }

        public abstract void Dispose();

        #region 界面动画事件
        public event Action StopAnimation;
        public event Action<int> StartAnimation;
        /// <summary>
        /// The events are raised only when a handler is attached, since invoking a null event
        /// throws.
        /// </summary>
        protected void StartAnimationFun(int id)
        {
            if (StartAnimation != null)
            {
                StartAnimation(id);
            }
        }
        protected void StopAnimationFun()
        {
            if (StopAnimation != null)
            {
                StopAnimation();
            }
        }
        #endregion

        /// <summary>
        /// 分析状态获取数据
        /// </summary>
        protected bool AnalysisGetData()
        {
            // Returns false without touching the algorithm when there is no time area or either
            // signal is missing. It also returns false when reading or filling throws, because the
            // catch discards the exception.
            bool isSuccess = false;
            if (m_PreviewInfo != null && m_WrestShakeItem.KeyPhaseSignal != null && m_WrestShakeItem.WheelSignal != null)
            {
                try
                {
                    float[] keyPhaseData = GetData(m_WrestShakeItem.KeyPhaseSignal, m_PreviewInfo, WrestShakeDefine.MaxLength);
                    float[] wheelData = GetData(m_WrestShakeItem.WheelSignal, m_PreviewInfo, WrestShakeDefine.MaxLength);
                    m_Alg.FillData(keyPhaseData, wheelData);
                    isSuccess = true;
                }
                catch
                {
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// 获取分析数据
        /// </summary>
        private static float[] GetData(Signal signal, PreviewInfo info, long maxDataCount)
        {
            float freq = signal.GetSampleFreq();
            double startTime = info.StartTime;
            double endTime = info.EndTime;
            long startPos = (long)(startTime * freq);
            // Both bounds count as samples: at 1000 Hz from 1.0 s to 2.0 s, startPos is 1000 and
            // dataCount is ceil(1000)+1 = 1001, and that count is then capped at maxDataCount.
            long dataCount = (long)Math.Ceiling(freq * (endTime - startTime)) + 1;
            if (dataCount > maxDataCount)
            {
                dataCount = maxDataCount;
            }

            List<DATAPOS> listDataPos;
            signal.GetExistDatSection(info.InstantIndex, startPos, dataCount, out listDataPos);

            //读取数据
            List<float> list = new List<float>();
            // Sections are read in list order and their y values are appended one after another,
            // so gaps between stored sections are not padded, and the x values are discarded.
            for (int i = 0; i < listDataPos.Count; i++)
            {
                float[] xData = null;
                float[] yData = null;
                signal.ReadSerialDataFromFile(info.InstantIndex, listDataPos[i].nTotalDataPos, listDataPos[i].nPerDataCount, ref yData, ref xData, false);
                list.AddRange(yData);
            }
            return list.ToArray();
        }
    }
}
