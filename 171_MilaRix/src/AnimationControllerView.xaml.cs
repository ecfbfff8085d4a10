/*
 * Turns three button clicks into bubbling routed events named SetAmplitude, RecordAVI and
 * SnapshotBMP, so any element containing this control can handle them. Each click handler raises
 * its event with this control as the source. The checkbox named cbAvi is also exposed as a
 * property for callers to read.
 */
using System.Windows;
using System.Windows.Controls;

namespace MilaRix
{
    /// <summary>
    /// AnimationControllerView.xaml 的交互逻辑
    /// </summary>
    public partial class AnimationControllerView : UserControl
    {
        public AnimationControllerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Bubble routing carries each event up from this control through its ancestors, so a
        /// parent window can subscribe once with a handler for the whole tree.
        /// </summary>
        public static readonly RoutedEvent SetAmplitudeEvent = EventManager.RegisterRoutedEvent(
            "SetAmplitude", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AnimationControllerView));
        public static readonly RoutedEvent RecordAVIEvent = EventManager.RegisterRoutedEvent(
            "RecordAVI", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AnimationControllerView));
        public static readonly RoutedEvent SnapshotBMPEvent = EventManager.RegisterRoutedEvent(
            "SnapshotBMP", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AnimationControllerView));

        // CLR event wrappers
        public event RoutedEventHandler SetAmplitude
        {
            add { AddHandler(SetAmplitudeEvent, value); }
            remove { RemoveHandler(SetAmplitudeEvent, value); }
        }
        public event RoutedEventHandler RecordAVI
        {
            add { AddHandler(RecordAVIEvent, value); }
            remove { RemoveHandler(RecordAVIEvent, value); }
        }
        public event RoutedEventHandler SnapshotBMP
        {
            add { AddHandler(SnapshotBMPEvent, value); }
            remove { RemoveHandler(SnapshotBMPEvent, value); }
        }

        /// <summary>
        /// The original click is not passed on; a new event is raised whose source is this control,
        /// not the button.
        /// </summary>
        private void btnAmplitude_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs arg = new RoutedEventArgs(SetAmplitudeEvent, this);
            RaiseEvent(arg);
        }

        private void AVI_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs arg = new RoutedEventArgs(RecordAVIEvent, this);
            RaiseEvent(arg);
        }

        private void BMP_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs arg = new RoutedEventArgs(SnapshotBMPEvent, this);
            RaiseEvent(arg);
        }

        /// <summary>
        /// The only route from outside this class to the checkbox's state.
        /// </summary>
        public CheckBox AviCheckBox { get { return cbAvi; } }
    }
}
