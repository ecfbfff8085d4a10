/*
 * Tree node that wraps an Algorithm.Signal. Its Name is read from the signal on every access.
 * Setting Signal raises a change notification only when a different signal is assigned.
 */
namespace MilaRix
{
    /// <summary>
    /// 信号树节点，继承自树节点类
    /// 需被父类节点所包含
    /// 添加信号属性
    /// </summary>
    public class SignalTreeNodeModel : TreeNodeModel
    {
        public SignalTreeNodeModel(Algorithm.Signal s)
        {
            this.Signal = s;
        }

        /// <summary>
        /// 信号名称
        /// </summary>
        public override string Name
        {
            get
            {
                // Nothing is cached; the current signal's name is returned on each read.
                return m_Signal.GetName();
            }
        }

        /// <summary>
        /// 信号属性
        /// </summary>
        public Algorithm.Signal Signal
        {
            get
            {
                return this.m_Signal;
            }
            set
            {
                // Assigning the same signal again raises no notification.
                if (this.m_Signal != value)
                {
                    this.m_Signal = value;
                    OnPropertyChanged("Signal");
                }
            }
        }

        private Algorithm.Signal m_Signal;
    }
}
