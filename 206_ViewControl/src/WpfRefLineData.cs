/*
 * Bindable models for editing a reference line and its points, converting to and from
 * ReferenceLine and DbPOS. Coordinates are kept as strings so an editor can hold half-entered
 * values. They are parsed with double.Parse only when GetRefLine or GetDbPOS builds the stored
 * form, and written with ToString on load, both in the current culture. Each class raises
 * PropertyChanged for its own properties; assigning a new Points list raises one event, but edits
 * inside the list raise none.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Drawing;

using Display;
using ObdeVio;

namespace ViewControl
{
    public class WpfRefLine : INotifyPropertyChanged
    {
        private List<WpfRefLinePoint> _Points;
        public List<WpfRefLinePoint> Points
        {
            get { return _Points; }
            set
            {
                _Points = value;
                // Raised on every assignment, even of the same list, unlike Name and LineColor,
                // which raise only on a real change.
                OnPropertyChanged("Points");
            }
        }
        
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        
        private Color _LineColor;
        public Color LineColor
        {
            get { return _LineColor; }
            set
            {
                if (_LineColor != value)
                {
                    _LineColor = value;
                    OnPropertyChanged("LineColor");
                }
            }
        }

        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    // An empty property name tells bindings that every property may have changed,
                    // so all bound values refresh.
                    OnPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// False only when the line has neither points nor a name; a line with just one of them
        /// still counts as having a value.
        /// </summary>
        public bool IsHaveValue()
        {
            bool isHave = true;
            if (Points.Count == 0 && string.IsNullOrEmpty(Name))
            {
                isHave = false;
            }
            return isHave;
        }
        /// <summary>
        /// True only when there is at least one point and a non-empty name.
        /// </summary>
        public bool IsFillAllValues()
        {
            bool isFill = false;
            if (Points.Count > 0 && !string.IsNullOrEmpty(Name))
            {
                isFill = true;
            }
            return isFill;
        }
        /// <summary>
        /// Every point's X and Y must parse as double. double.Parse throws FormatException for text
        /// such as an empty entry, so each point should pass IsFillAllValues first.
        /// </summary>
        public ReferenceLine GetRefLine()
        {
            ReferenceLine refLine = new ReferenceLine();
            List<DbPOS> lstPos = new List<DbPOS>();
            foreach (var item in Points)
            {
                DbPOS pos = new DbPOS();
                pos.x = double.Parse(item.X);
                pos.y = double.Parse(item.Y);
                lstPos.Add(pos);
            }
            refLine.Points = lstPos;
            refLine.Name = Name;
            refLine.LineColor = LineColor;
            return refLine;
        }
        /// <summary>
        /// Builds an editable copy of a stored line; the Id of every new point stays 0.
        /// </summary>
        public static WpfRefLine CreateRefLine(ReferenceLine refLine)
        {
            WpfRefLine wpfRefLine = new WpfRefLine();
            List<WpfRefLinePoint> lstPoint = new List<WpfRefLinePoint>();
            foreach (var item in refLine.Points)
            {
                lstPoint.Add(WpfRefLinePoint.CreateRefLinePoint(item));
            }
            wpfRefLine.Points = lstPoint;
            wpfRefLine.Name = refLine.Name;
            wpfRefLine.LineColor = refLine.LineColor;
            return wpfRefLine;
        }
        /// <summary>
        /// Blank line for adding: no points, a localized default name and a red line color.
        /// </summary>
        public static WpfRefLine CreateRefLine()
        {
            WpfRefLine wpfRefLine = new WpfRefLine();
            List<WpfRefLinePoint> lstPoint = new List<WpfRefLinePoint>();
            wpfRefLine.Points = lstPoint;
            wpfRefLine.Name = ObdeVio.MultiLanguage.GetText(33854);
            wpfRefLine.LineColor = Color.FromArgb(255, 0, 0);
            return wpfRefLine;
        }
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
    public class WpfRefLinePoint : INotifyPropertyChanged
    {
        private int _Id;
        public int Id
        {
            get { return _Id; }
            set
            {
                _Id = value;
                // Raised on every set, even when the value is unchanged.
                OnPropertyChanged("Id");
            }
        }
        
        private string _X;
        public string X
        {
            get { return _X; }
            set
            {
                if (_X != value)
                {
                    _X = value;
                    OnPropertyChanged("X");
                }
            }
        }
        
        private string _Y;
        public string Y
        {
            get { return _Y; }
            set
            {
                if (_Y != value)
                {
                    _Y = value;
                    OnPropertyChanged("Y");
                }
            }
        }

        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    OnPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// False only when both coordinates are empty; a half-entered point still counts as having
        /// a value.
        /// </summary>
        public bool IsHaveValue()
        {
            bool isHave = true;
            if (string.IsNullOrEmpty(X) && string.IsNullOrEmpty(Y))
            {
                isHave = false;
            }
            return isHave;
        }
        public bool IsFillAllValues()
        {
            bool isFill = false;
            if (!string.IsNullOrEmpty(X) && !string.IsNullOrEmpty(Y))
            {
                isFill = true;
            }
            return isFill;
        }
        /// <summary>
        /// Both strings must parse as double; IsFillAllValues checks only that they are non-empty.
        /// </summary>
        public DbPOS GetDbPOS()
        {
            DbPOS pos = new DbPOS();
            pos.x = double.Parse(X);
            pos.y = double.Parse(Y);
            return pos;
        }
        public static WpfRefLinePoint CreateRefLinePoint(DbPOS pos)
        {
            WpfRefLinePoint refLinePoint = new WpfRefLinePoint();
            // Formatted in the current culture, which double.Parse in GetDbPOS reads back in the
            // same way.
            refLinePoint.X = pos.x.ToString();
            refLinePoint.Y = pos.y.ToString();
            return refLinePoint;
        }
        public static WpfRefLinePoint CreateRefLinePoint()
        {
            WpfRefLinePoint refLinePoint = new WpfRefLinePoint();
            return refLinePoint;
        }

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
