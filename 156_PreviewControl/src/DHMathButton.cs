/*
 * Defines a WPF control with a left and a right action whose look comes from a default style keyed
 * to its type. Two class-level routed commands, LeftCommand and RightCommand, reach any instance
 * they are routed to. Each handler calls a virtual OnLeft or OnRight, which raises a bubbling
 * LeftClick or RightClick routed event from the control. Dependency properties hold the right
 * part's visibility and the left part's image, text and ID. The static constructor sets up all of
 * this before any instance exists.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PreviewControl
{
    public class DHMathButton : Control
    {
        #region
        /// <summary>
        /// Runs once per type before first use and assigns every static readonly event and property
        /// field declared below.
        /// </summary>
        static DHMathButton()
        {
            // Makes WPF look up the default style under this type, so the theme style for
            // DHMathButton supplies its appearance.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DHMathButton),
                new FrameworkPropertyMetadata(typeof(DHMathButton)));

            InitializeCommands();

            // RightVisibility defaults to Visible, and changes go through
            // OnRightVisibilityChanged.
            RightVisibilityProperty = DependencyProperty.Register("RightVisibility", typeof(Visibility),
                typeof(DHMathButton), new FrameworkPropertyMetadata(Visibility.Visible, OnRightVisibilityChanged));


            //RightClickEvent
            RightClickEvent = EventManager.RegisterRoutedEvent("RightClick", RoutingStrategy.Bubble,
                typeof(RoutedEventHandler), typeof(DHMathButton));

            //LeftClickEvent
            LeftClickEvent = EventManager.RegisterRoutedEvent("LeftClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DHMathButton));
            //LeftImageSourceProperty
            LeftImageSourceProperty =
                    DependencyProperty.Register("LeftImageSource", typeof (ImageSource), typeof (DHMathButton),
                        new FrameworkPropertyMetadata(null, OnRightVisibilityChanged));

            // LeftText has a null default and no change callback, as does LeftID below.
            LeftTextProperty = DependencyProperty.Register("LeftText", typeof(string), typeof(DHMathButton), new FrameworkPropertyMetadata(null));

            LeftIDProperty = DependencyProperty.Register("LeftID", typeof(string), typeof(DHMathButton),
                new FrameworkPropertyMetadata(null));
        }

        #endregion

        #region Commands


        /// <summary>
        /// Public static getters let XAML inside or around the control set Command to these
        /// commands, and the class bindings then route execution here.
        /// </summary>
        public static RoutedCommand LeftCommand { get { return _leftCommand; } }
        public static RoutedCommand RightCommand { get { return _rightCommand; } }



        private static RoutedCommand _leftCommand;
        private static RoutedCommand _rightCommand;

        /// <summary>
        /// Class command bindings apply to every DHMathButton, so instances need no CommandBindings
        /// of their own. Only Executed handlers are supplied.
        /// </summary>
        static void InitializeCommands()
        {
            _leftCommand = new RoutedCommand("LeftCommand", typeof(DHMathButton));
            _rightCommand = new RoutedCommand("RightCommand", typeof(DHMathButton));

            CommandManager.RegisterClassCommandBinding(typeof(DHMathButton), new CommandBinding(_leftCommand, OnLeftCommand));
            CommandManager.RegisterClassCommandBinding(typeof(DHMathButton), new CommandBinding(_rightCommand, OnRightCommand));
        }

        /// <summary>
        /// On command.
        /// </summary>
        static void OnLeftCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // The sender is the element whose class binding matched. The as-cast with a null check
            // ignores any other sender.
            var ctrl = sender as DHMathButton;
            if (ctrl != null)
                ctrl.OnLeft();
        }


        /// <summary>
        /// On command.
        /// </summary>
        static void OnRightCommand(object sender, ExecutedRoutedEventArgs e)
        {
            var ctrl = sender as DHMathButton;
            if (ctrl != null)
                ctrl.OnRight();
        }

        #endregion

        #region Events
        /// <summary>
        /// Left click.
        /// </summary>
        public event RoutedEventHandler LeftClick { add { AddHandler(LeftClickEvent, value); } remove { RemoveHandler(LeftClickEvent, value); } }

        /// <summary>
        /// Raises LeftClick with this control as source, and it bubbles up through ancestors.
        /// </summary>
        void RaiseLeftClickEvent() { var args = new RoutedEventArgs(LeftClickEvent); RaiseEvent(args); }
        /// <summary>
        /// A virtual hook between the command and the event: a subclass can override it and call
        /// the base to keep LeftClick.
        /// </summary>
        protected virtual void OnLeft() { RaiseLeftClickEvent(); }
        /// <summary>
        /// Right click.
        /// </summary>
        public event RoutedEventHandler RightClick { add { AddHandler(RightClickEvent, value); } remove { RemoveHandler(RightClickEvent, value); } }

        /// <summary>
        /// Raises RightClick the same way LeftClick is raised, bubbling from this control.
        /// </summary>
        void RaiseRightClickEvent() { var args = new RoutedEventArgs(RightClickEvent); RaiseEvent(args); }
        protected virtual void OnRight() { RaiseRightClickEvent();}

        #endregion

        #region Properties

        public Visibility RightVisibility
        {
            get { return (Visibility) GetValue(RightVisibilityProperty); }
            set { SetValue(RightVisibilityProperty, value); }
        }

        /// <summary>
        /// Called after RightVisibility or LeftImageSource changes. It only casts the sender and
        /// changes no state.
        /// </summary>
        static void OnRightVisibilityChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var ctrl = (DHMathButton)obj;
        }


        /// <summary>
        /// Image shown on the left part.
        /// </summary>
        public ImageSource LeftImageSource
        {
            // Casts the stored value back to ImageSource. The value is null until it is set.
            get { return (ImageSource)GetValue(LeftImageSourceProperty); }
            set { SetValue(LeftImageSourceProperty, value); }
        }


        public string LeftText
        {
            // Returns null until set, because the registered default is null.
            get { return (string)GetValue(LeftTextProperty); }
            set { SetValue(LeftTextProperty, value); }
        }


        public string LeftID
        {
            // Same null default as LeftText, with no callback on change.
            get { return (string)GetValue(LeftIDProperty); }
            set { SetValue(LeftIDProperty, value); }
        }

        #endregion

        #region Dependency properties

        /// <summary>
        /// Left click.
        /// </summary>
        public static readonly RoutedEvent LeftClickEvent;

        /// <summary>
        /// Right click.
        /// </summary>
        public static readonly RoutedEvent RightClickEvent;


        /// <summary>
        /// Dependency property for <see cref="RightVisibility"/> property.
        /// </summary>
        public static readonly DependencyProperty RightVisibilityProperty;



        /// <summary>
        /// These fields have no initializers. The static constructor assigns them.
        /// </summary>
        public static readonly DependencyProperty LeftImageSourceProperty;
        public static readonly DependencyProperty LeftTextProperty;
        public static readonly DependencyProperty LeftIDProperty;
    #endregion

    }
}
