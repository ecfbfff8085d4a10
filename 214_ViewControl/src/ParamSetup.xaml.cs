/*
 * A parameter step page whose XAML binds to the WpfWrestShake item through DataContext and which
 * passes parameter edits to the algorithm. When the spectrum line, wheel count or zero value
 * changes, SetParam is called again with the sample frequency of the first signal, or 1000 if
 * there are no signals. The path button lets the user pick a file and stores its path on the item.
 * Init attaches the handlers and Dispose detaches them.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Display;
using FenbeVel;
using System.Windows.Forms;
using Algorithm;
namespace ViewControl
{
    /// <summary>
    /// ParamSetup.xaml 的交互逻辑
    /// </summary>
    public partial class ParamSetup : IStep
    {
        public ParamSetup()
        {
            InitializeComponent();
        }

        public override StepType GetStepType()
        {
            return StepType.ParamSetup;
        }

        /// <summary>
        /// Unsubscribing before subscribing keeps repeated Init calls from adding duplicate
        /// handlers.
        /// </summary>
        public override void Init(WpfWrestShake wrestShakeItem, WrestShakeAlgorithm alg)
        {
            base.Init(wrestShakeItem, alg);
            RemoveEvent();
            wrestShakeItem.PropertyChanged -= PropertyChangedEvent;
            wrestShakeItem.PropertyChanged += PropertyChangedEvent;
            // Bindings in the XAML read and write this item, which is what raises the
            // PropertyChanged events handled below.
            DataContext = wrestShakeItem;
            AddEvent();
        }

        private void PropertyChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            string propName = e.PropertyName;
            switch (propName)
            {
                case "SpectrumLine":
                case "WheelCount":
                case "ZeroValue":
                    // Default frequency when no signal exists; with an empty AllSignal the call
                    // becomes SetParam(WheelCount, ZeroValue, 1000, SpectrumLine).
                    float freq = 1000f;
                    if (m_WrestShakeItem.AllSignal.Count > 0)
                    {
                        freq = m_WrestShakeItem.AllSignal[0].GetSampleFreq();
                    }
                    m_Alg.SetParam(m_WrestShakeItem.WheelCount, m_WrestShakeItem.ZeroValue, freq, m_WrestShakeItem.SpectrumLine);
                    break;
            }
        }


        public override void SetStyleParamter(StyleParamter param)
        {
            var backGround = ElriTix.GetColorBrush(param.ClrChartPanel);
            SetValue(BackgroundProperty, backGround);
            var foreGround = ElriTix.GetColorBrush(param.ClrTitle);
            SetValue(ForegroundProperty, foreGround);
        }

        private void AddEvent()
        {
            btnPathSelect.Click += btnPathSelect_Click;
        }

        private void RemoveEvent()
        {
            btnPathSelect.Click -= btnPathSelect_Click;
        }
     
        /// <summary>
        /// strFile is read as soon as OpenFile returns, so the chosen path is stored only if the
        /// callback has already run; otherwise the property gets the initial empty value.
        /// </summary>
        private void btnPathSelect_Click(object sender, RoutedEventArgs e)
        {
            string strFile = "";
            WpfUtil.OpenFile(31435, "", (A) => { strFile = A; }, 1012);
            m_WrestShakeItem.WheelSpaceMeasureFile = strFile;
        }

        public override void Dispose()
        {
            RemoveEvent();
            if (m_WrestShakeItem != null)
            {
                m_WrestShakeItem.PropertyChanged -= PropertyChangedEvent;
            }
        }
    }
}
