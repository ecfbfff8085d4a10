/*
 * A display control that draws two derived curves for one signal, both against level: a red
 * threshold curve and a blue measured-value curve. The value curve follows a SiganlValue source
 * through its AddNewValue and ResetValue events. The threshold curve is rebuilt from the
 * configured level points each time the values or the configuration change. Dispose unsubscribes
 * from the source.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ObdeVio;
using System.Drawing.Drawing2D;
using Algorithm;
using L = ObdeVio.MultiLanguage;

namespace ViewControl
{
    class ThresholdControl : DisplayControl
    {
        /// <summary>
        /// Two levels closer than this count as the same level.
        /// </summary>
        private const float LevelEqualValue = 0.00001f;

        /// <summary>
        /// Buffer size given to each of the two stat signals.
        /// </summary>
        private const int BufferCount = 1000;

        /// <summary>
        /// Localized X-axis unit shared by both curves, ending in "[%]".
        /// </summary>
        private static readonly string DesSignalXUnit;

        /// <summary>
        /// After construction, holds one threshold signal and one measured-value signal. FindSignal
        /// looks them up by StatType.
        /// </summary>
        private List<Signal> m_DesSignals;

        private SiganlValue m_SiganlValue;

        private List<LevelItem> m_ConfigLevelItem;

        static ThresholdControl()
        {
            DesSignalXUnit = L.GetText(34526)+"[%]";
        }

        public ThresholdControl(Display.StyleParamter styleParameter, Brush boderBrush, Algorithm.Signal signal,
            string runSerial,
            DisplayParam displayParam,
            DisplayData displayData,
            Point location,
            int width,
            int height,
            bool isAnalysis,
            SiganlValue signalValue)
            : base(styleParameter, boderBrush, signal, runSerial, displayParam, displayData, location, width, height, isAnalysis)
        {
            m_DesSignals = new List<Signal>();
            m_ConfigLevelItem = new List<LevelItem>();

            // Both signals are created before ResetValue runs below, since it writes into them.
            AddSignal(StatType.Threshold, signal.GetName()+"("+L.GetText(34545)+")", DesSignalXUnit, Color.Red.ToArgb());
            AddSignal(StatType.GetValue, signal.GetName() + "(" + L.GetText(34544) + ")", DesSignalXUnit, Color.Blue.ToArgb());

            if (signalValue != null)
            {
                ResetValue(signalValue.ValueItems);
                signalValue.AddNewValue += new Action<int, ValueItem>(SignalValue_AddNewValue);
                signalValue.ResetValue += new Action<List<ValueItem>>(ResetValue);
            }

            m_SiganlValue = signalValue;
        }

        /// <summary>
        /// count is the new total, so the item goes into slot count-1. The threshold curve is
        /// rebuilt because a new level may need an extra point on the line.
        /// </summary>
        void SignalValue_AddNewValue(int count,ValueItem item )
        {
            Signal signalValue = FindSignal(StatType.GetValue);
            if(signalValue!=null)
            {
                signalValue.SaveStatDataToBuffer(0, count-1, item.Value, item.Level, null, false);
            }

            ResetThresholdSignalStatBuffer();
        }

        /// <summary>
        /// Clears the value curve and writes each item at its list position, then rebuilds the
        /// threshold curve against the new levels.
        /// </summary>
        void ResetValue(List<ValueItem> lstItem)
        {

            Signal signalValue = FindSignal(StatType.GetValue);
            if(signalValue==null)
            {
                return;
            }
            signalValue.ResetBuffer();

            for(int i =0; i<lstItem.Count; ++i)
            {
                ValueItem item = lstItem[i];
                signalValue.SaveStatDataToBuffer(0, i, item.Value, item.Level, null, false);
            }

            ResetThresholdSignalStatBuffer();
        }

        /// <summary>
        /// Turns on the upper and lower level-2 alarms in red, shows normal values in lime, and
        /// turns off both level-1 alarms.
        /// </summary>
        public override void InitDefaultAlarmParam()
        {
            AlarmModel alarmParam = m_DisplayParam.AlarmModel;
            alarmParam.UpAlarm1 = false;
            alarmParam.UpAlarm2 = true;
            alarmParam.BrushForUpValue2 = new SolidBrush(Color.Red);
            alarmParam.BrushForNomalValue = new SolidBrush(Color.Lime);
            alarmParam.LowAlarm2 = true;
            alarmParam.BrushForLowValue2 = new SolidBrush(Color.Red);
            alarmParam.LowAlarm1 = false;
            ChangeDisplayParam();
        }

        protected override ContorlType ContorlType
        {
            get { return ViewControl.ContorlType.Threshold; }
        }

        /// <summary>
        /// Experiment maps to the measured curve and Threshold to the threshold curve. Any other
        /// line type falls back to the measured curve.
        /// </summary>
        private static StatType GetFeachType(LineType lineType)
        {
            StatType result = StatType.GetValue;
            switch (lineType)
            { 
                
                case LineType.Experiment:
                    result = StatType.GetValue;
                    break;
                case LineType.Threshold:
                    result = StatType.Threshold;
                    break;
            }

            return result;
        }

        public override bool IsSupportWaveShow
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Line types whose signal is missing are skipped. A repeated type adds the same signal
        /// again.
        /// </summary>
        public override List<Signal> GetShowSignals(List<LineType>lstLineType)
        {
            List<Signal> signals = new List<Signal>();
            foreach(var item in lstLineType)
            {
                StatType type = GetFeachType(item);
                Signal findSignal = FindSignal(type);
                if(findSignal!=null)
                {
                    signals.Add(findSignal);
                }
            }

            return signals;
        }

        /// <summary>
        /// Copies the points, so later changes to the caller's array do not affect the curve. A
        /// null array clears the configuration. The curve is then rebuilt.
        /// </summary>
        public override void SetLevelItems(LevelItem[] items)
        {
            m_ConfigLevelItem.Clear();
            if(items!=null)
            {
                for(int i = 0; i<items.Length; ++i)
                {
                    LevelItem item = items[i];
                    m_ConfigLevelItem.Add(item);
                }
            }
            ResetThresholdSignalStatBuffer();
        }

        /// <summary>
        /// Builds the threshold curve from the configured points plus one point for each measured
        /// level not already configured. The points are sorted by level so the line is drawn in
        /// order. Without a value source only the configured points are drawn.
        /// </summary>
        private void ResetThresholdSignalStatBuffer()
        {
            Signal threshongSigna = FindSignal(StatType.Threshold);
            if(threshongSigna == null)
            {
                return;
            }
            threshongSigna.ResetBuffer();

            // With no configured points the curve stays empty. This also protects
            // GetLineLevelValue, which reads the first and last configured points.
            if (m_ConfigLevelItem.Count == 0)
            {
                return;
            }

            List<LevelItem> lstLevelItem = new List<LevelItem>();
            lstLevelItem.AddRange(m_ConfigLevelItem);

            foreach(var item in m_SiganlValue != null ? m_SiganlValue.ValueItems : new List<ValueItem>())
            {
                bool isFind = false;
                foreach(var levelItem in m_ConfigLevelItem)
                {
                    if(Math.Abs(item.Level - levelItem.Level)<LevelEqualValue)
                    {
                        isFind = true;
                        break;
                    }
                }

                if(!isFind)
                {
                    LevelItem levelItem = new LevelItem();
                    levelItem.Level = item.Level;
                    // A measured level between or beyond the configured points gets its value from
                    // the straight line through the first and last configured points.
                    levelItem.Value = GetLineLevelValue(item.Level, item.Value);
                    lstLevelItem.Add(levelItem);
                }
            }

            lstLevelItem.Sort(LevelItem.Sort);
           
            for(int i =0; i<lstLevelItem.Count; ++i)
            {
                LevelItem levelItem = lstLevelItem[i];
                threshongSigna.SaveStatDataToBuffer(0, i, levelItem.Value, levelItem.Level, null, false);
            }
        }

        /// <summary>
        /// Works out a value from the line through the first and last configured points, in their
        /// given order. For example, with (0, 10) and (100, 30): k = 0.2, b = 10, so level 50 gives
        /// 20. When both points share a level, the line is undefined and the measured value is
        /// returned.
        /// </summary>
        private float GetLineLevelValue(float level, float defaultValue)
        {
            LevelItem item1 = m_ConfigLevelItem[0];
            LevelItem item2 = m_ConfigLevelItem[m_ConfigLevelItem.Count - 1];

            if(item1.Level == item2.Level)
            {
                return defaultValue;
            }

            float k = (item1.Value - item2.Value) / (item1.Level - item2.Level);
            float b = item1.Value - k * item1.Level;
            float realValue= k*level+b;
            return realValue;
        }

        private void AddSignal(StatType statType, string signalName, string xUnit, int color)
        {
            StatSignal signal = StatSignal.CreateStatSignal<StatSignal>(m_Signal, statType, signalName, xUnit, color, BufferCount);
            m_DesSignals.Add(signal);
        }

        /// <summary>
        /// Returns the first signal of the given type, or null.
        /// </summary>
        private Signal FindSignal(StatType statType)
        {
            Signal findSiganl = null;
            foreach (StatSignal signal in m_DesSignals)
            {
                if (signal.StatType == statType)
                {
                    findSiganl = signal;
                    break;
                }
            }

            return findSiganl;
        }

        public override void Dispose()
        {
            base.Dispose();

            if (m_SiganlValue != null)
            {
                // A new delegate for the same method and target compares equal, so -= removes the
                // handler added in the constructor.
                m_SiganlValue.AddNewValue -= new Action<int, ValueItem>(SignalValue_AddNewValue);
                m_SiganlValue.ResetValue -= new Action<List<ValueItem>>(ResetValue);
            }
        }
    }
}
