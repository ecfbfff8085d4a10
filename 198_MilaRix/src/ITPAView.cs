/*
 * Lets a host get a view's WPF control and release it.
 */
using Algorithm;
using System.Windows.Controls;

namespace MilaRix
{
    public interface ITPAView
    {
        UserControl GetUserControl();

        void Dispose();
    }
}
