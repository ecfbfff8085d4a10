/*
 * Lets the user send one output command to a strain source, a built-in voltage source or an
 * Agilent signal generator, using a typed standard value and channel code. The source checkboxes
 * act as a mutually exclusive group through ckSourceClicked, which records the choice in
 * m_selectedSourceType and enables only the controls that source uses. The bridge checkboxes work
 * the same way for the bridge type. button1_Click reads the inputs, picks the mode, calls
 * SignalSourceHelper and reports the outcome in a message box.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// AC输出控制窗口
    /// </summary>
    public partial class StrainSenderWnd : Window
    {
        /// <summary>
        /// Defaults to Strain, the enum's first member, until a source checkbox is clicked; the
        /// bridge type defaults to full.
        /// </summary>
        private SourceType m_selectedSourceType;
        private String _selectedBridgeType = DemarcateEnv.BridgeFull;

        private enum SourceType {
            Strain, Voltage, Aglient
        }

        public StrainSenderWnd()
        {
            InitializeComponent();

            // Detaching before attaching keeps a single code-side subscription.
            this.ckStrain.Click -= ckStrain_Click;
            this.ckStrain.Click += ckStrain_Click;
        }

        private void ckStrain_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable, so only an explicit true shows the single-output box. Hidden
            // keeps the box's layout space.
            if ( this.ckStrain.IsChecked == true )
            {
                this.ckOutSingle.Visibility = Visibility.Visible;
            }
            else
            {
                this.ckOutSingle.Visibility = Visibility.Hidden;
            }
        }

        public bool IsConfigMapping
        {
            get
            {
                // An indeterminate (null) checkbox counts as not mapped.
                if ( this.ckConfigMapping.IsChecked != null )
                {
                    return (bool)this.ckConfigMapping.IsChecked;
                }

                return false;
            }
        }

        private float m_standard;
        private int m_chnCode;
        private bool m_isVoltage;
        private bool m_isPositive;
        private bool m_isOutSingle;
        
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // Both text boxes must parse as numbers; Convert throws on text that does not, and
            // then nothing is sent.
            this.m_standard = Convert.ToSingle(this.txtStandard.Text);
            this.m_chnCode = Convert.ToInt32(this.txtChnCode.Text);

            this.m_isVoltage = (this.ckVoltage.IsChecked != null && (bool)this.ckVoltage.IsChecked);
            this.m_isPositive = (this.ckPositive.IsChecked != null && (bool)this.ckPositive.IsChecked);
            this.m_isOutSingle = (this.ckOutSingle.IsChecked != null && (bool)this.ckOutSingle.IsChecked);

            // Voltage mode: a checked output-single box selects the outer AC source regardless of
            // polarity. Otherwise the positive box picks the inner positive or inner negative
            // source.
            if (m_selectedSourceType == SourceType.Voltage)
            {
                VoltageSourceType vs = VoltageSourceType.OuterAC;
                if (this.m_isPositive == true && this.m_isOutSingle == false)
                {
                    vs = VoltageSourceType.InnerPositive;
                }
                else if (this.m_isPositive == false && this.m_isOutSingle == false)
                {
                    vs = VoltageSourceType.InnerNegative;
                }
                else if (this.m_isOutSingle == true)
                {
                    vs = VoltageSourceType.OuterAC;
                }

                // The level sent is the absolute standard value truncated to an integer, with the
                // sign carried by the source type. For example, -25 becomes -2.5, then 25.
                float standard = this.m_standard / 10.0f;
                bool success = SignalSourceHelper.ChangeVoltageSource(0, this.m_chnCode, vs, (int)(Math.Abs(standard) * 10.0f));
                
                MessageBox.Show(success ? "Success" : "Failure");
            }
            else if (m_selectedSourceType == SourceType.Strain)
            {
                // Strain mode: the bridge type and the positive box together choose one of six
                // source types, and any bridge name other than full or half falls through to
                // quarter.
                StrainSourceBridgeType type;
                if (_selectedBridgeType.Equals(DemarcateEnv.BridgeFull)) {
                    type = this.m_isPositive ? StrainSourceBridgeType.PositiveFull : StrainSourceBridgeType.NegativeFull;
                }
                else if (_selectedBridgeType.Equals(DemarcateEnv.BridgeHalf)) {
                    type = this.m_isPositive ? StrainSourceBridgeType.PositiveHalf : StrainSourceBridgeType.NegativeHalf;
                }
                else {
                    type = this.m_isPositive ? StrainSourceBridgeType.PositiveQuarter : StrainSourceBridgeType.NegativeQuarter;
                }

                // The standard is truncated toward zero with its sign kept; for example, 12.7 is
                // sent as 12.
                bool success = SignalSourceHelper.ChangeStrainSource(0, this.m_chnCode, type, (int)this.m_standard); 
                MessageBox.Show(success ? "Success" : "Failure");
            }
            else
            {
                float freq, amplitudeShow;
                // Agilent mode: the standard is divided by 1000, so 500 becomes 0.5. AC also reads
                // a frequency from txtInputFreq, while DC sends a frequency of 0.
                if (this.ckAC.IsChecked != null && (bool)this.ckAC.IsChecked)
                {
                    freq = Convert.ToSingle(this.txtInputFreq.Text);
                    amplitudeShow = 0.0f;
                    AglientConfigResult bla = SignalSourceHelper.ChangeAgilentSource(AgilentWaveType.AC, freq, this.m_standard / 1000.0f, 0.1f, out amplitudeShow);
                    MessageBox.Show(bla.ToString());
                }
                else
                {
                    amplitudeShow = 0.0f;
                    AglientConfigResult res = SignalSourceHelper.ChangeAgilentSource(AgilentWaveType.DC, 0.0f, this.m_standard / 1000.0f, 0.1f, out amplitudeShow);
                    MessageBox.Show(res.ToString());
                }
            }
        }

        private void ckSourceClicked(object sender, RoutedEventArgs e)
        {
            // Any sender other than the strain or voltage box is treated as the Agilent box.
            // Clicking one box unchecks the other two; only Agilent enables the AC option, and
            // only strain enables the bridge options.
            if ( sender.Equals(this.ckStrain) )
            {
                this.ckVoltage.IsChecked = this.ckAglient.IsChecked = false;
                this.ckAC.IsEnabled = false;
                this.m_selectedSourceType = SourceType.Strain;
                this.ckFull.IsEnabled = this.ckHalf.IsEnabled = this.ckQuarter.IsEnabled = true;
            }
            else if ( sender.Equals(this.ckVoltage) )
            {
                this.ckFull.IsEnabled = this.ckHalf.IsEnabled = this.ckQuarter.IsEnabled = false;
                this.ckStrain.IsChecked = this.ckAglient.IsChecked = false;
                this.ckAC.IsEnabled = false;
                this.m_selectedSourceType = SourceType.Voltage; 
            }
            else
            {
                this.ckFull.IsEnabled = this.ckHalf.IsEnabled = this.ckQuarter.IsEnabled = false;
                this.ckStrain.IsChecked = this.ckVoltage.IsChecked = false;
                this.ckAC.IsEnabled = true;
                this.m_selectedSourceType = SourceType.Aglient; 
            }
        }

        private void OnBridgeTypeCheckedChanged(object sender, RoutedEventArgs e){
            var ck = sender as CheckBox;
            if (ck == null) {
                return;
            }
            
            // Makes the three bridge boxes behave like radio buttons by checking only the sender,
            // then maps whichever box is checked to its bridge name, using full if none is
            // checked.
            this.ckFull.IsChecked = ck.Equals(this.ckFull);
            this.ckHalf.IsChecked = ck.Equals(this.ckHalf);
            this.ckQuarter.IsChecked = ck.Equals(this.ckQuarter);

            if ( (this.ckFull.IsChecked != null) && (bool)this.ckFull.IsChecked ) {
                this._selectedBridgeType = DemarcateEnv.BridgeFull;
            }
            else if ( (this.ckHalf.IsChecked != null) && (bool)this.ckHalf.IsChecked ) {
                this._selectedBridgeType = DemarcateEnv.BridgeHalf;
            }
            else if ( (this.ckQuarter.IsChecked != null) && (bool)this.ckQuarter.IsChecked ) {
                this._selectedBridgeType = DemarcateEnv.BridgeQuarter;
            }
            else {
                this._selectedBridgeType = DemarcateEnv.BridgeFull;
            }
        }
    }
}
