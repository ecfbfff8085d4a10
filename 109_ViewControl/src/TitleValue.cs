/*
 * A row of display data: title, value, unit and two visibility settings, each typed as object.
 */
using System.Windows;
namespace ViewControl
{
    public struct TitleValue
    {
        public object Title { get; set; }
        public object Value { get; set; }
        public object Unit { get; set; }
        public object IsBoxVisible { get; set; }
        public object IsBlockVisible { get; set; }
    }
}
