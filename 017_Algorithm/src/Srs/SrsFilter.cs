/*
 * Validates the SRS filter's text box inputs through WPF's IDataErrorInfo. Text boxes are bound to
 * properties of one shared static SrsValidationRule, and each binding has a
 * DataErrorValidationRule that reads the rule's indexer on every keystroke. The indexer returns a
 * localized message for an invalid value, or null for a valid one. Low and high boundary form one
 * linked pair, and damping ratio and blow-up form another. When one field of a pair becomes valid
 * after an error, the indexer calls OnPropertyChanged with the partner's name so the partner's
 * error state can be re-evaluated.
 */
using System;
using System.ComponentModel;
using ObdeVio;
using System.Windows.Data;
using System.Windows.Controls;

namespace Algorithm.Srs
{
    public class SrsValidationRule : NotifyPropertyChanged, IDataErrorInfo
    {
        public const String LOWBOUNDARY = "LowBoundary";
        public const String HIGHBOUNDARY = "HighBoundary";
        public const String REFFREQUENCY = "RefFrequency";
        public const String DAMPRATIO = "DampRatio";
        public const String BLOWUP = "BlowUp";
        /// <summary>
        /// isUpLowFresh links the two boundaries, and isDamBlowFresh links damping ratio and
        /// blow-up. Each is set while one field of the pair is in error.
        /// </summary>
        bool isUpLowFresh = false;
        bool isUpReffreFresh = false;
        bool isLowReffreFresh = false;
        bool isDamBlowFresh = false;

        public SrsValidationRule()
        {
        }

        private float m_LowBoundary;
        public float LowBoundary
        {
            get { return m_LowBoundary; }
            set { m_LowBoundary = value; }
        }

        private float m_HighBoundary;
        public float HighBoundary
        {
            get { return m_HighBoundary; }
            set { m_HighBoundary = value; }
        }
        private float m_DampRatio;
        public float DampRatio
        {
            get { return m_DampRatio; }
            set { m_DampRatio = value; }
        }

        private float m_BlowUp;
        public float BlowUp
        {
            get { return m_BlowUp; }
            set { m_BlowUp = value; }
        }

        private float m_AnalysisFreq;
        public float AnalysisFreq
        {
            get { return m_AnalysisFreq; }
            set { m_AnalysisFreq = value; }
        }

        private float m_SampleFreq;
        public float SampleFreq
        {
            get { return m_SampleFreq; }
            set { m_SampleFreq = value; }
        }
        
        public string Error
        {
            get { return null; }
        }

        public string this[string columnName]//列索引器
        {
            get
            {
                // Returning null means no error for that column. Property names that are not
                // handled also return null.
                switch (columnName)
                {
                    case LOWBOUNDARY:
                        // A negative low boundary is reported before the ordering check, so that
                        // case does not set the pair flag.
                        if (LowBoundary < 0)
                        {
                            return MultiLanguage.GetText(5395);
                        }
                        if (LowBoundary >= HighBoundary)
                        {
                            // Example: with Low 100 and High 50, this returns message 5396 and
                            // sets the flag. When High is later changed to 200, the HIGHBOUNDARY
                            // case passes and calls OnPropertyChanged(LOWBOUNDARY), so the stale
                            // error on Low can clear.
                            isUpLowFresh = true;
                            return MultiLanguage.GetText(5396);
                        }
                        if (isUpLowFresh)
                        {
                            isUpLowFresh = false;
                            OnPropertyChanged(HIGHBOUNDARY);
                        }
                        break;
                    case HIGHBOUNDARY:
                        if (HighBoundary < 0)
                        {
                            return MultiLanguage.GetText(5399);
                        }
                        // Equal boundaries are rejected from both sides, so the high boundary must
                        // be strictly greater than the low one.
                        if (HighBoundary <= LowBoundary)
                        {
                            isUpLowFresh = true;
                            return MultiLanguage.GetText(5400);
                        }
                        if (isUpLowFresh)
                        {
                            isUpLowFresh = false;
                            OnPropertyChanged(LOWBOUNDARY);
                        }
                        break;
                   
                    case DAMPRATIO:
                        // Valid range is greater than 0 up to and including 0.5. Written as
                        // !(DampRatio > 0), the test also rejects NaN, because every comparison
                        // with NaN is false.
                        if (!(DampRatio > 0) || DampRatio > 0.5)
                        {
                            isDamBlowFresh = true;
                            return MultiLanguage.GetText(5407);
                        }
                        if (isDamBlowFresh == true)
                        {
                            isDamBlowFresh = false;
                            OnPropertyChanged(BLOWUP);
                        }
                        break;
                    case BLOWUP:
                        // Any value below 1 is rejected, and so is NaN through the negated
                        // comparison.
                        if (!(BlowUp >= 1))
                        {
                            isDamBlowFresh = true;
                            return MultiLanguage.GetText(5408);
                        }
                        if (isDamBlowFresh == true)
                        {
                            isDamBlowFresh = false;
                            OnPropertyChanged(DAMPRATIO);
                        }
                        break;
                    default:
                        return null;
                }
                return null;
            }
        }
    }
    public class SrsBinding
    {
        /// <summary>
        /// One static instance backs every binding made through SetBinding, so all bound text boxes
        /// read and write the same values.
        /// </summary>
        public static SrsValidationRule SrsRule = new SrsValidationRule();
        private static DataErrorValidationRule DataErrorValidationRule = new DataErrorValidationRule();
        
        // textbox绑定的方法,2个地方都可以调用
        public static void SetBinding(String path, TextBox textbox)
        {
            var filterBinding = new Binding(path);
            // DataErrorValidationRule reads the IDataErrorInfo indexer on SrsRule, and a non-null
            // string marks the text box as invalid.
            filterBinding.ValidationRules.Add(DataErrorValidationRule);
            filterBinding.Source = SrsRule;
            filterBinding.ValidatesOnExceptions = true;
            // With PropertyChanged as the trigger, the source updates and validation runs on every
            // text change instead of on lost focus.
            filterBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            textbox.SetBinding(TextBox.TextProperty, filterBinding);
        }
        // 设置srsfilter里面的采样频率和分析频率的值
        public static void SetSignalSamAndAnaFreq(float m_SampleFreq, float m_AnalysisFreq)
        {
            // These values are stored on the shared SrsRule instance used by every binding.
            SrsRule.SampleFreq = m_SampleFreq;
            SrsRule.AnalysisFreq = m_AnalysisFreq;
        }
    }
}
