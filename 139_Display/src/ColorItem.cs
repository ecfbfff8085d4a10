/*
 * Pairs a WPF color with a display string, exposed as Name but kept in a field named m_SortText;
 * the constructor fills both through the property setters.
 */
using System.Windows.Media;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Display
{
    public class ColorItem
    {
        private System.Windows.Media.Color m_Color;
        public System.Windows.Media.Color Color
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_Color;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_Color = value;
            }
        }
        /// <summary>
        /// Backing field for Name; the setter stores any value, null included, with no checks.
        /// </summary>
        private string m_SortText;
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_SortText;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_SortText = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColorItem(System.Windows.Media.Color color, string name)
        {
            // Order here has no effect, since both setters only store their value.
            Name = name;
            Color = color;
        }
    }
}
