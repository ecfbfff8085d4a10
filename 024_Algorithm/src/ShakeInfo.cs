/*
 * Holds the editable weighting settings of one whole-body vibration item: a shake type, 23
 * per-frequency weights, an overall weight, a weight type and a display channel. Most setters
 * store the value, raise a change notification, copy it into the shared ShakeAlgParam and report
 * it to the owning ShakeGroup under ShakeID. Group and ShakeParam must therefore be non-null
 * before any of those setters runs. The constructor instead copies every value from the param
 * straight into the backing fields, with no notification, clamping or group call. Changing
 * ShakeType fetches a default weight set from CarOctave and pushes it through the 23 weight
 * setters one by one.
 */
using System;
using System.Windows.Controls;
using ObdeVio;



namespace Algorithm
{
    /// <summary>
    ///  计算全身振动的权重值
    /// </summary>
    public class ShakeInfo : ObdeVio.NotifyPropertyChanged
    {
        #region TreeItem定义

        //立体分析参数
        public ShakeGroup Group { get; set; } 

        private int id;                // 设定全身振动的ID
        private int shakeType;          // 设定全身振动类型
        /// <summary>
        /// Backing fields for FltNum0 to FltNum22. The digit in each name is the index passed to
        /// ShakeParam.UpdateNum and Group.ChangeNum, and the slot read from the default array in
        /// ChangeDefaultNum.
        /// </summary>
        private float fltNum0, fltNum1, fltNum2, fltNum3, fltNum4, fltNum5, fltNum6
            , fltNum7, fltNum8, fltNum9, fltNum10, fltNum11, fltNum12, fltNum13, fltNum14
            , fltNum15, fltNum16, fltNum17, fltNum18, fltNum19, fltNum20, fltNum21, fltNum22;//全身振动各个频点的权重参数
        private float fltWeight;      // 全身振动的权重参数
        /// <summary>
        /// Set to the new shake type inside the ShakeType setter, so the two stay equal after a
        /// type change unless WeightType is set afterwards.
        /// </summary>
        private int weightType;          // 垂直还是水平
        private SignalChannel channel; // 信号的名字

        /// <summary>
        /// 全身振动算法参数
        /// </summary>
        public ShakeAlgParam ShakeParam { get; set; }

        /// <summary>
        /// 设定全身振动的ID
        /// </summary>
        public int ShakeID
        {
            get
            {
                return id;
            }
            set
            {
                // Changing the ID only updates the param copy. No notification is raised and the
                // group is not told, so later ChangeNum and ChangeWeight calls from this item
                // carry the new ID.
                if (!value.Equals(id))
                {
                    id = value;
                    ShakeParam.m_ShakeID = id;
                }
            }
        }

        /// <summary>
        /// 设定全身振动类型
        /// </summary>
        public int ShakeType
        {
            get
            {
                return shakeType;
            }
            set
            {
                // The steps run in a fixed order: notify, copy into the param, align the weight
                // type, tell the group about the new type, and only then reload the default
                // weights. The group therefore sees the type change before the per-frequency
                // ChangeNum calls that follow.
                if (shakeType != value)
                {
                    shakeType = value;
                    OnPropertyChanged("ShakeType");

                    ShakeParam.m_nShakeType = shakeType;
                    // The weight type follows the shake type, together with its backing field and
                    // its notification.
                    weightType = shakeType;
                    // The weight type is set through its field, not the WeightType setter, so
                    // Group.ChangeWeightType is not called on this path.
                    ShakeParam.m_WeightType = weightType;
                    OnPropertyChanged("WeightType");
                    
                    //重置权重值
                    Group.ChangeShakeType(ShakeID, shakeType);
                    // Each default weight that differs from the current one raises its own
                    // notification and ChangeNum call; weights that already match are skipped.
                    ChangeDefaultNum(shakeType);
                }
            }
        }

        /// <summary>
        /// 改变所有频点的权重值
        /// </summary>
        /// <param name="type"></param>
        private void ChangeDefaultNum(int type)
        {
            float[] nums = new float[23];
            CarOctave CarOctave = new CarOctave();
            // The out array is read at indices 0 to 22, so it must hold at least 23 entries or the
            // assignments below throw IndexOutOfRangeException.
            CarOctave.GetDefaultWeightValue(type, out nums);

            // Assignments go through the properties rather than the fields, so each default is
            // clamped to 0..2, rounded to four places, copied into the param and reported to the
            // group like a user edit.
            FltNum0 = nums[0]; FltNum1 = nums[1]; FltNum2 = nums[2]; FltNum3 = nums[3]; FltNum4 = nums[4];
            FltNum5 = nums[5]; FltNum6 = nums[6]; FltNum7 = nums[7]; FltNum8 = nums[8]; FltNum9 = nums[9];
            FltNum10 = nums[10]; FltNum11 = nums[11]; FltNum12 = nums[12]; FltNum13 = nums[13]; FltNum14 = nums[14];
            FltNum15 = nums[15]; FltNum16 = nums[16]; FltNum17 = nums[17]; FltNum18 = nums[18]; FltNum19 = nums[19];
            FltNum20 = nums[20]; FltNum21 = nums[21]; FltNum22 = nums[22];
        }

        /// <summary>
        /// 全身振动中的0.5Hz
        /// </summary>
        public float FltNum0
        {
            get
            {
                return fltNum0;
            }
            set
            {
                // The change test compares the raw incoming value before clamping. For example,
                // with the weight at 2 and an input of 3, the test passes, 3 is clamped back to 2,
                // and the notification and group update still fire.
                if (fltNum0 != value)
                {
                    // Clamping and rounding happen before the field, the param and the group see
                    // the value, so all three hold the same adjusted number.
                    ChekcNumRight(ref value);
                    fltNum0 = value;

                    OnPropertyChanged("FltNum0");

                    // The param is updated before the group call, so it already holds the new
                    // weight when the group is told.
                    ShakeParam.UpdateNum(0, value);
                    
                    // Reading back FltNum0 passes the stored, adjusted value rather than the
                    // caller's original input.
                    Group.ChangeNum(ShakeID, 0, FltNum0);
                }
            }
        }

        /// <summary>
        /// 全身振动中的0.63Hz
        /// </summary>
        public float FltNum1
        {
            get
            {
                return fltNum1;
            }
            set
            {
                // Same sequence as FltNum0, with index 1 for the param and the group.
                if (fltNum1 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum1 = value;
                    OnPropertyChanged("FltNum1");

                    ShakeParam.UpdateNum(1, value);

                    Group.ChangeNum(ShakeID, 1, FltNum1); 
                }
            }
        }

        /// <summary>
        /// 全身振动中的0.8
        /// </summary>
        public float FltNum2
        {
            get
            {
                return fltNum2;
            }
            set
            {
                if (fltNum2 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum2 = value;
                    OnPropertyChanged("FltNum2");

                    ShakeParam.UpdateNum(2, value);

                    Group.ChangeNum(ShakeID, 2, FltNum2);
                }
            }
        }

        /// <summary>
        /// FltNum3 through FltNum22 repeat the FltNum0 sequence. In each, the index passed to
        /// UpdateNum and ChangeNum equals the number in the property name; a mismatch there would
        /// write a weight into the wrong frequency slot.
        /// </summary>
        public float FltNum3
        {
            get
            {
                return fltNum3;
            }
            set
            {
                if (fltNum3 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum3 = value;
                    OnPropertyChanged("FltNum3");

                    ShakeParam.UpdateNum(3, value);
                    Group.ChangeNum(ShakeID, 3, FltNum3);
                }
            }
        }

        public float FltNum4
        {
            get
            {
                return fltNum4;
            }
            set
            {
                if (fltNum4 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum4 = value;
                    OnPropertyChanged("FltNum4");

                    ShakeParam.UpdateNum(4, value);
                    Group.ChangeNum(ShakeID, 4, FltNum4);
                }
            }
        }

        public float FltNum5
        {
            get
            {
                return fltNum5;
            }
            set
            {
                if (fltNum5 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum5 = value;
                    OnPropertyChanged("FltNum5");

                    ShakeParam.UpdateNum(5, value);
                    Group.ChangeNum(ShakeID, 5, FltNum5);
                }
            }
        }

        public float FltNum6
        {
            get
            {
                return fltNum6;
            }
            set
            {
                if (fltNum6 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum6 = value;
                    OnPropertyChanged("FltNum6");

                    ShakeParam.UpdateNum(6, value);
                    Group.ChangeNum(ShakeID, 6, FltNum6);
                }
            }
        }

        public float FltNum7
        {
            get
            {
                return fltNum7;
            }
            set
            {
                if (fltNum7 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum7 = value;
                    OnPropertyChanged("FltNum7");

                    ShakeParam.UpdateNum(7, value);
                    Group.ChangeNum(ShakeID, 7, FltNum7);
                }
            }
        }

        public float FltNum8
        {
            get
            {
                return fltNum8;
            }
            set
            {
                if (fltNum8 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum8 = value;
                    OnPropertyChanged("FltNum8");

                    ShakeParam.UpdateNum(8, value);
                    Group.ChangeNum(ShakeID, 8, FltNum8);
                }
            }
        }

        public float FltNum9
        {
            get
            {
                return fltNum9;
            }
            set
            {
                if (fltNum9 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum9 = value;
                    OnPropertyChanged("FltNum9");

                    ShakeParam.UpdateNum(9, value);
                    Group.ChangeNum(ShakeID, 9, FltNum9);
                }
            }
        }

        public float FltNum10
        {
            get
            {
                return fltNum10;
            }
            set
            {
                if (fltNum10 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum10 = value;
                    OnPropertyChanged("FltNum10");

                    ShakeParam.UpdateNum(10, value);
                    Group.ChangeNum(ShakeID, 10, FltNum10);
                }
            }
        }

        public float FltNum11
        {
            get
            {
                return fltNum11;
            }
            set
            {
                if (fltNum11 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum11 = value;
                    OnPropertyChanged("FltNum11");

                    ShakeParam.UpdateNum(11, value);
                    Group.ChangeNum(ShakeID, 11, FltNum11);
                }
            }
        }

        public float FltNum12
        {
            get
            {
                return fltNum12;
            }
            set
            {
                if (fltNum12 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum12 = value;
                    OnPropertyChanged("FltNum12");

                    ShakeParam.UpdateNum(12, value);
                    Group.ChangeNum(ShakeID, 12, FltNum12);
                }
            }
        }

        public float FltNum13
        {
            get
            {
                return fltNum13;
            }
            set
            {
                if (fltNum13 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum13 = value;
                    OnPropertyChanged("FltNum13");

                    ShakeParam.UpdateNum(13, value);
                    Group.ChangeNum(ShakeID, 13, FltNum13);
                }
            }
        }

        public float FltNum14
        {
            get
            {
                return fltNum14;
            }
            set
            {
                if (fltNum14 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum14 = value;
                    OnPropertyChanged("FltNum14");

                    ShakeParam.UpdateNum(14, value);
                    Group.ChangeNum(ShakeID, 14, FltNum14);
                }
            }
        }

        public float FltNum15
        {
            get
            {
                return fltNum15;
            }
            set
            {
                if (fltNum15 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum15 = value;
                    OnPropertyChanged("FltNum15");

                    ShakeParam.UpdateNum(15, value);
                    Group.ChangeNum(ShakeID, 15, FltNum15);
                }
            }
        }

        public float FltNum16
        {
            get
            {
                return fltNum16;
            }
            set
            {
                if (fltNum16 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum16 = value;
                    OnPropertyChanged("FltNum16");

                    ShakeParam.UpdateNum(16, value);
                    Group.ChangeNum(ShakeID, 16, FltNum16);
                }
            }
        }

        public float FltNum17
        {
            get
            {
                return fltNum17;
            }
            set
            {
                if (fltNum17 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum17 = value;
                    OnPropertyChanged("FltNum17");

                    ShakeParam.UpdateNum(17, value);
                    Group.ChangeNum(ShakeID, 17, FltNum17);
                }
            }
        }

        public float FltNum18
        {
            get
            {
                return fltNum18;
            }
            set
            {
                if (fltNum18 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum18 = value;
                    OnPropertyChanged("FltNum18");

                    ShakeParam.UpdateNum(18, value);
                    Group.ChangeNum(ShakeID, 18, FltNum18);
                }
            }
        }

        public float FltNum19
        {
            get
            {
                return fltNum19;
            }
            set
            {
                if (fltNum19 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum19 = value;
                    OnPropertyChanged("FltNum19");

                    ShakeParam.UpdateNum(19, value);
                    Group.ChangeNum(ShakeID, 19, FltNum19);
                }
            }
        }

        public float FltNum20
        {
            get
            {
                return fltNum20;
            }
            set
            {
                if (fltNum20 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum20 = value;
                    OnPropertyChanged("FltNum20");

                    ShakeParam.UpdateNum(20, value);
                    Group.ChangeNum(ShakeID, 20, FltNum20);
                }
            }
        }

        public float FltNum21
        {
            get
            {
                return fltNum21;
            }
            set
            {
                if (fltNum21 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum21 = value;
                    OnPropertyChanged("FltNum21");

                    ShakeParam.UpdateNum(21, value);
                    Group.ChangeNum(ShakeID, 21, FltNum21);
                }
            }
        }

        /// <summary>
        /// Last weight, index 22, the highest slot ChangeDefaultNum reads.
        /// </summary>
        public float FltNum22
        {
            get
            {
                return fltNum22;
            }
            set
            {
                if (fltNum22 != value)
                {
                    ChekcNumRight(ref value);
                    fltNum22 = value;
                    OnPropertyChanged("FltNum22");

                    ShakeParam.UpdateNum(22, value);
                    Group.ChangeNum(ShakeID, 22, FltNum22);
                }
            }
        }

        /// <summary>
        /// 全身振动的权重参数
        /// </summary>
        public float FltWeight
        {
            get
            {
                return fltWeight;
            }
            set
            {
                // Unlike the per-frequency weights, the overall weight is neither clamped nor
                // rounded; any float the caller supplies is stored, copied into the param and
                // reported as is.
                if (fltWeight != value)
                {
                    fltWeight = value;
                    OnPropertyChanged("FltWeight");

                    ShakeParam.m_fltWeight = FltWeight;

                    Group.ChangeWeight(ShakeID, FltWeight);
                }
            }
        }

        /// <summary>
        /// 权重类型
        /// </summary>
        public int WeightType
        {
            get
            {
                return weightType;
            }
            set
            {
                // Setting WeightType directly reports it to the group through ChangeWeightType,
                // whereas the ShakeType setter changes the same field without that call.
                if (weightType != value)
                {
                    weightType = value;
                    OnPropertyChanged("WeightType");

                    ShakeParam.m_WeightType = weightType;

                    Group.ChangeWeightType(ShakeID, WeightType);
                }
            }
        }


        /// <summary>
        /// 检测数值的正确性
        /// </summary>
        private void ChekcNumRight(ref float value)
        {
            // Clamps to the range 0 to 2, then rounds to four decimal places: -0.5 becomes 0, 2.7
            // becomes 2 and 1.234567 becomes 1.2346.
            if (value < 0)
                value = 0;
            if (value > 2)
                value = 2;

            // Math.Round works on the value widened to double and uses its default to-even rule
            // for midpoints before the result is narrowed back to float.
            value = (float)Math.Round(value, 4);
        }

        /// <summary>
        /// 设置信号的通道名
        /// </summary>
        public SignalChannel Channel
        {
            get
            {
                return channel;
            }
            set
            {
                // SignalChannel does not overload the inequality operator, so this compares
                // references; a different instance with the same name and signal still counts as a
                // change. The channel is kept only here and is not copied into ShakeParam or sent
                // to the group.
                if (value != channel)
                {
                    channel = value;
                    OnPropertyChanged("Channel");
                }
            }
        }

        /// <summary>
        /// Defaults to true, so a new item is shown until the flag is set otherwise.
        /// </summary>
        private bool isShow = true;
        /// <summary>
        /// 立体分析中是否显示该项
        /// </summary>
        public bool IsShow
        {
            get
            {
                return this.isShow;
            }
            set
            {
                // Stored without a change notification, so a bound view is not told when the flag
                // changes.
                this.isShow = value;
            }
        }

        //是否输出
        public bool OutPutting { get; set; }

        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public ShakeInfo(ShakeGroup group, ShakeAlgParam param)
        {
            // Group and ShakeParam are assigned first because every notifying setter dereferences
            // both. The remaining values go to the backing fields, bypassing the setters, so
            // loading raises no notifications, sends nothing to the group and does not clamp
            // weights that lie outside 0 to 2.
            this.Group = group;

            ShakeParam = param; 
            id = param.m_ShakeID;
            shakeType = param.m_nShakeType;
            fltNum0 = param.m_fltNum0;
            fltNum1 = param.m_fltNum1;
            fltNum2 = param.m_fltNum2;
            fltNum3 = param.m_fltNum3;
            fltNum4 = param.m_fltNum4;
            fltNum5 = param.m_fltNum5;
            fltNum6 = param.m_fltNum6;
            fltNum7 = param.m_fltNum7;
            fltNum8 = param.m_fltNum8;
            fltNum9 = param.m_fltNum9;
            fltNum10 = param.m_fltNum10;
            fltNum11 = param.m_fltNum11;
            fltNum12 = param.m_fltNum12;
            fltNum13 = param.m_fltNum13;
            fltNum14 = param.m_fltNum14;
            fltNum15 = param.m_fltNum15;
            fltNum16 = param.m_fltNum16;
            fltNum17 = param.m_fltNum17;
            fltNum18 = param.m_fltNum18;
            fltNum19 = param.m_fltNum19;
            fltNum20 = param.m_fltNum20;
            fltNum21 = param.m_fltNum21;
            fltNum22 = param.m_fltNum22;
            fltWeight = param.m_fltWeight;
            // Channel is left null and OutPutting false here; neither is read from the param.
            weightType = param.m_WeightType;
        }

    }
}
