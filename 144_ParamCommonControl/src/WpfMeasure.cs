/*
 * Pairs a measure type number with its display name for WPF lists. The public constructor looks
 * the name up through IniCfgQuery. GetAllSelectMeasure builds an "all types" entry with type -1
 * and a localized label. OnPropertyChanged raises PropertyChanged for whatever property name is
 * passed in.
 */
using System.ComponentModel;
using Channel;
using ObdeVio;

namespace ParamCommonControl
{
    internal class WpfMeasure : INotifyPropertyChanged
    {
        #region 成员

        /// <summary>
        /// The marker value -1 stands for "all measure types" and is used by GetAllSelectMeasure.
        /// </summary>
        public const int AllMeasureType = -1;

        public static readonly string ALLSTR;

        /// <summary>
        /// 当前的数值。
        /// </summary>
        private int _MeasureType;

        #endregion

        #region 构造函数

        /// <summary>
        /// 初始化<see cref="WpfMeasure"/>类的新实例。
        /// </summary>
        static WpfMeasure()
        {
            // Text 1781 is read once when the type is first used, so a later language change does
            // not update ALLSTR.
            ALLSTR = MultiLanguage.GetText(1781);
        }

        /// <summary>
        /// 初始化<see cref="WpfMeasure"/>类的新实例。
        /// </summary>
        private WpfMeasure()
        {
        }

        public WpfMeasure(int measureType)
        {
            _MeasureType = measureType;
            // The name is resolved once here; changing the type later is not possible because
            // _MeasureType has no setter.
            MeasureName = IniCfgQuery.GetMeasureTypeName(measureType);
        }

        #endregion

        #region 属性

        /// <summary>
        /// 当前的数值。
        /// </summary>
        public int MeasureType => _MeasureType;

        public string MeasureName { get; set; }

        /// <summary>
        /// 获取选择全部测量类型
        /// </summary>
        /// <returns></returns>
        public static WpfMeasure GetAllSelectMeasure()
        {
            // Uses the private constructor, which skips the IniCfgQuery name lookup, and sets the
            // private field directly from inside the class.
            return new WpfMeasure {_MeasureType = AllMeasureType, MeasureName = ALLSTR};
        }

        #endregion

        #region 事件

        /// <summary>
        /// 向界面更新数据使用的消息
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers nothing is raised. Setting MeasureName does not call this
            // method.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
