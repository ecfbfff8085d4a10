/*
 * Models the cells of a WPF grid as bindable objects. Each WpfContent holds an id, a cell type,
 * editable text, text-block and text-box visibility flags, and a border brush, and raises
 * PropertyChanged from its setters so bound views refresh. SetSelect swaps the border between a
 * grey and a blue brush. SaveLayOut writes a cell's fields as XML children through ExtFun. The
 * static LoadLayOut reads them back, resolves a signal through the project, and passes everything
 * to CreateContentFactroy, which picks WpfSignalResult, WpfSignalContent, WpfRunHeader or the
 * plain base class by cell type.
 */
using ObdeVio;
using System;
using System.Xml;
using System.Windows.Media;
using System.ComponentModel;

namespace MilaRix
{
    /// <summary>
    /// Base class for every grid cell; the factory below returns it directly for any cell type
    /// without its own subclass.
    /// </summary>
    internal class WpfContent : INotifyPropertyChanged
    {
        /// <summary>
        /// These strings name the XML child elements used by SaveLayOut and LoadLayOut;
        /// "IsCanModify" and "Content" are also passed to OnPropertyChanged, so they must keep
        /// matching the property names or bindings stop refreshing.
        /// </summary>
        public const string XML_WPFCONTENT   = "WpfContent";
        private const string XML_ID = "Id";
        private const string XML_CELLTYPE = "CellType";
        private const string XML_ISCANMODIFY = "IsCanModify";
        private const string XML_CONTENT = "Content";

        /// <summary>
        /// Protected so subclasses can write their extra fields under the same names that
        /// LoadLayOut reads.
        /// </summary>
        protected const string XML_SIGNALTYPE    = "SignalType";
        protected const string XML_SIGNALSERIAL  = "SignalSerial";
        protected const string XML_RUNSERIAL     = "RunSerial";
        protected const string XML_RUNNAME       = "RunName";
        protected const string XML_ASSISCHANNELNAME = "AssisChannelName";
        protected const string XML_RESULTINFO    = "ResultInfo"; // 结果集节点
        protected const string XML_RESULTINFOS = "ResultInfos";  // 结果集节点
        protected const string XML_RESULTINDEX   = "ResultIndex"; // 结果集中索引
        protected const string XML_MINAMP        = "MinAmp";   // 最小幅值
        protected const Char ResultInfoSplit     = '|';        // 分隔符
        /// <summary>
        /// Changed only through SetSelect and read through GetIsSelect; it raises no notification
        /// itself, and the visible effect comes from BorderBrush.
        /// </summary>
        private bool m_IsSelect;
        private int _RowIndex;          // 行
        private int _ColumnIndex;       // 列
        protected int m_Id;              // 唯一ID
        private CellType m_CellType;      // 单元格类型
        private bool _IsCanModify;       // 是否可修改
        private bool _IsTextBlockVisible;// 显隐textblock
        private bool _IsTextBoxVisible;  // 显隐textbox
        private string _Content;         // 内容
        private System.Windows.Media.Brush _BorderBrush;       // 边框显示颜色(用户选中高亮显示)
        // PropertyChanged event carrying the name of the property whose value has changed.
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Starts with the grey default border, unselected, text block shown and text box hidden;
        /// the two visibility flags begin as opposites, but their setters change each one
        /// independently afterwards.
        /// </summary>
        public WpfContent(int id, CellType cellType, string content, bool isCanModify)
        {
            m_Id = id;
            m_CellType = cellType;
            _IsCanModify = isCanModify;
            _Content = content;
            _BorderBrush = GetDefaultBrush(); 
            m_IsSelect = false;
            _IsTextBlockVisible = true;// 默认textblock显示
            _IsTextBoxVisible = !_IsTextBlockVisible;
        }

        /// <summary>
        /// 行数
        /// </summary>
        public int RowIndex
        {
            get
            {
                return _RowIndex;
            }
            set
            {
                _RowIndex = value;
                OnPropertyChanged("RowIndex");
            }
        }

        /// <summary>
        /// 列数
        /// </summary>
        public int ColumnIndex
        {
            get
            {
                return _ColumnIndex;
            }
            set {
                _ColumnIndex = value;
                OnPropertyChanged("ColumnIndex");
            }
        }
        /// <summary>
        /// 唯一Id
        /// </summary>
        public int Id
        {
            get {
                return m_Id;
            }
        }
        /// <summary>
        /// 单元格类型
        /// </summary>
        public CellType CellType
        {
            get {
                return m_CellType;
            }
        }

        /// <summary>
        /// 是否可修改
        /// </summary>
        public bool IsCanModify
        {
            get
            {
                return _IsCanModify;
            }
            set {
                _IsCanModify = value;
                // Works as a notification name only because the constant's text equals the
                // property name.
                OnPropertyChanged(XML_ISCANMODIFY);
            }
        }

        /// <summary>
        /// 显隐textblock
        /// </summary>
        public bool IsTextBlockVisible
        {
            get {
                return _IsTextBlockVisible;
            }
            set {
                _IsTextBlockVisible = value;
                OnPropertyChanged("IsTextBlockVisible");
            }
        }
        /// <summary>
        /// 显隐textbox
        /// </summary>
        public bool IsTextBoxVisible
        {
            get {
                return _IsTextBoxVisible;
            }
            set {
                _IsTextBoxVisible = value;
                OnPropertyChanged("IsTextBoxVisible");
            }
        }
        /// <summary>
        /// 修改项内容
        /// </summary>
        public string Content
        {
            get
            {
                return _Content;
            }
            set
            {
                string strContent = value;
                // VesselNumberValue cells turn null or empty input into an empty string.
                // RunNameHeader cells ignore null or empty input and keep their current text, so a
                // header name cannot be cleared. Every other type stores the value as given, null
                // included. Notification fires in all cases, even when nothing changed.
                if (m_CellType == CellType.VesselNumberValue)
                {                  
                    if (string.IsNullOrEmpty(strContent))
                    { // 保证绑定textblock 显示 内容
                        strContent = ""; 
                    } 
                }
                else
                {
                    if ((m_CellType == CellType.RunNameHeader) && string.IsNullOrEmpty(strContent))
                    {
                        // Example: a header showing "Run A" that is set to "" still shows "Run A".
                        strContent = this._Content; // 工况名称
                    }
                }
                _Content = strContent;
                OnPropertyChanged(XML_CONTENT);
            }
        }
        /// <summary>
        /// 边框颜色
        /// </summary>
        public System.Windows.Media.Brush BorderBrush
        {
            get {
                return _BorderBrush;
            }
            set {
                _BorderBrush = value;
                OnPropertyChanged("BorderBrush");
            }
        }
        /// <summary>
        /// 设置为默认属性
        /// </summary>
        private System.Windows.Media.Brush GetDefaultBrush()
        {
            // Returns a new brush on each call, so every cell gets its own instance rather than a
            // shared one.
            return new System.Windows.Media.SolidColorBrush(
                                        System.Windows.Media.Color.FromRgb(212, 210, 211));
        }
        /// <summary>
        /// 设置为选中属性
        /// </summary>
        private System.Windows.Media.Brush GetSelectBrush()
        {
            return System.Windows.Media.Brushes.Blue;
        }
        /// <summary>
        /// Assigns through the BorderBrush property rather than the field, so bound borders are
        /// notified; deselecting creates a new grey brush.
        /// </summary>
        public void SetSelect(bool isSelect)
        {
            m_IsSelect = isSelect;
            System.Windows.Media.Brush brush;
            if (isSelect)
            {
                 brush = GetSelectBrush();
            }
            else {
                 brush = GetDefaultBrush();
            }
            BorderBrush = brush;
        }

        public bool GetIsSelect()
        {
            return m_IsSelect;
        }
        /// <summary>
        /// 更新行列
        /// </summary>
        /// <param name="column"></param>
        public void SetRowColumn(int column)
        {
            // Ids are 1-based and laid out row by row; with column = 4 and id 6, the row is
            // (6-1)/4 = 1 and the column is (6-1)%4 = 1. Integer division means a column of 0
            // throws DivideByZeroException.
            RowIndex = (m_Id  - 1) / column;
            ColumnIndex = (m_Id - 1) % column;
        }
        /// <summary>
        /// 是否支持单元格选中
        /// </summary>
        /// <param name="cellType"></param>
        /// <returns></returns>
        public static bool IsSupportSelect(CellType cellType)
        {
            bool isSelect = false;
            if (cellType == CellType.SignalResult)
            {
                isSelect = true;
            }
            return isSelect;
        }
        /// <summary>
        /// 是否支持移动改变位置
        /// </summary>
        /// <param name="cellType"></param>
        /// <returns></returns>
        public static bool IsSupportMove(CellType cellType)
        {
            bool isSupport = false;
            if (cellType == CellType.RunNameHeader)
            {
                isSupport =  true;
            }
            return isSupport;
        }
        /// <summary>
        /// 保存布局
        /// </summary>
        /// <param name="element"></param>
        public virtual void SaveLayOut(XmlElement element)
        {
            // Subclasses override this and call it first, then add their own children. The cell
            // type is stored as its integer value, which LoadLayOut casts back.
            ExtFun.AddChild(element, XML_ID, m_Id);
            ExtFun.AddChild(element, XML_CELLTYPE, (int)m_CellType);
            ExtFun.AddChild(element, XML_ISCANMODIFY, _IsCanModify);
            ExtFun.AddChild(element, XML_CONTENT, Content);
        }
        /// <summary>
        /// 加载布局
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static WpfContent LoadLayOut(Algorithm.IProject iProject, XmlNode node)
        {
            // Each value starts at 0, false or an empty string before ExtFun.GetValue is asked to
            // fill it. The signal fields are read for every cell type, even though only some
            // subclasses use them.
            int id = 0;
            ExtFun.GetValue(node, XML_ID, ref id);
            int nCellType = 0;
            ExtFun.GetValue(node, XML_CELLTYPE, ref nCellType);
            bool isCanModify=false;
            ExtFun.GetValue(node, XML_ISCANMODIFY, ref isCanModify);
            string content = "";
            ExtFun.GetValue(node, XML_CONTENT, ref content);
            int signalType = 0;
            ExtFun.GetValue(node, XML_SIGNALTYPE, ref signalType);
            string signalSerial = "";
            ExtFun.GetValue(node, XML_SIGNALSERIAL, ref signalSerial);
            string runSerial = "";
            ExtFun.GetValue(node, XML_RUNSERIAL, ref runSerial);
            string runName = "";
            ExtFun.GetValue(node, XML_RUNNAME, ref runName);
            string assisChannelName = "";
            ExtFun.GetValue(node, XML_ASSISCHANNELNAME, ref assisChannelName);
            Algorithm.Signal signal = null;
            // The signal is looked up only when both serials are non-empty and the project returns
            // a lookup for the run. Otherwise it stays null and is passed to the factory as null.
            if (!string.IsNullOrEmpty(signalSerial)&&!string.IsNullOrEmpty(runSerial))
            {
                Algorithm.ILookupSignal lookupSignal = iProject.GetRunLookupSignal(runSerial);
                if(null!=lookupSignal)
                     signal = lookupSignal.FindSignal(signalType, signalSerial);             
            }
            // The subclass is chosen from the stored cell type, so the type saved by SaveLayOut
            // decides which class is rebuilt.
            WpfContent wpfCotent = CreateContentFactroy.CreateWpfContent(id,(CellType)nCellType,content,isCanModify,signal,runSerial,runName,assisChannelName);
            // 多信号
            if (nCellType == (int)CellType.SignalResult)
            {
                // Result entries are loaded only for SignalResult cells, and only when a
                // ResultInfos child exists.
                XmlNode eleValueInfos = node.SelectSingleNode(XML_RESULTINFOS);
                if (null != eleValueInfos)
                {
                    // The factory builds WpfSignalResult for SignalResult, so this cast matches
                    // what was just created.
                    WpfSignalResult wpfSignalResult = wpfCotent as WpfSignalResult;
                    wpfSignalResult.LoadResultNode(eleValueInfos);
                }
            }
         return wpfCotent;
        }

        /// <summary>
        /// The null check skips raising the event when nothing is subscribed.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Built by the factory for VesselNumberValue cells; it adds an auxiliary channel name on top
    /// of the base fields.
    /// </summary>
    internal class WpfSignalContent : WpfContent
    {
        protected string m_AssisChannelName;
        public WpfSignalContent(int id, CellType cellType, string content, bool isCanModify, string assisChannelName)
            : base(id, cellType, content, isCanModify)
        {
            m_AssisChannelName = assisChannelName;
        }

        public string GetAssisChannelName()
        {
            return m_AssisChannelName;
        }

        /// <summary>
        /// Writes the base fields first, then the channel name under the same element name that
        /// LoadLayOut reads and passes back to the factory.
        /// </summary>
        public override void SaveLayOut(XmlElement element)
        {
            base.SaveLayOut(element);
            ExtFun.AddChild(element, XML_ASSISCHANNELNAME, m_AssisChannelName);
        }
    }
    internal class CreateContentFactroy
    {
        /// <summary>
        /// The optional parameters let callers create simple cells with just id, type and content;
        /// branches that don't need the signal or run data simply ignore them.
        /// </summary>
        public static WpfContent CreateWpfContent(int id, CellType cellType, string content, bool isCanModify = false, Algorithm.Signal signal =null,
            string runSerial="",string runName="",string assisChannelName=""
            )
        {
            WpfContent wpfContent = null;
            if (cellType == CellType.SignalResult)
            {
                wpfContent = new WpfSignalResult(id, cellType, content, isCanModify, signal, runSerial, runName);
            }
            else if (cellType == CellType.VesselNumberValue)
            {
                wpfContent = new WpfSignalContent(id, cellType, content, isCanModify, assisChannelName);
            }else if (cellType == CellType.RunNameHeader)
            {
                wpfContent = new WpfRunHeader(id, cellType, content, isCanModify, runSerial,runName);
            }
            else
            {
                // Any cell type not listed above falls back to the plain base class.
                wpfContent = new WpfContent(id, cellType, content, isCanModify);
            }
            return wpfContent;
        }
    }
}
