/*
 * Abstract strategy that adds Process and Cancel steps for subclasses to implement.
 */
using System.Windows;
using System.Windows.Controls;

namespace FlowDesigner
{
    public abstract class ConnectorNearingStrategy : Strategy
    {
        public abstract void Process();
        public abstract void Cancel();
    }
}
