/*
 * A DisplayResultControl base for project views. Its hooks for updating the data source and for
 * loading and saving XML parameters are empty virtual methods that subclasses override.
 * LoadParamByName returns null by default, and OnPaint only calls the base class.
 */
namespace ProjectChat
{
    using Algorithm;
    using Display;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using System.Xml;

    public class ProjectViewControl : DisplayResultControl
    {
        /// <summary>
        /// A public callback field of type RemoveSignal, which takes the Signal involved.
        /// </summary>
        public RemoveSignal RemoveSiganl;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void UpdateDataSource(object sender, DataChangedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void LoadParam(XmlNode node)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual object LoadParamByName(string paramName)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SaveParam(XmlNode node)
        {
        }

        /// <summary>
        /// Sets a transparent, double-buffered control 150 pixels wide and 0x13 high, with layout
        /// suspended while these properties change.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            SuspendLayout();
            BackColor = Color.Transparent;
            DoubleBuffered = true;
            Name = "ProjectViewControl";
            Size = new Size(150, 0x13);
            ResumeLayout(false);
        }

        public delegate void RemoveSignal(Signal signal);
    }
}
