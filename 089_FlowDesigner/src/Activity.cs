/*
 * Abstract base for every element placed on the designer canvas. Its name, position, centre,
 * active and hover state are WPF dependency properties, so templates and bindings can follow them.
 * Setting Left or Top also recomputes Center. Attached strategies add behaviour through
 * AddStrategy and are released again in Dispose. Subclasses must supply text serialization through
 * Export and Import, and GetPoint maps an edge midpoint to canvas coordinates through the owning
 * canvas.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace FlowDesigner
{
    public abstract class Activity : ContentControl,IDisposable, IPersistant
    {
        /// <summary>
        /// Each property is registered without metadata, so the defaults are the type defaults:
        /// null for strings, 0.0 for doubles, (0,0) for Point and false for bools.
        /// </summary>
        public static readonly DependencyProperty ActivityNameProperty = DependencyProperty.Register("ActivityName", typeof(string), typeof(Activity));

        public static readonly DependencyProperty LeftProperty =
           DependencyProperty.Register("Left", typeof(double), typeof(Activity));

        public static readonly DependencyProperty TopProperty =
            DependencyProperty.Register("Top", typeof(double), typeof(Activity));

        public static readonly DependencyProperty CenterProperty =
            DependencyProperty.Register("Center", typeof(Point), typeof(Activity));

        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool),typeof(Activity));

        public static readonly DependencyProperty IsHoverProperty =
           DependencyProperty.Register("IsHover", typeof(bool), typeof(Activity));

        public double Left
        {
            get { return (double)GetValue(LeftProperty); }
            set 
            { 
                SetValue(LeftProperty, value);
                // Center.X is derived from the declared Width and keeps the current Center.Y. For
                // example, Left 100 with Width 80 gives Center.X 140. Center follows correctly
                // only when Width holds a real value.
                Center = new Point(value + this.Width / 2, Center.Y);
            }
        }

     

        public double Top
        {
            get { return (double)GetValue(TopProperty); }
            set 
            { 
                SetValue(TopProperty, value);
                // Center.Y is derived from the declared Height and keeps Center.X. For example,
                // Top 50 with Height 40 gives Center.Y 70.
                Center = new Point(Center.X, value + this.Height / 2);
            }
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public bool IsHover
        {
            get { return (bool)GetValue(IsHoverProperty); }
            set { SetValue(IsHoverProperty, value); }
        }

        public string ActivityName
        {
            get { return (string)GetValue(ActivityNameProperty); }
            set { SetValue(ActivityNameProperty, value); }
        }

        public virtual string ActivityID
        {get;set;}

        public virtual string FactoryID
        {get;set;}

        public DesignerCanvas DesingerCanvas
        { get; set; }

        private List<Strategy> m_strategies = new List<Strategy>();
        /// <summary>
        /// Null strategies are ignored. DecorateActivity runs right away, so set DesingerCanvas
        /// first, because strategies hook canvas events only if it is already set. Adding the same
        /// instance twice lists it twice and decorates it twice.
        /// </summary>
        public void AddStrategy(Strategy strategy)
        {
            if (strategy != null)
            {
                m_strategies.Add(strategy);
                strategy.DecorateActivity(this);
            }
        }

        // 控件的矫正区域
        public virtual Point GetPoint(Position position)
        {
            Point point;
            switch (position)
            {
                case Position.Left:
                    point = new Point(0, ActualHeight / 2);
                    break;
                case Position.Right:
                    point = new Point(ActualWidth, ActualHeight / 2);
                    break;
                case Position.Top:
                    point = new Point(ActualWidth / 2, 0);
                    break;
                case Position.Bottom:
                    point = new Point(ActualWidth / 2, ActualHeight);
                    break;
                default:
                    throw new NotSupportedException();
            }

            Location location = DesingerCanvas.GetLocation(this);

            return point + new Vector(location.Left, location.Top);
        }

        public Point Center
        {
            get { return (Point)GetValue(CenterProperty); }
            set { SetValue(CenterProperty, value); }
        }

        /// <summary>
        /// Returns the live list, so items added here bypass DecorateActivity.
        /// </summary>
        public List<Strategy> Strategies
        {
            get { return m_strategies; }
        }

        public abstract string Export();
        public abstract void Import(string item);

        /// <summary>
        /// Disposes each attached strategy in list order. The list itself is left as it is.
        /// </summary>
        public virtual void Dispose()
        {
            foreach (Strategy strategy in m_strategies)
            {
                strategy.Dispose();
            }
        }
    }
}
