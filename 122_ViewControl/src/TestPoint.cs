namespace ViewControl
{
    class TestPoint
    {
        /// <summary>
        /// 测点序号
        /// </summary>
        public int TestNo;
        /// <summary>
        /// 坐标
        /// </summary>
        public int Coordinate;
        /// <summary>
        /// x方向。为1表进行X方向测试，为0表为不进行测试
        /// </summary>
        public int XDir;
        /// <summary>
        /// y方向。为1表进行Y方向测试，为0表为不进行测试
        /// </summary>
        public int YDir;
        /// <summary>
        /// z方向。为1表进行Z方向测试，为0表为不进行测试
        /// </summary>
        public int ZDir;
        /// <summary>
        /// Filled only for the directions whose flag is 1; the others may stay null.
        /// </summary>
        public Algorithm.Signal XSignal;
        public Algorithm.Signal YSignal;
        public Algorithm.Signal ZSignal;
        public TestPoint()
        { 
        }
    }
}
