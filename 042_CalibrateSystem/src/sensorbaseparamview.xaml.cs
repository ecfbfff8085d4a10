/*
 * Edits one sensor's base calibration parameters in a WPF user control. The caller hands over the
 * sensor with SetParam and then calls Init, which fills the combo-box lists, copies every value
 * into the controls and only then subscribes the change handlers. CheckParam and SaveParam later
 * read the controls back, and Dispose detaches the handlers. The sensor object is shared:
 * SaveParam writes all fields into it, but the sensor-type and output-type handlers write their
 * selections into it as soon as they change. SensorTypeChanged and RefFreqChanged let a parent
 * react to those edits.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace CalibrateSystem
{
    /// <summary>
    /// SensorBaseParamView.xaml 的交互逻辑
    /// </summary>
    public partial class SensorBaseParamView : UserControl
    {
        /// <summary>
        /// Sensor being edited. It stays null until SetParam runs, so Init, SaveParam and the
        /// selection handlers throw a NullReferenceException if called before that. The field is
        /// public, so the caller and this view hold the same object.
        /// </summary>
        public SensorBase m_SensorBase = null;
        /// <summary>
        /// Raised after a non-empty sensor-type selection has been written into the sensor and its
        /// unit lists refreshed. It is not raised for output-type changes.
        /// </summary>
        public event Action SensorTypeChanged;
        /// <summary>
        /// Raised on each value change of the reference-frequency box once Init has subscribed to
        /// it. It carries no arguments.
        /// </summary>
        public event Action RefFreqChanged;

        public SensorBaseParamView()
        {
            // Builds the controls declared in the XAML. No sensor is attached yet, so Init must
            // wait for SetParam.
            InitializeComponent();
        }
        public void SetParam(SensorBase _Sensor)
        {
            // Only stores the reference, and nothing is shown until Init runs. If this is called
            // after Init, the controls keep showing the old sensor while SaveParam writes into the
            // new one.
            m_SensorBase = _Sensor;
        }
        void InitComboBox()
        {
            // Passes the stored sensor type back through its setter before any list is read. This
            // is the same order the selection handler uses, so the unit lists below are fetched
            // after SetSensorType has run for the current type.
            m_SensorBase.SetSensorType(m_SensorBase.GetSensorType());

            // Item sources are set here, before Init assigns SelectedItem, because a WPF combo box
            // can only select a value that is among its items. A stored value missing from its
            // list leaves that box without a selection.
            cmbSensorType.ItemsSource = m_SensorBase.GetSensorTypeList();
            cmbOutputType.ItemsSource = m_SensorBase.GetOutPutTypeList();
            cmbDirection.ItemsSource = m_SensorBase.GetDirectionList();
            cmbSensitiveUnit.ItemsSource = m_SensorBase.GetSensitiveUnitList();
            cmbRandUnit.ItemsSource = m_SensorBase.GetRandUnitList();
            cmbWorkTemperatureUnit.ItemsSource = m_SensorBase.GetWorkTemperatureUnitList();
            cmbCalibrateCycleUnit.ItemsSource = m_SensorBase.GetCalibrateCycleUnitList();
        }
        public virtual void Init()
        {
            // Collapses the third row of the root grid to zero pixels, so its content stays in the
            // layout but takes no space.
            m_Root.RowDefinitions[2].Height = new GridLength(0, GridUnitType.Pixel);
            
            InitComboBox();


            txtFactory.Text = m_SensorBase.GetFactory();
            txtModel.Text = m_SensorBase.GetModel();

            cmbSensorType.SelectedItem = m_SensorBase.GetSensorType();
            cmbOutputType.SelectedItem = m_SensorBase.GetOutPutType();
            cmbDirection.SelectedItem = m_SensorBase.GetDirection();

            // Each number is turned into text and parsed back as a double, using the current
            // culture both ways. For a float such as 0.1f this gives 0.1, whereas a direct
            // widening would give 0.100000001490116.
            txtRefFreq.Value = double.Parse(m_SensorBase.GetRefFreq().ToString());
            txtStandardSensitivity.Value = double.Parse(m_SensorBase.GetStandardSensitivity().ToString());
            cmbSensitiveUnit.SelectedItem = m_SensorBase.GetSensitiveUnit();


            txtSensitiveError.Value = double.Parse(m_SensorBase.GetSensitiveError().ToString());
            txtHorizonSensitive.Value = double.Parse(m_SensorBase.GetHorizonSensitive().ToString());
            txtUnSureDegree.Value = double.Parse(m_SensorBase.GetUnSureDegree().ToString());


            txtRand.Value = double.Parse(m_SensorBase.GetRand().ToString());
            cmbRandUnit.SelectedItem = m_SensorBase.GetRandUnit();

            txtDifferentiateRate.Value = double.Parse(m_SensorBase.GetDifferentiateRate().ToString());

            txtSNR.Value = double.Parse(m_SensorBase.GetSNR().ToString());

            txtStandardLineRate.Value = double.Parse(m_SensorBase.GetStandardLineRate().ToString());

            txtRefImpactCapacity.Value = double.Parse(m_SensorBase.GetRefImpactCapacity().ToString());

            // Each axis has four frequency bands, at indices 0 to 3, which map to the controls
            // numbered 1 to 4. Every band supplies a start and end frequency plus a magnitude and
            // phase error. The same four locals are reused for the Y and Z axes below.
            FreqInfo _freq = m_SensorBase.GetDirectionXInfo().GetFreq(0);
            FreqInfo _freq1 = m_SensorBase.GetDirectionXInfo().GetFreq(1);
            FreqInfo _freq2 = m_SensorBase.GetDirectionXInfo().GetFreq(2);
            FreqInfo _freq3 = m_SensorBase.GetDirectionXInfo().GetFreq(3);

            txtX1StartFreq.Value = double.Parse(_freq.GetStartFreq().ToString());
            txtX1EndFreq.Value = double.Parse(_freq.GetEndFreq().ToString());
            txtX1MagError.Value = double.Parse(_freq.GetMagError().ToString());
            txtX1PhaseError.Value = double.Parse(_freq.GetPhaseError().ToString());

            txtX2StartFreq.Value = double.Parse(_freq1.GetStartFreq().ToString());
            txtX2EndFreq.Value = double.Parse(_freq1.GetEndFreq().ToString());
            txtX2MagError.Value = double.Parse(_freq1.GetMagError().ToString());
            txtX2PhaseError.Value = double.Parse(_freq1.GetPhaseError().ToString());

            txtX3StartFreq.Value = double.Parse(_freq2.GetStartFreq().ToString());
            txtX3EndFreq.Value = double.Parse(_freq2.GetEndFreq().ToString());
            txtX3MagError.Value = double.Parse(_freq2.GetMagError().ToString());
            txtX3PhaseError.Value = double.Parse(_freq2.GetPhaseError().ToString());

            txtX4StartFreq.Value = double.Parse(_freq3.GetStartFreq().ToString());
            txtX4EndFreq.Value = double.Parse(_freq3.GetEndFreq().ToString());
            txtX4MagError.Value = double.Parse(_freq3.GetMagError().ToString());
            txtX4PhaseError.Value = double.Parse(_freq3.GetPhaseError().ToString());

            // Y axis, same band layout. Reassigning the locals drops the X bands, which have
            // already been copied into their boxes.
            _freq = m_SensorBase.GetDirectionYInfo().GetFreq(0);
            _freq1 = m_SensorBase.GetDirectionYInfo().GetFreq(1);
            _freq2 = m_SensorBase.GetDirectionYInfo().GetFreq(2);
            _freq3 = m_SensorBase.GetDirectionYInfo().GetFreq(3);

            txtY1StartFreq.Value = double.Parse(_freq.GetStartFreq().ToString());
            txtY1EndFreq.Value = double.Parse(_freq.GetEndFreq().ToString());
            txtY1MagError.Value = double.Parse(_freq.GetMagError().ToString());
            txtY1PhaseError.Value = double.Parse(_freq.GetPhaseError().ToString());

            txtY2StartFreq.Value = double.Parse(_freq1.GetStartFreq().ToString());
            txtY2EndFreq.Value = double.Parse(_freq1.GetEndFreq().ToString());
            txtY2MagError.Value = double.Parse(_freq1.GetMagError().ToString());
            txtY2PhaseError.Value = double.Parse(_freq1.GetPhaseError().ToString());

            txtY3StartFreq.Value = double.Parse(_freq2.GetStartFreq().ToString());
            txtY3EndFreq.Value = double.Parse(_freq2.GetEndFreq().ToString());
            txtY3MagError.Value = double.Parse(_freq2.GetMagError().ToString());
            txtY3PhaseError.Value = double.Parse(_freq2.GetPhaseError().ToString());

            txtY4StartFreq.Value = double.Parse(_freq3.GetStartFreq().ToString());
            txtY4EndFreq.Value = double.Parse(_freq3.GetEndFreq().ToString());
            txtY4MagError.Value = double.Parse(_freq3.GetMagError().ToString());
            txtY4PhaseError.Value = double.Parse(_freq3.GetPhaseError().ToString());

            // Z axis, filled the same way as X and Y.
            _freq = m_SensorBase.GetDirectionZInfo().GetFreq(0);
            _freq1 = m_SensorBase.GetDirectionZInfo().GetFreq(1);
            _freq2 = m_SensorBase.GetDirectionZInfo().GetFreq(2);
            _freq3 = m_SensorBase.GetDirectionZInfo().GetFreq(3);

            txtZ1StartFreq.Value = double.Parse(_freq.GetStartFreq().ToString());
            txtZ1EndFreq.Value = double.Parse(_freq.GetEndFreq().ToString());
            txtZ1MagError.Value = double.Parse(_freq.GetMagError().ToString());
            txtZ1PhaseError.Value = double.Parse(_freq.GetPhaseError().ToString());

            txtZ2StartFreq.Value = double.Parse(_freq1.GetStartFreq().ToString());
            txtZ2EndFreq.Value = double.Parse(_freq1.GetEndFreq().ToString());
            txtZ2MagError.Value = double.Parse(_freq1.GetMagError().ToString());
            txtZ2PhaseError.Value = double.Parse(_freq1.GetPhaseError().ToString());

            txtZ3StartFreq.Value = double.Parse(_freq2.GetStartFreq().ToString());
            txtZ3EndFreq.Value = double.Parse(_freq2.GetEndFreq().ToString());
            txtZ3MagError.Value = double.Parse(_freq2.GetMagError().ToString());
            txtZ3PhaseError.Value = double.Parse(_freq2.GetPhaseError().ToString());

            txtZ4StartFreq.Value = double.Parse(_freq3.GetStartFreq().ToString());
            txtZ4EndFreq.Value = double.Parse(_freq3.GetEndFreq().ToString());
            txtZ4MagError.Value = double.Parse(_freq3.GetMagError().ToString());
            txtZ4PhaseError.Value = double.Parse(_freq3.GetPhaseError().ToString());

            txtSensorQuality.Value = double.Parse(m_SensorBase.GetSensorQuality().ToString());

            // The lower and upper working temperature share the single unit selected in
            // cmbWorkTemperatureUnit.
            txtWorkTemperatureLow.Value = double.Parse(m_SensorBase.GetWorkTemperatureLow().ToString());
            txtWorkTemperatureUp.Value = double.Parse(m_SensorBase.GetWorkTemperatureUp().ToString());
            cmbWorkTemperatureUnit.SelectedItem = m_SensorBase.GetWorkTemperatureUnit();

            txtCalibrateCycle.Value = double.Parse(m_SensorBase.GetCalibrateCycle().ToString());
            cmbCalibrateCycleUnit.SelectedItem = m_SensorBase.GetCalibrateCycleUnit();
            
            // Edit time and person are plain text, copied without parsing.
            txtEditTime.Text = m_SensorBase.GetEditTime();
            txtEditPerson.Text = m_SensorBase.GetEditPerson();

            // Subscribing last keeps the SelectedItem assignments above from firing the handlers.
            // Otherwise loading would write the type back into the sensor, replace the unit lists
            // and raise SensorTypeChanged. Each Init call adds one more subscription, and Dispose
            // removes one.
            AddEvent();
        }

        /// <summary>
        /// Validates the controls rather than the sensor, and SaveParam does not call it, so a
        /// caller wanting validation runs it first. It returns an empty string when everything
        /// passes. Each failed rule appends one looked-up message and a semicolon, so an empty
        /// factory plus a zero reference frequency gives "first;second;". Comparisons are exact:
        /// 99.9 passes where 100 fails.
        /// </summary>
        public string CheckParam()
        {
            string failResult = "";
            // Factory and model share one message. IsNullOrEmpty lets a text made only of spaces
            // pass.
            if (string.IsNullOrEmpty(txtFactory.Text) || string.IsNullOrEmpty(txtModel.Text))
            {
                failResult += ObdeVio.MultiLanguage.GetText(37970) + ";";
            }
            if (txtRefFreq.Value == 0)
            {
                failResult +=  ObdeVio.MultiLanguage.GetText(37971)+ ";";
            }
            if (txtStandardSensitivity.Value == 0)
            {
                failResult +=  ObdeVio.MultiLanguage.GetText(37981) + ";";
            }
            // Both ends are rejected here: exactly 0 or exactly 100.
            if (txtSensitiveError.Value == 0 || txtSensitiveError.Value == 100)
            {
                failResult +=  ObdeVio.MultiLanguage.GetText(37982) + ";";
            }
            if (txtHorizonSensitive.Value == 0 || txtHorizonSensitive.Value == 100)
            {
                failResult +=  ObdeVio.MultiLanguage.GetText(37983) + ";";
            }
            // Only 100 is rejected, so an uncertainty of 0 passes.
            if (txtUnSureDegree.Value == 100)
            {
                failResult +=  ObdeVio.MultiLanguage.GetText(37984) + ";";
            }
            if (txtRand.Value == 0)
            {
                failResult +=  ObdeVio.MultiLanguage.GetText(37985) + ";";
            }
            // One message per axis and error kind. It is added once if any of the four bands is
            // exactly 100, however many bands match.
            if (txtX1MagError.Value == 100 || txtX2MagError.Value == 100 ||
                txtX3MagError.Value == 100 || txtX4MagError.Value == 100)
            {
                failResult +=  ObdeVio.MultiLanguage.GetText(37994) + ";";
            }
            if (txtX1PhaseError.Value == 100 || txtX2PhaseError.Value == 100 ||
                txtX3PhaseError.Value == 100 || txtX4PhaseError.Value == 100)
            {
                failResult +=  ObdeVio.MultiLanguage.GetText(37995) + ";";
            }
            if (txtY1MagError.Value == 100 || txtY2MagError.Value == 100 ||
                txtY3MagError.Value == 100 || txtY4MagError.Value == 100)
            {
                failResult +=  ObdeVio.MultiLanguage.GetText(37996) + ";";
            }
            if (txtY1PhaseError.Value == 100 || txtY2PhaseError.Value == 100 ||
                txtY3PhaseError.Value == 100 || txtY4PhaseError.Value == 100)
            {
                failResult +=  ObdeVio.MultiLanguage.GetText(37997) + ";";
            }
            if (txtZ1MagError.Value == 100 || txtZ2MagError.Value == 100 ||
                txtZ3MagError.Value == 100 || txtZ4MagError.Value == 100)
            {
                failResult +=  ObdeVio.MultiLanguage.GetText(37998) + ";";
            }
            if (txtZ1PhaseError.Value == 100 || txtZ2PhaseError.Value == 100 ||
                txtZ3PhaseError.Value == 100 || txtZ4PhaseError.Value == 100)
            {
                failResult +=  ObdeVio.MultiLanguage.GetText(37985) + ";";
            }
            // Quality and calibration cycle only need to be non-zero, so a negative value passes
            // these tests.
            if (txtSensorQuality.Value == 0)
            {
                failResult += ObdeVio.MultiLanguage.GetText(37992) + ";";
            }
            if (txtCalibrateCycle.Value == 0)
            {
                failResult +=  ObdeVio.MultiLanguage.GetText(37986) + ";";
            }
            return failResult;
        }
        /// <summary>
        /// Writes every control back into the shared sensor, in the same grouping Init reads them.
        /// Numbers are narrowed from double to float, so 0.1 is stored as 0.100000001490116. Every
        /// combo box must have a selection: a null SelectedItem makes ToString throw, which stops
        /// the save partway with the earlier fields already written.
        /// </summary>
        public virtual void SaveParam()
        {
            m_SensorBase.SetFactory(txtFactory.Text);
            m_SensorBase.SetModel( txtModel.Text);

            // Sensor and output type are written again here, although the selection handlers
            // already stored them when they changed.
            m_SensorBase.SetSensorType( cmbSensorType.SelectedItem.ToString());
            m_SensorBase.SetOutPutType( cmbOutputType.SelectedItem.ToString());
            m_SensorBase.SetDirection( cmbDirection.SelectedItem.ToString());

            m_SensorBase.SetRefFreq( (float)txtRefFreq.Value);
            m_SensorBase.SetStandardSensitivity( (float)txtStandardSensitivity.Value);
            m_SensorBase.SetSensitiveUnit( cmbSensitiveUnit.SelectedItem.ToString());

            m_SensorBase.SetSensitiveError((float)(txtSensitiveError.Value));
            m_SensorBase.SetHorizonSensitive((float)(txtHorizonSensitive.Value));
            m_SensorBase.SetUnSureDegree((float)(txtUnSureDegree.Value));

            m_SensorBase.SetRand( (float)txtRand.Value);
            m_SensorBase.SetRandUnit( cmbRandUnit.SelectedItem.ToString());

            m_SensorBase.SetDifferentiateRate((float)(txtDifferentiateRate.Value));

            m_SensorBase.SetSNR((float)(txtSNR.Value));

            m_SensorBase.SetStandardLineRate((float)(txtStandardLineRate.Value));

            m_SensorBase.SetRefImpactCapacity((float)(txtRefImpactCapacity.Value));

            // Bands are written through the objects GetFreq returns, using the same
            // index-to-control mapping as Init: band 0 goes to X1 and band 3 to X4.
            m_SensorBase.GetDirectionXInfo().GetFreq(0).SetStartFreq((float)(txtX1StartFreq.Value));
            m_SensorBase.GetDirectionXInfo().GetFreq(0).SetEndFreq((float)(txtX1EndFreq.Value));
            m_SensorBase.GetDirectionXInfo().GetFreq(0).SetMagError((float)(txtX1MagError.Value));
            m_SensorBase.GetDirectionXInfo().GetFreq(0).SetPhaseError((float)(txtX1PhaseError.Value));

            m_SensorBase.GetDirectionXInfo().GetFreq(1).SetStartFreq((float)(txtX2StartFreq.Value));
            m_SensorBase.GetDirectionXInfo().GetFreq(1).SetEndFreq((float)(txtX2EndFreq.Value));
            m_SensorBase.GetDirectionXInfo().GetFreq(1).SetMagError((float)(txtX2MagError.Value));
            m_SensorBase.GetDirectionXInfo().GetFreq(1).SetPhaseError((float)(txtX2PhaseError.Value));

            m_SensorBase.GetDirectionXInfo().GetFreq(2).SetStartFreq((float)(txtX3StartFreq.Value));
            m_SensorBase.GetDirectionXInfo().GetFreq(2).SetEndFreq((float)(txtX3EndFreq.Value));
            m_SensorBase.GetDirectionXInfo().GetFreq(2).SetMagError((float)(txtX3MagError.Value));
            m_SensorBase.GetDirectionXInfo().GetFreq(2).SetPhaseError((float)(txtX3PhaseError.Value));

            m_SensorBase.GetDirectionXInfo().GetFreq(3).SetStartFreq((float)(txtX4StartFreq.Value));
            m_SensorBase.GetDirectionXInfo().GetFreq(3).SetEndFreq((float)(txtX4EndFreq.Value));
            m_SensorBase.GetDirectionXInfo().GetFreq(3).SetMagError((float)(txtX4MagError.Value));
            m_SensorBase.GetDirectionXInfo().GetFreq(3).SetPhaseError((float)(txtX4PhaseError.Value));

            // Y axis bands, same mapping.
            m_SensorBase.GetDirectionYInfo().GetFreq(0).SetStartFreq((float)(txtY1StartFreq.Value));
            m_SensorBase.GetDirectionYInfo().GetFreq(0).SetEndFreq((float)(txtY1EndFreq.Value));
            m_SensorBase.GetDirectionYInfo().GetFreq(0).SetMagError((float)(txtY1MagError.Value));
            m_SensorBase.GetDirectionYInfo().GetFreq(0).SetPhaseError((float)(txtY1PhaseError.Value));

            m_SensorBase.GetDirectionYInfo().GetFreq(1).SetStartFreq((float)(txtY2StartFreq.Value));
            m_SensorBase.GetDirectionYInfo().GetFreq(1).SetEndFreq((float)(txtY2EndFreq.Value));
            m_SensorBase.GetDirectionYInfo().GetFreq(1).SetMagError((float)(txtY2MagError.Value));
            m_SensorBase.GetDirectionYInfo().GetFreq(1).SetPhaseError((float)(txtY2PhaseError.Value));

            m_SensorBase.GetDirectionYInfo().GetFreq(2).SetStartFreq((float)(txtY3StartFreq.Value));
            m_SensorBase.GetDirectionYInfo().GetFreq(2).SetEndFreq((float)(txtY3EndFreq.Value));
            m_SensorBase.GetDirectionYInfo().GetFreq(2).SetMagError((float)(txtY3MagError.Value));
            m_SensorBase.GetDirectionYInfo().GetFreq(2).SetPhaseError((float)(txtY3PhaseError.Value));

            m_SensorBase.GetDirectionYInfo().GetFreq(3).SetStartFreq((float)(txtY4StartFreq.Value));
            m_SensorBase.GetDirectionYInfo().GetFreq(3).SetEndFreq((float)(txtY4EndFreq.Value));
            m_SensorBase.GetDirectionYInfo().GetFreq(3).SetMagError((float)(txtY4MagError.Value));
            m_SensorBase.GetDirectionYInfo().GetFreq(3).SetPhaseError((float)(txtY4PhaseError.Value));

            // Z axis bands, same mapping.
            m_SensorBase.GetDirectionZInfo().GetFreq(0).SetStartFreq((float)(txtZ1StartFreq.Value));
            m_SensorBase.GetDirectionZInfo().GetFreq(0).SetEndFreq((float)(txtZ1EndFreq.Value));
            m_SensorBase.GetDirectionZInfo().GetFreq(0).SetMagError((float)(txtZ1MagError.Value));
            m_SensorBase.GetDirectionZInfo().GetFreq(0).SetPhaseError((float)(txtZ1PhaseError.Value));

            m_SensorBase.GetDirectionZInfo().GetFreq(1).SetStartFreq((float)(txtZ2StartFreq.Value));
            m_SensorBase.GetDirectionZInfo().GetFreq(1).SetEndFreq((float)(txtZ2EndFreq.Value));
            m_SensorBase.GetDirectionZInfo().GetFreq(1).SetMagError((float)(txtZ2MagError.Value));
            m_SensorBase.GetDirectionZInfo().GetFreq(1).SetPhaseError((float)(txtZ2PhaseError.Value));

            m_SensorBase.GetDirectionZInfo().GetFreq(2).SetStartFreq((float)(txtZ3StartFreq.Value));
            m_SensorBase.GetDirectionZInfo().GetFreq(2).SetEndFreq((float)(txtZ3EndFreq.Value));
            m_SensorBase.GetDirectionZInfo().GetFreq(2).SetMagError((float)(txtZ3MagError.Value));
            m_SensorBase.GetDirectionZInfo().GetFreq(2).SetPhaseError((float)(txtZ3PhaseError.Value));

            m_SensorBase.GetDirectionZInfo().GetFreq(3).SetStartFreq((float)(txtZ4StartFreq.Value));
            m_SensorBase.GetDirectionZInfo().GetFreq(3).SetEndFreq((float)(txtZ4EndFreq.Value));
            m_SensorBase.GetDirectionZInfo().GetFreq(3).SetMagError((float)(txtZ4MagError.Value));
            m_SensorBase.GetDirectionZInfo().GetFreq(3).SetPhaseError((float)(txtZ4PhaseError.Value));

            m_SensorBase.SetSensorQuality((float)(txtSensorQuality.Value));
            m_SensorBase.SetWorkTemperatureLow((float)(txtWorkTemperatureLow.Value));
            m_SensorBase.SetWorkTemperatureUp((float)(txtWorkTemperatureUp.Value));
            m_SensorBase.SetWorkTemperatureUnit(cmbWorkTemperatureUnit.SelectedItem.ToString());

            m_SensorBase.SetCalibrateCycle((float)(txtCalibrateCycle.Value));
            m_SensorBase.SetCalibrateCycleUnit(cmbCalibrateCycleUnit.SelectedItem.ToString());

            // Edit time and person are stored as typed, with no format check.
            m_SensorBase.SetEditTime(txtEditTime.Text);
            m_SensorBase.SetEditPerson(txtEditPerson.Text);
        }
        /// <summary>
        /// Detaches only the three control handlers this view added. Subscribers to
        /// SensorTypeChanged and RefFreqChanged stay attached.
        /// </summary>
        public void Dispose()
        {
            RemoveEvent();
        }
        void RemoveEvent()
        {
            // Removing with a fresh delegate works because delegates compare equal when they wrap
            // the same method on the same instance. Removing a handler that was never added has no
            // effect, so calling Dispose before Init does nothing.
            cmbSensorType.SelectionChanged -= new SelectionChangedEventHandler(cmbSensorType_SelectionChanged);
            cmbOutputType.SelectionChanged -= new SelectionChangedEventHandler(cmbOutputType_SelectionChanged);
            txtRefFreq.ValueChanged -= new RoutedEventHandler(refFreqChanged);
        }
        void AddEvent()
        {
            // These are the three inputs that affect other state: both type combos, which drive
            // the unit lists, and the reference frequency, which is forwarded to listeners.
            cmbSensorType.SelectionChanged += new SelectionChangedEventHandler(cmbSensorType_SelectionChanged);
            cmbOutputType.SelectionChanged += new SelectionChangedEventHandler(cmbOutputType_SelectionChanged);
            txtRefFreq.ValueChanged += new RoutedEventHandler(refFreqChanged);
        }
        void refFreqChanged(object sender, RoutedEventArgs e)
        {
            // The event is null when nobody has subscribed, and invoking it then would throw.
            if (RefFreqChanged != null)
            {
                RefFreqChanged();
            }
        }
        void cmbSensorType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the selection is cleared. Skipping that case avoids calling
            // ToString on a null item.
            if (cmbSensorType.SelectedIndex != -1)
            {
                m_SensorBase.SetSensorType(cmbSensorType.SelectedItem.ToString());
                // The unit lists are fetched again after the new type is stored. Each unit box is
                // then given the sensor's current unit as its selection, so the boxes match the
                // sensor once the lists change.
                cmbSensitiveUnit.ItemsSource = m_SensorBase.GetSensitiveUnitList();
                cmbRandUnit.ItemsSource = m_SensorBase.GetRandUnitList();
                cmbSensitiveUnit.SelectedItem = m_SensorBase.GetSensitiveUnit();
                cmbRandUnit.SelectedItem = m_SensorBase.GetRandUnit();

                // Raised only after the sensor and the unit boxes are updated, so listeners see
                // the new state.
                if (SensorTypeChanged != null)
                {
                    SensorTypeChanged();
                }
            }
        }
        void cmbOutputType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same steps as the sensor-type handler: the output type is stored before the unit
            // lists are read again. No event is raised to the parent here.
            if (cmbOutputType.SelectedIndex != -1)
            {
                m_SensorBase.SetOutPutType(cmbOutputType.SelectedItem.ToString());
                cmbSensitiveUnit.ItemsSource = m_SensorBase.GetSensitiveUnitList();
                cmbRandUnit.ItemsSource = m_SensorBase.GetRandUnitList();
                cmbSensitiveUnit.SelectedItem = m_SensorBase.GetSensitiveUnit();
                cmbRandUnit.SelectedItem = m_SensorBase.GetRandUnit();
            }
        }
    }
}
