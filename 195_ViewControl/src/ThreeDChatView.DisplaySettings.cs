/*
 * Holds the view-wide display settings in the view's own fields and copies each new value to every
 * ThreeDChat in controls. Several setters then call RefrehControl. For an analysis chat that call
 * runs SetValueByPos; otherwise it runs the base RefreshChat. SetDisplayType does the most work:
 * it changes each child's display type and, for 2D, switches the Y axis to dB. It then resets each
 * child's rows and parameters and refreshes once. ResetMaxLine works the other way, deriving the
 * view's line count from the children and splitting it back among them.
 */
using System;
using System.Linq;
using System.Drawing;
using Display;
using Algorithm;
using DisplayCommon;
namespace ViewControl
{
    internal partial class ThreeDChatView : Chat
    {
        /// <summary>
        /// Unlike the style setters further down, this stores the scale and copies it to each child
        /// without calling RefrehControl.
        /// </summary>
        public void SetXYScale(float xyScale)
        {
            this.m_XYScale = xyScale;
            for (int i = 0; i < this.controls.Count; i++)
            {
                this.controls[i].XYScale = xyScale;
            }
        }
        public DisplayType GetDisplayType()
        {
            return this.m_DisplayType;
        }
        public void SetDisplayType(DisplayType displayType)
        {
            this.m_DisplayType = displayType;
            foreach (ThreeDChat item in this.controls)
            {
                item.ChangeDisplayType(displayType);
            }
            ThreeDControl parent = this.m_Parent as ThreeDControl;
            // The 2D display forces the Z/Y axis to power (dB), and that call refreshes the view before
            // the rows are reset below.
            if (displayType == DisplayType.Display2d)
            {
                this.SetAxisType(AXIS_Y_TYPE.AXIS_YTYPE_DB);
            }
            System.Windows.Controls.Primitives.UniformGrid gridMain = parent.GetCurrentPanel();
            // This loop runs only after every child has its new display type and, for 2D, the dB
            // axis setting from the call above. Rows and parameters are therefore rebuilt against
            // the final settings.
            for (int j = 0; j < this.controls.Count; j++)
            {
                this.ResetRows(this.controls[j], true);
                this.ChangeParam(this.controls[j]);
            }
            this.RefrehControl();
        }
        /// <summary>
        /// On the non-analysis path, m_bRefresChat is set before base.RefreshChat runs. On the
        /// analysis path the base refresh is skipped and SetValueByPos is used instead.
        /// </summary>
        private void RefrehControl()
        {
            if (!this.m_isAnalysisChat)
            {
                this.m_bRefresChat = true;
                base.RefreshChat();
            }
            else
            {
                this.SetValueByPos();
            }
        }
        public int GetdBType()
        {
            return this.m_dBType;
        }
        /// <summary>
        /// The dB type is kept as a plain int and passed to each child unchanged. No refresh
        /// follows.
        /// </summary>
        public void SetdBType(int dbtype)
        {
            this.m_dBType = dbtype;
            foreach (ThreeDChat item in this.controls)
            {
                item.DBType = dbtype;
            }
        }
        public double GetdBReference()
        {
            return this.m_dBReference;
        }
        public void SetdBReference(double dbReference)
        {
            this.m_dBReference = dbReference;
            foreach (ThreeDChat item in this.controls)
            {
                item.dBReference = dbReference;
            }
        }
        public bool IsHorizonSlice()
        {
            return this.m_IsHorizonSlice;
        }
        public void SetHorizonSlice(bool isHorizonSlice)
        {
            this.m_IsHorizonSlice = isHorizonSlice;
            foreach (ThreeDChat item in this.controls)
            {
                item.IsHorizonSlice = isHorizonSlice;
            }
        }
        public bool IsVerticalSlice()
        {
            return this.m_IsVerticalSlice;
        }
        public void SetVerticalSlice(bool isVerticalSlice)
        {
            this.m_IsVerticalSlice = isVerticalSlice;
            foreach (ThreeDChat item in this.controls)
            {
                item.IsVerticalSlice = isVerticalSlice;
            }
        }
        /// <summary>
        /// Each child's data is reset right after its line count changes. A single refresh runs at
        /// the end, after the loop.
        /// </summary>
        private void SetLineCount(int value)
        {
            this.lineCount = value;
            foreach (ThreeDChat current in this.controls)
            {
                current.LineCount = value;
                current.ResetChatData(true);
            }
            this.RefrehControl();
        }
        /// <summary>
        /// This overload takes an ObdeVio.AxisStyle and calls ChangeParam on each child. The
        /// AXIS_Y_TYPE overload below has the same name but does not.
        /// </summary>
        private void SetAxisType(ObdeVio.AxisStyle value)
        {
            this.axisStyle = value;
            foreach (ThreeDChat current in this.controls)
            {
                current.SetAxisType(value);
                current.ChangeParam();
            }
            this.RefrehControl();
        }
        private void SetRainbow(bool value)
        {
            this.rainbow = value;
            foreach (ThreeDChat current in this.controls)
            {
                // Children hold the rainbow flag as an int, where true becomes 1 and false becomes
                // 0.
                current.Rainbow = (value ? 1 : 0);
            }
            this.RefrehControl();
        }
        private void SetXAxisType(AXISSHOW_X_TYPE value) 
        {
            this.m_xAxisType = value;
            foreach (ThreeDChat t in this.controls)
            {
                t.XAxisType = value;
            }
            this.RefrehControl();
        }
        /// <summary>
        /// This stores the Y axis type in m_nZType and copies it to each child's Linear property.
        /// SetDisplayType calls it with AXIS_YTYPE_DB when switching to 2D.
        /// </summary>
        private void SetAxisType(AXIS_Y_TYPE value) 
        {
            this.m_nZType = value;
            foreach (ThreeDChat t in this.controls)
            {
                t.Linear = value;
            }
            this.RefrehControl();
        }
        private void SetTime(bool value)
        {
            this.time = value;
            foreach (ThreeDChat t in this.controls)
            {
                // Children whose signal counts as an order signal always get Time 0, whatever
                // value is passed in. All other children get 1 for true and 0 for false.
                if (IsOrderSignal(t.ChatSignal))
                {
                    t.Time = 0;
                }
                else
                {
                    t.Time = value ? 1 : 0;
                }
                t.ChangeParam();
            }
            this.RefrehControl();
        }
        private void SetSlicing(bool value)
        {
            this.slicing = value;
            foreach (ThreeDChat t in this.controls)
            {
                t.Slicing = value;
            }
            this.RefrehControl();
        }
        /// <summary>
        /// The axis string must be exactly "x", "y" or "z". Any other string, or null, changes
        /// nothing. The view's field is written inside the loop, so an empty controls list leaves
        /// it unchanged.
        /// </summary>
        private void SetDotLen(int value, string axis) 
        {
            foreach (ThreeDChat t in this.controls)
            {
                string a = axis;
                if (a != null)
                {
                    if (!(a == "x"))
                    {
                        if (!(a == "y"))
                        {
                            if (a == "z")
                            {
                                this.zDotLen = value;
                                t.ZDotLen = value;
                            }
                        }
                        else
                        {
                            this.yDotLen = value;
                            t.YDotLen = value;
                        }
                    }
                    else
                    {
                        this.xDotLen = value;
                        t.XDotLen = value;
                    }
                }
            }
        }
        public void SetDesigner(bool bDesign)
        {
            for (int i = 0; i < this.controls.Count; i++)
            {
                this.controls[i].SetDesigner(bDesign);
            }
        }
        /// <summary>
        /// The override only clears the surface to the style's chart-panel colour and draws no
        /// lines.
        /// </summary>
        public override void DrawAllLine(Graphics graph)
        {
            graph.Clear(this.m_CurrentStyle.ClrChartPanel);
        }
        private void ResetMaxLine()
        {
            // LINQ Min throws InvalidOperationException when controls is empty. With children at
            // 120, 90 and 100 lines, lineCount becomes 90.
            this.lineCount = this.controls.Min((ThreeDChat no) => no.LineCount);
            this.maxLineCount = this.lineCount;
            this.controls.ForEach(delegate(ThreeDChat a)
            {
                // The count is split evenly and truncated toward zero. For example, 90 lines over
                // 3 children gives 30 each, and 100 over 3 would give 33.
                a.LineCount = (int)(this.lineCount / (double)this.controls.Count);
            });
            ThreeDControl parent = this.m_Parent as ThreeDControl;
            if (parent != null)
            {
                // The parent is repainted only when it is a ThreeDControl.
                parent.Invalidate();
            }
        }
    }
}
