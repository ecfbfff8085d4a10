/*
 * Edits measurement categories and measured quantities stored in the language-specific
 * QueryInfo.xml, in a modal WPF window. Init loads that file through Channel.IniCfgQuery and
 * Channel.ExtMeasureQuery and builds two sets of rows: AllMeterages holds the quantities allowed
 * per category, and lstMeterages holds the built-in and extended quantities. The grid shows one
 * set through a ListCollectionView, chosen by viewType, which the two menu items switch. Selecting
 * a row fills settingGrid with MeterageProperty rows whose PropertyChanged handlers write edits
 * back into the entities, and in quantity view also into ExtMeasureQuery. SaveMeasure reconciles
 * the XML with these in-memory lists, and IsAlreadySave tracks unsaved edits for the closing
 * prompt. Init must run before the window is used, as ShowMeasure does, because the handlers rely
 * on the dictionaries and on listCollectionView.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml;
using System.IO;
using System.Xml.Linq;
using ObdeVio;
using FenbeVel;
using System.ComponentModel;

namespace ParamSetup
{
    /// <summary>
    /// Interaction logic for MeasureWindow.xaml
    /// </summary>
    public partial class MeasureWindow : Window, IDisposable
    {
        // 當前Wave窗口
        public EditChannalView m_editChannalView;

        // 相對參數
        private Dictionary<int, string> dicMeterage = null;  //  計量單位信息字典
        /// <summary>
        /// Extended quantities keyed by id, read from Channel.ExtMeasureQuery. It is reloaded after
        /// each add and name edit and is cleared by SaveMeasure.
        /// </summary>
        private Dictionary<int, string> add_dicMeterage; //  擴展計量單位信息
        /// <summary>
        /// Starts true. Every add, delete and property edit sets it false, and only SaveMeasure
        /// sets it true again after validation passes. MeasureWindow_Closing prompts only while it
        /// is false.
        /// </summary>
        private bool IsAlreadySave = true; // 數據是否保存"是"："否" 
        /// <summary>
        /// Category names shown in cbMeasureGroup. Code indexes it with the combo's SelectedIndex,
        /// which works because this list is the combo's ItemsSource and so has the same order.
        /// </summary>
        private List<string> lstMeasureType = new List<string>(); // 分組的列表
        /// <summary>
        /// Rows behind the grid. In category view it is a filtered copy of AllMeterages holding the
        /// same entity objects. In quantity view it is the very list object lstMeterages.
        /// </summary>
        private List<MeterageEntity> Meterages = new List<MeterageEntity>(); //當前分組的所有項
        /// <summary>
        /// One entity per built-in quantity (except those in unshowMeterageID) and per extended
        /// quantity, each with an empty MeasureType. SaveMeasure writes default units and the
        /// extended Meterage elements from this list.
        /// </summary>
        private List<MeterageEntity> lstMeterages = new List<MeterageEntity>(); // 當前選項列表
        /// <summary>
        /// One entity per MeasureType element. Categories that have a default attribute come first,
        /// then those without, which Init appends at the end.
        /// </summary>
        private List<MeterageEntity> defaultMeterages = new List<MeterageEntity>(); // 默認列表
        /// <summary>
        /// Every AllowMeterage row of every category. The category view filters it, and SaveMeasure
        /// writes the AllowMeterage elements from it.
        /// </summary>
        private ObservableCollection<MeterageEntity> AllMeterages = new ObservableCollection<MeterageEntity>(); // 所有項
        /// <summary>
        /// Rebuilt whenever Meterages is replaced. Adds and removes go through it so the grid
        /// refreshes.
        /// </summary>
        private ListCollectionView listCollectionView; // 可編輯的列表
        /// <summary>
        /// Row chosen in category view. MeasureView_PropertyChanged writes property edits into this
        /// entity.
        /// </summary>
        private MeterageEntity SelectedMeterage; // 當前選項
        /// <summary>
        /// Rows shown in settingGrid for the selected grid row. MeasureView_PropertyChanged
        /// addresses them by position, so index 0 is the name row, 1 the unit row and 2 the EU row.
        /// </summary>
        private List<MeterageProperty> ListMeterageProperty; // 參數列表
        private List<MeterageProperty> ListConsumeMeterageProperty; // 參數列表
        /// <summary>
        /// Id of the quantity being edited in quantity view. -1 means none has been chosen yet. It
        /// is set by selecting a row or by adding an extended quantity.
        /// </summary>
        private int CurAddMeterageID = -1;  // 當前修改的擴展單位ID
        /// <summary>
        /// Quantity ids removed from dicMeterage after every load, so they never appear in the
        /// quantity lists or dropdowns.
        /// </summary>
        private int[] unshowMeterageID = { 0, //1
                                         15, //16							
                                         16, //17
                                         19 }; //20
        // 單位種類 ID8-11QT16HST17TORQUE19周期21時間22脈寬26頻率27編碼28溫度30流量31電流32標量33PID34
        private List<string> unshowMeterageTypeID = new List<string> { "8", "9", "10", "11", "16", "17", "19", "21",
                                                        "22", "26", "27", "28", "30", "31", "32", "33", "34" };
        /// <summary>
        /// Localized category names in which rows cannot be added or deleted and the quantity
        /// dropdown offers only the current value.
        /// </summary>
        private List<string> unmodifyMT = new List<string> {ObdeVio.MultiLanguage.GetText(7206)
            ,ObdeVio.MultiLanguage.GetText(7207),ObdeVio.MultiLanguage.GetText(7208),ObdeVio.MultiLanguage.GetText(7209) };  // 默認不可修改的分組
        /// <summary>
        /// Localized quantity names whose unit row is made read-only in quantity view.
        /// </summary>
        private List<string> unmodifymeterage = new List<string> {ObdeVio.MultiLanguage.GetText(7210) };  // 默認不可修改的名稱
        private int[] unmodifymeid = { 6 };
        /// <summary>
        /// All unit names known to ExtMeasureQuery. The first one becomes the default unit of a
        /// newly added extended quantity, and the whole list is passed to AddMeterage.
        /// </summary>
        private List<string> units = new List<string>();
        /// <summary>
        /// Menu item that last triggered an add, delete or save. Its check mark is cleared before
        /// the next item is recorded, so these items behave like momentary buttons.
        /// </summary>
        MenuItem _currentMI = null;
        public MeasureWindow()
        {
            // Builds the XAML-defined controls before the handlers below attach to them.
            InitializeComponent();
           
            this.Closing += MeasureWindow_Closing;
            // Attached before Init sets the combo's ItemsSource, so the SelectedIndex assignment
            // in Init already raises this handler. Dispose detaches it again.
            cbMeasureGroup.SelectionChanged += new SelectionChangedEventHandler(cbMeasure_SelectionChanged);
        }
        /// <summary>
        /// Points IniCfgQuery at QueryInfo.xml and fills every list and dictionary the window uses,
        /// then selects the first category in category view. Calling it twice appends to
        /// lstMeasureType and defaultMeterages again, because those two lists are not cleared here.
        /// </summary>
        public void Init() //添加數據
        {
            // The query object must know the file before any of the Get calls below read from it.
            Channel.IniCfgQuery.SetFilePath(Path.Combine(Utility.CfgDir, MultiLanguage.LanguageType, "QueryInfo.xml"));
            dicMeterage = Channel.IniCfgQuery.GetAllMeterage();
            units = Channel.ExtMeasureQuery.GetAllUnit();
            foreach (int key in unshowMeterageID)
            {
                // Remove on an absent key returns false, so ids that are not present are skipped
                // without error.
                dicMeterage.Remove(key);
            }

            add_dicMeterage = Channel.ExtMeasureQuery.GetAllADDMeterage();

            // Finds the highest id between 500 and 699 used by either dictionary, or 500 if none
            // is used. For example, if only extended ids 501 and 503 exist, baseindex becomes 503
            // and the next added quantity gets the suffix 504.
            int unsel = 500;
            for (int i = 500; i < 700; i++)
            {
                if (dicMeterage.ContainsKey(i) || add_dicMeterage.ContainsKey(i))
                {
                    unsel = i;
                }
            }
            Channel.ExtMeasureQuery.baseindex = unsel;
            add_dicMeterage = Channel.ExtMeasureQuery.GetAllADDMeterage();
            Meterages = new List<MeterageEntity>();
            AllMeterages.Clear();
            // Static counter on MeterageEntity, reset for each load. btnMeasureDelete_Click
            // decrements it once per removed row.
            MeterageEntity.index = 1;
            string filepath = Path.Combine(Utility.CfgDir, MultiLanguage.LanguageType, "QueryInfo.xml");
            // Reads the same file directly with LINQ to XML to walk the MeasureType elements in
            // document order.
            XDocument doc = XDocument.Load(filepath);
            XElement root = doc.Element("Measure");
            // Holds the categories without a default attribute, so that they end up after the
            // others in defaultMeterages.
            List<MeterageEntity> temp1 = new List<MeterageEntity>();
            foreach (XElement x in root.Elements("MeasureType"))
            {
                // The name and id attributes are required. If either is missing, .Value on null
                // throws NullReferenceException.
                string measureType = x.Attribute("name").Value;
                string measureTypeId = x.Attribute("id").Value;
                bool bshow = true;
                // A missing show attribute means the category is shown. "1" shows it, any other
                // integer hides it, and a non-integer throws FormatException.
                if (x.Attribute("show") != null)
                {
                    bshow = int.Parse(x.Attribute("show").Value) == 1;
                }
                XAttribute defaultattr = x.Attribute("default");
                // Each category name is listed once and is left out when its id is in
                // unshowMeterageTypeID or show is not 1. Its AllowMeterage rows are still loaded
                // into AllMeterages, so SaveMeasure keeps them.
                if (!lstMeasureType.Contains(measureType) && !unshowMeterageTypeID.Contains(measureTypeId))
                {
                    if (bshow)
                        lstMeasureType.Add(measureType);
                }
                MeterageEntity defaultentity = new MeterageEntity();
                defaultentity.MeasureType = measureType;
                // With a default attribute, the entity takes that quantity's name, default unit
                // and unit string. Without one, it gets empty fields.
                if (defaultattr != null)
                {
                    string defaultid = defaultattr.Value;
                    defaultentity.Meterage_ID = defaultid;
                    defaultentity.Meterage = Channel.IniCfgQuery.GetMeasureMeterageName(Convert.ToInt32(defaultid));
                    defaultentity.Unit = Channel.IniCfgQuery.GetDefaultUnit(Convert.ToInt32(defaultid));
                    defaultentity.EU = Channel.ExtMeasureQuery.GetUnitByMeterageString(Convert.ToInt32(defaultid));
                    defaultMeterages.Add(defaultentity);
                }
                else
                {
                    defaultentity.Meterage_ID = "";
                    defaultentity.Meterage = "";
                    defaultentity.Unit = "";
                    defaultentity.EU = "";
                    temp1.Add(defaultentity);
                }
                // Each AllowMeterage with a non-empty id becomes a row. A non-numeric id throws in
                // Convert.ToInt32.
                foreach (XElement element in x.Elements("AllowMeterage"))
                {
                    MeterageEntity entity = new MeterageEntity();
                    entity.MeasureType = measureType;
                    string id = element.Attribute("id").Value;
                    if (!string.IsNullOrEmpty(id))
                    {
                        string meterage = Channel.IniCfgQuery.GetMeasureMeterageName(Convert.ToInt32(id));
                        entity.Meterage = meterage;
                        entity.Meterage_ID = id;
                        string defaultEU = Channel.IniCfgQuery.GetDefaultUnit(Convert.ToInt32(id));
                        entity.Unit = defaultEU;
                        List<string> eus = Channel.IniCfgQuery.GetUnitByMeterage(Convert.ToInt32(id));
                        // Joins the unit names with commas and no trailing comma. ["V","mV"] gives
                        // "V,mV", and an empty list gives "".
                        StringBuilder sb = new StringBuilder();
                        for (int i = 0; i < eus.Count - 1; i++)
                        {
                            sb.Append(eus[i] + ",");
                        }
                        if (eus.Count != 0)
                        {
                            sb.Append(eus[eus.Count - 1]);
                        }
                        entity.EU = sb.ToString();
                        AllMeterages.Add(entity);
                        Meterages.Add(entity);
                    }
                }

            }
            defaultMeterages.AddRange(temp1);
            // Setting SelectedIndex raises cbMeasure_SelectionChanged, which builds a view that
            // the next lines replace. With no visible category, lstMeasureType[0] throws
            // ArgumentOutOfRangeException.
            cbMeasureGroup.ItemsSource = lstMeasureType;
            cbMeasureGroup.SelectedIndex = 0;
            Meterages = AllMeterages.Where(s => s.MeasureType == lstMeasureType[0]).ToList();
            listCollectionView = new ListCollectionView(Meterages);
            measurementGrid.ItemsSource = listCollectionView;
            // Numbers the rows of the first category's view 1..n.
            AutoGenergeID();
            viewType = ViewType.Measure;
            miMeasureType.IsChecked = true;
            // 計量單位--消費       
            lstMeterages = new List<MeterageEntity>();
            // Built-in quantities come first. Each one's id is looked up again by its name.
            foreach (string meterage in dicMeterage.Values) //內置
            {
                MeterageEntity entity = new MeterageEntity();
                entity.MeasureType = "";
                entity.Meterage = meterage;
                entity.Meterage_ID = Channel.IniCfgQuery.GetMeterageIDByName(meterage).ToString();
                string defaultEU = Channel.IniCfgQuery.GetDefaultUnit(Convert.ToInt32(entity.Meterage_ID));
                entity.Unit = defaultEU;
                List<string> eus = Channel.IniCfgQuery.GetUnitByMeterage(Convert.ToInt32(entity.Meterage_ID));
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < eus.Count - 1; i++)
                {
                    sb.Append(eus[i] + ",");
                }
                if (eus.Count != 0)
                {
                    sb.Append(eus[eus.Count - 1]);
                }
                entity.EU = sb.ToString();
                lstMeterages.Add(entity);
            }
            // Extended quantities are appended after the built-in ones, read through
            // ExtMeasureQuery instead of IniCfgQuery.
            add_dicMeterage = Channel.ExtMeasureQuery.GetAllADDMeterage();
            foreach (string meterage in add_dicMeterage.Values) //擴展
            {
                MeterageEntity entity = new MeterageEntity();
                entity.MeasureType = "";
                entity.Meterage = meterage;
                entity.Meterage_ID = Channel.ExtMeasureQuery.GetMeterageIDByName(meterage).ToString();
                string defaultEU = Channel.ExtMeasureQuery.GetDefaultUnit(Convert.ToInt32(entity.Meterage_ID));
                entity.Unit = defaultEU;
                List<string> eus = Channel.ExtMeasureQuery.GetUnitByMeterage(Convert.ToInt32(entity.Meterage_ID));
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < eus.Count - 1; i++)
                {
                    sb.Append(eus[i] + ",");
                }
                if (eus.Count != 0)
                {
                    sb.Append(eus[eus.Count - 1]);
                }
                entity.EU = sb.ToString();
                lstMeterages.Add(entity);
            }

        }

        /// <summary>
        /// Detaches every handler this class attached and releases the grid's source. It does not
        /// close the window.
        /// </summary>
        public void Dispose()
        {
            // Both property lists are passed, and each call removes only the handler matching its
            // flag.
            RemoveMeteragePropertyChangedEvent(ListMeterageProperty, false);
            RemoveMeteragePropertyChangedEvent(ListConsumeMeterageProperty, true);
            cbMeasureGroup.SelectionChanged -= new SelectionChangedEventHandler(cbMeasure_SelectionChanged);
            this.Closing -= MeasureWindow_Closing;
            measurementGrid.ItemsSource = null;
        }
        /// <summary>
        /// Loads the data, makes the main window the owner and blocks until the dialog closes.
        /// </summary>
        public void ShowMeasure()
        {
            Init();
            Owner = Application.Current.MainWindow;
            this.ShowDialog();        
        }

        /// <summary>
        /// 保存按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Clears the previous menu item's check before this one is recorded, as the add and
            // delete handlers also do.
            if (_currentMI != null)
            {
                _currentMI.IsChecked = false;
            }
            _currentMI = sender as MenuItem;

            // Shows the success box only if validation passes. Otherwise the warning box appears
            // and the changes stay unsaved.
            SaveMeasure();
            (sender as MenuItem).IsChecked = false;
        }
        /// <summary>
        /// 添加按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMeasureAdd_Click(object sender, RoutedEventArgs e)
        {
            if (_currentMI != null)
            {
                _currentMI.IsChecked = false;
            }
            _currentMI = sender as MenuItem;
            
            // Also stored in selectcombo, which btnMeasureDelete_Click reads for its own lock
            // check.
            selectcombo = cbMeasureGroup.SelectedValue as string;
            string selectitem = selectcombo;
            // Marked unsaved even when the category turns out to be locked and nothing is added.
            IsAlreadySave = false;
            (sender as MenuItem).IsChecked = false;
            if (unmodifyMT.Contains(selectitem))
            {
                return;
            }
            // The new row is added to AllMeterages so that SaveMeasure writes it, and through the
            // view into the filtered Meterages copy so that the grid shows it. Its id is not set
            // here, and isContainNullOrEmpty blocks saving while a row has a null or empty id.
            MeterageEntity entity = new MeterageEntity();
            entity.MeasureType = selectitem;
            AllMeterages.Add(entity);
            listCollectionView.AddNewItem(entity);
            listCollectionView.CommitNew();
            AutoGenergeID();
        }
        /// <summary>
        /// 刪除按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMeasureDelete_Click(object sender, RoutedEventArgs e)
        {    
            if (_currentMI != null)
            {
                _currentMI.IsChecked = false;
            }
            _currentMI = sender as MenuItem;
            IsAlreadySave = false;
            (sender as MenuItem).IsChecked = false;
            // Uses the category stored by the last combo change, grid selection or add, not the
            // combo's value read now.
            if (unmodifyMT.Contains(selectcombo))
            {
                return;
            }
            // Returns true only when the user confirms. Declining leaves the rows and numbering
            // unchanged.
            if (DHMsgBox.Show(ObdeVio.MultiLanguage.GetText(7211), DHMsgBoxIcon.Question, null, false))//"確定刪除所選項",
            {
                if (measurementGrid.SelectedItem != null)
                {
                    MeterageEntity meterage = measurementGrid.SelectedItem as MeterageEntity;                   
                    // Removing through the view takes the row out of Meterages. The separate
                    // AllMeterages.Remove below keeps SaveMeasure from writing it again.
                    listCollectionView.Remove(measurementGrid.SelectedItem);
                    listCollectionView.CommitEdit();
                    if (meterage != null)
                    {
                        AllMeterages.Remove(meterage);
                        MeterageEntity.index--;
                    }                                                        
                }
                AutoGenergeID();
            }

        }
        /// <summary>
        /// Numbers the rows of the current view's source list 1..n in list order. After the second
        /// of three rows is deleted, the remaining two become 1 and 2. Any item that is not a
        /// MeterageEntity would throw on the ID assignment.
        /// </summary>
        private void AutoGenergeID()
        {
            if (listCollectionView == null) return;
            int index = 1;
            MeterageEntity meterge;
            foreach (var item in listCollectionView.SourceCollection)
            {
                meterge = item as MeterageEntity;
                meterge.ID = index++;
            }
        }
        /// <summary>
        /// Catches the grid's own Delete-key command and checks miDel instead. Marking the event
        /// handled keeps the grid from removing the row itself, so deletion follows the menu path
        /// with its confirmations.
        /// </summary>
        private void datagrid_PreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == DataGrid.DeleteCommand)
            {
                miDel.IsChecked = true;
                e.Handled = true;
            }
        }
        private string selectcombo;
        private ViewType viewType;
        /// <summary>
        /// Rebuilds settingGrid for the newly selected row. The rows and the handler attached to
        /// them differ by view.
        /// </summary>
        private void measurementGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (measurementGrid.SelectedItem == null)
                return;
            MeterageEntity selectentity = measurementGrid.SelectedItem as MeterageEntity;
             int index = cbMeasureGroup.Items.IndexOf(cbMeasureGroup.SelectedItem);
            selectcombo = cbMeasureGroup.SelectedValue as string;
            string key=selectcombo;
            MeterageProperty property = null;

            switch (viewType)	
	         {
                 case ViewType.Measure:
                // Quantity choices are the extended names followed by the built-in names, minus
                // names used by other rows in the current category. For example, if a category
                // holds A and B and A is selected, B is dropped and A stays, so a quantity can
                // appear in a category only once.
                SelectedMeterage = selectentity;
                // Detaches the old rows first so they stop writing into the entity once the grid
                // shows the new ones.
                RemoveMeteragePropertyChangedEvent(ListMeterageProperty, false);
                ListMeterageProperty = new System.Collections.Generic.List<MeterageProperty>();
                List<string> values = add_dicMeterage.Values.ToList();
                values.AddRange(dicMeterage.Values);
                foreach (MeterageEntity entity in Meterages.Where(s => s.MeasureType == key).ToList())
                {
                    if (entity.Meterage != null && !entity.Meterage.Equals(SelectedMeterage.Meterage))
                    {
                        values.Remove(entity.Meterage);
                    }
                }
                property = new MeterageProperty() { ID = 0, Type = 0, Name = ObdeVio.MultiLanguage.GetText(7212), Value = SelectedMeterage.Meterage, Values = values };
                // Rows in a locked category can only keep their current quantity.
                if (unmodifyMT.Contains(SelectedMeterage.MeasureType))
                {
                    property.Values = new List<string> { SelectedMeterage.Meterage };
                }
                else
                {
                    property.Values = values;
                }
                ListMeterageProperty.Add(property);

                //--------------
                List<string> tempvalues = Channel.IniCfgQuery.GetUnitByMeterage(Channel.IniCfgQuery.GetMeterageIDByName(selectentity.Meterage));
                tempvalues.AddRange(Channel.ExtMeasureQuery.GetUnitByMeterage(Channel.ExtMeasureQuery.GetMeterageIDByName(selectentity.Meterage)));
                property = new MeterageProperty() { ID = 1, Name = ObdeVio.MultiLanguage.GetText(7213), Type = 2, Value = SelectedMeterage.Unit, Values=tempvalues};
                property.IsEdit = false;
                ListMeterageProperty.Add(property);
                property = new MeterageProperty() { ID = 3, Type = 2, Name = ObdeVio.MultiLanguage.GetText(7214), Value = SelectedMeterage.EU };
                property.IsEdit = false;
                ListMeterageProperty.Add(property);
              
                settingGrid.ItemsSource = ListMeterageProperty;
                for (int i = 0; i < ListMeterageProperty.Count; ++i)
                {
                    // Attached only after the rows are built, so filling them does not fire the
                    // handler.
                    ListMeterageProperty[i].PropertyChanged += MeasureView_PropertyChanged;
                }
                       	 break;
                 case ViewType.Meterage:
                        RemoveMeteragePropertyChangedEvent(ListMeterageProperty, true);
                        // Remembered so that ConsumeMessureView_PropertyChanged knows which
                        // quantity to modify. A non-numeric id throws FormatException.
                        CurAddMeterageID = Convert.ToInt32(selectentity.Meterage_ID);
                        ListMeterageProperty = new System.Collections.Generic.List<MeterageProperty>();
                        property = new MeterageProperty() { ID = 11, Name = ObdeVio.MultiLanguage.GetText(7212), Type = 2, Value = selectentity.Meterage };
                        // Ids below 100 are treated as built-in, so their name and EU rows are
                        // read-only. consumedelete_Checked uses the same threshold.
                        if (Convert.ToInt32(selectentity.Meterage_ID) < 100) property.IsEdit = false;
                        ListMeterageProperty.Add(property);
                        property = new MeterageProperty() { ID =12, Type = 0, Name = ObdeVio.MultiLanguage.GetText(7213), Value = selectentity.Unit };
                        // Extended units come first, then built-in units for the same id.
                        List<string> uvalues = Channel.ExtMeasureQuery.GetUnitByMeterage(Convert.ToInt32(selectentity.Meterage_ID));
                        uvalues.AddRange(Channel.IniCfgQuery.GetUnitByMeterage(Convert.ToInt32(selectentity.Meterage_ID)));
                        property.Values = uvalues;
                        if (unmodifymeterage.Contains(selectentity.Meterage))
                        {
                            property.IsEdit = false;
                        }
                        ListMeterageProperty.Add(property);
                        property = new MeterageProperty() { ID = 13,Type = 2, Name = ObdeVio.MultiLanguage.GetText(7214), Value = selectentity.EU};
                        if (Convert.ToInt32(selectentity.Meterage_ID) < 100) property.IsEdit = false;
                        ListMeterageProperty.Add(property);
     

                        settingGrid.ItemsSource = ListMeterageProperty;
                        for (int k = 0; k < ListMeterageProperty.Count; ++k)
                        {
                            // Quantity-view rows use the consume handler, which writes through
                            // ExtMeasureQuery.
                            ListMeterageProperty[k].PropertyChanged += ConsumeMessureView_PropertyChanged;
                        }
                        break;
	       }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            (sender as MenuItem).IsChecked = false;
            // Goes through MeasureWindow_Closing, which may prompt to save or cancel the close.
            this.Close();
        }

        /// <summary>
        /// Returns true when any category row has no quantity id or any extended quantity has no
        /// default unit, after showing one message box that lists them. For example, empty rows in
        /// categories A and B produce the text for 7190, then ":A,B", then the text for 7215.
        /// </summary>
        public bool isContainNullOrEmpty()
        {
            bool bEmptyName = false;
            bool bEmptyEU = false;
            string strName = ObdeVio.MultiLanguage.GetText(7190) + ":";//"名稱為空的分類:\n";
            string strEuName = ObdeVio.MultiLanguage.GetText(7191) + ":";//"單位為空的單位名稱:\n";
            String sbAll = "";
            List<string> lstEmptyMt = new List<string>();
            List<string> lstEmptyEu = new List<string>();
            foreach (MeterageEntity meterage in AllMeterages)
            {
                if (string.IsNullOrEmpty(meterage.Meterage_ID))
                {
                    // Each category is listed once, however many empty rows it has.
                    if (!lstEmptyMt.Contains(meterage.MeasureType))
                    {
                        lstEmptyMt.Add(meterage.MeasureType);
                    }
                    bEmptyName = true;
                }
            }
            // Checks only the extended quantities currently in add_dicMeterage, which SaveMeasure
            // empties after it writes.
            foreach (int key in add_dicMeterage.Keys)
            {
                if (string.IsNullOrEmpty(Channel.ExtMeasureQuery.GetDefaultUnit(key)))
                {
                    lstEmptyEu.Add(add_dicMeterage[key]);
                    bEmptyEU = true;
                }
            }
            if (bEmptyName)
            {
                // The flag guarantees at least one name, so the last element can be appended
                // without a trailing comma.
                for (int i = 0; i < lstEmptyMt.Count - 1; i++)
                {
                    strName = strName + lstEmptyMt[i] + ",";
                }
                strName += lstEmptyMt[lstEmptyMt.Count - 1];
                sbAll = strName + ObdeVio.MultiLanguage.GetText(7215);
            }
            if (bEmptyEU)
            {
                for (int i = 0; i < lstEmptyEu.Count - 1; i++)
                {
                    strEuName = strEuName + lstEmptyEu[i] + ",";
                }
                strEuName += lstEmptyEu[lstEmptyEu.Count - 1];
                sbAll = sbAll + strEuName + ObdeVio.MultiLanguage.GetText(7216);
            }
            // Both problems are reported in one box, with the name part first.
            if (bEmptyName || bEmptyEU)
            {
                DHMsgBox.Show(sbAll, ObdeVio.MultiLanguage.GetText(7217), DHMsgBoxIcon.Information, null, false);
            }
            if (bEmptyName)
            {
                return true;
            }
            return bEmptyEU;
        }

        /// <summary>
        /// Reopens QueryInfo.xml and makes each MeasureType's AllowMeterage children match
        /// AllMeterages. It then updates the default units of built-in quantities, rebuilds every
        /// extended Meterage element from lstMeterages, saves the file and reloads dicMeterage. The
        /// closing prompt passes isShow false to skip the success box.
        /// </summary>
        public void SaveMeasure(bool isShow = true)
        {
            // Nothing is written while any category row has no quantity or any extended quantity
            // has no default unit. The user only gets the warning box, and IsAlreadySave is
            // cleared so the changes still count as unsaved.
            if (isContainNullOrEmpty()) { IsAlreadySave = false; return; }
            IsAlreadySave = true;
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(Utility.CfgDir, MultiLanguage.LanguageType, "QueryInfo.xml"));
            XmlElement root = doc.DocumentElement;
            // Categories are matched to rows by the name attribute. An XML category with no rows
            // loses all its AllowMeterage children.
            foreach (XmlElement measuretype in root.SelectNodes("MeasureType"))
            {
                List<MeterageEntity> meterages = AllMeterages.Where(s => s.MeasureType == measuretype.GetAttribute("name")).ToList();
                XmlNodeList xnm = measuretype.SelectNodes("AllowMeterage");
                // Any row whose id has no AllowMeterage element in this category gets a new
                // element appended.
                foreach (MeterageEntity meterage in meterages)
                {
                    bool b = false;
                    foreach (XmlElement xe in xnm)
                    {
                        if (xe.GetAttribute("id") == meterage.Meterage_ID)
                        {
                            b = true;
                        }
                    }
                    if (!b)
                    {
                        XmlElement newElement = root.OwnerDocument.CreateElement("AllowMeterage");
                        XmlAttribute newAttribute1 = root.OwnerDocument.CreateAttribute("id");
                        newAttribute1.Value = meterage.Meterage_ID;

                        newElement.Attributes.Append(newAttribute1);
                        measuretype.AppendChild(newElement);
                    }
                }
                // AllowMeterage elements whose id no longer belongs to any row of this category
                // are removed.
                foreach (XmlElement xe in xnm)
                {
                    bool b = true;
                    foreach (MeterageEntity meterage in meterages)
                    {
                        if (meterage.Meterage_ID == xe.GetAttribute("id"))
                        {
                            b = false;
                        }
                    }
                    if (b)
                    {
                        measuretype.RemoveChild(xe);
                    }
                }
                // The default becomes the first row's id. A category with rows "3" and "7" gets
                // default="3", and an empty category loses the attribute.
                if (meterages.Count == 0)
                {
                    measuretype.RemoveAttribute("default");
                }
                else
                {
                    measuretype.SetAttribute("default", meterages[0].Meterage_ID);
                }
            }
            // Meterage elements with ids above 500 are dropped and recreated from lstMeterages
            // below, so deleted extended quantities disappear. Ids up to and including 500 keep
            // their element, and only their default unit is rewritten.
            foreach (XmlElement xe in root.SelectNodes("Meterage"))
            {
                if (Convert.ToInt32(xe.GetAttribute("id")) > 500)
                {
                    root.RemoveChild(xe);
                }
                else    //修改單位
                {
                    foreach (MeterageEntity meterage in lstMeterages)
                    {
                        if (meterage.Meterage_ID.Equals(xe.GetAttribute("id")))
                        {
                            xe.SetAttribute("default", meterage.Unit);
                        }
                    }
                }
            }
            //繼續保存修改後的配置
            foreach (MeterageEntity meterage in lstMeterages)
            {
                // Each extended entity becomes a Meterage element with id, name and default
                // attributes. Its EU string is split on commas, so "V,,mV" yields EU children V
                // and mV, because empty parts are skipped.
                if (Convert.ToInt32(meterage.Meterage_ID) > 500)            //添加
                {
                    XmlElement newElement = root.OwnerDocument.CreateElement("Meterage");
                    XmlAttribute newAttribute1 = root.OwnerDocument.CreateAttribute("id");
                    XmlAttribute newAttribute2 = root.OwnerDocument.CreateAttribute("name");
                    XmlAttribute newAttribute3 = root.OwnerDocument.CreateAttribute("default");

                    newAttribute1.Value = meterage.Meterage_ID;
                    newAttribute2.Value = meterage.Meterage;
                    newAttribute3.Value = meterage.Unit;

                    newElement.Attributes.Append(newAttribute1);
                    newElement.Attributes.Append(newAttribute2);
                    newElement.Attributes.Append(newAttribute3);

                    string[] eus = meterage.EU.Split(',');
                    foreach (string eu in eus)
                    {
                        if (!eu.Equals(""))
                        {
                            XmlElement euElement = root.OwnerDocument.CreateElement("EU");
                            XmlAttribute euAttribute = root.OwnerDocument.CreateAttribute("name");
                            euAttribute.Value = eu;
                            euElement.Attributes.Append(euAttribute);
                            newElement.AppendChild(euElement);
                        }
                    }

                    root.AppendChild(newElement);
                }
            }
            // Clears the extension store and its cached dictionary before writing. add_dicMeterage
            // stays empty until GetAllADDMeterage is called again by Init or by adding an extended
            // quantity.
            Channel.ExtMeasureQuery.Clear();
            add_dicMeterage.Clear();
            doc.Save(Path.Combine(Utility.CfgDir, MultiLanguage.LanguageType, "QueryInfo.xml"));
            // Re-points the built-in query at the file just written and reloads dicMeterage
            // without the hidden ids, as Init does.
            Channel.IniCfgQuery.SetFilePath(Path.Combine(Utility.CfgDir, MultiLanguage.LanguageType, "QueryInfo.xml"));
            dicMeterage = Channel.IniCfgQuery.GetAllMeterage();
            foreach (int key in unshowMeterageID)
            {
                dicMeterage.Remove(key);
            }

            if (isShow)
            {
                DHMsgBox.Show(7002);
            }

        }

        private void MeasureWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing goes ahead without a prompt when nothing has changed. Yes saves without the
            // success box and keeps the window open if nothing could be written. No cancels the
            // close. A null result, such as Cancel or dismissing the
            // box, closes without saving.
            if (IsAlreadySave) return;
            // Modal prompt whose nullable result chooses among the branches below.
            bool? result = DHMsgBox.ShowDialog(ObdeVio.MultiLanguage.GetText(7218), //是否保存	
                                                DHMsgBoxIcon.Question, true);
            if (result == true)
            {
                SaveMeasure(false);
                if (!IsAlreadySave) e.Cancel = true;
            }
            else if (result == false)
            {
                e.Cancel = true;
            }

        }

        /// <summary>
        /// Replaces Meterages with a new filtered copy for the chosen category and gives the grid a
        /// new view over it. The copy holds the same entity objects as AllMeterages, so field edits
        /// reach both lists, but adds and deletes must update AllMeterages separately.
        /// </summary>
        private void cbMeasure_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = cbMeasureGroup.Items.IndexOf(cbMeasureGroup.SelectedItem);
            selectcombo = cbMeasureGroup.SelectedValue as string;
            string key=selectcombo;
            Meterages = AllMeterages.Where(s => s.MeasureType == key).ToList();
            listCollectionView = new ListCollectionView(Meterages);
            
            measurementGrid.ItemsSource =listCollectionView;
            AutoGenergeID();
        }


        /// <summary>
        /// Detaches the handler chosen by isConsume from every non-null row. A null or empty list
        /// returns at once, and removing a handler that was never attached has no effect.
        /// </summary>
        private void RemoveMeteragePropertyChangedEvent(List<MeterageProperty> ListProperty, bool isConsume)
        {
            if (ListProperty == null || ListProperty.Count == 0) return;
            foreach (MeterageProperty item in ListProperty)
            {
                if (item != null)
                {
                    if (isConsume)
                    {
                        item.PropertyChanged -= ConsumeMessureView_PropertyChanged;
                    }
                    else
                    {
                        item.PropertyChanged -= MeasureView_PropertyChanged;
                    }
                }
            }
        }
        /// <summary>
        /// 計量單位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MeasureView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change marks the data unsaved, including changes the code itself makes to other
            // rows below.
            IsAlreadySave = false;
            MeterageProperty property = sender as MeterageProperty;
            int index = -1;
            switch (e.PropertyName)
            {
                case "Value":	
                    // Picking a new quantity name (row ID 0) reloads the unit choices, default
                    // unit and EU text of rows 1 and 2.
                    if (property.ID == 0)
                    {
                        // The lowercase isedit flag is set on the other rows (except ID 2) during
                        // the update and reset at the end of this branch.
                        foreach (MeterageProperty item in ListMeterageProperty)//剩下三個裏面item值相同不更改
                        {
                            if (item.ID != property.ID && item.ID != 2)
                            {
                                item.isedit = true;
                            }
                        }
                        // Looks up the chosen name in the built-in dictionary, where the last
                        // matching key wins. index stays -1 if the name is not found there.
                        foreach (int key in dicMeterage.Keys)
                        {
                            if (dicMeterage[key] == ListMeterageProperty[0].Value)
                            {
                                index = key;
                            }
                        }
                        if (index == -1)//標明內置單位裏面沒有修改後的單位,遍曆add_dicMeterage
                        {                   
                            // Not built-in, so the extended dictionary is searched. For units
                            // ["V","mV"], row 1 offers both, takes the default unit, and row 2
                            // shows "V,mV".
                            foreach (int key in add_dicMeterage.Keys)
                            {
                                if (add_dicMeterage[key] == ListMeterageProperty[0].Value)
                                {
                                    index = key;
                                    ListMeterageProperty[1].Values = Channel.ExtMeasureQuery.GetUnitByMeterage(index);
                                    ListMeterageProperty[1].Value = Channel.ExtMeasureQuery.GetDefaultUnit(index);
                                    StringBuilder sb = new StringBuilder();
                                    for (int i = 0; i < ListMeterageProperty[1].Values.Count - 1; i++)
                                    {
                                        sb.Append(ListMeterageProperty[1].Values[i] + ",");
                                    }
                                    if (ListMeterageProperty[1].Values.Count != 0)
                                    {
                                        sb.Append(ListMeterageProperty[1].Values[ListMeterageProperty[1].Values.Count - 1]);
                                    }
                                    ListMeterageProperty[2].Value = sb.ToString();
                                }
                            }
                        }
                        else                                                //內置裏面有
                        {
                            ListMeterageProperty[1].Values = Channel.IniCfgQuery.GetUnitByMeterage(index);                                          
                            ListMeterageProperty[1].Value = Channel.IniCfgQuery.GetDefaultUnit(index);
                            StringBuilder sb = new StringBuilder();
                            for (int i = 0; i < ListMeterageProperty[1].Values.Count - 1; i++)
                            {
                                sb.Append(ListMeterageProperty[1].Values[i] + ",");
                            }
                            if (ListMeterageProperty[1].Values.Count != 0)
                            {
                                sb.Append(ListMeterageProperty[1].Values[ListMeterageProperty[1].Values.Count - 1]);
                            }
                            ListMeterageProperty[2].Value = sb.ToString();
                        }                       
                        // Resets isedit on the rows that were set above.
                        foreach (MeterageProperty item in ListMeterageProperty)
                        {
                            if (item.ID != property.ID && item.ID != 2)
                            {
                                item.isedit = false;
                            }
                        }
                    }
                    // Nothing is written back until a row has been selected in category view.
                    if (SelectedMeterage == null)
                    {
                        break;
                    }
                    switch (property.ID)	
                    {
                        case 0:
                            #region 修改計量單位
                            // The id is the key resolved above. If the name is in neither
                            // dictionary, index is still -1 and Meterage_ID becomes "-1".
                            SelectedMeterage.Meterage = property.Value;
                            SelectedMeterage.Meterage_ID = index.ToString();
                            #endregion
                            break;
                        case 1:
                            // Also reached when the quantity branch sets row 1's Value, if that
                            // assignment raises PropertyChanged, which keeps the entity's unit in
                            // step with the new quantity.
                            SelectedMeterage.Unit = property.Value;
                            break;
                        case 2:
                            SelectedMeterage.MeasureType = property.Value;
                            break;
                        case 3:
                            #region
                            SelectedMeterage.EU = property.Value;

                            #endregion
                            break;
                        case 4:
                            SelectedMeterage.Meterage_ID = property.Value;
                            break;
                        default:
                            break;
                   	 }
                    break;
      
            }
        }

        #region
        /// <summary>
        /// 按______按鈕，添加數據
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnconsume_Click(object sender, RoutedEventArgs e)
        {
            // Adds a new extended quantity named with the text for 7219 plus baseindex+1. It then
            // rereads it through ExtMeasureQuery and appends it to the quantity view.
            List<string> tempUnits = new List<string>();
            tempUnits.Add("");
            // With baseindex 503, the new quantity's name ends in 504.
            int baseIndex = Channel.ExtMeasureQuery.baseindex + 1;     //當前數據個數 + 1. 作爲序號.
            string euvalue = "";

            // With no known units, the default unit is empty, and isContainNullOrEmpty will then
            // block saving until one is set.
            if (units.Count > 0)
            {
                euvalue = units[0];
            }
            Channel.ExtMeasureQuery.AddMeterage(MultiLanguage.GetText(7219) + baseIndex, euvalue, units);
            add_dicMeterage = Channel.ExtMeasureQuery.GetAllADDMeterage();
            // The code treats baseindex after AddMeterage as the new quantity's id, so the entity
            // and later edits refer to it.
            CurAddMeterageID = Channel.ExtMeasureQuery.baseindex;

            MeterageEntity entity = new MeterageEntity();
            entity.MeasureType = "";
            entity.Meterage = MultiLanguage.GetText(7219) + baseIndex;
            entity.Meterage_ID = CurAddMeterageID.ToString();
            string defaultEU = Channel.ExtMeasureQuery.GetDefaultUnit(CurAddMeterageID);
            entity.Unit = defaultEU;
            List<string> eus = Channel.ExtMeasureQuery.GetUnitByMeterage(CurAddMeterageID);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < eus.Count - 1; i++)
            {
                sb.Append(eus[i] + ",");
            }
            if (eus.Count != 0)
            {
                sb.Append(eus[eus.Count - 1]);
            }
            entity.EU = sb.ToString();

            // In quantity view Meterages is lstMeterages, so adding through the view also puts the
            // entity in the list SaveMeasure writes.
            listCollectionView.AddNewItem(entity);
            listCollectionView.CommitNew();
            AutoGenergeID();
            IsAlreadySave = false;
            (sender as MenuItem).IsChecked = false;
        }

        /// <summary>
        /// Handles edits in quantity view. It pushes the new value into ExtMeasureQuery, then
        /// updates the matching rows in AllMeterages and in the current list, which hold separate
        /// entity objects for the same id.
        /// </summary>
        private void ConsumeMessureView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IsAlreadySave = false;
            MeterageProperty property = sender as MeterageProperty;
            selectcombo = cbMeasureGroup.SelectedValue as string;
            StringBuilder sb = new StringBuilder();

            switch (e.PropertyName)
            {
                case "Value":
                    // modifyMeterage receives the property row ID (11 name, 12 unit, 13 EU) to say
                    // which field changed. It is skipped while no quantity has been chosen.
                    if (CurAddMeterageID != -1)
                    {
                        Channel.ExtMeasureQuery.modifyMeterage(property.Value, CurAddMeterageID, property.ID);
                    }
                    switch (property.ID)
                    {
                        case 11:
                            {
                                //修改計量單位列表中對應的值
                                add_dicMeterage = Channel.ExtMeasureQuery.GetAllADDMeterage();
                                List<MeterageEntity> mes = AllMeterages.Where(s => s.Meterage_ID == CurAddMeterageID.ToString()).ToList();
                                foreach (MeterageEntity me in mes)
                                {
                                    me.Meterage = property.Value;
                                }

                            }
                            break;
                        case 12:
                            //修改計量單位列表中對應的值
                            ///以前隻修改當前分類；現在，如果其他分類中存在，也修改其它分類中的對應
                            List<MeterageEntity> temp12s = AllMeterages.Where(s => s.Meterage_ID == CurAddMeterageID.ToString()).ToList();
                            foreach (MeterageEntity me in temp12s)
                            {
                                me.Unit = property.Value;
                            }

                            break;
                        case 13:
                            //修改計量單位列表中對應的值
                            List<MeterageEntity> temp13s = AllMeterages.Where(s => s.Meterage_ID == CurAddMeterageID.ToString()).ToList();
                            foreach (MeterageEntity me in temp13s)
                            {
                                // The EU text is rebuilt from ExtMeasureQuery after the change,
                                // not copied from the edited value.
                                me.EU = Channel.ExtMeasureQuery.GetUnitByMeterageString(CurAddMeterageID);
                            }
                            break;
                        default:
                            break;
                    }


                    selectcombo = cbMeasureGroup.SelectedValue as string;

                    // Updates the first row in the current list with this id. The code expects at
                    // least one such row to exist.
                    if (CurAddMeterageID != 0)
                    {
                        List<MeterageEntity> temps = Meterages.Where(s => s.Meterage_ID == CurAddMeterageID.ToString()).ToList();
                        MeterageEntity temp = temps[0];
                        switch (property.ID)	
                        {
                            case 10:
                                temp.Meterage_ID = property.Value;
                                break;
                            case 11:
                                temp.Meterage = property.Value;
                                break;
                            case 12:
                                temp.Unit = property.Value;
                                break;
                            case 13:
                                temp.EU = Channel.ExtMeasureQuery.GetUnitByMeterageString(CurAddMeterageID);
                                break;
                            default:
                                break;
                        }						
                    }
                    break;
            }
        }





        /// <summary>
        /// Deletes the selected quantity in quantity view. It removes the quantity from the lists,
        /// the dictionaries and every category that uses it, so SaveMeasure drops its elements.
        /// </summary>
        private void consumedelete_Checked(object sender, RoutedEventArgs e)
        {
            selectcombo = cbMeasureGroup.SelectedValue as string;
            if (_currentMI != null)
            {
                _currentMI.IsChecked = false;
            }
            _currentMI = sender as MenuItem;
            IsAlreadySave = false;
            (sender as MenuItem).IsChecked = false;
            MeterageEntity meterage = measurementGrid.SelectedItem as MeterageEntity;
            if (meterage == null)
            {
                return;
            }
            int mtid = Convert.ToInt32(meterage.Meterage_ID);
            // Ids below 100 are refused with an information box. This matches the read-only
            // threshold used in measurementGrid_SelectionChanged.
            if (mtid < 100)
            {
                DHMsgBox.Show(ObdeVio.MultiLanguage.GetText(7220), ObdeVio.MultiLanguage.GetText(7217), DHMsgBoxIcon.Information);
                return;
            }
            if (DHMsgBox.Show(ObdeVio.MultiLanguage.GetText(7221), DHMsgBoxIcon.Question, null, false))
            {
                if (measurementGrid.SelectedItem != null)
                {
                    meterage = measurementGrid.SelectedItem as MeterageEntity;
                    //數據庫刪除數據
                    listCollectionView.Remove(measurementGrid.SelectedItem);
                    listCollectionView.CommitEdit();
                    if (meterage != null)
                    {
                        // Extended ids are removed from the dictionary and from ExtMeasureQuery.
                        // Other ids are removed only from the in-memory built-in dictionary, which
                        // SaveMeasure reloads from the file.
                        if (add_dicMeterage.Remove(Convert.ToInt32(meterage.Meterage_ID)))
                        {
                            Channel.ExtMeasureQuery.DelMeterage(Convert.ToInt32(meterage.Meterage_ID));
                        }
                        else
                        {
                            dicMeterage.Remove(Convert.ToInt32(meterage.Meterage_ID));
                        }

                        // In this view the view's source is lstMeterages, so the entity is already
                        // gone and this Remove returns false.
                        lstMeterages.Remove(meterage);
                        // Each category row with the same id is removed, so SaveMeasure also drops
                        // the matching AllowMeterage elements.
                        foreach (MeterageEntity temp in AllMeterages.Where(s => s.Meterage_ID == meterage.Meterage_ID).ToList())
                        {
                            AllMeterages.Remove(temp);
                        }
                    }

                }
                // Renumbers the remaining rows of the quantity list.
                AutoGenergeID();
            }
        }
        #endregion

        /// <summary>
        /// Returns to category view. It shows the category column and rebuilds the filtered list
        /// for the combo's current selection.
        /// </summary>
        private void miMeasureType_Checked(object sender, RoutedEventArgs e)
        {
            viewType = ViewType.Measure;
            miMeterage.IsChecked = false;
            miMeasureType.IsChecked = true;
            measureGroupGridDefinition.Width = new GridLength(1, GridUnitType.Star);
            // The combo's index matches lstMeasureType because that list is its ItemsSource. With
            // no selection, index -1 throws ArgumentOutOfRangeException.
            Meterages = AllMeterages.Where(s => s.MeasureType == lstMeasureType[cbMeasureGroup.SelectedIndex]).ToList();
            listCollectionView = new ListCollectionView(Meterages);
            measurementGrid.ItemsSource = listCollectionView;
            AutoGenergeID();
        }

        /// <summary>
        /// Switches to quantity view. Meterages becomes lstMeterages itself, so adds and deletes
        /// through the view change the list SaveMeasure writes.
        /// </summary>
        private void miMeterage_Checked(object sender, RoutedEventArgs e)
        {
            viewType = ViewType.Meterage;
            miMeasureType.IsChecked = false;
            miMeterage.IsChecked = true;
            Meterages = lstMeterages;
            listCollectionView = new ListCollectionView(Meterages);
            measurementGrid.ItemsSource = listCollectionView;
            AutoGenergeID();
            // Hides the category column by giving it zero width.
            measureGroupGridDefinition.Width = new GridLength(0, GridUnitType.Pixel);

        }

        /// <summary>
        /// Sends the add menu item to the category add or the extended-quantity add, depending on
        /// the current view.
        /// </summary>
        private void Add_Checked(object sender, RoutedEventArgs e)
        {
            switch (viewType)
            {

                case ViewType.Measure:
                    btnMeasureAdd_Click(sender, e);
                    break;
                case ViewType.Meterage:
                    btnconsume_Click(sender, e);
                    break;
            }
        }

        /// <summary>
        /// Sends the delete menu item, which the grid's Delete key also checks, to the handler for
        /// the current view.
        /// </summary>
        private void Del_Checked(object sender, RoutedEventArgs e)
        {
            switch (viewType)
            {
                case ViewType.Measure:
                    btnMeasureDelete_Click(sender, e);
                    break;
                case ViewType.Meterage:
                    consumedelete_Checked(sender, e);
                    break;
            }
        }

        private void periodGrid_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {

        }

    }
}
