/*
 * A WPF window that edits the sensor catalogue stored as XML at ObdeVio.ValteRio.SensorFilePath.
 * Init reads each Sensor element into a SensorEntity, the grid shows a subset filtered by sensor
 * type, and a side property grid edits the selected sensor one field at a time. AllSensors holds
 * the whole catalogue, while Sensors and listCollectionView hold the subset for the chosen type;
 * both refer to the same SensorEntity objects, so an edit made through either reaches the other.
 * Adding, deleting and property edits clear IsAlreadySave, and SaveSensor validates every sensor
 * and rewrites the file from AllSensors. Menu commands also export the visible subset to an Excel
 * sheet and import a sheet, which replaces the catalogue and is saved at once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml;
using System.Xml.Linq;

using FenbeVel;

namespace ParamSetup
{
    public partial class SensorWindow : Window, IDisposable
    {
        #region 创建类对象
        /// <summary>
        /// Used as the name of the XML root element, both when Init reads the sensor file and when
        /// SaveSensor writes it.
        /// </summary>
        public const string DH = "DH";
        /// <summary>
        /// Optional view set by the caller; when it is not null, Closing calls its InitSensor and
        /// ModifySensorParam after any save has happened.
        /// </summary>
        public EditChannalView m_editChannalView;
        /// <summary>
        /// The first entry is always the text 606, which the filter handler treats as "show every
        /// type", followed by each distinct SensorType. This same list instance is bound to
        /// cbSensorGroup and given as the Values of property ID 2, so it is cleared and refilled in
        /// place rather than replaced.
        /// </summary>
        List<string> lstSensorType = new List<string>();

        /// <summary>
        /// Every loaded sensor, whatever filter is active; saving, validation, ID and serial
        /// generation and the model lists all read from this collection.
        /// </summary>
        private ObservableCollection<SensorEntity> AllSensors = new ObservableCollection<SensorEntity>();
        /// <summary>
        /// The subset for the selected type, wrapped by listCollectionView; it is rebuilt on each
        /// filter change, while Add and Delete change it through the view.
        /// </summary>
        private List<SensorEntity> Sensors;

        /// 存放当前所能修改的传感器数据
        ListCollectionView listCollectionView;

        //传感器属性剖析
        SensorEntity SelectedSensor;
        /// <summary>
        /// Nine rows whose ID equals their index (0 to 8), which is why the change handler can
        /// reach related rows by position, such as [8] for the unit and [1] for the model.
        /// </summary>
        List<SensorProperty> ListSensorProperty;

        /// <summary>
        /// Maps a measured-quantity ID to its display name; the property grid stores the name, and
        /// the change handler searches this map to turn a name back into an ID.
        /// </summary>
        Dictionary<int, string> dicMeterage = new Dictionary<int, string>();

        /// <summary>
        /// 是否已经保存
        /// </summary>
        bool IsAlreadySave = true;

        /// 系数类型
        List<string> lstCoiefName = new List<string> { ObdeVio.MultiLanguage.GetText(7165), ObdeVio.MultiLanguage.GetText(7166) };
        #endregion

        #region 窗体事件
        /// <summary>
        /// Wires the close prompt and the type filter here; Dispose removes the same two handlers.
        /// </summary>
        public SensorWindow()
        {
            InitializeComponent();
            this.Closing += new System.ComponentModel.CancelEventHandler(SensorWindow_Closing);
            this.cbSensorGroup.SelectionChanged += cbSensorGroup_SelectionChanged;
        }

        /// <summary>
        /// Also unhooks the property rows of the currently selected sensor and detaches the grid
        /// from the view.
        /// </summary>
        public void Dispose()
        {
            RemoveSensorPropertyChangedEvent();
            this.cbSensorGroup.SelectionChanged -= cbSensorGroup_SelectionChanged;
            this.Closing -= SensorWindow_Closing;
            datagrid.ItemsSource = null;
        }

        /// <summary>
        /// The prompt returns a nullable result: true saves without message boxes, false cancels
        /// the close, and any other result closes without saving.
        /// </summary>
        void SensorWindow_Closing(object sender, CancelEventArgs e)
        {
            if (!IsAlreadySave)
            {
                //提示保存
                bool? btRes = FenbeVel.DHMsgBox.ShowDialog(7003, FenbeVel.DHMsgBoxIcon.Question, true);
                if (btRes == true)
                {
                    // When validation fails, SaveSensor(false) writes nothing and shows nothing,
                    // and the window still closes.
                    this.SaveSensor(false);
                }
                else if (btRes == false)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Runs on every close that is not cancelled, whether or not anything was saved.
            if (m_editChannalView != null)
            {
                m_editChannalView.InitSensor();
                m_editChannalView.ModifySensorParam();
            }
        }
        #endregion

        #region 开放方法
        /// <summary>
        /// Loads the file before showing, then blocks as a modal dialog owned by the application's
        /// main window.
        /// </summary>
        public void ShowSensor()
        {
            this.Init();
            this.Owner = Application.Current.MainWindow;
            this.ShowDialog();
        }
        #endregion

        #region 初始化
        /// <summary>
        /// Fills the menu and label captions from the language text table.
        /// </summary>
        void InitDisplay()
        {
            //菜单部分
            mipFile.Header = ObdeVio.MultiLanguage.GetText(126);//文件
            miSave.Header = ObdeVio.MultiLanguage.GetText(31);//保存
            mipOperate.Header = ObdeVio.MultiLanguage.GetText(602);//操作
            miAdd.Header = ObdeVio.MultiLanguage.GetText(651);//添加
            miDelete.Header = ObdeVio.MultiLanguage.GetText(132);//删除
            mipExit.Header = ObdeVio.MultiLanguage.GetText(16048);//退出

            tblView.Text = ObdeVio.MultiLanguage.GetText(652);//传感器类型
        }

        public void Init()
        {
            // Refreshed on every Init so that the measured-quantity and unit lists reflect the
            // current configuration.
            dicMeterage = Channel.IniCfgQuery.GetAllMeterage();

            // Both lists are emptied before reading, so calling Init again (for example after a
            // failed import) fully reloads from disk.
            Sensors = new List<SensorEntity>();
            AllSensors.Clear();
            lstSensorType.Clear();
            #region 加载sensor.xml
            // Each Sensor element must carry every attribute read below, because Attribute(...)
            // returns null when an attribute is missing and .Value would then throw.
            XDocument sensor = XDocument.Load(ObdeVio.ValteRio.SensorFilePath);
            XElement SensorsEle = sensor.Element(DH).Element("Sensors");

            SensorEntity.index = 1;
            lstSensorType.Add(ObdeVio.MultiLanguage.GetText(606));
            foreach (var item in SensorsEle.Elements("Sensor"))
            {
                string sensorType = item.Attribute("SensorType").Value;
                if (!lstSensorType.Contains(sensorType))
                {
                    lstSensorType.Add(sensorType);
                }

                var mSensor = new SensorEntity();

                mSensor.SensorType = sensorType;
                mSensor.SensorID = ObdeVio.ExtFun.ToShort(item.Attribute("SensorID").Value);
                mSensor.SensorModel = item.Attribute("SensorModel").Value;
                mSensor.SerialNumber = item.Attribute("SerialNumber").Value;
                mSensor.Meterage = item.Attribute("Meterage").Value;
                mSensor.Unit = item.Attribute("Unit").Value;
                double dTransfor = 0;
                // TryParse sets its output to 0 when it fails, so an unreadable Transfor, KCoief
                // or BCoief loads as 0; this is also why reusing fvalue for B cannot carry K's
                // value over. Numbers are parsed with the current culture, the same culture
                // SaveSensor's ToString uses.
                double.TryParse(item.Attribute("Transfor").Value, out dTransfor);
                mSensor.Transfor = dTransfor;
                float fvalue = 0;
                float.TryParse(item.Attribute("KCoief").Value, out fvalue);
                mSensor.KCoief = fvalue;
                float.TryParse(item.Attribute("BCoief").Value, out fvalue);
                mSensor.BCoief = fvalue;
                mSensor.CoeffTypeName = item.Attribute("CoeffTypeName").Value;

                // The same instance goes into both collections, so grid edits to a filtered row
                // update the catalogue that is saved.
                AllSensors.Add(mSensor);
                Sensors.Add(mSensor);
            }
            #endregion

            // With no type chosen yet, the view covers every sensor.
            listCollectionView = new ListCollectionView(Sensors);  //已经在创建时加载数据了，把绑定List加到视图里面

            cbSensorGroup.ItemsSource = lstSensorType;
            datagrid.ItemsSource = listCollectionView;

            // Gives the rows their display numbers 1..n; ID is separate from SensorID and is not
            // saved.
            AutoGenergeID();
        }
        #endregion

        #region 方法

        #region 保存
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // _currentMI remembers the last menu item that was clicked, so the previous one can be
            // unchecked before the new one is recorded.
            if (_currentMI != null)
            {
                _currentMI.IsChecked = false;
            }
            _currentMI = sender as MenuItem;

            this.SaveSensor();
            (sender as MenuItem).IsChecked = false;
        }

        /// <summary>
        /// Returns one more than the largest SensorID in the whole catalogue, or 1 when it is
        /// empty; e.g. IDs 3, 7 and 5 give 8. In the default unchecked context, a maximum of 32767
        /// wraps to -32768.
        /// </summary>
        short GetNewSensorId()
        {
            short result = 0;
            foreach (var item in this.AllSensors)
            {
                if (item.SensorID > result)
                {
                    result = item.SensorID;
                }
            }


            return (short)(result + 1);
        }

        /// <summary>
        /// Only serial numbers that parse as int are considered; e.g. "5", "12" and "X9" give "13",
        /// and a catalogue without numeric serials gives "1".
        /// </summary>
        string GetNewSensorNum()
        {
            int result = 0;
            int intSn = 0;
            foreach (var item in this.AllSensors)
            {
                if (int.TryParse(item.SerialNumber, out intSn))
                {
                    if (intSn > result)
                    {
                        result = intSn;
                    }
                }
            }


            return (result + 1).ToString();
        }



        /// <summary>
        /// The new sensor starts with only an ID and a serial number; type, model and the other
        /// fields must be filled in before CheckContent will let a save through.
        /// </summary>
        void btnSensorAdd_Click(object sender, RoutedEventArgs e)
        {
            var new_sensor = new SensorEntity
            {
                SensorID = GetNewSensorId(),
                SerialNumber = GetNewSensorNum()
            };

            AllSensors.Add(new_sensor);

            // AddNewItem puts the item into the view's source list Sensors, so it appears even
            // when a type filter is active; CommitNew ends the pending add on the view.
            listCollectionView.AddNewItem(new_sensor);
            listCollectionView.CommitNew();
            AutoGenergeID();
            IsAlreadySave = false;
            //菜单部分
            (sender as MenuItem).IsChecked = false;
        }
        #endregion

        #region 更新
        /// <summary>
        /// Asks for confirmation first, then removes the grid's selected row from the view (and so
        /// from Sensors) and from AllSensors, and renumbers the rows.
        /// </summary>
        void btnSensorDelete_Click(object sender, RoutedEventArgs e)
        {
            if (_currentMI != null)
            {
                _currentMI.IsChecked = false;
            }
            _currentMI = sender as MenuItem;

            if (DHMsgBox.Show(7001, DHMsgBoxIcon.Question))
            {
                if (datagrid.SelectedItem != null)
                {
                    var selected_sensor = datagrid.SelectedItem as SensorEntity;
                    listCollectionView.Remove(datagrid.SelectedItem);
                    listCollectionView.CommitEdit();
                    if (selected_sensor != null)
                    {
                        AllSensors.Remove(selected_sensor);
                        SensorEntity.index--;
                    }
                }
                AutoGenergeID();
            }
            IsAlreadySave = false;
            //菜单部分
            (sender as MenuItem).IsChecked = false;
        }

        /// <summary>
        /// 自动生成ID
        /// </summary>
        void AutoGenergeID()
        {
            if (listCollectionView == null)
            {
                return;
            }

            // Numbers follow the order of the source list, so after a delete or a filter change
            // the rows shown are renumbered from 1 with no gaps.
            int nID = 1;
            foreach (var item in listCollectionView.SourceCollection)
            {
                var m = item as SensorEntity;
                m.ID = nID++;
            }
        }
        #endregion

        #region 事件

        #region 数据表格的选择行改变
        /// <summary>
        /// Rebuilds the property rows for the newly selected sensor. Each row copies one field as
        /// text; edits come back through SensorView_PropertyChanged, which writes them to
        /// SelectedSensor.
        /// </summary>
        void datagrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (datagrid.SelectedItem == null)
            {
                return;
            }
            var sensor = datagrid.SelectedItem as SensorEntity;
            SelectedSensor = sensor;

            // Unhooks the previous sensor's rows first, so that a change to those old rows can no
            // longer mark the window unsaved.
            RemoveSensorPropertyChangedEvent();

            ListSensorProperty = new List<SensorProperty>();

            var property = new SensorProperty { ID = 0, Name = ObdeVio.MultiLanguage.GetText(7174), Type = PropertyType.TextBox, Value = sensor.SerialNumber };//"编号"
            ListSensorProperty.Add(property);

            property = new SensorProperty { ID = 1, Type = PropertyType.Combox, Name = ObdeVio.MultiLanguage.GetText(7173), Value = sensor.SensorModel };//"型号"
            if (sensor.SensorType != null)
            {
                // The model choices are the distinct models already used by sensors of the same
                // type; a sensor with no type gets no choices.
                property.Values = AllSensors.Where(s => s.SensorType == sensor.SensorType).Select(s => s.SensorModel).Distinct().ToList();
            }
            ListSensorProperty.Add(property);

            property = new SensorProperty { ID = 2, Type = PropertyType.Combox, Name = ObdeVio.MultiLanguage.GetText(7172), Value = sensor.SensorType, Values = lstSensorType };//选择
            ListSensorProperty.Add(property);

            property = new SensorProperty { ID = 3, Name = ObdeVio.MultiLanguage.GetText(7352), Type = PropertyType.ReadOnlyCombox, Value = sensor.CoeffTypeName, Values = lstCoiefName };//"系数类型"
            ListSensorProperty.Add(property);

            property = new SensorProperty { ID = 4, Name = ObdeVio.MultiLanguage.GetText(647), Type = PropertyType.TextBox, Value = sensor.Transfor.ToString(), CanEdit = true };//公式
            ListSensorProperty.Add(property);

            property = new SensorProperty { ID = 5, Name = ObdeVio.MultiLanguage.GetText(7350), Type = PropertyType.TextBox, Value = sensor.KCoief.ToString(), CanEdit = true };//"增益系数:K"
            ListSensorProperty.Add(property);

            property = new SensorProperty { ID = 6, Name = ObdeVio.MultiLanguage.GetText(7351), Type = PropertyType.TextBox, Value = sensor.BCoief.ToString(), CanEdit = true };//"零偏系数:B"
            ListSensorProperty.Add(property);

            // The coefficient type decides which fields are editable: with the first type,
            // Transfor stays editable and K and B are locked; with any other value, Transfor is
            // locked and K and B stay editable.
            if (SelectedSensor.CoeffTypeName == lstCoiefName[0])
            {
                ListSensorProperty[5].CanEdit = false;
                ListSensorProperty[6].CanEdit = false;
            }
            else
            {
                ListSensorProperty[4].CanEdit = false;
            }

            property = new SensorProperty { ID = 7, Type = PropertyType.ReadOnlyCombox, Name = ObdeVio.MultiLanguage.GetText(7199), Value = sensor.Meterage, Values = dicMeterage.Values.ToList() };//物理量 Meterage
            ListSensorProperty.Add(property);

            // The unit choices come from the sensor's measured-quantity name, converted to its ID.
            property = new SensorProperty { ID = 8, Name = ObdeVio.MultiLanguage.GetText(7200), Type = PropertyType.Combox, Value = sensor.Unit, Values = Channel.IniCfgQuery.GetUnitByMeterage(Channel.IniCfgQuery.GetMeterageIDByName(sensor.Meterage)), IsEdit = true };//单位 Unit
            ListSensorProperty.Add(property);

            dgsensor.ItemsSource = ListSensorProperty;

            // Handlers are attached only after every row is fully built, so the values set while
            // building do not count as edits.
            for (int i = 0; i < ListSensorProperty.Count; i++)
            {
                ListSensorProperty[i].PropertyChanged += new PropertyChangedEventHandler(SensorView_PropertyChanged);
            }
        }
        #endregion

        #region 属性修改
        void SensorView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change raised by a property row, including a change to its choice list, marks
            // the window as unsaved.
            IsAlreadySave = false;

            var property = sender as SensorProperty;

            switch (e.PropertyName)
            {
                case "Value":
                    #region Value
                    // Measured quantity changed: find the ID whose name matches (it stays 0 if
                    // none does, and the last match wins if names repeat), load that quantity's
                    // units, and select the first one. If that assignment raises a change, this
                    // handler runs again for row 8 and writes the unit to the sensor.
                    if (property.ID == 7)
                    {
                        int nType = 0;
                        foreach (var item in dicMeterage.Keys)
                        {
                            if (dicMeterage[item] == property.Value)
                            {
                                nType = item;
                            }
                        }

                        ListSensorProperty[8].Values = Channel.IniCfgQuery.GetUnitByMeterage(nType);
                        if (ListSensorProperty[8].Values != null && ListSensorProperty[8].Values.Count > 0)
                        {
                            ListSensorProperty[8].Value = ListSensorProperty[8].Values[0];
                        }
                    }

                    // Type changed: the model choices become the models already used under the new
                    // type, and the first one is selected.
                    if (property.ID == 2)
                    {
                        ListSensorProperty[1].Values = AllSensors.Where(s => s.SensorType == property.Value).Select(s => s.SensorModel).Distinct().ToList();

                        if (ListSensorProperty[1].Values.Count > 0)
                        {
                            ListSensorProperty[1].Value = ListSensorProperty[1].Values[0];
                        }
                    }

                    // Writes the edited text back to the matching SensorEntity field; row IDs 0 to
                    // 8 match the order built in datagrid_SelectionChanged.
                    if (SelectedSensor != null)
                    {
                        switch (property.ID)
                        {
                            case 0:
                                SelectedSensor.SerialNumber = property.Value;
                                break;
                            case 1:
                                SelectedSensor.SensorModel = property.Value;
                                break;
                            case 2:
                                SelectedSensor.SensorType = property.Value;
                                break;
                            // Unlocks all three formula fields, then locks them again according to
                            // the new coefficient type, using the same rule as when the row was
                            // selected.
                            case 3:
                                SelectedSensor.CoeffTypeName = property.Value;
                                ListSensorProperty[4].CanEdit = true;
                                ListSensorProperty[5].CanEdit = true;
                                ListSensorProperty[6].CanEdit = true;
                                if (SelectedSensor.CoeffTypeName == lstCoiefName[0])
                                {
                                    ListSensorProperty[5].CanEdit = false;
                                    ListSensorProperty[6].CanEdit = false;
                                }
                                else
                                {
                                    ListSensorProperty[4].CanEdit = false;
                                }
                                break;
                            // Text that does not parse leaves the sensor's previous number
                            // unchanged, even though the row keeps showing the typed text.
                            case 4:
                                double dGs = 0;
                                if (double.TryParse(property.Value, out dGs))
                                {
                                    SelectedSensor.Transfor = dGs;
                                }
                                break;
                            case 5:
                                float fkValue = 0;
                                if (float.TryParse(property.Value, out fkValue))
                                {
                                    SelectedSensor.KCoief = fkValue;
                                }
                                break;
                            case 6:
                                float fBValue = 0;
                                if (float.TryParse(property.Value, out fBValue))
                                {
                                    SelectedSensor.BCoief = fBValue;
                                }
                                break;
                            case 7:
                                SelectedSensor.Meterage = property.Value;
                                break;
                            case 8:
                                SelectedSensor.Unit = property.Value;
                                break;
                            default:
                                break;
                        }
                    }
                    #endregion
                    break;
                case "Values":
                    break;
                default:
                    break;
            }

            // A type edit can add a new type name or remove the last use of one, so the filter
            // list is rebuilt.
            if (property.ID == 2)
            {
                RefreshCmbSensorType();
            }
        }
        #endregion

        #region 检查是否存在问题条目（编号问题）
        /// <summary>
        /// Groups the whole catalogue by SerialNumber and lists the SensorIDs of each group that
        /// has more than one member. For example, sensors 1 and 4 sharing "10" and sensors 2 and 5
        /// sharing "7" give "1,4;2,5;". The result is formatted into content only when there is at
        /// least one duplicate.
        /// </summary>
        bool CheckIsExist(ref string content)
        {
            bool result = false;
            var dupe = from p in this.AllSensors
                       group p by p.SerialNumber into g
                       where g.Count() > 1
                       select g;

            string existsSensorIds = "";
            foreach (var item in dupe)
            {
                foreach (var item2 in item.ToList())
                {
                    existsSensorIds += item2.SensorID;
                    if (item2 != item.Last())
                    {
                        existsSensorIds += ",";
                    }
                }
                existsSensorIds += ";";
            }

            if (!string.IsNullOrEmpty(existsSensorIds))
            {
                content = string.Format(ObdeVio.MultiLanguage.GetText(1028), existsSensorIds);
                result = true;
            }
            return result;
        }
        #endregion

        #region 检查数据是否完全
        /// <summary>
        /// Stops at the first sensor (in catalogue order) whose type, model or serial number is
        /// null or empty, and reports that sensor's SensorID. The duplicate-serial check runs only
        /// when all three fields are filled for every sensor. An empty return means the data may be
        /// saved.
        /// </summary>
        string CheckContent()
        {
            string result = "";

            ObservableCollection<SensorEntity> sensors = AllSensors;
            for (int i = 0; i < sensors.Count; i++)
            {
                SensorEntity sensor = sensors[i];
                if (string.IsNullOrEmpty(sensor.SensorType))
                {
                    result = string.Format(ObdeVio.MultiLanguage.GetText(7338), sensor.SensorID);
                    break;
                }
                if (string.IsNullOrEmpty(sensor.SensorModel))
                {
                    result = string.Format(ObdeVio.MultiLanguage.GetText(7339), sensor.SensorID);
                    break;
                }
                if (string.IsNullOrEmpty(sensor.SerialNumber))
                {
                    result = string.Format(ObdeVio.MultiLanguage.GetText(7340), sensor.SensorID);
                    break;
                }
            }

            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }

            CheckIsExist(ref result);

            return result;
        }
        #endregion

        #region 保存传感器
        /// <summary>
        /// 保存Sensors
        /// </summary>
        public void SaveSensor(bool isShow = true)
        {
            // Validation covers all sensors, not just the filtered subset; on failure nothing is
            // written and IsAlreadySave stays false.
            string checkResult = CheckContent();
            if (!string.IsNullOrEmpty(checkResult))
            {
                if (isShow)
                {
                    FenbeVel.DHMsgBox.Show(checkResult, FenbeVel.DHMsgBoxIcon.Info);
                }
                return;
            }

            // Builds a new document and overwrites the file, so the file holds exactly the sensors
            // in AllSensors, in their current order.
            XmlDocument doc = new XmlDocument();
            XmlElement rootElt = doc.CreateElement(DH);
            XmlElement sensorsElt = rootElt.OwnerDocument.CreateElement("Sensors");

            SensorEntity.index = 1;
            for (int i = 0; i < AllSensors.Count; i++)
            {
                XmlElement _data_Elt = sensorsElt.OwnerDocument.CreateElement("Sensor");
                sensorsElt.AppendChild(_data_Elt);

                XmlAttribute sensorType = _data_Elt.OwnerDocument.CreateAttribute("SensorType");
                sensorType.Value = AllSensors[i].SensorType;
                _data_Elt.Attributes.Append(sensorType);

                sensorType = _data_Elt.OwnerDocument.CreateAttribute("SensorID");
                sensorType.Value = AllSensors[i].SensorID.ToString();
                _data_Elt.Attributes.Append(sensorType);

                sensorType = _data_Elt.OwnerDocument.CreateAttribute("SensorModel");
                sensorType.Value = AllSensors[i].SensorModel;
                _data_Elt.Attributes.Append(sensorType);

                sensorType = _data_Elt.OwnerDocument.CreateAttribute("SerialNumber");
                sensorType.Value = AllSensors[i].SerialNumber;
                _data_Elt.Attributes.Append(sensorType);

                sensorType = _data_Elt.OwnerDocument.CreateAttribute("Meterage");
                sensorType.Value = AllSensors[i].Meterage;
                _data_Elt.Attributes.Append(sensorType);

                sensorType = _data_Elt.OwnerDocument.CreateAttribute("Unit");
                sensorType.Value = AllSensors[i].Unit;
                _data_Elt.Attributes.Append(sensorType);

                sensorType = _data_Elt.OwnerDocument.CreateAttribute("CoeffTypeName");
                sensorType.Value = AllSensors[i].CoeffTypeName;
                _data_Elt.Attributes.Append(sensorType);

                sensorType = _data_Elt.OwnerDocument.CreateAttribute("Transfor");
                sensorType.Value = AllSensors[i].Transfor.ToString();
                _data_Elt.Attributes.Append(sensorType);

                sensorType = _data_Elt.OwnerDocument.CreateAttribute("KCoief");
                sensorType.Value = AllSensors[i].KCoief.ToString();
                _data_Elt.Attributes.Append(sensorType);

                sensorType = _data_Elt.OwnerDocument.CreateAttribute("BCoief");
                sensorType.Value = AllSensors[i].BCoief.ToString();
                _data_Elt.Attributes.Append(sensorType);
            }

            rootElt.AppendChild(sensorsElt);
            doc.AppendChild(rootElt);
            // IsAlreadySave is set only after Save returns; if Save throws, the window still
            // counts as unsaved.
            doc.Save(ObdeVio.ValteRio.SensorFilePath);
            IsAlreadySave = true;
            if (isShow)
            {
                FenbeVel.DHMsgBox.Show(7002, FenbeVel.DHMsgBoxIcon.Info);
            }
        }

        #endregion

        #region 过滤类型
        /// <summary>
        /// Rebuilds Sensors as either the sensors of the chosen type or all of them, then binds a
        /// fresh view. Every row in the new view refers to the same object held in AllSensors.
        /// </summary>
        void cbSensorGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nIndex = this.cbSensorGroup.Items.IndexOf(cbSensorGroup.SelectedItem);
            // Returns when nothing is selected.
            if (cbSensorGroup.SelectedValue == null)
            {
                return;
            }
            string sValue = cbSensorGroup.SelectedValue.ToString();
            if (sValue != ObdeVio.MultiLanguage.GetText(606))
            {
                this.Sensors = AllSensors.Where(s => s.SensorType == sValue).ToList();
            }
            else
            {
                this.Sensors = AllSensors.ToList();
            }

            listCollectionView = new ListCollectionView(Sensors);  //已经在创建时加载数据了，把绑定List加到视图里面
            datagrid.ItemsSource = listCollectionView;
            AutoGenergeID();
        }

        /// <summary>
        /// 移除属性变更事件
        /// </summary>
        void RemoveSensorPropertyChangedEvent()
        {
            // Tolerates being called before any sensor has been selected, as happens in Dispose.
            if (ListSensorProperty == null || ListSensorProperty.Count == 0)
            {
                return;
            }
            foreach (var item in ListSensorProperty)
            {
                if (item != null)
                {
                    item.PropertyChanged -= SensorView_PropertyChanged;
                }
            }
        }
        #endregion

        #region 刷新

        /// 刷新传感器类型下拉
        void RefreshCmbSensorType()
        {
            // Keeps the same list instance, because the combo box and property row 2 are bound to
            // it; a plain List raises no change events, so Items.Refresh is needed for the combo
            // box to show the new contents.
            lstSensorType.Clear();
            lstSensorType.Add(ObdeVio.MultiLanguage.GetText(606));
            foreach (var item in AllSensors)
            {
                if (!lstSensorType.Contains(item.SensorType))
                {
                    lstSensorType.Add(item.SensorType);
                }
            }
            cbSensorGroup.Items.Refresh();
        }
        #endregion

        #region 导出
        void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The sheet is written by ExportResult, which receives the chosen file name.
            WpfUtil.SaveFile(16207, ObdeVio.ValteRio.Desktop, ExportResult, 4066, false);
            (sender as MenuItem).IsChecked = false;
        }

        /// <summary>
        /// 导出结果
        /// </summary>
        /// <param name="fileName"></param>
        void ExportResult(string fileName)
        {
            // Exports only the rows of the current filter, in view order; with nothing shown, no
            // file is written.
            if (Sensors == null || Sensors.Count == 0)
            {
                return;
            }
            // Ten header cells, in the same order as the ten values written for each sensor; the
            // Transfor column uses the same text as the first coefficient-type name.
            List<string> lstvalues = new List<string>()
            {
                "#",
                ObdeVio.MultiLanguage.GetText(7174),
                ObdeVio.MultiLanguage.GetText(7173),
                ObdeVio.MultiLanguage.GetText(7172),
                ObdeVio.MultiLanguage.GetText(7352),
                ObdeVio.MultiLanguage.GetText(7165),
                ObdeVio.MultiLanguage.GetText(7350),
                ObdeVio.MultiLanguage.GetText(7351),
                ObdeVio.MultiLanguage.GetText(7199),
                ObdeVio.MultiLanguage.GetText(7200),
            };

            List<string> lstExportStrings = new List<string>();

            foreach (var item in this.Sensors)
            {
                lstExportStrings.Add(item.ID.ToString());
                lstExportStrings.Add(item.SerialNumber);
                lstExportStrings.Add(item.SensorModel);
                lstExportStrings.Add(item.SensorType);
                lstExportStrings.Add(item.CoeffTypeName);
                lstExportStrings.Add(item.Transfor.ToString());
                lstExportStrings.Add(item.KCoief.ToString());
                lstExportStrings.Add(item.BCoief.ToString());
                lstExportStrings.Add(item.Meterage);
                lstExportStrings.Add(item.Unit);//一排
            }

            if (lstExportStrings != null && lstExportStrings.Count > 0)
            {
                lstvalues.AddRange(lstExportStrings);
            }

            // The values fill a grid 10 cells wide that starts at row 2, column 1. For example, 3
            // sensors give 10 + 30 = 40 values, which is 4 full rows; one more row is added, so 5
            // rows are written and the last one is all empty strings.
            int nBaseRow = 2;
            int nBaseColumn = 1;
            int nCellCount = 10;
            int nRowCount = lstvalues.Count / nCellCount;
            if (lstvalues.Count % nCellCount != 0)
            {
                nRowCount += 1;
            }
            nRowCount += 1;   //  （nCellCount * nRowCount） >= lstvalues.Count  填满整个矩阵
            if (nRowCount == 0 || nCellCount == 0)
            {
                return;
            }

            try
            {
                MSOffice.MSExcel.Create();
                var objExcelValues = new object[nRowCount, nCellCount];

                for (int i = 0; i < nRowCount; i++)
                {
                    for (int j = 0; j < nCellCount; j++)
                    {
                        int nIndex = i * nCellCount + j;
                        string sValue = "";
                        if (lstvalues.Count > nIndex)
                        {
                            // A leading apostrophe makes Excel keep each cell as text, so serial
                            // numbers and IDs are not converted to numbers.
                            sValue = "'" + lstvalues[nIndex];
                        }
                        objExcelValues[i, j] = sValue;
                    }
                }
                MSOffice.MSExcel.SetRangeValue(nBaseRow, nBaseColumn, nRowCount, nCellCount, objExcelValues);
                MSOffice.MSExcel.Save(fileName);
            }
            catch
            {
            }
            finally
            {
                MSOffice.MSExcel.Close();
            }

            // Offers to open the exported file, passing its name to Process.Start.
            if (File.Exists(fileName))
            {
                if (FenbeVel.DHMsgBox.Show(string.Format(ObdeVio.MultiLanguage.GetText(4064), fileName), FenbeVel.DHMsgBoxIcon.Question))
                {
                    System.Diagnostics.Process.Start(fileName);
                }
            }
        }
        #endregion

        #region 导入
        /// <summary>
        /// sFile is set only if OpenFile calls the callback before it returns; an empty value means
        /// no file was chosen.
        /// </summary>
        void btnImport_Click(object sender, RoutedEventArgs e)
        {
            string sFile = "";
            FenbeVel.WpfUtil.OpenFile(16207, ObdeVio.ValteRio.MyDocuments, A => { sFile = A; }, 0);
            if (string.IsNullOrEmpty(sFile))
            {
                (sender as MenuItem).IsChecked = false;
                return;
            }

            // The import replaces the catalogue and is saved straight away without a message; if
            // the imported rows fail validation, nothing is written and the window stays unsaved.
            LoadedFile(sFile);
            //保存通道
            this.SaveSensor(false);
            (sender as MenuItem).IsChecked = false;
        }

        /// <summary>
        /// Reads the used range from row 2 onward, taking columns 0 to 9 in the order ExportResult
        /// writes them. Column 0 becomes the display ID only; SensorID is not read from the sheet.
        /// Unparsable numbers become 0.
        /// </summary>
        private void LoadedFile(string fileName)
        {
            try
            {
                // If the workbook cannot be opened, both collections are left untouched, so the
                // caller's save writes back the current catalogue.
                if (!MSOffice.MSExcel.Open(fileName))
                {
                    return;
                }
                int nUsedRows = 0;
                int nUsedCols = 0;
                MSOffice.MSExcel.GetUsedRange(ref nUsedRows, ref nUsedCols);

                int nRowCount = nUsedRows - 1;
                int nColCount = nUsedCols;

                string[,] ray = MSOffice.MSExcel.GetRangeValue(2, 1, nRowCount, nColCount);

                // Both lists are cleared in place and refilled with the same objects, so Sensors
                // ends up holding every imported row whatever filter was selected.
                Sensors.Clear();
                AllSensors.Clear();
                for (int i = 0; i < nRowCount; i++)
                {
                    var sensorEntity = new SensorEntity();

                    int nId = 0;
                    int.TryParse(ray[i, 0], out nId);

                    sensorEntity.ID = nId;
                    sensorEntity.SerialNumber = ray[i, 1];
                    sensorEntity.SensorModel = ray[i, 2];
                    sensorEntity.SensorType = ray[i, 3];
                    sensorEntity.CoeffTypeName = ray[i, 4];

                    double dTransfor = 0;
                    double.TryParse(ray[i, 5], out dTransfor); 
                    sensorEntity.Transfor = dTransfor;

                    float fvalue = 0;
                    float.TryParse(ray[i, 6], out fvalue);
                    sensorEntity.KCoief = fvalue;

                    float.TryParse(ray[i, 7], out fvalue);
                    sensorEntity.BCoief = fvalue;


                    sensorEntity.Meterage = ray[i, 8];
                    sensorEntity.Unit = ray[i, 9];

                    AllSensors.Add(sensorEntity);
                    Sensors.Add(sensorEntity);
                }
            }
            catch
            {
                // Reload the stored catalogue so a partial read is not saved over it.
                Init();
                return;
            }
            finally
            {
                // Runs on every path, including the early return when Open fails.
                MSOffice.MSExcel.Dispose();
            }
        }
        #endregion

        #endregion

        #endregion

        #region 新修改

        /// <summary>
        /// Intercepts the grid's built-in Delete command and marks it handled, so the grid does not
        /// remove the row by itself; it only checks the Delete menu item.
        /// </summary>
        private void datagrid_PreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == DataGrid.DeleteCommand)
            {
                miDelete.IsChecked = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Closing goes through SensorWindow_Closing, so the unsaved-changes prompt still applies.
        /// </summary>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            (sender as MenuItem).IsChecked = false;
            Close();
        }

        /// <summary>
        /// The menu item that was clicked last, used by Save and Delete to uncheck the previous
        /// item.
        /// </summary>
        private MenuItem _currentMI;

        #endregion
    }
}
