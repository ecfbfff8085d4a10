/*
 * Edits the demo waveform settings of each acquisition channel in a WPF window whose bindings
 * point at the window itself. Assigning HardWareCtrl pulls the current list from the hardware and
 * turns each entry into a WPFChannel row in ShowChannels, mapping numeric channel-type and wave
 * codes to localized texts. The per-type text boxes and check boxes rebuild one type's rows, then
 * regroup all rows by measure text and renumber their AI labels. Picking a wave text in a row's
 * combo box swaps the editor control beside it, and editors raising hide events are kept in
 * lstIHide so one can collapse the others. OK maps texts back to codes, pushes the list to the
 * hardware between StopSample and ScopSample, and closes; Cancel closes without writing.
 */
namespace ParamCommonControl {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using FenbeVel;
    using Channel;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Common;
    using ParamCommonControl.DemoVirtual;
    using ObdeVio;
    using System.Windows.Input;
    using System.ComponentModel;
    using System.Linq;
    using System.CodeDom.Compiler;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;


    /// <summary>
    /// SignalWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SignalWindow : FenbeVel.DHWindow, INotifyPropertyChanged {
        /// <summary>
        /// Numeric channel-type codes exchanged with the hardware in DemoWaveParam.m_nChannelType.
        /// GetMeasureType switches on the same values written as literals, so a change here must be
        /// made there too.
        /// </summary>
        private const int ChannelType_Thermo = 100;
        private const int ChannelType_Elect = 102;
        private const int ChannelType_Measure = 103;
        private const int ChannelType_Strain = 105;
        private const int ChannelType_PT = 107;
        private const int ChannelType_Voltage = 109;
        private const int ChannelType_Rennelia = 300;

        /// <summary>
        /// Per-type row counts last applied through the text boxes, passed by ref to
        /// ResetWpfChannelID to tell whether a new entry changes anything. Only that method writes
        /// them; rows loaded from hardware are counted in the public *ChnCount properties instead,
        /// so these keep their old values after a load.
        /// </summary>
        private int nMeasureChnCount = 0;
        private int nElectChnCount = 0;
        private int nStrainChnCount = 0;
        private int nVolChnCount = 0;
        private int nPTChnCount = 0;
        private int nThermoChnCount = 0;
        private int nRenneliaCount = 0;

        /// <summary>
        /// Source and sink of the demo parameters, assigned only through HardWareCtrl.
        /// SetDemoWaveParam uses it directly, so it must be assigned before OK is pressed.
        /// </summary>
        private IHardWareCtrl m_HardWareCtrl = null;
        /// <summary>
        /// Used only by SetDemoWaveParam, to stop sampling before the new parameters are sent and
        /// to start it again afterwards.
        /// </summary>
        public IMainController m_MainControl = null;
        /// <summary>
        /// Channels per AI group used by GetId; with 16, position 17 becomes AI2-2.
        /// </summary>
        public int ChannelPercase = 16;
        //用于记录用户控件IHide,主要是为了工作结束后解绑事件
        private List<IHide> lstIHide = new List<IHide> ();
        /// <summary>
        /// 扫频方式
        /// </summary>
        private List<string> lstSweptWay = new List<string> { ObdeVio.MultiLanguage.GetText (1661), ObdeVio.MultiLanguage.GetText (1662) };
        /// <summary>
        /// 通道类型
        /// </summary>
        private List<string> lstWaveType = new List<string> { ObdeVio.MultiLanguage.GetText (1663), ObdeVio.MultiLanguage.GetText (1664), ObdeVio.MultiLanguage.GetText (1665), ObdeVio.MultiLanguage.GetText (1666),
        ObdeVio.MultiLanguage.GetText (1667), ObdeVio.MultiLanguage.GetText(1668),ObdeVio.MultiLanguage.GetText (1669), ObdeVio.MultiLanguage.GetText (1670),ObdeVio.MultiLanguage.GetText (1671),
        ObdeVio.MultiLanguage.GetText(7646)};
        /// <summary>
        /// 转速传感器\PT类型
        /// </summary>
        private List<string> lstRenneliaWaveType = new List<string> { ObdeVio.MultiLanguage.GetText (1663), ObdeVio.MultiLanguage.GetText (1664), ObdeVio.MultiLanguage.GetText (1667), ObdeVio.MultiLanguage.GetText (1668),ObdeVio.MultiLanguage.GetText (1669)};

        /// <summary>
        /// DataContext is the window itself, so XAML bindings resolve to the Use*, *ChnCount and
        /// ShowChannels properties declared here, which notify through OnPropertyChanged.
        /// </summary>
        public SignalWindow () {
            this.InitializeComponent ();
            this.DataContext = this;
        }

        /// <summary>
        /// Passes the element that raised the click rather than the handling grid, so checkChannel
        /// can match it against the ck* check boxes; the null args are never read there.
        /// </summary>
        private void GridCheckBoxClick ( object sender, RoutedEventArgs args ) {
            checkChannel ( args.OriginalSource, null );
        }

        /// <summary>
        /// Write-only. Rows are reloaded only when a different instance is assigned, so setting the
        /// same controller again keeps edits. A null value is stored, and GetDemoWaveParam then
        /// returns without touching the rows.
        /// </summary>
        public IHardWareCtrl HardWareCtrl {
            set {
                if ( m_HardWareCtrl != value ) {
                    m_HardWareCtrl = value;
                    GetDemoWaveParam ();
                }
            }
        }

        #region
        /// <summary>
        /// Each measure type has a Use flag and a row count. The count setters only ever turn the
        /// flag on, when the count goes above zero; nothing here turns it back off. Both kinds of
        /// setter raise PropertyChanged only on a real change.
        /// </summary>
        private bool useMeasure = false;

        public bool UseMeasure {
            get {
                return useMeasure;
            }
            set {
                if ( useMeasure != value ) {
                    useMeasure = value;
                    OnPropertyChanged ( "UseMeasure" );
                }
            }
        }

        private int measureChnCount = 0;

        /// <summary>
        /// Incremented once per loaded Measure row by GetMeasureType; loading three such rows
        /// raises three change notifications and sets UseMeasure on the first.
        /// </summary>
        public int MeasureChnCount {
            get {
                return measureChnCount;
            }
            set {
                if ( measureChnCount != value ) {
                    measureChnCount = value;
                    if ( measureChnCount > 0 ) {
                        UseMeasure = true;
                    }
                    OnPropertyChanged ( "MeasureChnCount" );
                }
            }
        }

        private bool useElectric = false;

        public bool UseElectric {
            get {
                return useElectric;
            }
            set {
                if ( useElectric != value ) {
                    useElectric = value;
                    OnPropertyChanged ( "UseElectric" );
                }
            }
        }

        private int electricChnCount = 0;

        public int ElectricChnCount {
            get {
                return electricChnCount;
            }
            set {
                if ( electricChnCount != value ) {
                    electricChnCount = value;
                    if ( electricChnCount > 0 ) {
                        UseElectric = true;
                    }
                    OnPropertyChanged ( "ElectricChnCount" );
                }
            }
        }

        private bool useStrain = false;

        public bool UseStrain {
            get {
                return useStrain;
            }
            set {
                if ( useStrain != value ) {
                    useStrain = value;
                    OnPropertyChanged ( "UseStrain" );
                }
            }
        }

        private int strainChnCount = 0;

        public int StrainChnCount {
            get {
                return strainChnCount;
            }
            set {
                if ( strainChnCount != value ) {
                    strainChnCount = value;
                    if ( strainChnCount > 0 ) {
                        UseStrain = true;
                    }
                    OnPropertyChanged ( "StrainChnCount" );
                }
            }
        }

        private bool useVoltage = false;

        public bool UseVoltage {
            get {
                return useVoltage;
            }
            set {
                if ( useVoltage != value ) {
                    useVoltage = value;
                    OnPropertyChanged ( "UseVoltage" );
                }
            }
        }

        private int voltageChnCount = 0;

        public int VoltageChnCount {
            get {
                return voltageChnCount;
            }
            set {
                if ( voltageChnCount != value ) {
                    voltageChnCount = value;
                    if ( voltageChnCount > 0 ) {
                        UseVoltage = true;
                    }
                    OnPropertyChanged ( "VoltageChnCount" );
                }
            }
        }

        private bool usePT = false;

        public bool UsePT {
            get {
                return usePT;
            }
            set {
                if ( usePT != value ) {
                    usePT = value;
                    OnPropertyChanged ( "UsePT" );
                }
            }
        }

        private int ptChnCount = 0;

        public int PTChnCount {
            get {
                return ptChnCount;
            }
            set {
                if ( ptChnCount != value ) {
                    ptChnCount = value;
                    if ( ptChnCount > 0 ) {
                        UsePT = true;
                    }
                    OnPropertyChanged ( "PTChnCount" );
                }
            }
        }

        private bool useThermo = false;

        public bool UseThermo {
            get {
                return useThermo;
            }
            set {
                if ( useThermo != value ) {
                    useThermo = value;
                    OnPropertyChanged ( "UseThermo" );
                }
            }
        }

        private int thermoChnCount = 0;

        public int ThermoChnCount {
            get {
                return thermoChnCount;
            }
            set {
                if ( thermoChnCount != value ) {
                    thermoChnCount = value;
                    if ( thermoChnCount > 0 ) {
                        UseThermo = true;
                    }
                    OnPropertyChanged ( "ThermoChnCount" );
                }
            }
        }

        private bool useRennelia = false;

        public bool UseRennelia {
            get {
                return useRennelia;
            }
            set {
                if ( useRennelia != value ) {
                    useRennelia = value;
                    OnPropertyChanged ( "UseRennelia" );
                }
            }
        }

        private int renneliaChnCount = 0;

        public int RenneliaChnCount {
            get {
                return renneliaChnCount;
            }
            set {
                if ( renneliaChnCount != value ) {
                    renneliaChnCount = value;
                    if ( renneliaChnCount > 0 ) {
                        UseRennelia = true;
                    }
                    OnPropertyChanged ( "RenneliaChnCount" );
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises only when something has subscribed; with no listeners the change is silent.
        /// </summary>
        private void OnPropertyChanged ( string name ) {
            if ( this.PropertyChanged != null )
                PropertyChanged ( this, new PropertyChangedEventArgs ( name ) );
        }
        #endregion

        /// <summary>
        /// Rows shown in the grid. ResetWpfChannelID replaces the whole collection instead of
        /// reordering it, and the setter raises PropertyChanged on every assignment, even of the
        /// same instance, so the grid rebinds.
        /// </summary>
        private ObservableCollection<WPFChannel> _showChannels = new ObservableCollection<WPFChannel> ();
        public ObservableCollection<WPFChannel> ShowChannels {
            get {
                return _showChannels;
            }
            set {
                _showChannels = value;
                this.OnPropertyChanged ( "ShowChannels" );
            }
        }

        /// <summary>
        /// 获取通道类型
        /// </summary>
        /// <param name="measureType"></param>
        /// <returns></returns>
        private int GetChannelType ( string measureType ) {
            // Reverse of GetMeasureType: compares the localized text against ArrayMeasureType and
            // returns its numeric code. Any text not in the array falls back to the Measure code
            // 103, the same as entry 0.
            int nChannelType = ChannelType_Measure;
            if ( measureType == ArrayMeasureType[0] ) {
                nChannelType = ChannelType_Measure;

            }
            else if ( measureType == ArrayMeasureType[2] ) {
                nChannelType = ChannelType_Strain;
            }
            else if ( measureType == ArrayMeasureType[1] ) {
                nChannelType = ChannelType_Elect;
            }
            else if ( measureType == ArrayMeasureType[3] ) {
                nChannelType = ChannelType_Voltage;
            }
            else if ( measureType == ArrayMeasureType[4] ) {
                nChannelType = ChannelType_PT;
            }
            else if ( measureType == ArrayMeasureType[5] ) {
                nChannelType = ChannelType_Thermo;
            }
            else if ( measureType == ArrayMeasureType[6] ) {
                nChannelType = ChannelType_Rennelia;
            }
            return nChannelType;
        }


        /// <summary>
        /// Maps a hardware channel code to its ArrayMeasureType text. With bCalChanCount set it
        /// also increments the matching public count, which turns its Use flag on; GetDemoWaveParam
        /// does this once per loaded row. An unknown code yields the Measure text and counts
        /// nothing.
        /// </summary>
        private string GetMeasureType ( int nChannelType, bool bCalChanCount = false ) {
            string strMeasureType = ArrayMeasureType[0];
            switch ( nChannelType ) {
                case 103:
                    strMeasureType = ArrayMeasureType[0];
                    if ( bCalChanCount ) MeasureChnCount++;
                    break;
                case 105:
                    strMeasureType = ArrayMeasureType[2];
                    if ( bCalChanCount ) StrainChnCount++;
                    break;
                case 102:
                    strMeasureType = ArrayMeasureType[1];
                    if ( bCalChanCount ) ElectricChnCount++;
                    break;
                case 109:
                    strMeasureType = ArrayMeasureType[3];
                    if ( bCalChanCount ) VoltageChnCount++;
                    break;
                case 107:
                    strMeasureType = ArrayMeasureType[4];
                    if ( bCalChanCount ) PTChnCount++;
                    break;
                case 100:
                    strMeasureType = ArrayMeasureType[5];
                    if ( bCalChanCount ) ThermoChnCount++;
                    break;
                case 300:
                    strMeasureType = ArrayMeasureType[6];
                    if ( bCalChanCount ) RenneliaChnCount++;
                    break;
            }
            return strMeasureType;
        }

        /// <summary>
        /// Maps a wave code to its lstWaveType text. The list index and the code differ: code 0 is
        /// entry 1 and code 3 is entry 0. Codes outside the ten cases fall back to entry 0, the
        /// code-3 text, so GetWaveType(string) reads them back as 3.
        /// </summary>
        private string GetWaveType ( int waveType ) {
            string strWaveType = lstWaveType[0];
            switch ( waveType ) {
                case 0:
                    strWaveType = lstWaveType[1];
                    break;
                case 11:
                    strWaveType = lstWaveType[6];
                    break;
                case 3:
                    strWaveType = lstWaveType[0];
                    break;
                case 8:
                    strWaveType = lstWaveType[4];
                    break;
                case 9:
                    strWaveType = lstWaveType[5];
                    break;
                case 10:
                    strWaveType = lstWaveType[3];
                    break;
                case 2:
                    strWaveType = lstWaveType[2];
                    break;
                case 50:
                    strWaveType = lstWaveType[7];
                    break;
                case 51:
                    strWaveType = lstWaveType[8];
                    break;
                case 52:
                    strWaveType = lstWaveType[9];
                    break;
            }
            return strWaveType;
        }

        /// <summary>
        /// Inverse of the overload above on texts; for example entry 7 gives 50. Text matching no
        /// entry returns 0, so the result is always one of the ten codes that
        /// cmbType_SelectionChanged handles.
        /// </summary>
        private int GetWaveType (string waveType) {
            int wavetype = 0;
            if ( waveType == lstWaveType[1] ) {
                wavetype = 0;
            }
            else if ( waveType == lstWaveType[6] ) {
                wavetype = 11;
            }
            else if ( waveType == lstWaveType[0] ) {
                wavetype = 3;
            }
            else if ( waveType == lstWaveType[4] ) {
                wavetype = 8;
            }
            else if ( waveType == lstWaveType[5] ) {
                wavetype = 9;
            }
            else if ( waveType == lstWaveType[3] ) {
                wavetype = 10;
            }
            else if ( waveType == lstWaveType[2] ) {
                wavetype = 2;
            }
            else if ( waveType == lstWaveType[7] ) {
                wavetype = 50;
            }
            else if ( waveType == lstWaveType[8] ) {
                wavetype = 51;
            }
            else if ( waveType == lstWaveType[9] ) {
                wavetype = 52;
            }
            return wavetype;
        }

        /// <summary>
        /// Rebuilds ShowChannels from the hardware's current demo list, in the hardware's order. A
        /// missing controller or a null or empty list returns before the clear, so the existing
        /// rows stay.
        /// </summary>
        void GetDemoWaveParam () {
            if ( m_HardWareCtrl == null ) return;

            List<DemoWaveParam> lstDemoParam = m_HardWareCtrl.GetDemoWaveParam ();
            if ( lstDemoParam == null || lstDemoParam.Count == 0 ) return;
            ShowChannels.Clear ();
            //整理数据
            foreach ( DemoWaveParam demoParam in lstDemoParam ) {
                // The hardware channel ID becomes both nID and the AI label; loaded rows are not
                // regrouped or renumbered until a count entry triggers ResetWpfChannelID.
                WPFChannel ch = new WPFChannel {
                    nID = demoParam.m_nChannelID,
                    ID = GetId ( demoParam.m_nChannelID ),
                    MeasureType = GetMeasureType ( demoParam.m_nChannelType, true )
                };
                // When the entry carries no WaveChanParam, the row keeps WPFChannel defaults and
                // is shown with lstWaveType entry 0.
                WaveChanParam waveChnParam = demoParam.m_WaveChnParam as WaveChanParam;
                if ( waveChnParam != null ) {
                    ch.WaveType = waveChnParam.m_nWaveFormType;
                    ch.Breadth = waveChnParam.m_fltLevel;
                    ch.Phasic = waveChnParam.m_fltPhase;
                    ch.Period = waveChnParam.m_fltCycle;
                    ch.HoldSpace = waveChnParam.m_fltScale;
                    // These five codes carry one frequency in m_fltFreq1; the other codes treat
                    // m_fltFreq1 and m_fltFreq2 as the start and end of a range. SetDemoWaveParam
                    // splits on the same five codes.
                    if ( ch.WaveType == 0 || ch.WaveType == 11 || ch.WaveType == 50 || ch.WaveType == 51 || ch.WaveType == 52 )     //sin 稳态波
                    {
                        ch.Frequency = waveChnParam.m_fltFreq1;
                    }
                    else {
                        ch.EndFrequency = waveChnParam.m_fltFreq2;
                        ch.StartFrequency = waveChnParam.m_fltFreq1;
                    }
                    // The extra fields come from the waveform object, and each cast relies on
                    // m_WaveForm holding the form class that matches the code. Sweep unit 0 maps
                    // to the first swept-way text and every other unit to the second.
                    if ( ch.WaveType == 50 ) {  //自由衰减
                        FreeDecreaseForm freeDecForm = waveChnParam.m_WaveForm as FreeDecreaseForm;
                        ch.DecreaseTime = freeDecForm.m_fltDecreaseTime;

                    }
                    else if ( ch.WaveType == 51 )//阶次正弦
                    {
                        OrderSineForm orderSineForm = waveChnParam.m_WaveForm as OrderSineForm;
                        ch.Order = orderSineForm.m_nOrder;
                    }
                    else if ( ch.WaveType == 3 ) {  //扫频波
                        SaoWaveForm saoForm = waveChnParam.m_WaveForm as SaoWaveForm;
                        ch.StrSweptType = saoForm.m_nWidthUnit == 0 ? lstSweptWay[0] : lstSweptWay[1];
                        ch.SweptRate = saoForm.m_fltValue;
                    }
                    else if ( ch.WaveType == 52 ) //锯齿波
                    {
                        ch.Symmetry = waveChnParam.m_fltRefValueRange;
                    }
                }
                // Rows share the list instances returned here; Rennelia hardware channels (300)
                // get the reduced list.
                ch.ChannelTypeList = GetWaveTypeList ( demoParam.m_nChannelType );
                ch.ChannelType = waveChnParam != null ? GetWaveType ( waveChnParam.m_nWaveFormType ) : lstWaveType[0];
                ch.SweptWayList = lstSweptWay;
                ShowChannels.Add ( ch );
            }
        }

        /// <summary>
        /// Turns every row back into a DemoWaveParam: the measure text becomes the channel code,
        /// then the numeric fields are copied. The frequency split below follows item.WaveType,
        /// which cmbType_SelectionChanged keeps in step with the selected text.
        /// </summary>
        void SetDemoWaveParam () {
            List<DemoWaveParam> lstParam = new List<DemoWaveParam> ();
            foreach ( WPFChannel item in ShowChannels ) {
                DemoWaveParam demoParam = new DemoWaveParam ();
                demoParam.m_nChannelID = item.nID;
                demoParam.m_nChannelType = GetChannelType ( item.MeasureType );
                WaveChanParam waveChnParam = new WaveChanParam ();
                if ( item != null ) {
                    waveChnParam.m_nWaveFormType = item.WaveType;
                    waveChnParam.m_fltLevel = item.Breadth;
                    if ( item.WaveType == 0 || item.WaveType == 11 || item.WaveType == 50 || item.WaveType == 51 || item.WaveType == 52 )     //sin 稳态波
                    {
                        waveChnParam.m_fltFreq1 = item.Frequency;
                    }
                    else {
                        waveChnParam.m_fltFreq1 = (float)item.StartFrequency;
                        waveChnParam.m_fltFreq2 = (float)item.EndFrequency;
                    }
                    waveChnParam.m_fltPhase = item.Phasic;
                    waveChnParam.m_fltCycle = item.Period;
                    waveChnParam.m_fltScale = item.HoldSpace;
                }
                int iWaveType = 0;
                // The code sent comes from the row's selected wave text and overwrites the
                // WaveType copied above, so the combo text decides what is written.
                iWaveType = GetWaveType ( item.ChannelType );
                waveChnParam.m_nWaveFormType = iWaveType;
                // For sweep, free decay, order sine and sawtooth, SetWaveFormType runs first and
                // the following cast relies on it having put the matching form into m_WaveForm;
                // the other codes get no form object here.
                if ( waveChnParam.m_nWaveFormType == 3 ) {
                    //sweep波
                    waveChnParam.SetWaveFormType ( iWaveType );
                    SaoWaveForm saoForm = waveChnParam.m_WaveForm as SaoWaveForm;
                    // Inverse of the load mapping: the first swept-way text writes unit 0,
                    // anything else writes 1.
                    saoForm.m_nWidthUnit = item.StrSweptType == lstSweptWay[0] ? 0 : 1;
                    saoForm.m_fltValue = item.SweptRate;
                }
                else if ( waveChnParam.m_nWaveFormType == 50 ) {
                    //自由衰减
                    waveChnParam.SetWaveFormType ( iWaveType );
                    FreeDecreaseForm freeDecForm = waveChnParam.m_WaveForm as FreeDecreaseForm;
                    freeDecForm.m_fltDecreaseTime = item.DecreaseTime;
                }
                else if ( waveChnParam.m_nWaveFormType == 51 ) {
                    //阶次正弦
                    waveChnParam.SetWaveFormType ( iWaveType );
                    OrderSineForm orderSineForm = waveChnParam.m_WaveForm as OrderSineForm;
                    orderSineForm.m_nOrder = item.Order;
                }
                else if ( waveChnParam.m_nWaveFormType == 52 ) {
                    //锯齿波
                    waveChnParam.SetWaveFormType ( iWaveType );
                    waveChnParam.m_fltRefValueRange = item.Symmetry;
                }

                demoParam.m_WaveChnParam = waveChnParam;
                lstParam.Add ( demoParam );
            }

            //开始、暂停    有卡没卡都操作
            m_MainControl.StopSample ( false );
            // Sampling is stopped before the list reaches the hardware and restarted only after it
            // is set, so the new list is in place before sampling resumes.
            m_HardWareCtrl.SetDemoWaveParam ( lstParam );
            m_MainControl.ScopSample ();
        }

        /// <summary>
        /// Return commits the count the same way losing focus does; every other key is ignored, so
        /// typing alone never rebuilds rows. The other six KeyDown and LostFocus pairs below follow
        /// the same pattern.
        /// </summary>
        private void txtMeasure_KeyDown ( object sender, KeyEventArgs e ) {
            if ( e.Key != Key.Return ) return;
            txtMeasure_LostFocus ( sender, e );
        }

        private void txtMeasure_LostFocus ( object sender, RoutedEventArgs e ) {
            checkChannel ( sender, e );
        }

        private void txtElectric_KeyDown ( object sender, KeyEventArgs e ) {
            if ( e.Key != Key.Return ) return;
            txtElectric_LostFocus ( sender, e );
        }

        private void txtElectric_LostFocus ( object sender, RoutedEventArgs e ) {
            checkChannel ( sender, e );
        }

        private void txtStrain_KeyDown ( object sender, KeyEventArgs e ) {
            if ( e.Key != Key.Return ) return;
            txtStrain_LostFocus ( sender, e );
        }

        private void txtStrain_LostFocus ( object sender, RoutedEventArgs e ) {
            checkChannel ( sender, e );
        }

        private void txtVoltage_KeyDown ( object sender, KeyEventArgs e ) {
            if ( e.Key != Key.Return ) return;
            txtVoltage_LostFocus ( sender, e );
        }

        private void txtVoltage_LostFocus ( object sender, RoutedEventArgs e ) {
            checkChannel ( sender, e );
        }

        private void txtPT_KeyDown ( object sender, KeyEventArgs e ) {
            if ( e.Key != Key.Return ) return;
            txtPT_LostFocus ( sender, e );
        }

        private void txtPT_LostFocus ( object sender, RoutedEventArgs e ) {
            checkChannel ( sender, e );
        }

        private void txtThermo_KeyDown ( object sender, KeyEventArgs e ) {
            if ( e.Key != Key.Return ) return;
            txtThermo_LostFocus ( sender, e );
        }

        private void txtThermo_LostFocus ( object sender, RoutedEventArgs e ) {
            checkChannel ( sender, e );
        }

        private void txtRennelia_KeyDown ( object sender, KeyEventArgs e ) {
            if ( e.Key != Key.Return ) return;
            txtRennelia_LostFocus ( sender, e );
        }

        private void txtRennelia_LostFocus ( object sender, RoutedEventArgs e ) {
            checkChannel ( sender, e );
        }

        /// <summary>
        /// Finds which type's text box or check box raised the event and passes that type's box
        /// pair, measure text and last-applied count to ResetWpfChannelID. Each pair uses the same
        /// ArrayMeasureType index as GetChannelType; a sender matching none does nothing.
        /// </summary>
        private void checkChannel ( object sender, RoutedEventArgs args ) {
            if ( sender.Equals ( txtMeasure ) || sender.Equals ( ckMeasure ) ) {
                ResetWpfChannelID ( txtMeasure, ckMeasure, ArrayMeasureType[0], ref nMeasureChnCount );
            }
            else if ( sender.Equals ( txtElectric ) || sender.Equals ( ckElectric ) ) {
                ResetWpfChannelID ( txtElectric, ckElectric, ArrayMeasureType[1], ref nElectChnCount );
            }
            else if ( sender.Equals ( txtStrain ) || sender.Equals ( ckStrain ) ) {
                ResetWpfChannelID ( txtStrain, ckStrain, ArrayMeasureType[2], ref nStrainChnCount );
            }
            else if ( sender.Equals ( txtVoltage ) || sender.Equals ( ckVoltage ) ) {
                ResetWpfChannelID ( txtVoltage, ckVoltage, ArrayMeasureType[3], ref nVolChnCount );
            }
            else if ( sender.Equals ( txtPT ) || sender.Equals ( ckPT ) ) {
                ResetWpfChannelID ( txtPT, ckPT, ArrayMeasureType[4], ref nPTChnCount );
            }
            else if ( sender.Equals ( txtThermo ) || sender.Equals ( ckThermo ) ) {
                ResetWpfChannelID ( txtThermo, ckThermo, ArrayMeasureType[5], ref nThermoChnCount );
            }
            else if ( sender.Equals ( txtRennelia ) || sender.Equals ( ckRennelia ) ) {
                ResetWpfChannelID ( txtRennelia, ckRennelia, ArrayMeasureType[6], ref nRenneliaCount );
            }
        }

        /// <summary>
        /// Index order is Measure, Electric, Strain, Voltage, PT, Thermo, Rennelia, matching
        /// checkChannel. Lookups compare these texts, so every entry must be distinct.
        /// </summary>
        private string[] ArrayMeasureType = new string[]{ObdeVio.MultiLanguage.GetText(1650), ObdeVio.MultiLanguage.GetText(1651),ObdeVio.MultiLanguage.GetText(1652), ObdeVio.MultiLanguage.GetText(1653),
                       ObdeVio.MultiLanguage.GetText(1654),ObdeVio.MultiLanguage.GetText(1655),ObdeVio.MultiLanguage.GetText(1656)};


        //创建一个WPFChannel对象，并且把通道类型列表，扫描方式，扫描方式默认值
        private WPFChannel CreateWPfChannel ( int index, string measureType ) {
            // Rennelia rows get the reduced wave list, which holds codes 3, 0, 8, 9 and 11.
            List<string> lstChannelType = GetWaveTypeList ( GetChannelType ( measureType ) );
            // New rows start at the first wave text of their list, which in both lists is the
            // code-3 text, with the first swept way. nID is the index within this type, 0 to
            // count-1, while ID is reassigned by ResetWpfChannelID after regrouping.
            WPFChannel obj = new WPFChannel {
                nID = index,
                ID = GetId ( index ),
                MeasureType = measureType,
                ChannelTypeList = lstChannelType,
                SweptWayList = lstSweptWay,
                StrSweptType = lstSweptWay[0],
            };

            if ( lstChannelType != null && lstChannelType.Count > 0 ) {
                obj.ChannelType = lstChannelType[0];
            }

            return obj;
        }

        /// <summary>
        /// Applies a count entry for one measure type. Values above 32 show a warning and change
        /// nothing. With the box checked and a count different from the last applied one, every row
        /// of the type is dropped and nCount new default rows are added, so edits to that type's
        /// rows are lost. Unchecked or zero removes the type's rows and stores 0.
        /// </summary>
        private void ResetWpfChannelID ( object obj, object ckObject, string measureType, ref int nChnCount ) {
            TextBox textBox = obj as TextBox;
            CheckBox checkBox = ckObject as CheckBox;
            System.Collections.Generic.List<WPFChannel> list = new System.Collections.Generic.List<WPFChannel> ();
            int nCount = 0;
            int i = 0;
            //如果输入文本框的值为非数字的值，那么直接置零
            if ( !int.TryParse ( textBox.Text, out nCount ) ) textBox.Text = "0";
            if ( nCount > 32 ) {
                WpfUtil.WinMsgBox ( 287, DHMsgBoxIcon.Warning );
                return;
            }
            //如果选择框是选中状态 并且输入的值和类型的数量不相等
            if ( checkBox.IsChecked.Value && nCount != nChnCount ) {
                // Removal walks a copy, because removing from an ObservableCollection while
                // enumerating it throws.
                System.Collections.Generic.List<WPFChannel> shows = new System.Collections.Generic.List<WPFChannel> ( ShowChannels );
                foreach ( WPFChannel item in shows )
                    if ( item.MeasureType == measureType ) ShowChannels.Remove ( item );
                //依次将其放入ShowChannels中，生成输入数量的通道对象
                for ( i = 0; i < nCount; i++ ) {
                    WPFChannel ch = CreateWPfChannel ( i, measureType );
                    ShowChannels.Add ( ch );
                }
                nChnCount = nCount;
            }
            //如果选择框是未选中状态 或者 输入的值为零时。
            else if ( !checkBox.IsChecked.Value || nCount == 0 ) {
                //将ShowChannels中该类型的通道对象移除
                System.Collections.Generic.List<WPFChannel> lstChannels = new System.Collections.Generic.List<WPFChannel> ( ShowChannels );
                foreach ( WPFChannel ch in lstChannels )
                    if ( ch.MeasureType == measureType ) ShowChannels.Remove ( ch );

                nChnCount = 0;
            }

            //对通道对象进行分组
            var ch_sort = Sort ();

            // Sort is deferred, so the grouping reads ShowChannels during the loop below, before
            // the collection is replaced. IDs run on across groups: three rows of the first group
            // and two of the next become AI1-1 to AI1-5. A checked box with an unchanged non-zero
            // count reaches neither branch above but is still renumbered here.
            System.Collections.Generic.List<WPFChannel> lstSort = new System.Collections.Generic.List<WPFChannel> ();
            i = 0;
            foreach ( var d_sort in ch_sort ) {
                foreach ( WPFChannel ch in d_sort ) {
                    ch.ID = GetId ( i );
                    lstSort.Add ( ch );
                    i++;
                }
            }
            // Assigning through the setter raises PropertyChanged so bound views show the new
            // order.
            ShowChannels = new ObservableCollection<WPFChannel> ( lstSort );
        }

        /// <summary>
        /// Returns the shared field list itself, not a copy; only the Rennelia code gets the
        /// reduced list.
        /// </summary>
        private List<string> GetWaveTypeList ( int channelType ) {
            List<string> lstWaveTypes = null;
            if ( channelType == ChannelType_Rennelia ) {
                lstWaveTypes = lstRenneliaWaveType;
            }
            else {
                lstWaveTypes = lstWaveType;
            }
            return lstWaveTypes;
        }

        /// <summary>
        /// Splits a zero-based position into group and slot, both one-based: with ChannelPercase
        /// 16, 0 gives AI1-1, 15 gives AI1-16 and 16 gives AI2-1.
        /// </summary>
        private string GetId ( int i ) {
            return string.Format ( "AI{0}-{1}", i / ChannelPercase + 1, i % ChannelPercase + 1 );
        }

        /// <summary>
        /// 按照测量类型进行分组
        /// </summary>
        /// <returns></returns>
        private IOrderedEnumerable<IGrouping<string, WPFChannel>> Sort () {
            // Rows keep their current order inside a group; groups are ordered by the localized
            // measure text with the default string comparison, not by ArrayMeasureType index, so
            // group order can change with the language.
            return ShowChannels.GroupBy ( ch => ch.MeasureType ).OrderBy ( g => g.Key );
        }

        /// <summary>
        /// Makes the grid's second child visible and gives it focus; the grid must have at least
        /// two children.
        /// </summary>
        private void gridParam_MouseLeftButtonDown ( object sender, MouseButtonEventArgs e ) {

            Grid grid = sender as Grid;
            grid.Children[1].Visibility = Visibility.Visible;
            grid.Children[1].Focus ();
        }


        /// <summary>
        /// Collapses every registered editor. Each is unhooked while HideAll runs, so any hide
        /// event it raises in the meantime does not reach iHide_HideAllControlTextboxBesideItesSelf
        /// and start another round.
        /// </summary>
        private void cmbType_GotFocus ( object sender, RoutedEventArgs e ) {
            if ( lstIHide == null || lstIHide.Count == 0 ) return;
            foreach ( IHide ih in lstIHide ) {
                if ( ih != null ) {
                    UnRegisterIHideEvent ( ih );
                    ih.HideAll ();
                    RegisterIHideEvent ( ih );
                }
            }
        }

        /// <summary>
        /// Rebuilds the editor next to a combo box after its wave text changes. The row grid ug
        /// sits three parent levels above the combo box, and the old editor is its second child,
        /// which is unhooked and dropped from lstIHide before removal.
        /// </summary>
        private void cmbType_SelectionChanged ( object sender, SelectionChangedEventArgs e ) {
            ComboBox cmbType = sender as ComboBox;
            Grid ug = ((cmbType.Parent as FrameworkElement).Parent as FrameworkElement).Parent as Grid;
            WPFChannel wpfCh = cmbType.DataContext as WPFChannel;
            UserControl resUc = null;
            // Keeps WaveType in step with the selected text, since SetDemoWaveParam reads both.
            int iWaveType = GetWaveType ( wpfCh.ChannelType );
            wpfCh.WaveType = iWaveType;

            if ( ug.Children.Count >= 2 ) {
                var uiElment = ug.Children[1];
                if ( uiElment is IHide ) {
                    var ihide = uiElment as IHide;
                    UnRegisterIHideEvent ( ihide );
                    if ( lstIHide.Contains ( ihide ) ) {
                        lstIHide.Remove ( ihide );
                    }
                }
                ug.Children.Remove ( uiElment );
            }

            // GetWaveType(string) returns only these ten codes, so resUc is always set before it
            // is added.
            switch ( iWaveType ) {
                case 0:  //sin稳态波
                    resUc = new ChannelItemSinFixed ();
                    break;
                case 11:    //转速稳态波
                    resUc = new ChannelItemSinFixed ();
                    break;
                case 3:     //扫频波
                    resUc = new ChannelItemSwept ();
                    break;
                case 8:     //升压波
                    resUc = new ChannelItem ();
                    break;
                case 9:     //降压波
                    resUc = new ChannelItem ();
                    break;
                case 10:    //0-5v随机
                    resUc = new ChannelItemRandom ();
                    break;
                case 2:     //pn随机
                    resUc = new ChannelItemRandom ();
                    break;
                case 50:        //自由衰减
                    resUc = new FreeDecrease ();
                    break;
                case 51:        //阶次正弦
                    resUc = new OrderSineItem ();
                    break;
                case 52:        //锯齿波
                    resUc = new SawToothWave ();
                    break;

            }
            ug.Children.Add ( resUc );
            // The handler unhooks itself after one change and cmbType_MouseEnter hooks it again,
            // so only selections made while the pointer is over the box rebuild the editor.
            cmbType.SelectionChanged -= new SelectionChangedEventHandler ( cmbType_SelectionChanged );
            if ( resUc is IHide ) {
                var ihide = resUc as IHide;
                RegisterIHideEvent ( ihide );
                lstIHide.Add ( ihide );
            }

            resUc.SetValue ( Grid.ColumnProperty, 1 );
        }

        /// <summary>
        /// Each entry adds one handler and each leave or handled selection removes one, since
        /// delegates for the same method and target compare equal.
        /// </summary>
        private void cmbType_MouseEnter ( object sender, MouseEventArgs e ) {

            ComboBox cmbType = sender as ComboBox;
            cmbType.SelectionChanged += new SelectionChangedEventHandler ( cmbType_SelectionChanged );
        }

        /// <summary>
        /// On leaving, the combo box collapses and its parent grid's second child is shown; the
        /// handler hooked on entry is removed.
        /// </summary>
        private void cmbType_MouseLeave ( object sender, MouseEventArgs e ) {

            FrameworkElement fel = sender as FrameworkElement;
            if ( fel != null ) {
                Grid gridParam = fel.Parent as Grid;
                gridParam.Children[1].Visibility = Visibility.Visible;
                fel.Visibility = Visibility.Collapsed;
            }
            ComboBox cmbType = sender as ComboBox;
            cmbType.SelectionChanged -= new SelectionChangedEventHandler ( cmbType_SelectionChanged );
        }

        /// <summary>
        /// Removes first, so the handler is attached to an editor at most once however often this
        /// is called.
        /// </summary>
        private void RegisterIHideEvent ( IHide iHide ) {
            if ( iHide == null ) return;
            UnRegisterIHideEvent ( iHide );
            //绑定处理事件
            iHide.HideAllControlTextboxBesideItesSelf += new Action<object> ( iHide_HideAllControlTextboxBesideItesSelf );
        }

        private void UnRegisterIHideEvent ( IHide iHide ) {
            if ( iHide == null ) return;
            //解除绑定事件
            iHide.HideAllControlTextboxBesideItesSelf -= new Action<object> ( iHide_HideAllControlTextboxBesideItesSelf );
        }

        /// <summary>
        /// Hides every registered editor except obj, the one that raised the event, with the same
        /// unhook around HideAll as cmbType_GotFocus.
        /// </summary>
        private void iHide_HideAllControlTextboxBesideItesSelf ( object obj ) {
            if ( lstIHide == null || lstIHide.Count == 0 ) return;
            foreach ( IHide ih in lstIHide ) {
                if ( ih != null ) {
                    if ( ih != obj ) {
                        UnRegisterIHideEvent ( ih );
                        ih.HideAll ();
                        RegisterIHideEvent ( ih );
                    }
                }
            }
        }

        /// <summary>
        /// Writes the rows to the hardware before closing; m_HardWareCtrl and m_MainControl must
        /// both be assigned by then.
        /// </summary>
        private void btnOK_Click ( object sender, RoutedEventArgs e ) {
            SetDemoWaveParam ();
            this.Close ();
        }

        /// <summary>
        /// Closes without writing; the edited rows go away with the window and nothing is sent to
        /// the hardware.
        /// </summary>
        private void btnCancel_Click ( object sender, RoutedEventArgs e ) {
            this.Close ();
        }

        /// <summary>
        /// Forwards the wheel to the outer scrollViewer. Delta is positive when rolling away from
        /// the user, so the offset drops and the view moves up. The event is not marked handled.
        /// </summary>
        private void datagrid_PreviewMouseWheel ( object sender, MouseWheelEventArgs e ) {
            scrollViewer.ScrollToVerticalOffset ( scrollViewer.VerticalOffset - e.Delta );
        }
    }
}
