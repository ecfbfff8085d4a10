using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Linq;
using System.Xml;
using Common;
using System.Xml.Linq;
using System.IO;
using ParamSetup;
using ObdeVio;
using FenbeVel;
using Channel;

namespace ParamSetup
{
    public partial class ColumnSetWindow : FenbeVel.DHWindow
    {
        List<ColumnParam> lstSaveColumnParam = new List<ColumnParam>();
        const double defaultWidth = 200;
        bool isFirst = true;
        static string ColumnLayOut = System.IO.Path.Combine(ObdeVio.Utility.CfgDir, "AnalogSetupLayOut.xml");
        ObservableCollection<ColumnParam> lstColumnParam;

        ChannelSetup m_ChannelSetup;
        IHardWareCtrl m_HardWareCtrl;
        IMainController m_IMainController;

        bool m_bSupportChnMultiFreq = false;
        bool m_bSupportEId = false;
        bool m_IsSupportBalanceLock = false;
        bool m_IsCanModifyChannelOnOffStatus = false;


        public ColumnSetWindow()
        {
            InitializeComponent();
            this.lstColumnParam = new ObservableCollection<ColumnParam>();
            this.DataContext = lstColumnParam;
            LoadColumnLayOut();
            ValidBinding();
        }

        public void SetParam(List<DataGridColumn> lstColumn, ChannelSetup _ChannelSetup,
            IHardWareCtrl _HardWareCtrl, IMainController iMainController)
        {
            this.lstColumnParam.Clear();
            m_ChannelSetup = _ChannelSetup;
            m_HardWareCtrl = _HardWareCtrl;
            m_IMainController = iMainController;
            m_bSupportChnMultiFreq = m_HardWareCtrl.IsSupportChnMultiFreq();
            m_bSupportEId = m_HardWareCtrl.IsSupportEID();
            m_IsSupportBalanceLock = _ChannelSetup.GetIsSupportBalanceLockSetup();
            m_IsCanModifyChannelOnOffStatus = _ChannelSetup.GetIsSupportChannelOnOff();
            if (lstColumn == null || lstColumn.Count == 0)
            {
                return;
            }

            lstColumn.Sort(SortDisplayIndex);

            for (int i = 0; i < lstColumn.Count; i++)
            {
                DataGridColumn header = lstColumn[i];

                if (header == null)
                {
                    continue;
                }

                string name = m_ChannelSetup.GetColumnName(header);

                ColumnParam param = new ColumnParam();
                param.Index = i;
                param.m_DataGridColumn = header;
                param.DisplayIndex = header.DisplayIndex;
                param.ColumnName = name;

                if (name == MultiLanguage.GetText("CHANNEL"))//通道
                {
                    param.IsEnable = false;
                }

                if (name == MultiLanguage.GetText("MULTI_FREQ"))//通道多重频率
                {
                    if (!m_bSupportChnMultiFreq)
                    {
                        param.IsUse = Visibility.Collapsed;
                    }
                }

                if (name == MultiLanguage.GetText("VERSION_29"))//体制标识
                {
                    if (!m_bSupportEId)
                    {
                        param.IsUse = Visibility.Collapsed;
                    }
                }

                if (name == MultiLanguage.GetText("BALANCE_LOCK"))//平衡锁定
                {
                    if (!m_IsSupportBalanceLock)
                    {
                        param.IsUse = Visibility.Collapsed;
                    }
                }

                if (name == MultiLanguage.GetText("ON_OFF"))//通道开关
                {
                    if (!m_IsCanModifyChannelOnOffStatus)
                    {
                        param.IsUse = Visibility.Collapsed;
                    }
                }

                if (name == MultiLanguage.GetText("CHANNEL_PARAMS_ROW_SCOPE"))
                {
                    if (!iMainController.IsCfgAllowScope())
                    {
                        param.IsUse = Visibility.Collapsed;
                    }
                }

                if (name == MultiLanguage.GetText("CHANNELFREQASSIGN_TEXT_MERGE"))
                {
                    if (!EIDAssManage.m_bSupportSort)
                    {
                        param.IsUse = Visibility.Collapsed;
                    }
                }

                if (name == MultiLanguage.GetText("CHANNELFREQASSIGN_TEXT_CENTERSTEP"))
                {
                    if (!EIDAssManage.m_bSupportSort)
                    {
                        param.IsUse = Visibility.Collapsed;
                    }
                }

                if (name == MultiLanguage.GetText("CHANNELFREQASSIGN_TEXT_PMT"))
                {
                    if (!EIDAssManage.m_bSupportSort)
                    {
                        param.IsUse = Visibility.Collapsed;
                    }
                }

                double currentWidth;
                bool currentVisibleStatus;
                GetCurrentValue(param, out currentWidth, out currentVisibleStatus);
                param.ColumnWidth = currentWidth;
                param.IsVisible = currentVisibleStatus;

                lstColumnParam.Add(param);

            }

            listBox1.ItemsSource = lstColumnParam;
            listBox1.SelectedIndex = 0;

            isFirst = true;
            listBox1_SelectionChanged(null, null);
            SetCkAllStatus();
            isFirst = false;
            RemoveEvent();
            AddEvent();

        }
        private void AddEvent()
        {
            listBox1.SelectionChanged += new SelectionChangedEventHandler(listBox1_SelectionChanged);
            nbWidth.TextChanged += new TextChangedEventHandler(nbWidth_TextChanged);

        }
        private void RemoveEvent()
        {
            listBox1.SelectionChanged -= new SelectionChangedEventHandler(listBox1_SelectionChanged);
            nbWidth.TextChanged -= new TextChangedEventHandler(nbWidth_TextChanged);

        }
        private void nbWidth_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Validation.GetErrors(this.nbWidth).Count > 0)
            {
                return;
            }

            float fValue = ObdeVio.ExtFun.ToFloat(nbWidth.Text);
            ColumnParam param = GetCurrentParam();
            if (param != null)
            {
                param.ColumnWidth = fValue;
            }
        }

        private void listBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ColumnParam param = GetCurrentParam();

            if (param == null)
            {
                return;
            }
            RemoveEvent();
            nbWidth.Text = param.ColumnWidth.ToString();
            if (!isFirst)
            {
                AddEvent();
            }


        }

        private void ValidBinding()
        {
            FenbeVel.WpfExtFun.ValidateBinding(this.nbWidth, "GreaterZero");
        }

        private int SortDisplayIndex(DataGridColumn column1, DataGridColumn column2)
        {
            if (column1.DisplayIndex < column2.DisplayIndex)
            {
                return -1;
            }
            else if (column1.DisplayIndex > column2.DisplayIndex)
            {
                return 1;
            }

            return 0;
        }

        private int SortDisplayIndex(ColumnParam column1, ColumnParam column2)
        {
            if (column1.DisplayIndex < column2.DisplayIndex)
            {
                return -1;
            }
            else if (column1.DisplayIndex > column2.DisplayIndex)
            {
                return 1;
            }

            return 0;
        }

        private void GetCurrentValue(ColumnParam param, out double currentWidth, out bool currentVisibleStatus)
        {
            currentWidth = 0;
            currentVisibleStatus = false;
            DataGridColumn column = param.m_DataGridColumn;
            double currentWidth0 = column.Width.Value;
            currentWidth = currentWidth0 == 0 ? GetDefaultWidth(param) : currentWidth0;
            currentVisibleStatus = currentWidth0 == 0 ? false : true;
        }

        private ColumnParam GetCurrentParam()
        {
            object item = listBox1.SelectedItem;
            if (item is ColumnParam == false)
            {
                return null;
            }

            ColumnParam param = (ColumnParam)item;
            return param;
        }

        private void btnUp(object sender, RoutedEventArgs e)
        {
            ColumnParam param = GetCurrentParam();
            if (param == null)
            {
                return;
            }

            int currentIndex = lstColumnParam.IndexOf(param);

            if (currentIndex == 0)
            {
                return;
            }

            lstColumnParam.Remove(param);
            lstColumnParam.Insert(currentIndex - 1, param);

            param.DisplayIndex -= 1;
            ColumnParam other = lstColumnParam.ToList().Find(F => F != param && F.DisplayIndex == param.DisplayIndex);
            if (other != null)
            {
                other.DisplayIndex += 1;
            }

            listBox1.SelectedItem = param;
        }

        private void btnDown(object sender, RoutedEventArgs e)
        {
            ColumnParam param = GetCurrentParam();
            if (param == null)
            {
                return;
            }

            int currentIndex = lstColumnParam.IndexOf(param);

            if (currentIndex == lstColumnParam.Count - 1)
            {
                return;
            }

            lstColumnParam.Remove(param);
            lstColumnParam.Insert(currentIndex + 1, param);

            param.DisplayIndex += 1;
            ColumnParam other = lstColumnParam.ToList().Find(F => F != param && F.DisplayIndex == param.DisplayIndex);
            if (other != null)
            {
                other.DisplayIndex -= 1;
            }

            listBox1.SelectedItem = param;
        }

        private void Sort()
        {
            List<ColumnParam> lst = lstColumnParam.ToList();
            lst.Sort(SortDisplayIndex);
            lstColumnParam = new ObservableCollection<ColumnParam>(lst);
            listBox1.ItemsSource = lstColumnParam;
        }

        private void ckAll_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < lstColumnParam.Count; i++)
            {
                ColumnParam param = lstColumnParam[i];
                if (param.IsEnable == false)
                {
                    continue;
                }

                if (param.IsUse == Visibility.Collapsed)
                {
                    continue;
                }

                param.IsVisible = ckAll.IsChecked.Value;
            }
        }

        private void CKColumn_Click(object sender, RoutedEventArgs e)
        {
            SetCkAllStatus();
        }

        private void SetCkAllStatus()
        {
            bool bIsChecked = true;
            for (int i = 0; i < lstColumnParam.Count; i++)
            {
                ColumnParam param = lstColumnParam[i];
                if (param.IsUse == Visibility.Collapsed)
                {
                    continue;
                }

                if (param.IsVisible == false)
                {
                    bIsChecked = false;
                    break;
                }
            }
            this.ckAll.IsChecked = bIsChecked;
        }

        private void btnDefault(object sender, RoutedEventArgs e)
        {
            if (lstColumnParam == null || lstColumnParam.Count == 0)
            {
                return;
            }

            foreach (ColumnParam param in lstColumnParam)
            {
                if (param != null)
                {
                    bool bVisible = true;
                    string name = m_ChannelSetup.GetColumnName(param.m_DataGridColumn);

                    if (name == MultiLanguage.GetText("MULTI_FREQ"))//通道多重频率
                    {
                        bVisible = m_bSupportChnMultiFreq;
                    }
                    else if (name == MultiLanguage.GetText("SINGLE_MULTI"))//单多频特性
                    {
                        bVisible = false;
                    }
                    else if (name == MultiLanguage.GetText("VERSION_29"))//体制标识
                    {
                        bVisible = m_bSupportEId;
                    }
                    else if (name == MultiLanguage.GetText("BALANCE_LOCK"))//平衡锁定
                    {
                        bVisible = m_IsSupportBalanceLock;
                    }
                    else if (name == MultiLanguage.GetText("VERSION_30"))
                    {
                        bVisible = false;
                    }
                    else if (name == MultiLanguage.GetText("VERSION_31"))
                    {
                        bVisible = false;
                    }
                    else if (name == MultiLanguage.GetText("VERSION_44"))
                    {
                        bVisible = false;
                    }
                    else if (name == MultiLanguage.GetText("ON_OFF"))//通道开关
                    {
                        bVisible = m_IsCanModifyChannelOnOffStatus;
                    }
                    else if (name == MultiLanguage.GetText("CHANNELFREQASSIGN_TEXT_MERGE"))
                    {
                        bVisible = EIDAssManage.m_bSupportSort;
                    }
                    else if (name == MultiLanguage.GetText("CHANNELFREQASSIGN_TEXT_CENTERSTEP"))
                    {
                        bVisible = EIDAssManage.m_bSupportSort;
                    }
                    else if (name == MultiLanguage.GetText("CHANNELFREQASSIGN_TEXT_PMT"))
                    {
                        bVisible = EIDAssManage.m_bSupportSort;
                    }
                    else if (name == MultiLanguage.GetText("CHANNEL_PARAMS_ROW_SCOPE"))
                    {
                        bVisible = m_IMainController.IsCfgAllowScope();
                    }

                    double width = GetDefaultWidth(param);
                    param.ColumnWidth = width;
                    param.IsVisible = bVisible;
                    param.DisplayIndex = m_ChannelSetup.GetColumnIndex(param.m_DataGridColumn);
                }
            }
            Sort();
        }


        private void btnSure(object sender, RoutedEventArgs e)
        {
            foreach (ColumnParam param in lstColumnParam)
            {
                if (param != null)
                {
                    DataGridColumn column = param.m_DataGridColumn;

                    if (column != null)
                    {
                        double width = GetDataGridColumnWidth(param, m_HardWareCtrl, m_IMainController, m_ChannelSetup);

                        column.MinWidth = 0;
                        column.Width = new DataGridLength(width, DataGridLengthUnitType.Pixel);
                        column.DisplayIndex = param.DisplayIndex;
                    }
                }
            }

            SaveColumnLayOut();
            this.DialogResult = true;
        }

        private double GetDataGridColumnWidth(ColumnParam param, IHardWareCtrl hardWareCtrl, IMainController mainController,
            ChannelSetup channelSetup)
        {
            bool bSupportChnMultiFreq = hardWareCtrl.IsSupportChnMultiFreq();
            bool bSupportEId = hardWareCtrl.IsSupportEID();
            bool IsSupportBalanceLock = channelSetup.GetIsSupportBalanceLockSetup();
            bool m_IsCanModifyChannelOnOffStatus = channelSetup.GetIsSupportChannelOnOff();
            double width = param.ColumnWidth;
            string name = param.ColumnName;

            if (!param.IsVisible)
            {
                width = 0;
            }

            if (width < 0)
            {
                width = defaultWidth;
            }

            if (name == MultiLanguage.GetText("MULTI_FREQ"))//通道多重频率
            {
                if (!bSupportChnMultiFreq)
                {
                    width = 0;
                }
            }

            if (name == MultiLanguage.GetText("VERSION_29"))//体制标识
            {
                if (!bSupportEId)
                {
                    width = 0;
                }
            }

            if (name == MultiLanguage.GetText("BALANCE_LOCK"))//平衡锁定
            {
                if (!IsSupportBalanceLock)
                {
                    width = 0;
                }
            }

            if (name == MultiLanguage.GetText("ON_OFF"))//通道开关
            {
                if (!m_IsCanModifyChannelOnOffStatus)
                {
                    width = 0;
                }
            }

            if (name == MultiLanguage.GetText("CHANNEL_PARAMS_ROW_SCOPE"))
            {
                if (!mainController.IsCfgAllowScope())
                {
                    width = 0;
                }
            }

            if (name == MultiLanguage.GetText("CHANNELFREQASSIGN_TEXT_MERGE"))
            {
                if (!EIDAssManage.m_bSupportSort)
                {
                    width = 0;
                }
            }

            if (name == MultiLanguage.GetText("CHANNELFREQASSIGN_TEXT_CENTERSTEP"))
            {
                if (!EIDAssManage.m_bSupportSort)
                {
                    width = 0;
                }
            }

            if (name == MultiLanguage.GetText("CHANNELFREQASSIGN_TEXT_PMT"))
            {
                if (!EIDAssManage.m_bSupportSort)
                {
                    width = 0;
                }
            }
            return width;
        }

        private void btnCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private double GetDefaultWidth(ColumnParam param)
        {
            double width = 0;
            DataGridColumn column = param.m_DataGridColumn;
            if (m_ChannelSetup != null)
            {
                width = m_ChannelSetup.GetColumnWidth(column);
            }
            else
            {
                width = defaultWidth;
            }
            return width;
        }

        public void SaveColumnLayOut()
        {
            if (File.Exists(ColumnLayOut))
            {
                File.Delete(ColumnLayOut);
            }

            XmlElement xmlRoot;
            XmlDocument doc = Utility.NewXmlDoc("Columns", out xmlRoot);

            foreach (ColumnParam param in lstColumnParam)
            {
                List<string> attriName = new List<string>() { "ColumnName", "ColumnWidth", "DisplayIndex", "IsVisible" };
                List<string> values = new List<string>() { param.ColumnName, param.ColumnWidth.ToString(), param.DisplayIndex.ToString(), param.IsVisible ? "1" : "0" };
                SaveXmlAttribute(xmlRoot, "Column", attriName, values);
            }

            doc.Save(ColumnLayOut);
        }

        public static bool ReadColumnVisible(string name)
        {
            XmlNode xmlRoot = Utility.GetXmlNode(ColumnLayOut, "Columns");
            if (xmlRoot == null)
            {
                return false;
            }

            XmlNodeList lst = xmlRoot.SelectNodes("Column");
            if (lst == null || lst.Count == 0)
            {
                return false;
            }

            bool bVisible = false;
            for (int i = 0; i < lst.Count; i++)
            {
                XmlNode xn = lst[i];
                if (xn != null)
                {
                    string columnName = xn.Attributes["ColumnName"].InnerText;
                    if (columnName != name)
                    {
                        continue;
                    }

                    bVisible = ExtFun.ToInt(xn.Attributes["IsVisible"].InnerText) == 1;

                    break;
                }
            }
            return bVisible;
        }

        public void LoadColumnLayOut(List<DataGridColumn> _lstColumn, ChannelSetup _ChannelSetup, IHardWareCtrl hardWareCtrl, IMainController iMainController)
        {
            LoadColumnLayOut();
            if (lstSaveColumnParam == null || lstSaveColumnParam.Count != _lstColumn.Count)
            {
                return;
            }

            foreach (DataGridColumn col in _lstColumn)
            {
                String columnName = _ChannelSetup.GetColumnName(col);
                ColumnParam param = lstSaveColumnParam.Where(s => s.ColumnName == columnName).FirstOrDefault();
                if (param != null)
                {
                    param.m_DataGridColumn = col;
                    col.DisplayIndex = param.DisplayIndex;

                    double width = GetDataGridColumnWidth(param, hardWareCtrl, iMainController,
                        _ChannelSetup);
                    col.MinWidth = 0;
                    col.Width = width;
                }

            }
        }
        private void LoadColumnLayOut()
        {
            lstSaveColumnParam.Clear();
            XmlNode xmlRoot = Utility.GetXmlNode(ColumnLayOut, "Columns");
            if (xmlRoot == null)
            {
                return;
            }

            XmlNodeList lst = xmlRoot.SelectNodes("Column");
            if (lst == null || lst.Count == 0)
            {
                return;
            }

            for (int i = 0; i < lst.Count; i++)
            {
                XmlNode xn = lst[i];
                if (xn != null)
                {
                    ColumnParam param = new ColumnParam();
                    param.ColumnName = xn.Attributes["ColumnName"].InnerText;
                    param.ColumnWidth = ExtFun.ToDouble(xn.Attributes["ColumnWidth"].InnerText);
                    param.DisplayIndex = ExtFun.ToInt(xn.Attributes["DisplayIndex"].InnerText);
                    param.IsVisible = ExtFun.ToInt(xn.Attributes["IsVisible"].InnerText) == 1;
                    lstSaveColumnParam.Add(param);
                }
            }
        }

        private void SaveXmlAttribute(XmlNode root, string nodeName, List<string> lstAttriName, List<string> lstValue)
        {
            if (root == null) { return; }
            if (lstAttriName == null || lstAttriName.Count == 0 || lstValue == null || lstValue.Count == 0 || lstAttriName.Count != lstValue.Count) { return; }

            XmlElement xeFood = root.OwnerDocument.CreateElement(nodeName);
            root.AppendChild(xeFood);

            for (int i = 0; i < lstAttriName.Count; i++)
            {
                string attriName = lstAttriName[i];
                string value = lstValue[i];
                XmlAttribute attri = root.OwnerDocument.CreateAttribute(attriName);
                attri.Value = value;
                xeFood.Attributes.Append(attri);
            }

        }

        public void SetColumnVisible(List<string> lstColumnName)
        {
            if (lstColumnName == null || lstColumnName.Count == 0)
            {
                return;
            }
            if (lstColumnParam == null|| lstColumnParam.Count==0)
            {
                return;
            }
            for (int i = 0; i < lstColumnName.Count; i++)
            {
                string columnName = lstColumnName[i];
                ColumnParam param = lstColumnParam.Where(s => s.ColumnName == columnName).FirstOrDefault();
                if (param!=null)
                {
                    param.IsVisible = true;
                }
            }
            btnSure(null, null);
        }
    }

    public class ColumnParam : ObdeVio.NotifyPropertyChanged
    {
        public ColumnParam()
        {
            this.IsEnable = true;
            this.IsVisible = true;
            IsUse = Visibility.Visible;
        }
        public string ColumnName { get; set; }
        public bool IsEnable { get; set; }

        private bool _IsVisible = true;
        public bool IsVisible
        {
            get
            {
                return _IsVisible;
            }
            set
            {
                _IsVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }
        private Visibility _IsUse;
        public Visibility IsUse
        {
            get
            {
                return _IsUse;
            }
            set
            {
                _IsUse = value;
                OnPropertyChanged("IsUse");
            }
        }
        public int Index { get; set; }
        public System.Windows.Controls.DataGridColumn m_DataGridColumn;

        private double _ColumnWidth = 0;

        public double ColumnWidth
        {
            get
            {
                return _ColumnWidth;
            }
            set
            {
                if (_ColumnWidth != value && value >= 0)
                {
                    _ColumnWidth = value;
                    OnPropertyChanged("ColumnWidth");
                }
            }
        }

        public int DisplayIndex { get; set; }
    }
}
