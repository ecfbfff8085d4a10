/*
 * Gives each analysis button and menu item of the math menu a fixed string Uid, and on load
 * rewrites their tooltips from comma-separated text. The constructor runs the Uid assignment
 * straight after InitializeComponent, because the named elements exist only from that point. The
 * tooltip pass waits for Loaded and walks the logical tree under bdMenu. Each matched button or
 * menu item whose ToolTip splits into three parts gets a formatted tooltip from the Global
 * helpers. For the module name "MathGeneralModuleAnalysis" the whole menu is collapsed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using PreviewControl;

// 添加引用
using AnalysisInterface;
using FenbeVel;

namespace Algorithm
{
    public partial class MathView : UserControl, AnalysisMainForm, AnalysisChildPlugin
    {
        private ObservableCollection<GroupMessage> Groups;
        private ListCollectionView ListCollectionView;
        private static int id_index;
        private string m_ModuleName;
        private AnalysisMath m_analysis;
        private ILookupSignal m_ilookupSignal;
        private IProject m_Project;

        public MathView(string moduleName)
        {
            InitializeComponent();
            // The DataContext is this control, so bindings in the markup resolve against its own
            // members.
            DataContext = this;
            BindingField();
            Loaded += (object sender, RoutedEventArgs e) =>
                {
                    SetToolTip(bdMenu);
                };
            // The module name is stored only after the handler is attached and the Uids are set;
            // nothing earlier in the constructor reads it.
            m_ModuleName = moduleName;
            // The comparison is exact and case-sensitive; any other name, null included, leaves
            // the menu visible.
            if (moduleName == "MathGeneralModuleAnalysis")
            {
                bdMenu.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void BindingField()
        {
            //vir
            btnVir.Uid = "0";
            //strain
            btnStrain.Uid = "3";
            //fft
            btnFFT.Uid = "4";
            // Several buttons share a Uid with a menu item, here btnFFT and itemfft both "4".
            // Underscore forms such as "1_1" and "1_2", or "8_1" to "8_3", number variants under
            // one prefix.
            this.itemfft.Uid = "4";
            this.itemoctave.Uid = "5";
            //ampl
            btnAmpl.Uid = "6";
            this.menuitemampl.Uid = "6";
            //rain
            this.menuitemrain.Uid = "7";
            //积分1
            this.itemoneIntergrate.Uid = "1_1";
            btnInte.Uid = "1_1";
            //two积分2
            this.itemtwoIntergrate.Uid = "1_2";
            //filter
            btnFilter.Uid = "8_2";
            this.itemiirFilter.Uid = "8_2";
            this.itemfirFilter.Uid = "8_1";
            this.itemAverageFilter.Uid = "8_3";
            //平稳随机信号统计分析
            btnStatistic.Uid = "9";
            //correlation
            btnCorrelation.Uid = "10";
            //fall
            btnFall.Uid = "11";
            //thirdOrigin
            btnThreeDirection.Uid = "24";
            btnCycleCounter.Uid = "25";
            //dynameter
            btnTorque.Uid = "18";
            menuitemTorque.Uid = "18";
            this.menuitemShaftPower.Uid = "19";
            btnShaftPowerDiv.Uid = "42";
            btnSpeedAndMileage.Uid = "40";
            btnPulseShaftPower.Uid = "41";
            //impersonDraw imperson
            btnImpersonate.Uid = "15";
            //distort distor
            btnDistortion.Uid = "17";
            //coef Integrate
            itemoneCoef.Uid = "2_1";
            itemtwoCoef.Uid = "2_2";
            //largeFft
            largeFFt.Uid = "4_1";
            //Fourier
            itemFourier.Uid = "23";
            //sin
            btnSrs.Uid = "14";
            //slant
            btnSwept.Uid = "13";
            //FourCursor
            btnFourCursor.Uid = "12";
            //Respond
            btnHeatFlow.Uid = "16";
            //makeup
            btnReSample.Uid = "20";
            //leaveStress
            btnRemainStress.Uid = "21";
            //Disassemble
            btnStressCompsition.Uid = "22";
            //out limit
            btnOverLimit.Uid = "28";
            //Status
            btnStatusLine.Uid = "26";
            //pulse
            btnPulse.Uid = "27";
            //PeakValue
            btnPeakValue.Uid = "29";
            //alarm
            btnAlarm.Uid = "30";
            //扫频
            btnSweepFreq.Uid = "31";
            //高谐波提取
            btnHP.Uid = "32";
            //模拟车速
            btnSimulateSpeed.Uid = "33";
            //包络分析
            btnEnvelope.Uid = "34";
            //移动平均滤波
            btnMoveAveFilter.Uid = "36";
            //洗井水时设定
            btnAETimeSet.Uid = "38";
            //平滑滤波
            btnSmoothFilter.Uid = "39";
            //道面不平顺度
            btnPenYouQi.Uid = "50";
            //频域积分
            btnFreqInte.Uid = "37_1";
            this.itemoneFreqIntergrate.Uid = "37_1";
            this.itemtwoFreqIntergrate.Uid = "37_2";
            //剪切波速测试
            btnShearWaveSpeed.Uid = "45";
            //频域数据清除
            btnFreqDatasClear.Uid = "47";
            //落球滤波
            btnFallFilter.Uid = "49";
        }

        /// <summary>
        /// The walk recurses into every child that is not a matched button or MenuItem. It does not
        /// descend into a matched element, so a MenuItem nested under another MenuItem is never
        /// visited. A child that is not a FrameworkElement arrives as null and returns at the first
        /// check.
        /// </summary>
        private void SetToolTip(FrameworkElement element)
        {
            if (element == null) return;
            IEnumerable children = LogicalTreeHelper.GetChildren(element);
            if (children == null) return;
            foreach (var child in children)
            {
                // The null test on c below covers a matched type that does not derive from
                // Control.
                Control c = child as Control;
                if (child is MenuItem || child is FenbeVel.DHImageButton || child is PreviewControl.DHMathButton)
                {
                    string[] items = null;
                    if (c != null && c.ToolTip != null)
                    {
                        // For example, "1, Title ,Body" splits into "1", " Title " and "Body". A
                        // text with two or four parts is skipped and keeps its original tooltip.
                        items = c.ToolTip.ToString().Split(',');
                    }
                    if (items != null && items.Length == 3)
                    {
                        SetMenuButtonToolTip(c, items[0], items[1], items[2]);
                    }
                }
                else
                {
                    SetToolTip(child as FrameworkElement);
                }
            }
        }

        private void SetMenuButtonToolTip(FrameworkElement control, string tipType, string tipTitle, string tipContent)
        {
            // Null or empty parts become empty strings without a lookup. Title and content are
            // trimmed before the lookup, but the type part is passed untrimmed.
            var title = string.IsNullOrEmpty(tipTitle) ? string.Empty : Global.GetMenuCheckString(tipTitle.Trim());
            var content = string.IsNullOrEmpty(tipContent) ? string.Empty : Global.GetMenuCheckString(tipContent.Trim());
            // The control itself is passed as the owner along with the target element.
            Global.SetToolTip(this, control, tipType, title, content);
        }
    }
}
