/*
 * Edits a single matrix-type acoustic group. BindData builds a MartixProxy on demand and binds its
 * content, and ExistGroup switches panels and buttons between the no-group and group-exists
 * states. Create, and Loaded when the analysis already has a matrix group, both go through
 * BindData. Delete tears down the proxy and the group through RemoveData. Calculate runs the
 * group's computation off the UI thread and then hides a loading overlay. Save and import write or
 * read channel settings as XML, and two converters map an octave type to visibility.
 */
using System;
using System.Collections.Generic;
using Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml;
using FenbeVel;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// MatrixView.xaml 的交互逻辑
    /// </summary>
    public partial class MatrixView : UserControl
    {
        /// <summary>
        /// The analysis that owns the groups; Loaded queries it for a matrix group and RemoveData
        /// deletes the group from it.
        /// </summary>
        private AnalysisAcoustics analysisAcoustics;
        private ILookupSignal lookupSignal;
        /// <summary>
        /// Null until BindData first runs, and set back to null by RemoveData. The output, save,
        /// import and signal-dropdown paths use it without a null check, while the calculate
        /// handler checks it.
        /// </summary>
        private MartixProxy martixProxy;

        private MatrixView() { }
        public MatrixView(AnalysisAcoustics analysis, ILookupSignal lookSignal)
        {
            InitializeComponent();
            lookupSignal = lookSignal;
            analysisAcoustics = analysis;
            Loaded += MatrixView_Loaded;
            // The view starts in the no-group state, with the settings panel hidden and only
            // Create enabled; ExistGroup and the Delete handler move between this state and the
            // group state.
            gdSetInfo.Visibility = Visibility.Hidden;
            btnCreate.IsEnabled = true;
            btnDelete.IsEnabled = false;
            btnOutput.IsEnabled = false;
            btnCal.IsEnabled = false;
        }


        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MatrixView_Loaded(object sender, RoutedEventArgs e)
        {
            if (analysisAcoustics != null)
            {
                // Binds automatically only when the analysis already holds at least one group of
                // the matrix type; otherwise the user must press Create.
                if (analysisAcoustics.FindGroup((int)SptxAlgorithmEnum.MatrixGroupType).Count > 0)
                {
                    BindData();
                }
            }            
        }

        #region//事件
        /// <summary>
        /// 创建按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// 删除按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            this.gdSetInfo.Visibility = Visibility.Hidden;
            this.myItems.Visibility = Visibility.Hidden;
            btnCreate.IsEnabled = true;
            btnDelete.IsEnabled = false;
            btnOutput.IsEnabled = false;
            btnCal.IsEnabled = false;
            // Panels and buttons return to the no-group state first. RemoveData then drops the
            // proxy, so the next Create builds a new one.
            RemoveData();
        }

        /// <summary>
        /// 输出按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.gdSetInfo.Visibility = Visibility.Hidden;
            this.myItems.Visibility = Visibility.Visible;
            this.gdHeader.Visibility = Visibility.Hidden;
            // Output replaces the settings panel and header with the output-item list; the close
            // callback restores them and clears itself so it does not stay attached.
            myItems.CloseControl = (group) =>
            {
                gdSetInfo.Visibility = Visibility.Visible;
                myItems.Visibility = Visibility.Hidden;
                gdHeader.Visibility = Visibility.Visible;
                myItems.CloseControl = null;
            };
            // Only the current proxy's group is handed to the output list.
            myItems.DisplayGroup = OutputItemsHelper.Transfer(new List<Group>() { martixProxy.Group });
        }

        /// <summary>
        /// 保存按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // BuilderXML is passed as the delegate that writes the file for a given path.
            WpfUtil.SaveFile((int)TypeOfText.M_ANALYSIS_ACOUSTICS_MATRIX, ValteRio.Desktop, BuilderXML, (int)TypeOfText.M_XML_FILTER_STRING);
        }

        /// <summary>
        /// 打开按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            WpfUtil.OpenFile((int)TypeOfText.M_ANALYSIS_ACOUSTICS_MATRIX, ValteRio.Desktop, Load);
        }

        /// <summary>
        /// 计算事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCal_Click(object sender, RoutedEventArgs e)
        {
            Action act = null;
            if (null != martixProxy)
            {
                if (null != martixProxy.Group)
                {
                    // The computation runs through the delegate's BeginInvoke on a pool thread,
                    // with CalaltureCoplete as its completion callback; the overlay is shown just
                    // before the work starts.
                    act = () =>
                    {
                        martixProxy.Group.Calature();
                    };

                    ccLoading.Visibility = Visibility.Visible;
                    act.BeginInvoke(CalaltureCoplete, null);
                }
            }
        }

        /// <summary>
        /// 左边坐标系改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Rectangular coordinates get X/Y headers and any other system gets R/θ; nothing
            // changes before a proxy exists.
            if (null != martixProxy)
            {
                if (martixProxy.martixContent.CoordSystem == CoordSystem.Rectangular)
                {
                    xCoord.Header = "X";
                    yCoord.Header = "Y";
                }
                else
                {
                    xCoord.Header = "R";
                    yCoord.Header = "θ";
                }
            }
        }

        /// <summary>
        /// 计算完成事件
        /// </summary>
        /// <param name="o"></param>
        private void CalaltureCoplete(object o)
        {
            //计算完成处理
            this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The completion callback runs on a worker thread, so hiding the overlay is
                    // sent back to the UI thread through the dispatcher.
                    ccLoading.Visibility = System.Windows.Visibility.Hidden;
                }), null);
        }

        /// <summary>
        /// 由于输入信号在算法组类中，所以重写数据源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectSignalDropDownOpened(object sender, EventArgs e)
        {
            ComboBox sig = sender as ComboBox;
            if (null == sig)
                return;

            // Only combo boxes bound to a MatrixChannelInfo are handled; their item list is
            // rebuilt each time the dropdown opens, from the signals the proxy offers for that
            // channel.
            if (!(sig.DataContext is MatrixChannelInfo))
            {
                return;
            }

            MatrixChannelInfo proxy = sig.DataContext as MatrixChannelInfo;
            List<Signal> inputSignal = martixProxy.martixContent.GetInputSignals(proxy);
            sig.ItemsSource = inputSignal;
            return;
        }
        #endregion

        #region//方法
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindData()
        {
            //实例化一个proxy为了处理信号问题
            if (null == martixProxy)
            {
                // A new proxy gets the analysis, the signal lookup and the canvas. On later calls
                // the existing proxy is kept, and IsExist is forced to true when it already holds
                // a group.
                martixProxy = new MartixProxy(analysisAcoustics, this.lookupSignal, this.dhCanvas);
            }
            else
            {
                if (null != martixProxy.Group)
                {
                    martixProxy.IsExist = true;
                }
            }

            // IsExist picks the panel and button state, and the proxy's content then becomes the
            // data context.
            ExistGroup(martixProxy.IsExist);
            this.DataContext = martixProxy.martixContent;
        }

        /// <summary>
        /// 移除数据
        /// </summary>
        private void RemoveData()
        {
            // The data context is detached first so the bindings stop pointing at the content.
            // Then the chart is cleared, the group's algorithms are deleted and the group is
            // removed from the analysis, and finally both references are dropped.
            this.DataContext = null;
            //清空
            martixProxy.martixContent.ClearChat();
            //删除算法
            martixProxy.Group.DeleteAllAlgorithm();
            //删除组
            analysisAcoustics.DelGroup(martixProxy.Group);
            txtFileName.Text = string.Empty;

            martixProxy.Group = null;
            martixProxy = null;
        }

        /// <summary>
        /// 判断是否存在阵列组
        /// </summary>
        /// <param name="isExistGroup"></param>
        private void ExistGroup(bool isExistGroup)
        {
            // The header is shown and the output list hidden in both states; the settings panel
            // and the four buttons follow the flag.
            this.gdHeader.Visibility = Visibility.Visible;
            if (isExistGroup)
            {
                this.gdSetInfo.Visibility = Visibility.Visible;
                this.myItems.Visibility = Visibility.Hidden;
                btnCreate.IsEnabled = false;
                btnDelete.IsEnabled = true;
                btnOutput.IsEnabled = true;
                btnCal.IsEnabled = true;
            }
            else
            {
                this.gdSetInfo.Visibility = Visibility.Hidden;
                this.myItems.Visibility = Visibility.Hidden;
                btnCreate.IsEnabled = true;
                btnDelete.IsEnabled = false;
                btnOutput.IsEnabled = false;
                btnCal.IsEnabled = false;
            }
        }

        /// <summary>
        /// 创建xml文件
        /// </summary>
        /// <param name="filePath"></param>
        private void BuilderXML(string filePath)
        {
            // Writes a Root element holding the input count and one Channel element per channel,
            // each filled by that channel's own Save, and then shows the path in the file name
            // box.
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("Root");
            document.AppendChild(root);

            //创建channel数目
            ExtFun.AddChild(root, "Count", martixProxy.martixContent.InputCount);

            //创建channel信息
            foreach (MatrixChannelInfo item in martixProxy.martixContent.ChannelInfoList)
            {
                XmlElement element = root.OwnerDocument.CreateElement("Channel");
                item.Save(element);
                root.AppendChild(element);
            }

            //保存xml文件
            document.Save(filePath);
            txtFileName.Text = filePath;
        }

        /// <summary>
        /// 加载XML文件
        /// </summary>
        /// <param name="filePath"></param>
        private void Load(string filePath)
        {
            // The file name box changes only when the proxy reports a successful load.
            if (martixProxy.Load(filePath))
            {
                txtFileName.Text = filePath;
            }
        }

        #endregion
    }



    /// <summary>
    /// Visible only when the value is OCTAVE_TYPE.OCTAVE_1_LINE; any other value, null included,
    /// collapses the element.
    /// </summary>
    public class LineConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is OCTAVE_TYPE)
            {
                OCTAVE_TYPE type = (OCTAVE_TYPE)value;
                if (type == OCTAVE_TYPE.OCTAVE_1_LINE)
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// For OCTAVE_TYPE values this is the inverse of LineConvert, but a value that is not an
    /// OCTAVE_TYPE still collapses the element.
    /// </summary>
    public class OctConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is OCTAVE_TYPE)
            {
                OCTAVE_TYPE type = (OCTAVE_TYPE)value;
                if (type != OCTAVE_TYPE.OCTAVE_1_LINE)
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }


}
