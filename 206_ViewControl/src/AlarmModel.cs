/*
 * Holds up to two upper and two lower alarm thresholds, each with an enable flag and a fill brush,
 * plus a brush for values inside every enabled limit. GetBrush and GetIsAlarm both classify a
 * value through GetAlamEnum, which tests enabled upper levels before lower ones and returns on the
 * first match. CopyData duplicates another model with cloned brushes. SaveLayOut and LoadLayOut
 * store and restore the same fields under an AlarmModel XML child, writing each brush as an ARGB
 * integer and rebuilding it as a new SolidBrush on load.
 */
using System;
using System.Drawing;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// Classification returned by GetAlamEnum; Non means no enabled threshold was crossed, and
    /// GetBrush maps each other value to its own brush field.
    /// </summary>
    enum AlamEnum
    {
        Non, UpAlarm1, UpAlarm2, LowAlarm1, LowAlarm2
    }
    public class AlarmModel
    {
        /// <summary>
        /// Level 1 upper settings: the flag enables the threshold, and a value strictly above
        /// UpValue1 selects BrushForUpValue1. Defaults are off, 1000 and red.
        /// </summary>
        public bool UpAlarm1;
        public double UpValue1;
        public SolidBrush BrushForUpValue1;

        /// <summary>
        /// Level 2 upper settings, default off, 500 and orange; with the defaults it is the inner
        /// upper limit, crossed before level 1.
        /// </summary>
        public bool UpAlarm2;
        public double UpValue2;
        public SolidBrush BrushForUpValue2;

        /// <summary>
        /// Returned for any value that GetAlamEnum classifies as Non; default lime.
        /// </summary>
        public SolidBrush BrushForNomalValue;

        /// <summary>
        /// Lower levels mirror the upper ones with strict less-than tests; defaults are -500 orange
        /// for level 2 and -1000 red for level 1.
        /// </summary>
        public bool LowAlarm2;
        public double LowValue2;
        public SolidBrush BrushForLowValue2;

        public bool LowAlarm1;
        public double LowValue1;
        public SolidBrush BrushForLowValue1;
        /// <summary>
        /// 存储和读取时使用的字符串
        /// </summary>
        private const string Xml_AlarmModel = "AlarmModel";
        /// <summary>
        /// SaveLayOut writes under these child names and LoadLayOut looks up the same names, so a
        /// saved value is only read back while both use the same name.
        /// </summary>
        private const string Xml_UpAlarm1 = "UpAlarm1";
        private const string Xml_UpValue1 = "UpValue1";
        private const string Xml_BrushForUpValue1 = "BrushForUpValue1";
        private const string Xml_UpAlarm2 = "UpAlarm2";
        private const string Xml_UpValue2 = "UpValue2";
        private const string Xml_BrushForUpValue2 = "BrushForUpValue2";
        private const string Xml_BrushForNomalValue = "BrushForNomalValue";
        private const string Xml_LowAlarm2 = "LowAlarm2";
        private const string Xml_LowValue2 = "LowValue2";
        private const string Xml_BrushForLowValue2 = "BrushForLowValue2";
        private const string Xml_LowAlarm1 = "LowAlarm1";
        private const string Xml_LowValue1 = "LowValue1";
        private const string Xml_BrushForLowValue1 = "BrushForLowValue1";

        /// <summary>
        /// 检查是否超上限报警
        /// </summary>
        public bool IsUpAlarm
        {
            get
            {
                // Only the enable flags are read, so this is true whenever either upper level is
                // switched on, whatever the current value.
                return this.UpAlarm1 || this.UpAlarm2;
            }
        }

        /// <summary>
        /// 检查是否超下限报警
        /// </summary>
        public bool IsLowAlarm
        {
            get
            {
                return this.LowAlarm1 || this.LowAlarm2;
            }
        }
         
        /// <summary>
        /// 获取上限报警的最小值
        /// </summary>
        public double UpAlarmMinValue
        {
            get
            {
                // With both levels on, the smaller threshold is where an upper alarm first starts:
                // defaults 1000 and 500 give 500. With neither enabled it returns 0.
                if (UpAlarm1 && UpAlarm2)
                {
                    return Math.Min(UpValue1, UpValue2);
                }
                else if (UpAlarm1 && !UpAlarm2)
                {
                    return UpValue1;
                }
                else if (!UpAlarm1 && UpAlarm2)
                {
                    return UpValue2;
                }
                return 0;
            }
        }


        /// <summary>
        /// 获取下限报警的最大值
        /// </summary>
        public double LowAlarmMaxValue
        {
            get
            {
                // Mirror of UpAlarmMinValue: the larger enabled lower threshold, where a lower
                // alarm first starts; defaults -1000 and -500 give -500, and 0 when neither is
                // enabled.
                if (LowAlarm1 && LowAlarm2)
                {
                    return Math.Max(LowValue1, LowValue2);
                }
                else if (LowAlarm1 && !LowAlarm2)
                {
                    return LowValue1;
                }
                else if (!LowAlarm1 && LowAlarm2)
                {
                    return LowValue2;
                }
                return 0;
            }
        }
        
        public AlarmModel()
        {
            this.UpAlarm1 = false;
            this.UpValue1 = 1000;
            this.BrushForUpValue1 = new SolidBrush(Color.Red);

            this.UpAlarm2 = false;
            this.UpValue2 = 500;
            this.BrushForUpValue2 = new SolidBrush(Color.Orange);

            this.BrushForNomalValue = new SolidBrush(Color.Lime);

            this.LowAlarm2 = false;
            this.LowValue2 = -500;
            this.BrushForLowValue2 = new SolidBrush(Color.Orange);

            this.LowAlarm1 = false;
            this.LowValue1 = -1000;
            this.BrushForLowValue1 = new SolidBrush(Color.Red);
        }
        public SolidBrush GetBrush(double val)
        {
            SolidBrush ret;
            // The returned brush is this model's own field instance, not a copy.
            var alarm = GetAlamEnum(val);
            switch (alarm)
            {
                case AlamEnum.UpAlarm1: ret = this.BrushForUpValue1; break;
                case AlamEnum.UpAlarm2: ret = this.BrushForUpValue2; break;
                case AlamEnum.Non: ret = this.BrushForNomalValue; break;
                case AlamEnum.LowAlarm1: ret = this.BrushForLowValue1; break;
                case AlamEnum.LowAlarm2: ret = this.BrushForLowValue2; break;
                default: ret = this.BrushForNomalValue; break;
            }
            return ret;
        }

        /// <summary>
        /// 检测某数值是否报警
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public bool GetIsAlarm(double val)
        {
            // True for any classification other than Non, so only enabled thresholds can raise an
            // alarm.
            var alarm = GetAlamEnum(val);
            return alarm != AlamEnum.Non;
        }

        /// <summary>
        /// Upper levels are checked before lower ones, returning on the first match. With both
        /// upper levels on, UpValue1 is tested before UpValue2: with 1000 and 500, a value of 1200
        /// gives UpAlarm1, 700 gives UpAlarm2, and 300 falls through to the lower checks.
        /// Comparisons are strict, so a value equal to a threshold does not alarm.
        /// </summary>
        private AlamEnum GetAlamEnum(double val)
        {
            if (this.UpAlarm1 && this.UpAlarm2)
            {
                if (val > this.UpValue1)
                {
                    return AlamEnum.UpAlarm1;
                }
                else if (val > this.UpValue2)
                {
                    return AlamEnum.UpAlarm2;
                }

            }
            // Each single-level case applies only when exactly one upper level is enabled, so it
            // never overlaps the two-level block above.
            if (this.UpAlarm1 && !this.UpAlarm2 && val > this.UpValue1)
            {
                return AlamEnum.UpAlarm1;
            }
            if (!this.UpAlarm1 && this.UpAlarm2 && val > this.UpValue2)
            {
                return AlamEnum.UpAlarm2;
            }
            // Same pattern for lower levels: with both on and -1000 and -500, a value of -1200
            // gives LowAlarm1, -700 gives LowAlarm2, and 0 returns Non.
            if (this.LowAlarm1 && this.LowAlarm2)
            {
                if (val < this.LowValue1)
                {
                    return AlamEnum.LowAlarm1;
                }
                else if (val < this.LowValue2)
                {
                    return AlamEnum.LowAlarm2;
                }
            }
            if (this.LowAlarm1 && !this.LowAlarm2 && val < this.LowValue1)
            {
                return AlamEnum.LowAlarm1;
            }
            if (!this.LowAlarm1 && this.LowAlarm2 && val < this.LowValue2)
            {
                return AlamEnum.LowAlarm2;
            }
            return AlamEnum.Non;
        }

        /// <summary>
        /// Copies flags and thresholds by value and gives this model cloned brushes, so later
        /// changes to the source's brushes do not reach this one. The source and all five of its
        /// brushes must be non-null.
        /// </summary>
        public void CopyData(AlarmModel alarmModel)
        {
            this.UpAlarm1 = alarmModel.UpAlarm1;
            this.UpValue1 = alarmModel.UpValue1;
            this.BrushForUpValue1 = alarmModel.BrushForUpValue1.Clone() as SolidBrush;

            this.UpAlarm2 = alarmModel.UpAlarm2;
            this.UpValue2 = alarmModel.UpValue2;
            this.BrushForUpValue2 = alarmModel.BrushForUpValue2.Clone() as SolidBrush;

            this.BrushForNomalValue = alarmModel.BrushForNomalValue.Clone() as SolidBrush;

            this.LowAlarm2 = alarmModel.LowAlarm2;
            this.LowValue2 = alarmModel.LowValue2;
            this.BrushForLowValue2 = alarmModel.BrushForLowValue2.Clone() as SolidBrush;

            this.LowAlarm1 = alarmModel.LowAlarm1;
            this.LowValue1 = alarmModel.LowValue1;
            this.BrushForLowValue1 = alarmModel.BrushForLowValue1.Clone() as SolidBrush;
        }


        public void SaveLayOut(System.Xml.XmlElement element)
        {
            // The child is built with the owner document of element and appended only after all
            // thirteen values are added; for each brush only its color is stored, as an ARGB
            // integer.
            var ele = element.OwnerDocument.CreateElement(Xml_AlarmModel);
            ele.AddChild(Xml_UpAlarm1, this.UpAlarm1);
            ele.AddChild(Xml_UpValue1, this.UpValue1);
            ele.AddChild(Xml_BrushForUpValue1, this.BrushForUpValue1.Color.ToArgb());

            ele.AddChild(Xml_UpAlarm2, this.UpAlarm2);
            ele.AddChild(Xml_UpValue2, this.UpValue2);
            ele.AddChild(Xml_BrushForUpValue2, this.BrushForUpValue2.Color.ToArgb());

            ele.AddChild(Xml_BrushForNomalValue, this.BrushForNomalValue.Color.ToArgb());

            ele.AddChild(Xml_LowAlarm2, this.LowAlarm2);
            ele.AddChild(Xml_LowValue2, this.LowValue2);
            ele.AddChild(Xml_BrushForLowValue2, this.BrushForLowValue2.Color.ToArgb());

            ele.AddChild(Xml_LowAlarm1, this.LowAlarm1);
            ele.AddChild(Xml_LowValue1, this.LowValue1);
            ele.AddChild(Xml_BrushForLowValue1, this.BrushForLowValue1.Color.ToArgb());

            element.AppendChild(ele);
        }

        /// <summary>
        /// Reads the AlarmModel child directly under node; when it is absent the method returns
        /// before any field is assigned.
        /// </summary>
        public void LoadLayOut(System.Xml.XmlNode node)
        {
            var ele = node.SelectSingleNode(Xml_AlarmModel);
            if (ele == null)
            {
                return;
            }
            // One temporary integer carries each color in turn, and each brush is replaced by a
            // new SolidBrush built with Color.FromArgb rather than recolored.
            int tmpColor = 0;

            ele.GetValue(Xml_UpAlarm1, ref this.UpAlarm1);
            ele.GetValue(Xml_UpValue1, ref this.UpValue1);
            ele.GetValue(Xml_BrushForUpValue1, ref tmpColor);
            this.BrushForUpValue1 = new SolidBrush(Color.FromArgb(tmpColor));

            ele.GetValue(Xml_UpAlarm2, ref this.UpAlarm2);
            ele.GetValue(Xml_UpValue2, ref this.UpValue2);
            ele.GetValue(Xml_BrushForUpValue2, ref tmpColor);
            this.BrushForUpValue2 = new SolidBrush(Color.FromArgb(tmpColor));

            ele.GetValue(Xml_BrushForNomalValue, ref tmpColor);
            this.BrushForNomalValue = new SolidBrush(Color.FromArgb(tmpColor));

            ele.GetValue(Xml_LowAlarm2, ref this.LowAlarm2);
            ele.GetValue(Xml_LowValue2, ref this.LowValue2);
            ele.GetValue(Xml_BrushForLowValue2, ref tmpColor);
            this.BrushForLowValue2 = new SolidBrush(Color.FromArgb(tmpColor));

            ele.GetValue(Xml_LowAlarm1, ref this.LowAlarm1);
            ele.GetValue(Xml_LowValue1, ref this.LowValue1);
            ele.GetValue(Xml_BrushForLowValue1, ref tmpColor);
            this.BrushForLowValue1 = new SolidBrush(Color.FromArgb(tmpColor));
        }
    }
}
