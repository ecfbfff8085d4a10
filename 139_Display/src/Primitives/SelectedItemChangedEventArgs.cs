using System;
using System.Windows;

namespace Display.Primitives
{
    /// <summary>
    /// Delegate type for the SelectedItemChanged event.
    /// </summary>
    public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);

    /// <summary>
    /// SelectedItemChanged事件参数
    /// </summary>
    public class SelectedItemChangedEventArgs : RoutedEventArgs
    {
    }
}
