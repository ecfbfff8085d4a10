namespace ViewControl.Properties {
    using System.Drawing;

    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        private static System.Drawing.Icon _BlowCheckedIcon;

        private static System.Drawing.Icon _BlowUnCheckedIcon;

        private static System.Drawing.Icon _CloseCheckedIcon;

        private static System.Drawing.Icon _CloseUnCheckedIcon;

        private static System.Drawing.Icon _RevertCheckedIcon;

        private static System.Drawing.Icon _RevertUnCheckedIcon;

        private static System.Drawing.Icon _FrontCheckedIcon;

        private static System.Drawing.Icon _FrontUnCheckedIcon;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ViewControl.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   使用此强类型资源类，为所有资源查找重写当前线程的 CurrentUICulture
        ///   属性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap BlowChecked {
            get {
                object obj = ResourceManager.GetObject("BlowChecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon BlowCheckedIcon {
            get {
                if (_BlowCheckedIcon == null)
                {
                    var handle = BlowChecked.GetHicon();
                    Icon ico = Icon.FromHandle(handle);
                    _BlowCheckedIcon = ico;
                }
                return _BlowCheckedIcon;
            }
        }

        internal static System.Drawing.Bitmap BlowUnChecked {
            get {
                object obj = ResourceManager.GetObject("BlowUnChecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon BlowUnCheckedIcon {
            get {
                if (_BlowUnCheckedIcon == null)
                {
                    var handle = BlowUnChecked.GetHicon();
                    Icon ico = Icon.FromHandle(handle);
                    _BlowUnCheckedIcon = ico;
                }
                return _BlowUnCheckedIcon;
            }
        }

        internal static System.Drawing.Bitmap CloseChecked {
            get {
                object obj = ResourceManager.GetObject("CloseChecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon CloseCheckedIcon {
            get {
                if (_CloseCheckedIcon == null)
                {
                    var handle = CloseChecked.GetHicon();
                    Icon ico = Icon.FromHandle(handle);
                    _CloseCheckedIcon = ico;
                }
                return _CloseCheckedIcon;
            }
        }

        internal static System.Drawing.Bitmap CloseUnChecked {
            get {
                object obj = ResourceManager.GetObject("CloseUnChecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon CloseUnCheckedIcon {
            get {
                if (_CloseUnCheckedIcon == null)
                {
                    var handle = CloseUnChecked.GetHicon();
                    Icon ico = Icon.FromHandle(handle);
                    _CloseUnCheckedIcon = ico;
                }
                return _CloseUnCheckedIcon;
            }
        }

        internal static System.Drawing.Bitmap RevertChecked {
            get {
                object obj = ResourceManager.GetObject("RevertChecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon RevertCheckedIcon {
            get {
                if (_RevertCheckedIcon == null)
                {
                    var handle = RevertChecked.GetHicon();
                    Icon ico = Icon.FromHandle(handle);
                    _RevertCheckedIcon = ico;
                }
                return _RevertCheckedIcon;
            }
        }

        internal static System.Drawing.Bitmap RevertUnChecked {
            get {
                object obj = ResourceManager.GetObject("RevertUnChecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon RevertUnCheckedIcon {
            get {
                if (_RevertUnCheckedIcon == null)
                {
                    var handle = RevertUnChecked.GetHicon();
                    Icon ico = Icon.FromHandle(handle);
                    _RevertUnCheckedIcon = ico;
                }
                return _RevertUnCheckedIcon;
            }
        }

        internal static System.Drawing.Bitmap FrontChecked {
            get {
                object obj = ResourceManager.GetObject("FrontChecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon FrontCheckedIcon {
            get {
                if (_FrontCheckedIcon == null)
                {
                    var handle = FrontChecked.GetHicon();
                    Icon ico = Icon.FromHandle(handle);
                    _FrontCheckedIcon = ico;
                }
                return _FrontCheckedIcon;
            }
        }

        internal static System.Drawing.Bitmap FrontUnChecked {
            get {
                object obj = ResourceManager.GetObject("FrontUnChecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon FrontUnCheckedIcon {
            get {
                if (_FrontUnCheckedIcon == null)
                {
                    var handle = FrontUnChecked.GetHicon();
                    Icon ico = Icon.FromHandle(handle);
                    _FrontUnCheckedIcon = ico;
                }
                return _FrontUnCheckedIcon;
            }
        }
    }
}
