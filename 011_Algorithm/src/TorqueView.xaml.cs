/*
 * Edits the position, inside diameter, outside diameter and elasticity of a torque demo group, and
 * connects a signal view to that group. Init must be called after construction. It stores the
 * group and lookup, detaches and then reattaches the text box handlers, and gives the signal view
 * a delegate whose callbacks create, delete or resolve algorithms in the group. It then fills the
 * boxes from the group. Each box commits on losing focus or on Enter; text that fails to parse or
 * breaks a range rule is ignored and stays in the box. Pressing in the top strip drags the window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Algorithm
{
    /// <summary>
    /// TorqueView.xaml 的交互逻辑
    /// </summary>
    public partial class TorqueView : Window
    {
        /// <summary>
        /// Target of every commit and every signal callback; set by Init, before any handler that
        /// uses it is attached.
        /// </summary>
        private TorqueDemoGroup m_Group;
        private ILookupSignal   m_ILookupSignal;

        public TorqueView()
        {
            InitializeComponent();

            signalView1.txtBlockUnit.Visibility = Visibility.Collapsed;
            signalView1.txtUnit.Visibility      = Visibility.Collapsed;     
            // Attached in the constructor rather than in Init, so it is registered once per window
            // however often Init runs.
            this.MouseLeftButtonDown += new MouseButtonEventHandler( FallWindow_MouseLeftButtonDown );
        }

        internal void Init( TorqueDemoGroup group,ILookupSignal ilookupSignal )
        {
            m_ILookupSignal = ilookupSignal;
            m_Group         = group;
            // Removing before adding keeps a repeated Init from attaching each handler twice;
            // removing a handler that was never added does nothing, so the first call is harmless.
            RemoveEvent();
            InitSignal();
            InitUI();
            AddEvent();
        }

        private void InitSignal()
        {
            // Routes the signal view's add, remove and destination lookup requests back to this
            // window, which forwards them to m_Group.
            SignalDelegate sigDelegate = new SignalDelegate();
            sigDelegate.AddSignal     += this.AddSignal;
            sigDelegate.RemoveSignal  += this.RemoveSignal;
            sigDelegate.GetDesSiganl  += this.GetDesSignal;

            signalView1.InitSignals( m_Group,m_ILookupSignal,sigDelegate );
        }

        private void InitUI()
        {
            // The values are written with float ToString and read back with float.TryParse; both
            // use the current culture, so a displayed value parses back.
            nbPosion.Text   = m_Group.GetPosion().ToString();
            nbInsideDia.Text    = m_Group.GetInsideDia().ToString();
            nbElasticity.Text   = m_Group.GetElasticity().ToString();
            nbOutsideDia.Text   = m_Group.GetOutsideDia().ToString();
        }

        private void RemoveEvent()
        {
            nbPosion.LostFocus      -= new RoutedEventHandler( nbPosion_LostFocus );
            nbOutsideDia.LostFocus  -= new RoutedEventHandler( nbOutsideDia_LostFocus );
            nbInsideDia.LostFocus   -= new RoutedEventHandler( nbInsideDia_LostFocus );
            nbElasticity.LostFocus  -= new RoutedEventHandler( nbElasticity_LostFocus );


            nbPosion.KeyDown -= new KeyEventHandler( nbPosion_KeyDown );
            nbInsideDia.KeyDown -= new KeyEventHandler( nbInsideDia_KeyDown );
            nbElasticity.KeyDown -= new KeyEventHandler( nbElasticity_KeyDown );
            nbOutsideDia.KeyDown -= new KeyEventHandler( nbOutsideDia_KeyDown );
        }

        private void AddEvent()
        {
            nbPosion.LostFocus      += new RoutedEventHandler( nbPosion_LostFocus );
            nbOutsideDia.LostFocus  += new RoutedEventHandler( nbOutsideDia_LostFocus );
            nbInsideDia.LostFocus   += new RoutedEventHandler( nbInsideDia_LostFocus );
            nbElasticity.LostFocus  += new RoutedEventHandler( nbElasticity_LostFocus );

            // 文本框 输入 enter 确认;
            nbPosion.KeyDown += new KeyEventHandler( nbPosion_KeyDown );
            nbInsideDia.KeyDown += new KeyEventHandler( nbInsideDia_KeyDown );
            nbElasticity.KeyDown += new KeyEventHandler( nbElasticity_KeyDown );
            nbOutsideDia.KeyDown += new KeyEventHandler( nbOutsideDia_KeyDown );
        }

        #region textbox change
        void nbPosion_KeyDown( object sender, KeyEventArgs e )
        {
            if ( e.Key == Key.Enter )
            {
                // Enter reuses the focus-loss commit; focus stays in the box, so the same value is
                // committed again when focus later leaves.
                nbPosion_LostFocus( sender,e );
            }
        }

        void nbPosion_LostFocus( object sender, RoutedEventArgs e )
        {
            string s = nbPosion.Text;
            float  f;
            if ( this.ToFloat( s,out f ) == false )
                return;

            // Position must be strictly positive; zero or a negative value is dropped.
            if ( f <= 0 )
                return;

            m_Group.SetPosion( f );
            return;
        }

        void nbOutsideDia_KeyDown( object sender, KeyEventArgs e )
        {
            if ( e.Key == Key.Enter )
            {
                nbOutsideDia_LostFocus( sender,e );
            }
        }

        void nbOutsideDia_LostFocus( object sender, RoutedEventArgs e )
        {
            string s = nbOutsideDia.Text;
            float  f;
            if ( ToFloat( s,out f )== false )
                return;

            if ( f <= 0 )
                return;

            // Outside diameter must exceed the current inside diameter; with an inside diameter of
            // 10, entering 10 is rejected and 10.5 is accepted.
            if ( f <= m_Group.GetInsideDia() )
                return;

            m_Group.SetOutsideDia( f );
        }

        void nbInsideDia_KeyDown( object sender, KeyEventArgs e )
        {
            if ( e.Key == Key.Enter )
            {
                nbInsideDia_LostFocus( sender,e );
            }
        }

        void nbInsideDia_LostFocus( object sender, RoutedEventArgs e )
        {
            string str         = nbInsideDia.Text;
            float  dStrToFloat ;
            if ( ToFloat( str,out dStrToFloat ) == false )
                return;

            // Inside diameter may be zero but must stay below the current outside diameter; either
            // failed check leaves the group unchanged.
            if ( dStrToFloat >= m_Group.GetOutsideDia() )
                return;

            if ( dStrToFloat < 0 )
                return;

            m_Group.SetInsideDia( dStrToFloat );
        }

        void nbElasticity_KeyDown( object sender, KeyEventArgs e )
        {
            if ( e.Key == Key.Enter )
            {
                nbElasticity_LostFocus( sender,e );
            }
        }

        void nbElasticity_LostFocus( object sender, RoutedEventArgs e )
        {
            string s = nbElasticity.Text;
            float  f;
            if ( ToFloat( s,out f ) == false )
                return;

            // Elasticity must be strictly positive.
            if ( f <= 0 )
                return;

            m_Group.SetElasticity( f );
        }

        /// <summary>
        /// Null or empty text yields false with flt set to 0; otherwise TryParse decides, and it
        /// also leaves 0 on failure.
        /// </summary>
        private bool ToFloat( string str, out float flt )
        {
            bool ret = false;
            if ( string.IsNullOrEmpty( str ) == true )
            {
                flt = 0.0f;
            }else
            {
                ret = float.TryParse( str,out flt );
            }

            return ret;
        }
         
        #endregion

        #region Signal Delegate
        private void AddSignal( Signal signal )
        {
            // Each added source signal gets a new algorithm from the group; when the group returns
            // null, the signal is left unlinked.
            TorqueDemoAlgorithm alg = m_Group.CreateTorqueAlgorithm();          
            if ( alg != null )
            {
                alg.LinkSourceSignal( signal );
            }
            return;
        }

        private void RemoveSignal( Signal signal )
        {
            m_Group.DelSignal( signal );
        }

        private Signal GetDesSignal( Signal signal )
        {
            Signal res = null;
            // The destination is the first destination signal of the algorithm found for this
            // source; the result is null when no algorithm is found or it has no destinations.
            DHAlgorithm alg = m_Group.FindAlgBaseSourceSignal( signal );
            if ( alg != null && alg.DesSignals != null && alg.DesSignals.Count > 0 )
            {
                res = alg.DesSignals[0];
            }

            return res;
        }
        #endregion

        private void FallWindow_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
        {
            // Only presses inside a strip 20 pixels tall across the window's width start a drag.
            Rect tempRect = new Rect( 0,0,this.Width,20 );
            if ( tempRect.Contains( e.GetPosition( this ) ) == true )
            {
                this.DragMove();
            }
        }

        private void btnCancle( object sender, RoutedEventArgs e )
        {
            this.Close();
        }

        /// <summary>
        /// Both buttons only close the window; each edit was already written to the group when its
        /// box committed, so cancelling does not undo it.
        /// </summary>
        private void btnSure( object sender, RoutedEventArgs e )
        {
            this.Close();
        }


    }
}
