using System.Collections.Generic;

namespace Display
{
    /// <summary>
    /// 绘制标注项的基类
    /// </summary>
    public class DrawNoteMarkBase : IDrawNoteMark
    {
        public GraphAttribute m_Graph;
        public List<Algorithm.NoteMark> m_lstNoteMark;
        public Position m_position;
        public SingleLineArea m_SingleLineArea;
    }
}
