/*
 * Code-behind for a WPF settings panel that edits the spectrum analysis group held in
 * m_SpectrumGroup. The constructor fills the window-function list, makes the control its own
 * DataContext and attaches one handler per input control. Each handler reads its control and
 * writes the value to m_SpectrumGroup through a setter, sometimes clamping it or resetting the
 * control. The handlers dereference m_SpectrumGroup with no null check, so it must be assigned
 * before the user can touch the controls. RemoveEvent detaches the same handlers that AddEvent
 * attaches, and SetDelayCount detaches only the delay handler so it can write a value back without
 * a second round trip.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using ZalneBex;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows;
using ObdeVio;
using FenbeVel;
using System.Windows.Input;
using AnalysisInterface;

namespace Algorithm
{
    /// <summary>
    /// Interaction logic for SpectrumView.xaml
    /// </summary>
    public partial class SpectrumView : UserControl, AnalysisMainForm
    {
        #region 变量
        
        /// <summary>
        /// 从Groups中选择出谱分析相关类型的集合组
        /// </summary>
        ObservableCollection<GroupMessage> Groups;         
               
        /// <summary>
        /// 输入通道数据
        /// </summary>
        ListCollectionView InputListView;

        /// <summary>
        /// 输出通道数据
        /// </summary>
        ListCollectionView OutputListView;

        /// <summary>
        /// 存储结果数据
        /// </summary>
        ListCollectionView SpectrumListView;

        /// <summary>
        /// 与当前测试序列Id相关的分析对象
        /// </summary>
        AnalysisSpectrum m_analysis;

        /// <summary>
        /// 用于重设通道的激励
        /// </summary>
        ILookupSignal m_ilookupSignal;

        /// <summary>
        /// 与当前测试序列Id相关的谱分析组
        /// </summary>
        SpectrumGroup m_SpectrumGroup;
        
        /// <summary>
        /// Read only in nbDelayCount_ValueChanged, as the value source when a typed delay count is
        /// rejected; when it is null the rejected value stays on screen.
        /// </summary>
        TrigTimeAlgorithm trigTimeAlg;

        WindowParam mWindowParam;

        /// <summary>
        /// 窗函数类型
        /// </summary>
        KeyValueList WinTypes;

        /// <summary>
        /// 输入输出通道组列表选择项变化的标志
        /// </summary>
        bool m_IsListChanged = false;


        #endregion

        /// <summary>
        /// The order matters: WinTypes must exist before InitList adds to it, and
        /// InitializeComponent must run before any named control is used.
        /// </summary>
        public SpectrumView()
        {
            WinTypes = new KeyValueList();
            m_IsListChanged = true;
            InitializeComponent();
            // XAML bindings resolve against this control itself, not a separate view model.
            this.DataContext = this;
            spectrumListView.SetupClick += new EventHandler(spectrumListView_SetupClick);
            InitList();
            AddEvent();
            mWindowParam = new WindowParam();
            nbExpValue.ValidateBinding("Exp");
        }

        /// <summary>
        /// Keys are the strings "0" to "7" in list order, eight entries, each paired with localized
        /// text looked up by message id.
        /// </summary>
        private void InitList()
        {
            //窗函数
            WinTypes.AddRange(new KeyValue[] {
                new KeyValue { Key = "0", Value = MultiLanguage.GetText(5709) },   //矩形窗
                new KeyValue { Key = "1", Value = MultiLanguage.GetText(5710) },     //汉宁窗
                new KeyValue { Key = "2", Value = MultiLanguage.GetText(5711) },     //海明窗
                new KeyValue { Key = "3", Value = MultiLanguage.GetText(5712) },      //巴特利特窗
                new KeyValue { Key = "4", Value = MultiLanguage.GetText(5713) },     //布莱克曼窗
                new KeyValue { Key = "5", Value = MultiLanguage.GetText(5714) },      //平顶窗
                new KeyValue { Key = "6", Value = MultiLanguage.GetText(5715) },
                new KeyValue { Key = "7", Value = MultiLanguage.GetText(5716) }
            });
        }

        /// <summary>
        /// Every subscription here has a matching unsubscription in RemoveEvent, so a handler added
        /// here must also be removed there.
        /// </summary>
        private void AddEvent()
        {
            cmbAverageType.SelectionChanged += new SelectionChangedEventHandler(cmbAverageType_SelectionChanged);
            cmbAnalysisBlockSize.SelectionChanged += new SelectionChangedEventHandler(cmbAnalysisBlockSize_SelectionChanged);
            cmbTrigType.SelectionChanged += new SelectionChangedEventHandler(cmbTrigType_SelectionChanged);
            nbTrigLevel.ValueChanged += new RoutedEventHandler(nbTrigLevel_ValueChanged);
            cmbOverlap.SelectionChanged += new SelectionChangedEventHandler(cmbOverlap_SelectionChanged);
            ckSaveBlockData.Click += new RoutedEventHandler(ckSaveBlockData_Click);
            nbAverageCount.ValueChanged += new RoutedEventHandler(nbAverageCount_ValueChanged);
            btnClearData.Click += new RoutedEventHandler(btnClearData_Click);
            rabNegativeTrig.Click += new RoutedEventHandler(rabNegativeTrig_Click);
            ckbAutoDelData.Click += new RoutedEventHandler(ckbAutoDelData_Click);
            nbDelayCount.ValueChanged += new RoutedEventHandler(nbDelayCount_ValueChanged);
            // Both polarity radio buttons share one handler, which reads only rabNegativeTrig, so
            // clicking either sets the polarity from the negative button's state.
            rabPositiveTrig.Click += new RoutedEventHandler(rabNegativeTrig_Click);
            cmbTrigChannel.SelectionChanged += new SelectionChangedEventHandler(cmbTrigChannel_SelectionChanged);
            cmbStoreType.SelectionChanged += new SelectionChangedEventHandler(cmbStoreType_SelectionChanged);
            ckbDblClikDelData.Click += new RoutedEventHandler(ckbDblClikDelData_Click);
            nbPPPercent.ValueChanged += new RoutedEventHandler(nbPPPercent_ValueChanged);
            ckbHandDelData.Click += new RoutedEventHandler(ckbHandDelData_Click);
            nbExpValue.ValueChanged += new RoutedEventHandler(nbExpValue_ValueChanged);
            cmbOverlap.LostFocus += new RoutedEventHandler(cmbOverlap_LostFocus);
            cmbTransType.SelectionChanged += new SelectionChangedEventHandler(cmbTransType_SelectionChanged);
            cmbOverlap.KeyDown += new KeyEventHandler(cmbOverlap_KeyDown);
        }

        /// <summary>
        /// 绑定焦点离开事件
        /// 过滤掉误输入在交叠率框中的非数字字符
        /// </summary>
        private void cmbOverlap_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only whole numbers from 0 to 99 are accepted; for example "abc", "" or "150" restore
            // the stored overlap text, while "50" with a stored 25 stores 50.
            string strVal = cmbOverlap.Text;
            int intVal;
            if (string.IsNullOrEmpty(strVal) || !int.TryParse(strVal, out intVal) || intVal < 0 || intVal > 99)
            {
                cmbOverlap.Text = m_SpectrumGroup.Overlap.ToString();
                return;
            }
            // The group is written only when the value actually differs, so repeated focus loss or
            // Enter with the same text changes nothing.
            if (m_SpectrumGroup.Overlap != intVal)
            {
                m_SpectrumGroup.Overlap = intVal;
                return;
            }
        }

        /// <summary>
        /// 交叠率回车事件
        /// 直接在交叠率的combox框中敲回车，都会走到lostfocus方法中去判断的
        /// </summary>
        private void cmbOverlap_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the same validation as losing focus, so a typed overlap is checked
            // without leaving the box.
            if (e.Key == Key.Return)
            {
                cmbOverlap_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Each "new" delegate here equals the one added in AddEvent because the target and method
        /// match, so "-=" removes the earlier subscription.
        /// </summary>
        private void RemoveEvent()
        {
            cmbAverageType.SelectionChanged -= new SelectionChangedEventHandler(cmbAverageType_SelectionChanged);
            cmbAnalysisBlockSize.SelectionChanged -= new SelectionChangedEventHandler(cmbAnalysisBlockSize_SelectionChanged);
            cmbTrigType.SelectionChanged -= new SelectionChangedEventHandler(cmbTrigType_SelectionChanged);
            nbTrigLevel.ValueChanged -= new RoutedEventHandler(nbTrigLevel_ValueChanged);
            cmbOverlap.SelectionChanged -= new SelectionChangedEventHandler(cmbOverlap_SelectionChanged);
            ckSaveBlockData.Click -= new RoutedEventHandler(ckSaveBlockData_Click);
            nbAverageCount.ValueChanged -= new RoutedEventHandler(nbAverageCount_ValueChanged);
            btnClearData.Click -= new RoutedEventHandler(btnClearData_Click);
            rabNegativeTrig.Click -= new RoutedEventHandler(rabNegativeTrig_Click);
            rabPositiveTrig.Click -= new RoutedEventHandler(rabNegativeTrig_Click);
            ckbAutoDelData.Click -= new RoutedEventHandler(ckbAutoDelData_Click);
            ckbDblClikDelData.Click -= new RoutedEventHandler(ckbDblClikDelData_Click);
            nbDelayCount.ValueChanged -= new RoutedEventHandler(nbDelayCount_ValueChanged);
            cmbTrigChannel.SelectionChanged -= new SelectionChangedEventHandler(cmbTrigChannel_SelectionChanged);
            cmbStoreType.SelectionChanged -= new SelectionChangedEventHandler(cmbStoreType_SelectionChanged);
            nbPPPercent.ValueChanged -= new RoutedEventHandler(nbPPPercent_ValueChanged);
            ckbHandDelData.Click -= new RoutedEventHandler(ckbHandDelData_Click);
            nbExpValue.ValueChanged -= new RoutedEventHandler(nbExpValue_ValueChanged);
            cmbOverlap.LostFocus -= new RoutedEventHandler(cmbOverlap_LostFocus);
            cmbTransType.SelectionChanged -= new SelectionChangedEventHandler(cmbTransType_SelectionChanged);
            cmbOverlap.KeyDown -= new KeyEventHandler(cmbOverlap_KeyDown);
        }

        /// <summary>
        /// 手动模式下，是否可以保存每块的数据
        /// </summary>
        void ckbHandDelData_Click(object sender, RoutedEventArgs e)
        {
            // Hand mode also affects whether the save-block-data option is offered, so that
            // option's visibility is refreshed right after the group is updated.
            m_SpectrumGroup.SetHandDelData(ckbHandDelData.IsChecked.Value);
            SetSaveBlockDataVisibility();
        }

        void ckSaveBlockData_Click(object sender, RoutedEventArgs e)
        {
            m_SpectrumGroup.SetIsSaveBlockData(ckSaveBlockData.IsChecked.Value);
        }

        void nbPPPercent_ValueChanged(object sender, RoutedEventArgs e)
        {
            // When IsKeyBoardNull reports true, the handler returns and the group keeps its
            // previous percentage.
            if (nbPPPercent.IsKeyBoardNull())
            {
                return;
            }
            int percent = (int)nbPPPercent.Value;
            // Values above 100 are clamped on the control and the handler returns without writing
            // to the group; for example 150 shows as 100.
            if (percent > 100)
            {
                nbPPPercent.Value = 100;
                return;
            }
            m_SpectrumGroup.SetPPPercent(percent);
        }

        void ckbDblClikDelData_Click(object sender, RoutedEventArgs e)
        {
            bool? IsChecked = ckbDblClikDelData.IsChecked;
            // Unchecking disables the percentage box and zeroes it before the group is told, so a
            // disabled box never keeps a stale value.
            if (IsChecked.Value)
            {
                nbPPPercent.IsEnabled = true;
            }
            else
            {
                nbPPPercent.IsEnabled = false;
                nbPPPercent.Value = 0;
            }
            m_SpectrumGroup.SetDblClickDelData(ckbDblClikDelData.IsChecked.Value);
        }

        void ckbAutoDelData_Click(object sender, RoutedEventArgs e)
        {
            m_SpectrumGroup.SetAutoDelData(ckbAutoDelData.IsChecked.Value);
        }

        void nbDelayCount_ValueChanged(object sender, RoutedEventArgs e)
        {
            // When IsKeyBoardNull reports true, the stored delay count is left as it was.
            if (nbDelayCount.IsKeyBoardNull())
            {
                return;
            }

            int delayCount = (int)nbDelayCount.Value;
            // The delay must be smaller than the analysis block size; with a block size of 1024,
            // 500 is stored, but 1024 or 2048 falls through to the reset below.
            if (delayCount < m_SpectrumGroup.m_nAnalysisBlockSize)
            {
                // Accepted values go to the trigger-time object that the group returns, not to the
                // trigTimeAlg field.
                m_SpectrumGroup.GetTrigTimeAlgorithm().SetDelayCount(delayCount);
                return;
            }

            if (null != trigTimeAlg)
            {
                // On rejection the control shows trigTimeAlg's current delay count again.
                SetDelayCount(trigTimeAlg.GetDelayCount());
            }
        }

        /// <summary>
        /// The handler is detached around the write so that setting Value programmatically does not
        /// re-enter nbDelayCount_ValueChanged and repeat the validation.
        /// </summary>
        void SetDelayCount(int delayCount)
        {
            nbDelayCount.ValueChanged -= new RoutedEventHandler(nbDelayCount_ValueChanged);
            nbDelayCount.Value = delayCount;
            nbDelayCount.ValueChanged += new RoutedEventHandler(nbDelayCount_ValueChanged);
        }

        

        /// <summary>
        /// 触发极性改变
        /// </summary>
        void rabNegativeTrig_Click(object sender, RoutedEventArgs e)
        {
            // Negative polarity is true only when the negative button is checked; in every other
            // case the group gets false.
            bool? IsChecked = rabNegativeTrig.IsChecked;
            if(IsChecked.Value)
            {
                this.m_SpectrumGroup.SetNegativeTrig(true);
            }
            else
            {
                this.m_SpectrumGroup.SetNegativeTrig(false);
            }
        }
    }
}
