/*
 * Defines line variants of the current and voltage staircases. Each passes every argument to its
 * staircase base class and changes only the reported FakeType, so data handling and XML layout are
 * identical to the staircase it extends.
 */
namespace DrateZa
{
    using System.Collections.Generic;

    /// <summary>
    /// Galvano模式线
    /// </summary>
    internal class GalvanoLine : GalvanoStaircase
    {
        /// <summary>
        /// Builds the same models as GalvanoStaircase, and through it writes values into the
        /// current array.
        /// </summary>
        public GalvanoLine(int experimentIndex,
            List<float> lstStartValue,
            List<float> lstEndValue,
            List<int> lstGroupIndex,
            float stepHeight,
            List<int> lstTotalDataCount)
            : base(experimentIndex, lstStartValue, lstEndValue, lstGroupIndex, stepHeight, lstTotalDataCount)
        {

        }

        /// <summary>
        /// 处理模式
        /// </summary>
        public override FakeType FakeType
        {
            get { return FakeType.GalvanoLine; }
        }
    }

    /// <summary>
    /// Potential模式线
    /// </summary>
    internal class PotentialLine : PotentialStaircase
    {
        /// <summary>
        /// Builds the same models as PotentialStaircase, and through it writes values into the
        /// voltage array.
        /// </summary>
        public PotentialLine(int experimentIndex,
            List<float> lstStartValue,
            List<float> lstEndValue,
            List<int> lstGroupIndex,
            float stepHeight,
            List<int> lstTotalDataCount)
            : base(experimentIndex, lstStartValue, lstEndValue, lstGroupIndex, stepHeight, lstTotalDataCount)
        {

        }

        /// <summary>
        /// 处理模式
        /// </summary>
        public override FakeType FakeType
        {
            get { return FakeType.PotentialLine; }
        }
    }
}
