/*
 * Builds one page per Step value, all sharing the NormalModesModel set as DataContext, and shows
 * one page at a time in BorderContent. The navigation buttons only call the model, and the shown
 * page is swapped when the model reports a change to Current. Public methods forward sampling,
 * freeze and analysis calls to the ControlSetView, and style changes to the control, sweep and
 * damping pages, each found by its Step index. CloseChat disposes the pages that implement
 * IDisposable.
 */
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using System.ComponentModel;
using System;

namespace ViewControl
{
    /// <summary>
    /// MainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MainPanel : UserControl
    {
        /// <summary>
        /// Pages indexed by (byte)Step; InitViewes fills all five, and the public methods check for
        /// that length before indexing.
        /// </summary>
        UIElement[] featureViews;
        private bool isAnalysis;
        /// <summary>
        /// Reads DataContext on every access, so it is null before the constructor assigns the
        /// model or if DataContext is replaced by another type.
        /// </summary>
        internal NormalModesModel NMM
        {
            get
            {
                return DataContext as NormalModesModel;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public MainPanel(IProject prj,ILookupSignal onlineQuery)
        {
            InitializeComponent();

            // The model must be the DataContext before the next line, because NMM reads it back
            // from there.
            DataContext = new NormalModesModel();
            NMM.PropertyChanged += new PropertyChangedEventHandler(nmmPropertyChanged);
            Unloaded += MainPanel_Unloaded;
            InitViewes(prj,NMM,onlineQuery);
        }

        void MainPanel_Unloaded(object sender, RoutedEventArgs e)
        {
            // Clears the AddedSourceSignals collection whenever the panel leaves the visual tree.
            ZalneBex.SpectrumSignal.AddedSourceSignals.Clear();
        }

        public bool IsAnalysis
        {
            get { return isAnalysis; }
            // Stores the flag and forwards it to the control page; the as-cast skips forwarding if
            // that slot holds another type.
            set { isAnalysis = value;
            var vw = featureViews[(byte)Step.ControlSet] as ControlSetView;
            if (vw != null) vw.IsAnalysis = value;
            }
        }

	    public void ResetStyle(Display.StyleParamter sp)
	    {
		    // Pages get the style only when featureViews is complete; the border update below
		    // still runs for any non-null style.
		    if (null!=sp && null!=featureViews && 5==featureViews.Length)
		    {
                //控制：
                var vw = featureViews[(byte)Step.ControlSet] as ControlSetView;
                if (vw != null) vw.OnStyleChanged(sp);

                //扫频SweepFreq
                SweepFreqView sweepView = featureViews[(byte)Step.SweepFreq] as SweepFreqView;
                if(sweepView != null)
                    sweepView.OnStyleChanged(sp);

                //计算阻尼比
                CalDampView damp = featureViews[(byte)Step.CalDamp] as CalDampView;
                if (damp != null)
                    damp.OnStyleChanged(sp);
            }
            if (null == sp)
                return;
            // Border colour is taken from the style's ClrCoord R, G and B; FromRgb sets alpha to
            // full opacity.
            BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(sp.ClrCoord.R, sp.ClrCoord.G, sp.ClrCoord.B));
            BorderThickness = new System.Windows.Thickness(1);
	    }

        public bool PrepareSampleChart(Sample_Info sampleinfo)
        {
            // featureViews always has five entries once built, so these checks pass once the
            // pages exist.
            if (null != featureViews && 5 == featureViews.Length)
            {
                var vw = featureViews[(byte)Step.ControlSet] as ControlSetView;
                return vw.PrepareSampleChart(sampleinfo);
            }
            return false;
        }

        public bool PrepareSampleControl(Sample_Info sampleinfo)
        {
            if (null != featureViews && 5 == featureViews.Length)
            {
                ControlSetView vw = featureViews[(byte)Step.ControlSet] as ControlSetView;
                return vw.PrepareSampleControl(sampleinfo);
            }
            return false;
        }

        /// <summary>
        /// Forwards the freeze flag to the control page; does nothing before the pages exist.
        /// </summary>
        public void Freeze(bool bFreeze)
        {
            if (null != featureViews && 5 == featureViews.Length)
            {
                var vw = featureViews[(byte)Step.ControlSet] as ControlSetView;
                vw.Freeze(bFreeze);
		    }
        }

        public bool EndSample()
        {
            if (null != featureViews && 5 == featureViews.Length)
            {
                var vw = featureViews[(byte)Step.ControlSet] as ControlSetView;
                return vw.EndSample();
            }
            return false;
        }

        private void InitViewes(IProject prj, NormalModesModel nmm,ILookupSignal onlineQuery)
        {
            // This guard makes page construction happen only once per panel.
            if (featureViews != null) return;
            // Every page receives the same model instance, and each is stored with its Step value
            // as the index.
            featureViews = new UIElement[5];
            //参数设置页
            var view = new ParameterSetView(nmm,onlineQuery);
            featureViews[(byte)Step.ParameterSet] = view;
            //扫频
            SweepFreqView sfv = new SweepFreqView(nmm);
            featureViews[(byte)Step.SweepFreq] = sfv;
            
            //控制
            ControlSetView csv = new ControlSetView(nmm);
            featureViews[(byte)Step.ControlSet] = csv;

            //计算阻尼比
            CalDampView dampv = new CalDampView(nmm);
            featureViews[(byte)Step.CalDamp] = dampv;

            //模态质量指示
            CalModalQualityView mqv = new CalModalQualityView(nmm);
            featureViews[(byte)Step.CalModalQuality] = mqv;
            //默认视图
            BorderContent.Child = featureViews[(byte)Step.ParameterSet];
        }

        private void nmmPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Current")
            {
                // GetValues returns the values sorted by their unsigned byte value, so IndexOf
                // gives the same number as (byte)Step; for example, CalDamp gives 3 and shows
                // featureViews[3].
                var vals = Enum.GetValues(typeof(Step));
                int step = Array.IndexOf(vals, NMM.Current);
                BorderContent.Child = featureViews[step];
            }
        }

        #region Event Handlers

        private void MovePreviewButton_Click(object sender, RoutedEventArgs e)
        {
            NMM.MovePreview();
        }

        private void MoveNextButton_Click(object sender, RoutedEventArgs e)
        {
            NMM.MoveNext();
        }

        #endregion

        /// <summary>
        /// 关闭图表数据Chat指令消息
        /// </summary>
        public void CloseChat()
        {
            if (featureViews == null || featureViews.Length == 0)
                return;
            // Pages that are not IDisposable are skipped; SweepFreqView is one that closes its
            // charts here.
            for (int i=0;i<featureViews.Length;i++)
            {
                UIElement item = featureViews[i];
                if (item is IDisposable)
                {
                    IDisposable dis = item as IDisposable;
                    dis.Dispose();
                }
            }
        }
    }
} 
