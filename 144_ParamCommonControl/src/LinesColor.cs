/*
 * Turns a list of packed ARGB integers into an observable collection of System.Drawing colors that
 * a view can bind to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Drawing;
using ObdeVio;

namespace ParamCommonControl
{
    public class LinesColor : NotifyPropertyChanged
    {
        public ObservableCollection<Color> lstColor { get; set; }

        public LinesColor()
        {
            lstColor = new ObservableCollection<Color>();
        }

        /// <summary>
        /// The collection is cleared first, so null or empty input leaves it empty. Each int is
        /// read as 0xAARRGGBB; for example, -16777216 (0xFF000000) gives opaque black.
        /// </summary>
        public void SetParam(List<int> lstInt)
        {
            lstColor.Clear();
            if (null == lstInt || 0 == lstInt.Count)
            {
                return;
            }
            Color color;
            foreach (int i in lstInt)
            {
                color = System.Drawing.Color.FromArgb(i);
                lstColor.Add(color);
            }
        }
    }
}
