/*
 * Wraps one Algorithm.Signal as a bindable row, reading and writing its batch, node IDs,
 * directions, coordinate systems and reference flag straight through to the signal. Each
 * signal-backed setter compares with the stored value first, so an unchanged assignment raises
 * nothing. On a real change it raises notifications, including for dependent name and list
 * properties, then calls the signalChanged callback. Selection, error and empty-data state live
 * only in this object, and selection changes go to the selectedChanged callback instead.
 * Reference-point values are kept as named signal parameters, response-point values through
 * dedicated signal methods, and output direction and coordinate on the signal's modal parameter.
 */
using System;
using PelviFen;
using ObdeVio;

namespace MilaRix
{
    /// <summary>
    /// 信号数据实体
    /// </summary>
    public class SignalModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Most getters call this without a null check, so it must be set for them to work; only
        /// CheckDataIsEmpty tolerates a null signal.
        /// </summary>
        Algorithm.Signal m_Signal;
        bool m_IsSelected;
        bool m_IsError;
        /// <summary>
        /// Invoked after any change that writes to the signal; may be null.
        /// </summary>
        Action<SignalModel> m_SignalChanged;
        /// <summary>
        /// Invoked only when IsSelected actually changes; may be null.
        /// </summary>
        Action<SignalModel> m_SelectedChanged;
        private string _DataEmptyTip;
        private bool _IsDataEmpty;

        /// <summary>
        /// Either callback may be null; selection and error state start false, and the empty-data
        /// tip starts as an empty string.
        /// </summary>
        public SignalModel(Algorithm.Signal s, Action<SignalModel> signalChanged, Action<SignalModel> selectedChanged)
        {
            _IsDataEmpty = false;
            _DataEmptyTip = "";
            m_Signal = s;
            m_SignalChanged = signalChanged;
            m_SelectedChanged = selectedChanged;
        }

        public Algorithm.Signal Signal
        {
            get
            {
                return m_Signal;
            }
        }
        public string SerialNumber 
        {
            get
            {
                return m_Signal.GetSerialNumber();
            }
        }
        /// <summary>
        /// 批次
        /// </summary>
        public int BatchNumber           
        {
            get
            {
                return m_Signal.GetMeasureNo();
            }
            set
            {
                // Comparing first keeps a redundant assignment from raising notifications or
                // calling the signalChanged callback.
                if (m_Signal.GetMeasureNo() != value)
                {
                    m_Signal.SetMeasureNo(value);
                    OnPropertyChanged("BatchNumber");
                    ChangeSignal();
                }
            }
        }
        /// <summary>
        /// 通道名
        /// </summary>
        public string ChannelName          
        {
            get
            {
                return m_Signal.GetName();
            }
        }
        /// <summary>
        /// 参考点编号
        /// </summary>
        public int InputMeasureNumber
        {
            get
            {
                object val;
                // The reference-point ID is a named parameter; Convert.ToInt32 turns a null result
                // into 0.
                m_Signal.GetParamValue("RefMeasureNodeID", null, out val);
                return Convert.ToInt32(val);
            }
            set
            {
                // The comparison goes through the getter, so the parameter is read and converted
                // once before it is written.
                if (this.InputMeasureNumber != value)
                {
                    m_Signal.SetParamValue("RefMeasureNodeID", value);
                    OnPropertyChanged("InputMeasureNumber");
                    ChangeSignal();
                }
            }
        }
        /// <summary>
        /// 响应点编号
        /// </summary>
        public int MeasureNumber            
        {
            get
            {
                return m_Signal.GetMeaNodeID();
            }
            set
            {
                if (m_Signal.GetMeaNodeID() != value)
                {
                    m_Signal.SetMeaNodeID(value);
                    OnPropertyChanged("MeasureNumber");
                    ChangeSignal();
                }
            }
        }

        /// <summary>
        /// 输出点编号
        /// </summary>
        public int OutputMeasureNumber
        {
            // Reads and writes the same measure node ID as MeasureNumber, so a change made through
            // either property shows in both.
            get
            {
                return m_Signal.GetMeaNodeID();
            }
            set
            {
                if (m_Signal.GetMeaNodeID() != value)
                {
                    m_Signal.SetMeaNodeID(value);
                    OnPropertyChanged("MeasureNumber");
                    ChangeSignal();
                }
            }
        }

        /// <summary>
        /// 参考点方向
        /// </summary>
        public int InputDirection
        {
            get
            {
                object val;
                m_Signal.GetParamValue("RefNodeDirection", null, out val);
                return Convert.ToInt32(val);
            }
            set
            {
                if (this.InputDirection != value)
                {
                    m_Signal.SetParamValue("RefNodeDirection", value);
                    OnPropertyChanged("InputDirection");
                    // The name is derived from the direction, so it is notified alongside it.
                    OnPropertyChanged("InputDirectionName");
                    ChangeSignal();
                }
            }
        }
        /// <summary>
        /// 参考点方向名称
        /// </summary>
        public string InputDirectionName
        {
            get
            {
                // Keys are numeric strings parsed on every pass, and a key that is not an integer
                // makes int.Parse throw. With no matching key the result is null. For example,
                // InputDirection 2 matches the entry whose Key is "2" and returns that entry's
                // Value.
                foreach (KeyValue kv in InputDirections)
                {
                    if (int.Parse(kv.Key) == InputDirection)
                    {
                        return kv.Value;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 响应点方向
        /// </summary>
        public int Direction
        {
            get
            {
                return m_Signal.GetDirection();
            }
            set
            {
                if (m_Signal.GetDirection() != value)
                {
                    m_Signal.SetDirection(value);
                    OnPropertyChanged("Direction");
                    OnPropertyChanged("DirectionName");
                    ChangeSignal();
                }
            }
        }
        /// <summary>
        /// 响应点方向名称
        /// </summary>
        public string DirectionName
        {
            get
            {
                foreach (KeyValue kv in Directions)
                {
                    if (int.Parse(kv.Key) == Direction)
                    {
                        return kv.Value;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 输出点方向
        /// </summary>
        public int OutputDirection
        {
            get
            {
                // Output direction and coordinate are read from and written to the object that
                // GetModalParam returns, not through dedicated signal setters.
                return m_Signal.GetModalParam().Direction;
            }
            set
            {
                if (this.OutputDirection != value)
                {
                    m_Signal.GetModalParam().Direction = value;
                    OnPropertyChanged("OutputDirection");
                    OnPropertyChanged("OutputDirectionName");
                    ChangeSignal();
                }
            }
        }
        /// <summary>
        /// 输出点方向名称
        /// </summary>
        public string OutputDirectionName
        {
            get
            {
                // Looks up the output direction in the list for the current output coordinate
                // system, so the name can change when OutputCoordinate changes.
                foreach (KeyValue kv in OutputDirections)
                {
                    if (int.Parse(kv.Key) == this.OutputDirection)
                    {
                        return kv.Value;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 响应点坐标系
        /// </summary>
        public int Coordinate
        {
            get
            {
                return m_Signal.GetCoordinate();
            }
            set
            {
                if (m_Signal.GetCoordinate() != value)
                {
                    m_Signal.SetCoordinate(value);
                    OnPropertyChanged("Coordinate");
                    // The coordinate system decides which directions are offered, so the direction
                    // list, the direction and its name are refreshed together with it.
                    OnPropertyChanged("Directions");
                    OnPropertyChanged("Direction");
                    OnPropertyChanged("CoordinateName");
                    ChangeSignal();
                }
            }
        }
        /// <summary>
        /// 响应点坐标系名称
        /// </summary>
        public string CoordinateName
        {
            get
            {
                foreach (KeyValue kv in Coordinates)
                {
                    if (int.Parse(kv.Key) == this.Coordinate)
                    {
                        return kv.Value;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 参考点坐标系
        /// </summary>
        public int InputCoordinate
        {
            get
            {
                object val;
                m_Signal.GetParamValue("RefNodeCoord", null, out val);
                return Convert.ToInt32(val);
            }
            set
            {
                if (this.InputCoordinate != value)
                {
                    m_Signal.SetParamValue("RefNodeCoord", value);
                    OnPropertyChanged("InputCoordinate");
                    // As with the response point, changing the reference coordinate system
                    // refreshes the reference direction list and the current direction.
                    OnPropertyChanged("InputDirections");
                    OnPropertyChanged("InputDirection");
                    OnPropertyChanged("InputCoordinateName");
                    ChangeSignal();
                }
            }
        }
        /// <summary>
        /// 参考点坐标系名称
        /// </summary>
        public string InputCoordinateName
        {
            get
            {
                // Input and output coordinate names resolve against the same Coordinates list used
                // for the response point.
                foreach (KeyValue kv in Coordinates)
                {
                    if (int.Parse(kv.Key) == this.InputCoordinate)
                    {
                        return kv.Value;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// 输出点坐标系
        /// </summary>
        public int OutputCoordinate
        {
            get
            {
                return m_Signal.GetModalParam().Coordinate;
            }
            set
            {
                if (this.OutputCoordinate != value)
                {
                    m_Signal.GetModalParam().Coordinate = value;
                    OnPropertyChanged("OutputCoordinate");
                    // Refreshes the output direction list and direction because both depend on the
                    // output coordinate system.
                    OnPropertyChanged("OutputDirections");
                    OnPropertyChanged("OutputDirection");
                    OnPropertyChanged("OutputCoordinateName");
                    ChangeSignal();
                }
            }
        }
        /// <summary>
        /// 输出点坐标系名称
        /// </summary>
        public string OutputCoordinateName
        {
            get
            {
                foreach (KeyValue kv in Coordinates)
                {
                    if (int.Parse(kv.Key) == this.OutputCoordinate)
                    {
                        return kv.Value;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 是否参考点
        /// </summary>
        public bool IsReference         
        {
            get
            {
                return m_Signal.IsModalRef();
            }
            set
            {
                if (m_Signal.IsModalRef() != value)
                {
                    m_Signal.SetModalRef(value);
                    OnPropertyChanged("IsReference");
                    ChangeSignal();
                }
            }
        }

        /// <summary>
        /// 信号文件
        /// </summary>
        public string FilePath
        {
            get
            {
                return m_Signal.GetFilePath();
            }
        }
        
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected              
        {
            get
            {
                return m_IsSelected;
            }
            set
            {
                if (m_IsSelected != value)
                {
                    m_IsSelected = value;
                    OnPropertyChanged("IsSelected");
                    // The callback runs after the notification, with this row as its argument; it
                    // does not call signalChanged.
                    if (m_SelectedChanged != null)
                    {
                        m_SelectedChanged(this);
                    }
                }
            }
        }
        /// <summary>
        /// 响应点的方向列表
        /// </summary>
        public KeyValueList Directions
        {
            get
            {
                // Fetched from CoordinateUtil on every read and keyed by the current coordinate
                // system.
                return CoordinateUtil.GetDirections(m_Signal.GetCoordinate());
            }
        }
        /// <summary>
        /// 参考点的方向列表
        /// </summary>
        public KeyValueList InputDirections
        {
            get
            {
                return CoordinateUtil.GetDirections(this.InputCoordinate);
            }
        }
        /// <summary>
        /// 输出点的方向列表
        /// </summary>
        public KeyValueList OutputDirections
        {
            get
            {
                return CoordinateUtil.GetDirections(this.OutputCoordinate);
            }
        }
        /// <summary>
        /// 所有坐标系列表
        /// </summary>
        public KeyValueList Coordinates
        {
            get
            {
                return CoordinateUtil.GetCoordinates();
            }
        }
        /// <summary>
        /// 读取通道时是否出错
        /// </summary>
        public bool IsError
        {
            get
            {
                return m_IsError;
            }
            set
            {
                // Error state affects only this object and does not call signalChanged.
                if (m_IsError != value)
                {
                    m_IsError = value;
                    OnPropertyChanged("IsError");
                }
            }
        }

        /// <summary>
        /// 数据为空提示
        /// </summary>
        public string DataEmptyTip
        {
            get { return _DataEmptyTip; }
            // Unlike the other setters, this one raises its notification even when the value is
            // unchanged.
            set
            {
                _DataEmptyTip = value;
                OnPropertyChanged("DataEmptyTip");
            }
        }

        /// <summary>
        /// 是否数据为空
        /// </summary>
        public bool IsDataEmpty
        {
            get { return _IsDataEmpty; }
            set
            {
                if (_IsDataEmpty != value)
                {
                    _IsDataEmpty = value;
                    OnPropertyChanged("IsDataEmpty");
                }
            }
        }

        /// <summary>
        ///  判断是否数据为空
        /// </summary>
        public void CheckDataIsEmpty()
        {
            var tip = "";
            bool isEmpty = false;
            // A null Signal counts as not empty, which clears the tip and the flag.
            if (Signal != null)
            {
                // When the buffer reports no data, the tip receives localized text from
                // MultiLanguage and IsDataEmpty becomes true. Otherwise both are reset, so
                // repeated calls follow the buffer's current state.
                bool exists = Signal.GetDataBuffer().IsExistData();
                if (!exists)
                {
                    tip = MultiLanguage.GetText(19980);
                    isEmpty = true;
                }
            }
            DataEmptyTip = tip;
            IsDataEmpty = isEmpty;
        }
        private void ChangeSignal()
        {
            // Shared by every setter that writes to the signal, so all of them report changes the
            // same way.
            if (m_SignalChanged != null)
            {
                m_SignalChanged(this);
            }
        }

        /// <summary>
        /// 通道路径变更
        /// </summary>
        public void FilePathUpdate()
        {
            // FilePath has no setter; call this after the signal's file path changes elsewhere so
            // that bindings read it again.
            OnPropertyChanged("FilePath");
        }
    }
}
