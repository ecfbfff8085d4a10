/*
 * Shows a progress window for a long calculation and lets the user cancel it through a
 * CancellationTokenSource supplied by the caller. SetMax sets the bar's maximum; ProValue then
 * moves the bar and shows the percentage. The plugin class below creates the fatigue analysis from
 * XML and, on request, its control, under a fixed GUID key.
 */
namespace Algorithm
{
    using ObdeVio;
    using FenbeVel;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Markup;
    using System.Xml;

    public partial class CalProgress : DHWindow
    {
        private System.Threading.CancellationTokenSource m_CancelTokenSource;
        public CalProgress(System.Threading.CancellationTokenSource cancelTokenSource)
        {
            InitializeComponent();
            // The caller owns the token source; this window only calls Cancel on it.
            m_CancelTokenSource = cancelTokenSource;
        }

        public int SumCount { get; set; }
        public int ProValue
        {
            get
            {
                return SumCount;
            }
            set
            {
                waitProgress.Value = value;
                SumCount = value;
                // The percentage is truncated toward zero. Example: value 30 with Maximum 120
                // gives "25". SetMax must run first so the division uses the intended maximum.
                ValueTxt.Text = ((int)(value * 100 / waitProgress.Maximum)).ToString();
            }

        }

        public void SetMax(int max)
        {
            waitProgress.Maximum = max;
        }
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            m_CancelTokenSource.Cancel();
            // Disabling the button stops any further clicks once cancellation has been signalled.
            btCancel.IsEnabled = false;
        }
        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 属性改变事件调用函数
        /// </summary>
        /// <param name="name">属性名字</param>
        public void OnPropertyChanged(String name)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }

    [AnalysisPlugin("D2883A1B-E15E-4C0F-9F6B-D5CA6DA855E4", 0x77BF, "/AnalysisFatigue;Component/Source/Images/AnalysisFatigue.png")]
    public class _AnalysisPlugin : PluginInterface
    {
        public override Analysis GetAnalysis(XmlNode node)
        {
            DHAnalysis analysis = new DHAnalysis();
            analysis.Init(node);
            return analysis;
        }

        public override PluginInfo GetPluginInfo(ref AnalysisMainForm mainForm, bool noForm = true, string modulename = "")
        {
            if (noForm)
            {
                // When only plugin information is wanted, the ref argument is set to null so the
                // caller gets no form.
                mainForm = null;
            }
            else
            {
                mainForm = new AnalysisFatigueCtrl();
            }
            Guid key;
            // The key string is the same one given in the AnalysisPlugin attribute, so the info
            // and the attribute name the same plugin.
            Guid.TryParse("D2883A1B-E15E-4C0F-9F6B-D5CA6DA855E4", out key);
            return new PluginInfo { Key = key, Name = MultiLanguage.GetText(30951), Icon = "/AnalysisFatigue;Component/Source/Images/AnalysisFatigue.png" };
        }
    }
}
