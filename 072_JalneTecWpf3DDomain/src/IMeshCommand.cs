/*
 * Command contracts for mesh edits with redo and undo; simulated commands add preview and cancel.
 */
namespace JalneTec.Wpf3D.Domain
{
    public interface IMeshCommand
    {
        void Do(object[] args);
        void ReDo(object[] args);
        void UnDo(object[] args);
    }

    public interface ISimulateCommand:IMeshCommand
    {
        void Preview(object[] args);
        void CancelPreview(object[] args);
    }
}
