using System;

namespace PreviewControl
{
    /// <summary>
    /// 预览窗口使用的状态
    /// </summary>
    public enum PreViewState
    {
        /// <summary>
        /// Explicit values keep the numbering fixed if the states are stored or compared as
        /// integers.
        /// </summary>
        Measure = 0,
        Analysis = 1,
        None,
        NotInit,
        Static,
        STOP,
        Wait,
        ALE,
        Normal,
        Online,
        SelectArea,
        TimeDomain,
        WaveForm
    }

    /// <summary>
    /// 光标位置在 CURSOR 光标列表中的序号
    /// </summary>
    public enum CURSOR_POS
    {
        LEFT1 = 0,
        RIGHT1,
        LEFT2,
        RIGHT2
    }

    /// <summary>
    /// 关于光标信息结构体
    /// </summary>
    public struct CursorInfo
    {
        /// <summary>
        /// 光标的类型
        /// </summary>
        public int cursortype;
        /// <summary>
        /// 是光标的数值修改还是选中的片段修改
        /// </summary>
        public bool bUserSelect;
        /// <summary>
        /// 光标1 的左右范围
        /// </summary>
        public Int64 nLeft1;
        /// <summary>
        /// Each cursor has a movement range and a separate selection range; as a struct, every copy
        /// holds its own eight Int64 values.
        /// </summary>
        public Int64 nRight1;
        /// <summary>
        /// 光标2 的左右范围
        /// </summary>
        public Int64 nLeft2;
        public Int64 nRight2;
        /// <summary>
        /// 光标1选中的时候的范围
        /// </summary>
        public Int64 nSelectLeft1;
        public Int64 nSelectRight1;
        /// <summary>
        /// 光标2选中的时候的范围
        /// </summary>
        public Int64 nSelectLeft2;
        public Int64 nSelectRight2;
    }
}
