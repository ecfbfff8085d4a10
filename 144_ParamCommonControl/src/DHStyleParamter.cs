/*
 * Gathers the option lists and current choices for a style editor: font families, sizes, line
 * types, line weights, a display style object and seven DHFont slots. It also has an IsColorEdit
 * flag that raises change notification.
 */
using PreviewControl;
using System.Windows;
using System.Collections.Generic;
using ObdeVio;

namespace ParamCommonControl
{
    public class DHStyleParamter : NotifyPropertyChanged
    {
        public List<string> Families { get; set; }
        public float[] SizeList { get; set; }
        public List<string> LineTypeList { get; set; }
        public List<double> LineWeightList { get; set; }
        public Display.StyleParamter Paramter { get; set; }

        private bool isColorEdit = true;
        public bool IsColorEdit { get { return this.isColorEdit; }
            // IsColorEdit starts true, and the event fires only when the value really changes.
            set { if (this.isColorEdit != value) { this.isColorEdit = value; this.OnPropertyChanged("IsColorEdit"); } }
        }

        public DHFont DHFontTitle { get; set; }
        public DHFont DHFontXAxis { get; set; }
        public DHFont DHFontYAxis { get; set; }
        public DHFont DHFontChannel { get; set; }
        public DHFont DHFontInfoTitle { get; set; }
        public DHFont DHFontInfo { get; set; }
        public DHFont DHFontNote { get; set; }

        /// <summary>
        /// MemberwiseClone is shallow, so the copy shares the lists, Paramter and every DHFont with
        /// the original.
        /// </summary>
        public DHStyleParamter Clone()
        {
            return MemberwiseClone() as DHStyleParamter;
        }
    }
}
