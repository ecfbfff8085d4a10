/*
 * A designer node that carries a MathType string and derives its display image from it. Setting
 * MathType raises a change callback that looks up an image URI and stores it in ImageSource. The
 * right-click menu hands settings, delete and delete-all requests to the hosting canvas and its
 * services. Export writes the identity, MathType and position as a small XML fragment, and Import
 * reads the same element names back. GetPoint gives connector anchors only on the left and right
 * edges.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;
using System.Text;
using System.Xml;
using System.Windows.Media;
using System.Windows.Markup;

namespace Algorithm
{
    public partial class AlgorithmActivity : FlowDesigner.Activity
    {
        public static DependencyProperty ImageSourceProperty;
        public static DependencyProperty MathTypeProperty;
        static AlgorithmActivity()
        {
            // Points the default style key at this type, so the theme style defined for
            // AlgorithmActivity is applied rather than the base Activity style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AlgorithmActivity), new FrameworkPropertyMetadata(typeof(AlgorithmActivity)));
            // MathType defaults to null and has a change callback. ImageSource has no callback and
            // is only written from that callback or directly.
            MathTypeProperty = DependencyProperty.Register("MathType", typeof(string), typeof(AlgorithmActivity), new FrameworkPropertyMetadata(null, MathType_Changed));
            ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(string), typeof(AlgorithmActivity));


        }
        public AlgorithmActivity()
        {
            InitializeComponent();

            MenuItem delAll = new MenuItem();
            delAll.Header = MultiLanguage.GetText(1816);
            delAll.Click += new RoutedEventHandler(this.miDelAll_Click);

            // Any menu set elsewhere is replaced. Items end up in the order settings, delete,
            // delete all, even though delAll is built first.
            this.ContextMenu = new ContextMenu();
            MenuItem miSettup = new MenuItem() { Header = MultiLanguage.GetText(1575) };
            miSettup.Click += new RoutedEventHandler(this.miSettup_Click);

            base.ContextMenu.Items.Add(miSettup);
            MenuItem miDelete = new MenuItem() { Header = MultiLanguage.GetText(1146) };
            miDelete.Click += new RoutedEventHandler(this.miDelete_Click);
            this.ContextMenu.Items.Add(miDelete);
            base.ContextMenu.Items.Add(delAll);
        }
        private void miDelAll_Click(object sender, RoutedEventArgs e)
        {
            this.DesingerCanvas.CoreService.NotifyDeleteAllActivitys();
        }

        private void miSettup_Click(object sender, RoutedEventArgs e)
        {
            // Settings reuses the designer's double-click path instead of opening an editor here.
            this.DesingerCanvas.Designer.RaiseDoubleClickEvent(this);
        }

        private void miDelete_Click(object sender, RoutedEventArgs e)
        {
            this.DesingerCanvas.CoreService.NotifyDeleteActivity(this);
        }

        private static void MathType_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AlgorithmActivity)d).MathTypeChanged(e);
        }

        /// <summary>
        /// WPF calls this only when the value actually changes. A null or whitespace MathType
        /// leaves the previous ImageSource in place.
        /// </summary>
        private void MathTypeChanged(DependencyPropertyChangedEventArgs e)
        {
            string imgName = e.NewValue == null ? null : e.NewValue.ToString();
            if (!string.IsNullOrWhiteSpace(imgName))
            {
                ImageSource = GROUP_DETAILTYPE.GetImageUri(imgName);
            }

        }
        public string ImageSource
        {
            get { return (string)this.GetValue(AlgorithmActivity.ImageSourceProperty); }
            set { this.SetValue(AlgorithmActivity.ImageSourceProperty, value); }
        }
        public string MathType
        {
            get { return (string)this.GetValue(MathTypeProperty); }
            set { this.SetValue(MathTypeProperty, value); }
        }
        /// <summary>
        /// 导出为Xml节点
        /// </summary>
        public override string Export()
        {
            StringBuilder sb = new StringBuilder();

            // Text values are escaped so that Import can load them back; Import expects this
            // single-root shape.
            sb.Append("<Content>");
            sb.AppendFormat("<{0}>{1}</{0}>", "ActivityID", System.Security.SecurityElement.Escape(this.ActivityID));
            sb.AppendFormat("<{0}>{1}</{0}>", "ActivityName", System.Security.SecurityElement.Escape(this.ActivityName));
            sb.AppendFormat("<{0}>{1}</{0}>", "MathType", System.Security.SecurityElement.Escape(MathType));
            sb.AppendFormat("<{0}>{1}</{0}>", "Left", this.Left);
            sb.AppendFormat("<{0}>{1}</{0}>", "Top", this.Top);
            sb.Append("</Content>");
            return sb.ToString();

        }

        #region IActivity 成员
        public override System.Windows.Point GetPoint(FlowDesigner.Position position)
        {
            Point p;
            switch (position)
            {
                case FlowDesigner.Position.Top:
                    // Top and Bottom return negative-infinity coordinates. They stay infinite
                    // after the offset below, so these sides give no usable anchor.
                    p = new Point(double.NegativeInfinity, double.NegativeInfinity);
                    break;
                case FlowDesigner.Position.Bottom:
                    p = new Point(double.NegativeInfinity, double.NegativeInfinity);
                    break;
                case FlowDesigner.Position.Left:
                    p = new Point(0, this.ActualHeight / 2);
                    break;
                case FlowDesigner.Position.Right:
                    // For example, ActualWidth 120, ActualHeight 40 and a canvas location of (100,
                    // 50) give a right anchor of (220, 70).
                    p = new Point(this.ActualWidth, this.ActualHeight / 2);
                    break;
                default:
                    throw new NotSupportedException();
            }
            // The anchor is computed relative to the node, then shifted by the node's position on
            // the canvas.
            var location = this.DesingerCanvas.GetLocation(this);
            return p + new Vector(location.Left,location.Top);
        }

        #endregion
        public override void Import(string item)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver set, external DTDs and entities referenced by the text are not
            // fetched.
            doc.XmlResolver = null;
            doc.LoadXml(item);
            // Only the children of the first top-level node are read. Unknown element names are
            // skipped, and a missing element leaves its property unchanged.
            System.Collections.IEnumerator ie = doc.ChildNodes.Item(0).ChildNodes.GetEnumerator();
            while (ie.MoveNext())
            {
                XmlNode node = (XmlNode)ie.Current;
                if (node == null)
                    continue;
                string name = node.Name;
                if (name == "ActivityID")
                    ActivityID = node.InnerText;
                else if (name == "ActivityName")
                    this.ActivityName = node.InnerText;
                else if (name == "Left")
                    this.Left = Convert.ToDouble(node.InnerText);
                else if (name == "Top")
                    this.Top = Convert.ToDouble(node.InnerText);
                else if (name == "MathType")
                    this.MathType = node.InnerText;
            }
        }
    }
}
