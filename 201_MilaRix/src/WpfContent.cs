/*
 * Bindable view model for one grid cell, identified by a 1-based id and a CellType. It carries
 * text content, editability, text block and text box visibility, a border brush that marks
 * selection, and a row and column derived from the id. Each settable property raises
 * PropertyChanged with its own name so WPF bindings refresh. SaveLayOut writes the common fields
 * to XML, and subclasses append their own. The static LoadLayOut reads every key any subclass may
 * have written, looks up the signal in the project and rebuilds the right subclass through
 * CreateContentFactroy.
 */
using System.Windows.Media;
using System.Xml;
using ObdeVio; 

namespace MilaRix
{
    /// <summary>
    /// wpf内容基类
    /// </summary>
    class WpfContent : System.ComponentModel.INotifyPropertyChanged
    {
        public const string XML_WPFCONTENT = "WpfContent";

        private const string XML_ID = "Id";
        private const string XML_CELLTYPE = "CellType";
        private const string XML_ISCANMODIFY = "IsCanModify";
        private const string XML_CONTENT = "Content";

        protected const string XML_SIGNALTYPE = "SignalType";
        protected const string XML_SIGNALSERIAL = "SignalSerial";
        protected const string XML_RUNSERIAL = "RunSerial";
        protected const string XML_RUNNAME = "RunName";

        protected const string XML_MachineId = "MachineId";
        protected const string XML_CHANNELID = "ChannelId";

        protected const string XML_RESULTINFO = "ResultInfo";
        protected const string XML_RESULTINFOS = "ResultInfos";
        protected const string XML_RESULTINDEX = "ResultIndex";
        protected const string XML_MINAMP = "MinAmp";
        protected const char ResultInfoSplit = '|';//结果信息的分割符

        private bool m_IsSelect;

        private int _RowIndex;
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

        private int _ColumnIndex;
        public int ColumnIndex
        {
            get
            {
                return _ColumnIndex;
            }
            set
            {
                _ColumnIndex = value;
                OnPropertyChanged("ColumnIndex");
            }
        }

        protected int m_Id;
        public int Id
        {
            get
            {
                return m_Id;
            }
        }

        private CellType m_CellType;
        public CellType CellType
        {
            get
            {
                return m_CellType;
            }
        }

        private bool _IsCanModify;
        public bool IsCanModify
        {
            get
            {
                return _IsCanModify;
            }
            set
            {
                _IsCanModify = value;
                // XML_ISCANMODIFY equals the property name, so one constant serves as both XML key
                // and notification name. Changing it would affect both.
                OnPropertyChanged(XML_ISCANMODIFY);
            }
        }

        private bool _IsTextBlockVisible; 
        public bool IsTextBlockVisible
        {
            get
            {
                return _IsTextBlockVisible;
            }
            set
            {
                _IsTextBlockVisible = value;
                OnPropertyChanged("IsTextBlockVisible");
            }
        }

        private bool _IsTextBoxVisible;
        public bool IsTextBoxVisible
        {
            get
            {
                return _IsTextBoxVisible;
            }
            set
            {
                _IsTextBoxVisible = value;
                OnPropertyChanged("IsTextBoxVisible");
            }
        }

        private string _Content;
        public string Content
        {
            get
            {
                return _Content;
            }
            set
            {
                string content = value;

                // For vessel number values, null becomes an empty string. A run name header
                // ignores null or empty input and keeps its current text, so editing cannot clear
                // it. Other types store the value as given.
                if (m_CellType == CellType.VesselNumberValue)
                {
                    if (string.IsNullOrEmpty(content))
                    {
                        content = "";
                    }
                }
                else if (m_CellType == CellType.RunNameHeader)
                {
                    if (string.IsNullOrEmpty(content))
                    {
                        content = _Content;
                    }
                }

                _Content = content;
                // XML_CONTENT doubles as the notification name "Content", matching the property.
                OnPropertyChanged(XML_CONTENT);
            }
        }

        private Brush _BorderBrush;
        public Brush BorderBrush
        {
            get
            {
                return _BorderBrush;
            }
            set
            {
                _BorderBrush = value;
                OnPropertyChanged("BorderBrush");
            }
        }
        
        public WpfContent(int id,CellType cellType, string content,bool isCanModify)
        {
            m_Id = id;
            m_CellType = cellType;
            // The constructor assigns backing fields directly, so no PropertyChanged is raised
            // during construction.
            _IsCanModify = isCanModify;
            _Content = content;

            _BorderBrush = GetDefaultBrush();
            m_IsSelect = false;

            _IsTextBlockVisible = true;
            _IsTextBoxVisible = false;
        }

        private Brush GetDefaultBrush()
        {
            // A new brush of a fixed RGB colour is created on every call, including each
            // deselection.
            Brush retBrush = new SolidColorBrush(Color.FromRgb(212, 210, 211));

            return retBrush;
        }

        private Brush GetSelectBrush()
        {
            return Brushes.Blue;
        }

        /// <summary>
        /// Only the stored flag and the border brush change here; IsSupportSelect is not consulted.
        /// </summary>
        public void SetSelect(bool isSelect)
        {
            m_IsSelect = isSelect;
            Brush brush;
            if (isSelect)
            {
                brush = GetSelectBrush();
            }
            else
            {
                brush = GetDefaultBrush();
            }
            BorderBrush = brush;
        }

        public bool GetIsSelect()
        {
            return m_IsSelect;
        }

        public void SetRowColumn(int column)
        {
            // Ids are 1-based and laid out row by row. With 3 columns, id 7 gives row (7-1)/3 = 2
            // and column (7-1)%3 = 0. A column count of 0 throws DivideByZeroException.
            RowIndex = (m_Id - 1) / column;
            ColumnIndex = (m_Id - 1) % column;
        }

        /// <summary>
        /// 一些控件支持可以选中
        /// </summary>
        /// <param name="cellType"></param>
        /// <returns></returns>
        public static bool IsSupportSelect(CellType cellType)
        {
            bool ret = false;
            if (cellType == CellType.SignalResult)
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// 某些类目支持移动，目前仅runname支持移动
        /// </summary>
        /// <seealso cref="CellType"/>
        /// <param name="cellType"></param>
        /// <returns></returns>
        public static bool IsSupportMove(CellType cellType)
        {
            bool ret = false;
            if (cellType == CellType.RunNameHeader)
            {
                ret = true;
            }

            return ret;
        }

        public virtual void SaveLayOut(XmlElement element)
        {
            element.AddChild(XML_ID, m_Id);
            element.AddChild(XML_CELLTYPE, (int)m_CellType);
            element.AddChild(XML_ISCANMODIFY, _IsCanModify);
            // Content is written through its getter. Subclass overrides call this first and then
            // append their own keys.
            element.AddChild(XML_CONTENT, Content);
        }

        public static WpfContent LoadLayOut(Algorithm.IProject iProject, XmlNode node)
        {
            int id = 0;
            node.GetValue(XML_ID, ref id);

            int cellType = 0;
            node.GetValue(XML_CELLTYPE, ref cellType);

            bool isCanModify = false;
            node.GetValue(XML_ISCANMODIFY, ref isCanModify);

            string content = "";
            node.GetValue(XML_CONTENT, ref content);

            int signalType = 0;
            node.GetValue(XML_SIGNALTYPE, ref signalType);

            string signalSerial = "";
            node.GetValue(XML_SIGNALSERIAL, ref signalSerial);

            string runSerial = "";
            node.GetValue(XML_RUNSERIAL, ref runSerial);

            string runName = "";
            node.GetValue(XML_RUNNAME, ref runName);

            // Both ids start at WpfSignalContent's invalid-id constants before the node is read.
            int machineID = WpfSignalContent.InvalidMachineId;
            node.GetValue(XML_MachineId, ref machineID);

            int chelID = WpfSignalContent.InvalidChannelId;
            node.GetValue(XML_CHANNELID, ref chelID);

            Algorithm.Signal lookupSignal = null;
            // A signal is looked up only when both its serial and the run serial were saved.
            // Otherwise lookupSignal stays null and is passed to the factory as null.
            if (!string.IsNullOrEmpty(signalSerial) && !string.IsNullOrEmpty(runSerial))
            {
                Algorithm.ILookupSignal iLookupSignal = iProject.GetRunLookupSignal(runSerial);
                if (iLookupSignal != null)
                {
                    lookupSignal = iLookupSignal.FindSignal(signalType, signalSerial);
                }
            }

            WpfContent wpfContent = CreateContentFactroy.CreateWpfContent(id,
                (CellType)cellType, content, isCanModify, lookupSignal, runSerial, runName,machineID,chelID);
            // Only SignalResult cells restore a result. The cast relies on the factory having
            // created a WpfSignalResult for that type.
            if (cellType == (int)CellType.SignalResult)
            {
                int resultIndex = 0;
                node.GetValue(XML_RESULTINDEX, ref resultIndex);

                string resultInfo = "";
                node.GetValue(XML_RESULTINFO, ref resultInfo);

                float minAmp = 0f;
                node.GetValue(XML_MINAMP, ref minAmp);

                WpfSignalResult result = wpfContent as WpfSignalResult;
                result.SetResult(resultIndex, new ResultInfo(resultInfo), minAmp);
            }

            return wpfContent;
        }

        #region INotifyPropertyChanged 成员

        public void OnPropertyChanged(string propertyName)
        {
            // Copying the event to a local before the null check prevents a handler removed
            // between check and call from causing a null invocation.
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
