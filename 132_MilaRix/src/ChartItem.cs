/*
 * Value struct grouping an integer name with guid and image path strings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
namespace MilaRix
{
    struct ChartItem
    {
        public int m_Name;
        public string m_Guid;
        public string m_ImagePath;
    }
}
