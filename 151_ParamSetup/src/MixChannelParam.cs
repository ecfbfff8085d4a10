/*
 * Four view-model classes wrap the parameter objects of different 28000-series channel kinds, so
 * WPF views can bind to them and to their drop-down choices. Each class is built by a static
 * factory. The factory stores the channel info, picks the matching parameter list by channel id
 * and calls RefreshParam, which copies values from the channel's parameter object into properties
 * that raise change notifications. InitItems is called separately and fills the drop-down lists by
 * splitting pipe-delimited strings from that parameter list. WpfChannel28144I extends
 * WpfChannel28144V, reusing its bridge-balance properties and lists while adding strain-gauge
 * values.
 */
using System;
using System.Collections.Generic;
using Channel;

namespace ParamSetup
{
    /// <summary>
    /// Exposes the IEPE and input-configuration settings of a 28314I channel as bindable strings,
    /// with item lists that offer the allowed values.
    /// </summary>
    public class WpfChannel28314I : WpfBaseChannelInfo
    {
        private string _IEPE;
        private string _InputConfig;

        /// <summary>
        /// Like every property in this file, the setter raises OnPropertyChanged only when the new
        /// value differs, so assigning the same value again, for example during a repeated
        /// RefreshParam, sends no notification.
        /// </summary>
        public string IEPE
        {
            get
            {
                return this._IEPE;
            }
            set
            {
                if (this._IEPE != value)
                {
                    this._IEPE = value;
                    this.OnPropertyChanged("IEPE");
                }
            }
        }
        public string InputConfig
        {
            get
            {
                return this._InputConfig;
            }
            set
            {
                if (this._InputConfig != value)
                {
                    this._InputConfig = value;
                    this.OnPropertyChanged("InputConfig");
                }
            }
        }
        /// <summary>
        /// IEPE下拉列表值
        /// </summary>
        public List<string> IEPEItems { get; set; }
        /// <summary>
        /// 输入配置下拉列表值
        /// </summary>
        public List<string> InputConfigItems { get; set; }

        /// <summary>
        /// The item lists are created empty here so bindings never see null; they are filled only
        /// when InitItems runs.
        /// </summary>
        public WpfChannel28314I()
        {
            this.IEPEItems = new List<string>();
            this.InputConfigItems = new List<string>();
        }

        public override void InitItems()
        {
            // The base lists are filled first; the early return below skips only this class's
            // lists when no parameter list matched the channel id.
            base.InitItems();
            if (this.m_ChannelParamList28000 == null)
            {
                return;
            }
            // Clearing first lets InitItems be called repeatedly without duplicating entries.
            this.IEPEItems.Clear();
            // Split keeps empty entries, so "A|B" gives two items, "A||B" gives three with an
            // empty middle item, and an empty string gives one empty item.
            string[] splitIEPE_List = (this.m_ChannelParamList28000.m_strIEPEList).Split(new char[] { '|' });
            for (int i = 0; i < splitIEPE_List.Length; ++i)
            {
                string s = splitIEPE_List[i];
                this.IEPEItems.Add(s);
            }
            this.InputConfigItems.Clear();
            string[] splitInputConfig_List = (this.m_ChannelParamList28000.m_strInputConfigList).Split(new char[] { '|' });
            for (int i = 0; i < splitInputConfig_List.Length; ++i)
            {
                string s = splitInputConfig_List[i];
                this.InputConfigItems.Add(s);
            }
        }

        public static WpfChannel28314I CreateWpfBaseChannelInfo(ChannelInfo28000 chn, List<ChannelParamList28000> _ChannelParamList)
        {
            WpfChannel28314I wpf = new WpfChannel28314I();
            wpf.ChannelType = ObdeVio.MultiLanguage.GetText(52539);
            wpf.m_ChannelInfo28000 = chn;
            // List.Find returns the first entry whose channel id matches, or null when none does;
            // a null here makes InitItems skip this class's lists.
            wpf.m_ChannelParamList28000 = _ChannelParamList.Find(F => F.m_nChnID == chn.m_nChnID);
            // Values are loaded immediately, but the factory does not call InitItems, so the item
            // lists stay empty until a caller invokes it.
            wpf.RefreshParam();
            return wpf;
        }

        public override void RefreshParam()
        {
            base.RefreshParam();

            // The as cast yields null if the channel's parameter object is not a
            // ChannelParam28314I, so the reads below require the channel info to hold that type or
            // a subclass of it.
            Channel.ChannelParam28314I I = this.m_ChannelInfo28000.m_pChannelParam as Channel.ChannelParam28314I;
            // The numeric IEPE value is turned into text with ToString so it can bind alongside
            // the string item list.
            this.IEPE = I.m_fltIEPE.ToString();
            this.InputConfig = I.m_strInputConfig;

        }
    }

    /// <summary>
    /// 28314C通道类型临时类
    /// </summary>
    public class WpfChannel28314C : WpfBaseChannelInfo
    {
        /// <summary>
        /// Backing fields for the charge-range and charge-reset settings of a 28314C channel; only
        /// CHGCONV has a drop-down list, while ChargeReset is copied as a plain string.
        /// </summary>
        private string _CHGCONV;
        private string _ChargeReset;
        /// <summary>
        /// 电荷量程
        /// </summary>
        public string CHGCONV
        {
            get
            {
                return this._CHGCONV;
            }
            set
            {
                if (this._CHGCONV != value)
                {
                    this._CHGCONV = value;
                    this.OnPropertyChanged("CHGCONV");
                }
            }
        }
        /// <summary>
        /// 电荷清零
        /// </summary>
        public string ChargeReset
        {
            get
            {
                return this._ChargeReset;
            }
            set
            {
                if (this._ChargeReset != value)
                {
                    this._ChargeReset = value;
                    this.OnPropertyChanged("ChargeReset");
                }
            }
        }
        /// <summary>
        /// CHGCONV下拉列表值
        /// </summary>
        public List<string> CHGCONVItems { get; set; }

        public WpfChannel28314C()
        {
            this.CHGCONVItems = new List<string>();
        }

        /// <summary>
        /// Same clear-and-split pattern as the 28314I class, applied to the single CHGCONV list.
        /// </summary>
        public override void InitItems()
        {
            base.InitItems();
            if (this.m_ChannelParamList28000 == null)
            {
                return;
            }
            this.CHGCONVItems.Clear();
            string[] splitCHGCONV_List = (this.m_ChannelParamList28000.m_strCHGCONVList).Split(new char[] { '|' });
            for (int i = 0; i < splitCHGCONV_List.Length; ++i)
            {
                string s = splitCHGCONV_List[i];
                this.CHGCONVItems.Add(s);
            }

        }
        /// <summary>
        /// Mirrors the 28314I factory: label lookup, parameter-list match by channel id, then an
        /// immediate RefreshParam without InitItems.
        /// </summary>
        public static WpfChannel28314C CreateWpfBaseChannelInfo(ChannelInfo28000 chn, List<ChannelParamList28000> _ChannelParamList)
        {
            WpfChannel28314C wpf = new WpfChannel28314C();
            wpf.ChannelType = ObdeVio.MultiLanguage.GetText(52538);
            wpf.m_ChannelInfo28000 = chn;
            wpf.m_ChannelParamList28000 = _ChannelParamList.Find(F => F.m_nChnID == chn.m_nChnID);
            wpf.RefreshParam();
            return wpf;
        }

        public override void RefreshParam()
        {
            base.RefreshParam();

            // Requires m_pChannelParam to be a ChannelParam28314C; the numeric charge range is
            // converted to text while the reset setting is copied as is.
            Channel.ChannelParam28314C C = this.m_ChannelInfo28000.m_pChannelParam as Channel.ChannelParam28314C;
            this.CHGCONV = C.m_fltCHGCONV.ToString();
            this.ChargeReset = C.m_strChargeReset;

        }
    }
    /// <summary>
    /// 桥式电压调理28144V
    /// </summary>
    public class WpfChannel28144V : WpfBaseChannelInfo
    {
        /// <summary>
        /// Unlike the 28314 classes, excitation and balance value are held as float, so bindings
        /// receive numbers rather than text.
        /// </summary>
        private float _EXC;
        private string _BalMode;
        private string _SupOrBalRange;
        private float _SupOrBalValue;
        /// <summary>
        /// 激励电压(1,2)
        /// </summary>
        public float EXC
        {
            get
            {
                return this._EXC;
            }
            set
            {
                // Float inequality is exact; a NaN value compares unequal to itself, so assigning
                // NaN raises the notification every time.
                if (this._EXC != value)
                {
                    this._EXC = value;
                    this.OnPropertyChanged("EXC");
                }
            }
        }
        /// <summary>
        /// 桥路平衡模式(3)
        /// </summary>
        public string BalMode
        {
            get
            {
                return this._BalMode;
            }
            set
            {
                if (this._BalMode != value)
                {
                    this._BalMode = value;
                    this.OnPropertyChanged("BalMode");
                }
            }
        }
        /// <summary>
        /// 平衡范围(4) 20%FS/50%
        /// </summary>
        public string SupOrBalRange
        {
            get
            {
                return this._SupOrBalRange;
            }
            set
            {
                if (this._SupOrBalRange != value)
                {
                    this._SupOrBalRange = value;
                    this.OnPropertyChanged("SupOrBalRange");
                }
            }
        }
        /// <summary>
        /// 数字平衡值(5)/手动平衡电压
        /// </summary>
        public float SupOrBalValue
        {
            get
            {
                return this._SupOrBalValue;
            }
            set
            {
                if (this._SupOrBalValue != value)
                {
                    this._SupOrBalValue = value;
                    this.OnPropertyChanged("SupOrBalValue");
                }
            }
        }
        /// <summary>
        /// 桥路平衡模式下拉列表值
        /// </summary>
        public List<string> BalModeItems { get; set; }
        /// <summary>
        /// 平衡范围下拉列表值
        /// </summary>
        public List<string> BalRangeItems { get; set; }
        /// <summary>
        /// 手动平衡电压范围下拉列表值
        /// </summary>
        public List<string> SupRangeItems { get; set; }
        public WpfChannel28144V()
        {
            this.BalModeItems = new List<string>();
            this.BalRangeItems = new List<string>();
            this.SupRangeItems = new List<string>();
        }

        /// <summary>
        /// Fills the balance-mode, balance-range and supply-range lists in that order, clearing
        /// each one first; WpfChannel28144I inherits this method and so gets the same lists.
        /// </summary>
        public override void InitItems()
        {
            base.InitItems();
            if (this.m_ChannelParamList28000 == null)
            {
                return;
            }
            this.BalModeItems.Clear();
            string[] splitBalMode_List = (this.m_ChannelParamList28000.m_strBalModeList).Split(new char[] { '|' });
            for (int i = 0; i < splitBalMode_List.Length; ++i)
            {
                string s = splitBalMode_List[i];
                this.BalModeItems.Add(s);
            }
            this.BalRangeItems.Clear();
            string[] splitBalRange_List = (this.m_ChannelParamList28000.m_strBalRangeList).Split(new char[] { '|' });
            for (int i = 0; i < splitBalRange_List.Length; ++i)
            {
                string s = splitBalRange_List[i];
                this.BalRangeItems.Add(s);
            }

            this.SupRangeItems.Clear();
            string[] splitSupRange_List = (this.m_ChannelParamList28000.m_strSupRangeList).Split(new char[] { '|' });
            for (int i = 0; i < splitSupRange_List.Length; ++i)
            {
                string s = splitSupRange_List[i];
                this.SupRangeItems.Add(s);
            }

        }
        public static WpfChannel28144V CreateWpfBaseChannelInfo(ChannelInfo28000 chn, List<ChannelParamList28000> _ChannelParamList)
        {
            WpfChannel28144V wpf = new WpfChannel28144V();
           
            wpf.ChannelType = ObdeVio.MultiLanguage.GetText(52537);
            wpf.m_ChannelInfo28000 = chn;
            wpf.m_ChannelParamList28000 = _ChannelParamList.Find(F => F.m_nChnID == chn.m_nChnID);
            wpf.RefreshParam();
            return wpf;
        }

        public override void RefreshParam()
        {
            base.RefreshParam();
            // Requires a ChannelParam28144V, or a subclass of it, as the channel's parameter
            // object; WpfChannel28144I reaches this code through base.RefreshParam, so its
            // parameter object must pass this cast as well.
            Channel.ChannelParam28144V V = this.m_ChannelInfo28000.m_pChannelParam as Channel.ChannelParam28144V;
            this.BalMode = V.m_strBalMode;
            this.SupOrBalRange = V.m_strSupOrBalRange;
            this.SupOrBalValue = V.m_fltSupOrBalValue;
            this.EXC = V.m_fltEXC;

        }
    }

    /// <summary>
    /// 桥式应变28144I
    /// </summary>
    public class WpfChannel28144I : WpfChannel28144V
    {
        /// <summary>
        /// Strain-gauge settings added on top of the inherited bridge-balance properties and
        /// drop-down lists.
        /// </summary>
        private float _GageRes;
        private float _GageFactor;
        private float _Modulus;
        private float _ActualVoltage;
        private float _LoopRes;
        /// <summary>
        /// 应变片阻值
        /// </summary>
        public float GageRes
        {
            get
            {
                return this._GageRes;
            }
            set
            {
                if (this._GageRes != value)
                {
                    this._GageRes = value;
                    this.OnPropertyChanged("GageRes");
                }
            }
        }
        /// <summary>
        /// 应变片灵敏度系数
        /// </summary>
        public float GageFactor
        {
            get
            {
                return this._GageFactor;
            }
            set
            {
                if (this._GageFactor != value)
                {
                    this._GageFactor = value;
                    this.OnPropertyChanged("GageFactor");
                }
            }
        }
        /// <summary>
        /// 剪切模量
        /// </summary>
        public float Modulus
        {
            get
            {
                return this._Modulus;
            }
            set
            {
                if (this._Modulus != value)
                {
                    this._Modulus = value;
                    this.OnPropertyChanged("Modulus");
                }
            }
        }
        /// <summary>
        /// 实际电压AV11
        /// </summary>
        public float ActualVoltage
        {
            get
            {
                return this._ActualVoltage;
            }
            set
            {
                if (this._ActualVoltage != value)
                {
                    this._ActualVoltage = value;
                    this.OnPropertyChanged("ActualVoltage");
                }
            }
        }
        /// <summary>
        /// 桥路电阻
        /// </summary>
        public float LoopRes
        {
            get
            {
                return this._LoopRes;
            }
            set
            {
                if (this._LoopRes != value)
                {
                    this._LoopRes = value;
                    this.OnPropertyChanged("LoopRes");
                }
            }
        }
        /// <summary>
        /// Named differently from the other factories but follows the same steps; the object is
        /// created as WpfChannel28144I, so the virtual RefreshParam call runs the 28144V refresh
        /// first and then this class's reads.
        /// </summary>
        public static WpfChannel28144I CreateWpfChannel28144I(ChannelInfo28000 chn, List<ChannelParamList28000> _ChannelParamList)
        {
            WpfChannel28144I wpf = new WpfChannel28144I();
            wpf.ChannelType = ObdeVio.MultiLanguage.GetText(52536);
            wpf.m_ChannelInfo28000 = chn;
            wpf.m_ChannelParamList28000 = _ChannelParamList.Find(F => F.m_nChnID == chn.m_nChnID);
            wpf.RefreshParam();
            return wpf;
        }

        public override void RefreshParam()
        {
            // The 28144V refresh sets BalMode, SupOrBalRange, SupOrBalValue and EXC from the same
            // parameter object, read as a ChannelParam28144V.
            base.RefreshParam();
           
            Channel.ChannelParam28144I I = this.m_ChannelInfo28000.m_pChannelParam as Channel.ChannelParam28144I;
            this.GageFactor = I.m_fltGageFactor;
            this.GageRes = I.m_fltGageRes;
            this.Modulus = I.m_fltModulus;
            // EXC and SupOrBalValue are assigned again here; because the setters compare first, no
            // second notification fires when the values match what the base step just set.
            this.EXC = I.m_fltEXC;
            this.SupOrBalValue = I.m_fltSupOrBalValue;
            this.ActualVoltage = I.m_fltActualVoltage;
            this.LoopRes = I.m_fltLoopRes;
        }
    }
}
