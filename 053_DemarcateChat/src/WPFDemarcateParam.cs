/*
 * Holds one set of calibration settings (step type and value, journey type, cycle count and point
 * count) together with per-row data such as results, serial numbers and calibration state. Only
 * fltResult and DemarcateState raise property-change notifications, and setting DemarcateState
 * also raises DemarcateStateChange with this object. The constructor fills in defaults, and Clone
 * makes a shallow copy.
 */
using System;
using ObdeVio;

namespace DemarcateChat
{
    /// <summary>
    /// 采集参数
    /// </summary>
    public class WPFDemarcateParam:NotifyPropertyChanged
    {

        #region 公共静态变量定义
        /// <summary>
        /// 标准值
        /// </summary>
        public static string StandardValue = MultiLanguage.GetText(17744);

        /// <summary>
        /// 当前示值
        /// </summary>
        public static string ShiZhi = MultiLanguage.GetText(17745);
        #endregion

        #region 公共常量定义
        /// <summary>
        /// 等间隔采值(默认)
        /// </summary>
        public const int SameStep = 0;

        /// <summary>
        /// 非等间隔采值
        /// </summary>
        public const int NotSameStep = 1;
        #endregion

        #region 属性定义
        /// <summary>
        /// 步骤类型
        /// <para>取值范围：WPFDemarcateParam.SameStep,WPFDemarcateParam.NotSameStep</para>
        /// </summary>
        public int StepType { get; set; }

        /// <summary>
        /// 步骤值
        /// </summary>
        public float StepValue { get; set; }

        /// <summary>
        /// 旅程类型
        /// <para>取值范围：(0:上程)(1:上共下)(2:上下同程)(3:升降沿)</para>
        /// </summary>
        public int JourneyType { get; set; }

        /// <summary>
        /// 周期数
        /// </summary>
        public int CycleCount { get; set; }

        /// <summary>
        /// 采界点数
        /// </summary>
        public int StandardPointCount { get; set; }

        /// <summary>
        /// 下拉中要显示的旅程类型的字符串集
        /// </summary>
        public string JourneyTypeStr { get; set; }

        /// <summary>
        /// 点数
        /// </summary>
        public int PointIndex { get; set; }

        /// <summary>
        /// 显示的步长或者是示值
        /// </summary>
        public string BuChangeOrShiZhi { get; set; }

        /// <summary>
        /// 当前排序进行二次多项式拟合时的二次多项式的值
        /// </summary>
        public int Rank { get; set; }

        /// <summary>
        /// 历程是否为线性
        /// </summary>
        public bool IsLine { get; set; }

        /// <summary>
        /// The constructor starts this as an empty array, not null; entries are nullable floats.
        /// </summary>
        private float?[] _fltResult;
        /// <summary>
        /// 新值
        /// </summary>
        public float?[] fltResult
        {
            get { return _fltResult; }
            set
            {
                _fltResult = value;
                OnPropertyChanged("fltResult");
            }
        }

        /// <summary>
        /// 序列号编号集
        /// </summary>
        public string[] SerialNums { get; set; }

        private DemarcateState _DemarcateState;
        /// <summary>
        /// 采值状态
        /// </summary>
        public DemarcateState DemarcateState
        {
            get { return _DemarcateState; }
            set
            {
                _DemarcateState = value;
                this.OnPropertyChanged("DemarcateState");
                // Raised on every assignment, even when the value is unchanged, and always after
                // the property-change notification.
                if (DemarcateStateChange != null)
                {
                    this.DemarcateStateChange(this);
                }
            }
        }

        /// <summary>
        /// 是否启用单组采值
        /// </summary>
        public bool IsDemarcateCurrentEnable 
        {
            get
            {
                bool flag = false;
                // True only for the row whose label is the localized current-value string and that
                // is not being calibrated; the value is worked out on each read, and no
                // notification is raised for it.
                if (this.BuChangeOrShiZhi == WPFDemarcateParam.ShiZhi && this.DemarcateState!= DemarcateState.Demarcating)
                {
                    flag = true;
                }
                return flag;
            }
        }
        #endregion

        #region 公共事件定义
        /// <summary>
        /// 状态改变事件
        /// </summary>
        public event Action<WPFDemarcateParam> DemarcateStateChange;
        #endregion

        #region 构造函数
        /// <summary>
        /// Defaults: equal steps of 10, journey type 0 with one cycle, four points, rank 2, linear.
        /// </summary>
        public WPFDemarcateParam()
        {
            this.StepType = WPFDemarcateParam.SameStep;
            this.StepValue = 10.0f;
            this.JourneyType = 0;
            this.CycleCount = 1;
            this.StandardPointCount = 4;
            this.Rank = 2;
            this.IsLine = true;
            this.fltResult = new float?[0];
            // Assigned through the property, so the notification runs; no handler can be attached
            // yet, so DemarcateStateChange is not raised.
            this.DemarcateState = DemarcateState.NoDemarcate;
        }
        #endregion

        #region 公共方法定义
        /// <summary>
        /// 获取克隆对象
        /// </summary>
        public WPFDemarcateParam Clone()
        {
            // MemberwiseClone copies field by field, so the fltResult and SerialNums arrays are
            // shared with the original, and the copied DemarcateStateChange delegate makes the
            // clone raise the same handlers.
            return this.MemberwiseClone() as WPFDemarcateParam;
        }

        #endregion
    }
}
