/*
 * A WPF control whose header text, line brush and list of labels are dependency properties, so
 * they can be bound and styled. The labels are set as one semicolon-separated string in RamusStr.
 * A change callback splits that string into the internal Ramus array. The constructor seeds Ramus
 * separately, and the static constructor keys the default style to this type so a theme style
 * supplies the template.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace FenbeVel
{
    /// <summary>
    /// Class for UnionHeader.
    /// </summary>
    public class DGUnionHeader : Control
    {
        /// <summary>
        /// Header DependencyProperty
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(DGUnionHeader), new PropertyMetadata("Header"));

        /// <summary>
        /// RamusStr DependencyProperty
        /// </summary>
        public static readonly DependencyProperty RamusStrProperty = DependencyProperty.Register("RamusStr", typeof(string), typeof(DGUnionHeader), new PropertyMetadata("RamusStr", new PropertyChangedCallback(RamusStrChanged)));
        
        /// <summary>
        /// Ramus DependencyProperty
        /// </summary>
        internal static readonly DependencyProperty RamusProperty = DependencyProperty.Register("Ramus", typeof(string[]), typeof(DGUnionHeader));
        
        /// <summary>
        /// LineBrushProperty DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty LineBrushProperty = DependencyProperty.Register("LineBrush", typeof(System.Windows.Media.Brush), typeof(DGUnionHeader), new PropertyMetadata(Brushes.Black));

       
        /// <summary>
        /// Runs only when RamusStr actually changes value, not for its metadata default. Empty
        /// segments are kept: "A;B;;C" becomes {"A","B","","C"}. A null value goes through
        /// Convert.ToString as an empty string and gives {""}.
        /// </summary>
        protected static void RamusStrChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            DGUnionHeader oGUnionHeader = obj as DGUnionHeader;
            oGUnionHeader.Ramus = Convert.ToString(e.NewValue).Split(new char[] { ';' });
        }
        
        static DGUnionHeader()
        {
            // Without this override the control keeps the base Control style key and gets no
            // template of its own.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DGUnionHeader), new FrameworkPropertyMetadata(typeof(DGUnionHeader)));
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DGUnionHeader()
        {
            // Because the RamusStr default never fires the callback, this three-entry array stays
            // in place until RamusStr is assigned.
            this.Ramus = new string[] { "X", "Y", "Z" };
        }

        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        /// <value>The header.</value>
        public string Header
        {
            get { return (string)this.GetValue(HeaderProperty); }
            set { this.SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// Gets or sets the RamusStr.
        /// </summary>
        /// <value>The RamusStr.</value>
        public string RamusStr
        {
            get { return (string)this.GetValue(RamusStrProperty); }
            set { this.SetValue(RamusStrProperty, value); }
        }

        /// <summary>
        /// Ramus.
        /// </summary>
        internal string[] Ramus
        {
            get { return (string[])this.GetValue(RamusProperty); }
            // Ramus is a string array with no metadata default, so it reads as null unless this
            // setter or the RamusStr callback has run.
            set
            {
                this.SetValue(RamusProperty, value);
            }
        }

        /// <summary>
        /// Color of line.
        /// </summary>
        public System.Windows.Media.Brush LineBrush
        {
            get { return (System.Windows.Media.Brush)this.GetValue(LineBrushProperty); }
            set { this.SetValue(LineBrushProperty, value); }
        }
    }
}
