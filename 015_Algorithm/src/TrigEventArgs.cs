/*
 * Holds one trigger event's data as event arguments in public fields: its instant index, time,
 * position, block index, data segments and waveform samples.
 */
using System;
using System.Collections.Generic;//泛型库
using Algorithm;
using System.Runtime.CompilerServices;
namespace Algorithm
{
    public class TrigEventArgs : EventArgs
    {
        //触发时间索引
        public int m_TrigInstantIndex;
        //时间
        public float m_Time;
        //触发位置
        public Int64 m_TrigPos;
        //事件段落索引
        public int m_BlockIndex;
        //触发事件数据段列表
        public List<float[]> m_TrigData;
        //电生理波形数据段
        public float[] m_TrigSignalData = new float[1];
        /// <summary>
        /// The empty constructor leaves m_TrigData null until a caller sets it, while
        /// m_TrigSignalData starts as a one-element array; NoInlining keeps the JIT from inlining
        /// this constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TrigEventArgs()
        {
        }
    }
}
