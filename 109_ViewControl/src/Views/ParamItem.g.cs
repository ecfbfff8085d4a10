#pragma warning disable 1591

namespace ViewControl.Views {
    
    
    /// <summary>
    /// ParamItem
    /// </summary>
    public class ParamItem : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        #line 13 "..\..\..\..\..\Source\Views\ParamItem.xaml"
        internal System.Windows.Controls.Grid gridBendWidth;
        
        #line default
        #line hidden
        
        
        #line 15 "..\..\..\..\..\Source\Views\ParamItem.xaml"
        internal System.Windows.Controls.CheckBox cbTemp;
        
        #line default
        #line hidden
        
        
        #line 19 "..\..\..\..\..\Source\Views\ParamItem.xaml"
        internal System.Windows.Documents.Run runDisplay;
        
        #line default
        #line hidden
        
        
        #line 20 "..\..\..\..\..\Source\Views\ParamItem.xaml"
        internal System.Windows.Documents.Run runSubscript;
        
        #line default
        #line hidden
        
        
        #line 21 "..\..\..\..\..\Source\Views\ParamItem.xaml"
        internal System.Windows.Documents.Run runSuffix;
        
        #line default
        #line hidden
        
        
        #line 23 "..\..\..\..\..\Source\Views\ParamItem.xaml"
        internal FenbeVel.NumericBox nbValue;
        
        #line default
        #line hidden
        
        
        #line 25 "..\..\..\..\..\Source\Views\ParamItem.xaml"
        internal System.Windows.Controls.TextBlock runUnit;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ParamItem(string display, string unit, object target, string path, string subscript = null)
        {
            this.InitializeComponent();
            runDisplay.Text = display;
            if (subscript != null)
            {
                SetRunText(runSubscript, subscript);
                SetRunText(runSuffix, ")");
            }
            else
            {
                SetRunText(runSubscript, string.Empty);
                SetRunText(runSuffix, string.Empty);
            }
            SetTextBlockText(runUnit, unit);
            System.Windows.Data.Binding e = new System.Windows.Data.Binding(path);
            SetBindingSource(e, target);
            SetBindingMode(e, System.Windows.Data.BindingMode.TwoWay);
            this.nbValue.SetBinding(System.Windows.Controls.TextBox.TextProperty, e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                FocusElement(cbTemp);
            }
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/MaterialChat;component/source/views/paramitem.xaml", System.UriKind.Relative);
            LoadComponentFrom(this, resourceLocater);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            int e = connectionId;
            switch (e) {
            case 1:
                this.gridBendWidth = ((System.Windows.Controls.Grid)(target));
                return;
            case 2:
                this.cbTemp = ((System.Windows.Controls.CheckBox)(target));
                return;
            case 3:
                this.runDisplay = ((System.Windows.Documents.Run)(target));
                return;
            case 4:
                this.runSubscript = ((System.Windows.Documents.Run)(target));
                return;
            case 5:
                this.runSuffix = ((System.Windows.Documents.Run)(target));
                return;
            case 6:
                this.nbValue = ((FenbeVel.NumericBox)(target));
                AddKeyDownHandler(nbValue, new System.Windows.Input.KeyEventHandler(this.TextBox_KeyDown));
                return;
            case 7:
                this.runUnit = ((System.Windows.Controls.TextBlock)(target));
                return;
            }
            this._contentLoaded = true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetRunText(
            object e, 
            object o)
        {
            ((System.Windows.Documents.Run)(e)).Text = ((string)(o));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetTextBlockText(
            object e, 
            object o)
        {
            ((System.Windows.Controls.TextBlock)(e)).Text = ((string)(o));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetBindingSource(
            object e, 
            object o)
        {
            ((System.Windows.Data.Binding)(e)).Source = o;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetBindingMode(
            object e, 
            System.Windows.Data.BindingMode o)
        {
            ((System.Windows.Data.Binding)(e)).Mode = o;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool FocusElement(
            object e)
        {
            return ((System.Windows.UIElement)(e)).Focus();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void LoadComponentFrom(
            object e, 
            object o)
        {
            System.Windows.Application.LoadComponent(e, ((System.Uri)(o)));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AddKeyDownHandler(
            object e, 
            object o)
        {
            ((System.Windows.UIElement)(e)).KeyDown += ((System.Windows.Input.KeyEventHandler)(o));
        }
    }
}

#pragma warning restore 1591
