/*
 * Adds a ForEach over an observable collection of Viewport3D controls, calling the action once for
 * each item in collection order.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace JalneTec.Wpf3D.Core
{
    public static class CollectionExtension
    {
        public static void ForEach(this ObservableCollection<Viewport3D> collection, Action<Viewport3D> action)
        {
            foreach (var item in collection)
            {
                action(item);
            }
        }
    }
}
