/*
 * Wraps a RockPropertyParam as a notifying object whose Type, StartDepth and EndDepth raise
 * PropertyChanged each time they are set. The constructor copies the three values out of the
 * parameter object. Each Change method writes its value both to the property, which notifies
 * listeners, and back into the kept parameter object. Setting a property directly updates and
 * notifies only this wrapper and leaves m_RockPropertyParam as it was, so edits that must reach
 * the parameter object have to go through the Change methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


namespace Algorithm
{
    /// <summary>
    /// Implements INotifyPropertyChanged so that anything subscribed is told by name which of the
    /// three properties was assigned.
    /// </summary>
    class WpfShearWave : INotifyPropertyChanged
    {

        #region 波列类型及其默认取值

        /// <summary>
        /// Runs once before the type is first used and fills TypeItems with the selectable type
        /// values 1 through 7, since the loop stops before 8.
        /// </summary>
        static WpfShearWave() 
        { 
            TypeItems = new List<int>();

            for (int i = 1; i < 8; i++)
            {
                TypeItems.Add(i);
            }
        }      

        /// <summary>
        /// The list is shared by every instance, and the public setter lets any code replace it for
        /// all of them at once.
        /// </summary>
        public static List<int> TypeItems { get; set; }
                
        #region Type
        private int _Type; 
        public int Type
        {
            get
            {
                return _Type;
            }
            set
            { 
                // No comparison with the old value is made, so the event fires even when the same
                // value is assigned again.
                _Type = value;
                this.OnPropertyChanged("Type");//公布哪些什么改变了  OnPropertyChanged()可以知道修改了哪一个属性
            }
        }
        #endregion
                #region StartDepth
        private float _StartDepth; 
        public float StartDepth
        {
            get
            {
                return _StartDepth;
            }
            set
            { 
                // Like Type, this notifies on every assignment, and it does not check that
                // StartDepth stays below EndDepth.
                _StartDepth = value; 
                this.OnPropertyChanged("StartDepth");//公布哪些什么改变了  OnPropertyChanged()可以知道修改了哪一个属性
            }
        }
        #endregion
        #region EndDepth
        private float _EndDepth; 
        public float EndDepth
        {
            get
            {
                return _EndDepth;
            }
            set
            { 
                // Only the wrapper's copy changes here; the parameter object is updated by
                // ChangeEndDepth.
                _EndDepth = value;
                this.OnPropertyChanged("EndDepth");//公布哪些什么改变了  OnPropertyChanged()可以知道修改了哪一个属性
            }
        }

        /// <summary>
        /// This is the parameter object that the Change methods write back to; the properties read
        /// from it only once, in the constructor.
        /// </summary>
        public RockPropertyParam m_RockPropertyParam;

        #endregion



        #endregion
        //Notifications的OnPropertyChanged是用在每一个propertity的Set属性
        #region Notifications and event

        //事件PropertyChanged，用来定义在属性的改变的时候哪些属性内容该发生变化
        //PropertyChanged是INotifyPropertyChanged中定义的一个事件(event),可以利用PropertyChangedEventArgs里面的一个类target target中的propertyName来获得到属性值，获得哪些属性通过OnPropertyChanged()方法
        //向所有监测到事件发生的私有属性都会返还信息，这样属性值发生变化的时候可以发现
        //一个对象该给客户或者服务函数发出的返还信号称之为事件(event)
        //类通过事件(event)通知它的对象或者客户端该对象内的数据发生了变化
        //事件由委托定义
        //一个类有了一个事件，使用该事件的类就必须有一个委托
        //public event 定义一个事件 ;获得事件的标志
        //public delegate 定义一个委托 ;获得委托的标志
        public event PropertyChangedEventHandler PropertyChanged;

        //OnPropertyChanged()可以知道修改了哪一个属性

        public void OnPropertyChanged(string propertyName)  //修改属性取名为propertyName
        {
            // The event field is null when nothing has subscribed, and this check keeps a property
            // set made before any subscription from throwing.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                //当前对象this，   初始化PropertyChangedEventArgs类<修改属性的代码envent code>的一个新实例。<传递修改后的属性>
        }

        #endregion


        #region constructor
        
        /// <summary>
        /// 波列类包含的属性
        /// <para>回传参数</para>
        /// </summary>
        /// <param name="param">浅滩一波列</param>
        public WpfShearWave(RockPropertyParam param) 
        { 
            m_RockPropertyParam = param;

            // These assignments go through the setters and so raise PropertyChanged, but no
            // handler can be attached yet while the constructor runs, so no one is notified.
            this.Type = param.m_Type;
            this.StartDepth = param.m_nStartDepth;
            this.EndDepth = param.m_nEndDepth;

        }
        #endregion


        #region 改变属性的取值(Change) 

        //因为从滑动窗口返回的数据是物理上的，通过写Set方法来设置属性值，让两个不相关的数据归一化。
        //GUI和属性集合(3个参数)之间引入一个用于处理中间转换的属性集合


        /// <summary>
        /// 改变波列类型的函数，通过给两类型赋同一个值来修改数据
        /// </summary>
        public void ChangeType(int type) { this.Type = type; this.m_RockPropertyParam.m_Type = type; }

        /// <summary>
        /// 改变波列起始深度的函数
        /// </summary>
        public void ChangeStartDepth(float startDepth) { this.StartDepth = startDepth; this.m_RockPropertyParam.m_nStartDepth = startDepth; }
        /// <summary>
        /// 改变波列结束深度的函数
        /// </summary>
        public void ChangeEndDepth(float endDepth) { this.EndDepth = endDepth; this.m_RockPropertyParam.m_nEndDepth = endDepth; }

        #endregion
    }
}
