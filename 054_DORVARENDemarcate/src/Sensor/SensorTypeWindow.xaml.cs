/*
 * Lists the sensor definitions stored in the demarcation sensor XML file in a data grid, and lets
 * the user add, edit, delete and search them. Init loads every Sensor node into a fresh list that
 * becomes both the shown list and the full list, then binds it through a ListCollectionView. Add
 * and edit open SensorTypeParamWindow modally and then call Init again, so the grid shows the
 * file's contents once a dialog closes. Delete removes rows from the full list and rewrites the
 * file with SaveSensorsToXML. Search replaces only the shown list with matches, and an empty
 * search box reloads everything from the file.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml;
using DORVAREN.Demarcate.Sensor.Model;
using ObdeVio;
using FenbeVel;


namespace DORVAREN.Demarcate.Sensor
{
    /// <summary>
    /// SensorTypeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SensorTypeWindow : Window,IDisposable
    {
        #region member

        /// <summary>
        /// Element names of the three child nodes that SaveSensorsToXML writes under each Sensor
        /// element.
        /// </summary>
        public const string XML_SENSORPARAM = "SensorParam";
        public const string XML_CALIBRATIONFREQPARAM = "CalibrationFreqParam";
        public const string XML_LINEARAMPLITUDEPARAM = "LinearAmplitudeParam";
        public const string XML_SHOCKAMPLITUDEPARAM = "ShockAmplitudeParam";

        /// <summary>
        /// This can be replaced by a filtered subset during search. Delete picks rows from it
        /// and removes them from m_AllSensors.
        /// </summary>
        private List<MainSensorParam> Sensors;
        /// <summary>
        /// Full sensor list that the add and edit dialogs receive and that SaveSensorsToXML writes;
        /// Init and an empty search make it the same list object as Sensors, so a removal from one
        /// shows in the other.
        /// </summary>
        private List<MainSensorParam> m_AllSensors;
        private ListCollectionView listCollectionView;
        /// <summary>
        /// Row resolved by datagrid_SelectionChanged and handed to the edit dialog on double-click;
        /// it keeps its last value when the selection is cleared.
        /// </summary>
        private MainSensorParam m_SelectedSensor;
        /// <summary>
        /// Scratch list, refilled on each delete from the grid's current multi-selection.
        /// </summary>
        private List<MainSensorParam> m_SelectedSensors = new List<MainSensorParam>();
        #endregion
        #region  construct
        public SensorTypeWindow()
        {
            InitializeComponent();
        }
       
        /// <summary>
        /// Rereads the file on every call, so any active search filter is dropped. Setting
        /// SelectedItem to null after binding starts the grid with no row selected.
        /// </summary>
        public void Init()
        {
            Sensors = GetSensorsFromXml();
            m_AllSensors = Sensors;
            this.listCollectionView = new ListCollectionView(Sensors);
            this.datagrid.ItemsSource = listCollectionView;
            this.datagrid.SelectedItem = null;
        }

        #endregion

        /// <summary>
        /// get sensors from xml
        /// </summary>
        /// <returns></returns>
        private List<MainSensorParam> GetSensorsFromXml()
        {
            // Each Sensor node gets a 1-based Index in file order before Load fills in its other
            // fields; for example, the third node gets 3.
            List<MainSensorParam> oSensors = new List<MainSensorParam>();
            string filename;
            filename = DemarcateCfgFile.DemarcateSensor;
            XmlDocument xmldoc = Utility.NewXmlDoc(filename);
            // The root element must be Sensors. If it is absent, SelectSingleNode returns null and
            // the next line throws; a Sensor node without a SensorId attribute likewise throws on
            // the Value access.
            XmlNode root = xmldoc.SelectSingleNode("Sensors");
            XmlNodeList SensorNodes = root.SelectNodes("Sensor");
            int i = 1;
            foreach (XmlNode sensorNode in SensorNodes)
            {
                string sensorId = sensorNode.Attributes["SensorId"].Value;
                MainSensorParam sensor = new MainSensorParam();
                sensor.SensorId = sensorId;
                sensor.Index = i;
                sensor.Load(sensorNode);
                i++;
                oSensors.Add(sensor);
            }
            return oSensors;
        }
       
        private void btnSensorTypeAdd_Click(object sender, RoutedEventArgs e)
        {
            // Passes a new empty MainSensorParam with the flag true, whereas the edit path passes
            // false. ShowDialog blocks until the dialog closes, and Init then rereads the file.
            SensorTypeParamWindow windows = new SensorTypeParamWindow();
            MainSensorParam sensor = new MainSensorParam();
            windows.Setparam(sensor, true, this.m_AllSensors);
            windows.Owner = this;
            windows.ShowDialog();
            this.Init();
        }

        /// <summary>
        /// Nothing is removed until the user confirms. Rows picked from the shown list are removed
        /// by reference from m_AllSensors, and the result is written straight to the file.
        /// </summary>
        private void btnSensorTypeDelete_Click(object sender, RoutedEventArgs e)
        {
            this.m_SelectedSensors.Clear();
            MainSensorParam temp;
            foreach (object item in this.datagrid.SelectedItems)
            {
                // The cast uses as, so a grid item that is not a MainSensorParam adds a null entry
                // instead of throwing.
                temp = item as MainSensorParam;
                m_SelectedSensors.Add(temp);
            }
            // With nothing selected, a message is shown and no confirmation is asked.
            if (this.m_SelectedSensors.Count == 0)
            {
                DHMsgBox.Show(37955);
                return;
            }

            // A declined confirmation leaves both lists and the file unchanged.
            if (!WpfUtil.WinMsgBox(37956)) return;
            // Remove matches by reference. Filtered rows are the same objects held in the full
            // list, so rows picked during a search are still found.
            for (int i = 0; i < m_SelectedSensors.Count; i++)
                this.m_AllSensors.Remove(m_SelectedSensors[i]);
            this.SaveSensorsToXML();
            this.Init();
        }

        /// <summary>
        /// Rewrites the whole file from the full sensor list, even while a search filter is
        /// active. ShockAmplitudeParam is never written.
        /// </summary>
        private void SaveSensorsToXML()
        {
            // Each Sensor element gets its SensorId attribute and three children in a fixed order
            // (SensorParam, CalibrationFreqParam, LinearAmplitudeParam), each filled by that
            // part's own Save.
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Sensors");
            foreach (MainSensorParam item in this.m_AllSensors)
            {
                XmlElement sensorEle = root.OwnerDocument.CreateElement("Sensor");
                XmlAttribute attr = doc.CreateAttribute("SensorId");
                attr.Value = item.SensorId;
                sensorEle.Attributes.Append(attr);
                XmlElement temp = root.OwnerDocument.CreateElement(XML_SENSORPARAM);
                item.SensorParam.Save(temp);
                sensorEle.AppendChild(temp);
                temp = root.OwnerDocument.CreateElement(XML_CALIBRATIONFREQPARAM);
                item.CalibrationFreqParam.Save(temp);
                sensorEle.AppendChild(temp);
                temp = root.OwnerDocument.CreateElement(XML_LINEARAMPLITUDEPARAM);
                item.LinearAmplitudeParam.Save(temp);
                sensorEle.AppendChild(temp);
                root.AppendChild(sensorEle);
            }
            // The root is attached only after all children are built. Save then overwrites the
            // file at the configured path before the confirmation message is shown.
            doc.AppendChild(root);
            doc.Save(DemarcateCfgFile.DemarcateSensor);
            DHMsgBox.Show(37957);
        }

        private void datagrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            SensorTypeParamWindow windows = new SensorTypeParamWindow();
            MainSensorParam temp = new MainSensorParam();
            // Which sensor is edited depends on the last SelectionChanged, not on the row under
            // the mouse.
            windows.Setparam(this.m_SelectedSensor, false, this.m_AllSensors);
            windows.Owner = this;
            windows.ShowDialog();
            this.Init();
        }

        private void datagrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection returns early and keeps the previous m_SelectedSensor.
            if (this.datagrid.SelectedItem == null)
                return;
            MainSensorParam temp = this.datagrid.SelectedItem as MainSensorParam;
            // Looks up the shown list by SensorId rather than using the selected object directly;
            // if several sensors share an id, the last one in the list wins.
            foreach (MainSensorParam item in this.Sensors)
            {
                if (item.SensorId == temp.SensorId)
                    this.m_SelectedSensor = item;
            }
        }

        public void Dispose()
        {
            // Disposes each sensor in the shown list, then handles the selected sensor separately.
            for(int i=0;i<Sensors.Count;i++)
            {
                Sensors[i].Dispose();
            }
            Sensors.Clear();
            this.listCollectionView = null;
            if (this.m_SelectedSensor != null)
                this.m_SelectedSensor.Dispose();
            m_SelectedSensors.Clear();
        }

        private void txtSearch_LostFocus(object sender, RoutedEventArgs e)
        {
            // Single search routine: Enter, the search button and clearing the box all call it
            // directly with null arguments. It also runs on LostFocus, but only while
            // AddTxtSearchEvent has attached it.
            string searchStr = this.txtSearch.Text;
            // Non-empty text filters the current shown list, not the full list, so successive
            // searches narrow the results further. If nothing matches, the shown list stays as it
            // was.
            if(!string.IsNullOrEmpty(searchStr)){
                if (this.Sensors != null && this.Sensors.Count > 0)
                {
                    List<MainSensorParam> mList = new List<MainSensorParam>();
                    foreach (MainSensorParam sensor in this.Sensors){
                        bool isAdd = IsTheSearchSensor(sensor, searchStr);
                        if (isAdd)
                        {
                            mList.Add(sensor);
                        }
                    }
                    if (mList != null && mList.Count > 0)
                    {
                        this.Sensors = mList;
                    }
                }   
            }
            else
            {
                // Empty text reloads from the file and makes both lists the same object again.
                this.Sensors = this.GetSensorsFromXml();
                this.m_AllSensors = this.Sensors;
            }
            // The view is rebuilt on every call. The LostFocus handler is then detached so that
            // leaving the box does not repeat the search.
            this.listCollectionView = new ListCollectionView(this.Sensors);
            this.datagrid.ItemsSource = listCollectionView;
            RemoveTxtSearchEvent();
        }

        private bool IsTheSearchSensor(MainSensorParam sensor, string searchStr)
        {
            bool result = false;
            if (sensor == null || string.IsNullOrEmpty(searchStr))
            {
                return result;
            }

            // Matching is a case-insensitive substring test over seven SensorParam fields,
            // including Sensibility as formatted by ToString. For example, the search "ab" matches
            // a Model of "XAB-2".
            searchStr = searchStr.ToLower();
            List<string> lstInfo = new List<string>();
            AddInfos(sensor.SensorParam.Factory.ToLower(), lstInfo);
            AddInfos(sensor.SensorParam.Model.ToLower(), lstInfo);
            AddInfos(sensor.SensorParam.SensorType.ToLower(), lstInfo);
            AddInfos(sensor.SensorParam.OutputType.ToLower(), lstInfo);
            AddInfos(sensor.SensorParam.Direction.ToLower(), lstInfo);
            AddInfos(sensor.SensorParam.Sensibility.ToString().ToLower(), lstInfo);
            AddInfos(sensor.SensorParam.SensiUnit.ToLower(), lstInfo);
            foreach (string str in lstInfo) {
                if (str.Contains(searchStr))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        private void AddInfos(string info, List<string> lstInfo)
        {
            // Ignores a null list and skips null or empty text, so blank fields never take part in
            // matching.
            if (lstInfo == null) {
                return;
            }
            if (!string.IsNullOrEmpty(info)) {
                lstInfo.Add(info.ToLower());
            }
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the Return key triggers a search; other keys just edit the text.
            if(e.Key == Key.Return)
            {
                this.txtSearch_LostFocus(null,null);                
            }
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e){
            this.txtSearch_LostFocus(null, null);
        }

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            string mText = this.txtSearch.Text;
            // Clearing the box restores the full list from the file immediately, without waiting
            // for focus loss or Enter.
            if (string.IsNullOrEmpty(mText))
            {
                this.txtSearch_LostFocus(null, null);
            }            
        }

        private void txtSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            AddTxtSearchEvent();
        }

        private void AddTxtSearchEvent(){
            // Removing before adding keeps at most one LostFocus subscription, however often focus
            // returns to the box.
            RemoveTxtSearchEvent();
            this.txtSearch.LostFocus += new RoutedEventHandler(txtSearch_LostFocus);
        }

        private void RemoveTxtSearchEvent(){
            this.txtSearch.LostFocus -= new RoutedEventHandler(txtSearch_LostFocus);
        }
    }
}
