/*
 * Builds the concrete waveform object for a FakeType from an experiment index and a loosely typed
 * parameter object, unpacking that object according to the kind. The potentiostatic and
 * galvanostatic kinds take its ToString() text. The two fast-pulse kinds take a three-item tuple,
 * the staircase and line kinds take a five-item tuple, and OpenCircuitZero ignores it.
 */
using System;
using System.Collections.Generic;

namespace DrateZa
{
    /// <summary>
    /// FakeInfo工厂类
    /// </summary>
    public class FakeInfoFactroy
    {
        /// <summary>
        /// 无效的数据总个数
        /// </summary>
        public const int InvalidTotalDataCount = 0;

        /// <summary>
        /// 创建FakeInfo
        /// </summary>
        /// <param name="obj">参数</param>
        /// <returns>FakeInfo</returns>
        public static FakeInfo CreateFakeInfo(FakeType fakeType, int expriemntIndex, object obj)
        {
            // Stays null for any FakeType with no case below, and that null is what callers get
            // back for unknown values.
            FakeInfo fakeInfo = null;
            switch (fakeType)
            {
                case FakeType.Potentiostatic:
                    // obj must be non-null here because ToString() is called on it. A null
                    // parameter throws NullReferenceException.
                    fakeInfo = new Potentiostatic(expriemntIndex, obj.ToString());
                    break;
                case FakeType.FastPotentialPulses:
                    // as yields null when obj is not exactly this tuple type, and the Item1 access
                    // below then throws NullReferenceException. Callers must therefore build the
                    // tuple with these three type arguments in this order.
                    var tupleFastPotentialPulses = obj as Tuple<List<string>, List<float>, int>;
                    fakeInfo = new FastPotentialPulses(expriemntIndex, tupleFastPotentialPulses.Item1,
                        tupleFastPotentialPulses.Item2, tupleFastPotentialPulses.Item3);
                    break;
                case FakeType.Galvanostaic:
                    fakeInfo = new Galvanostaic(expriemntIndex, obj.ToString());
                    break;
                case FakeType.FastGalvanoPulses:
                    var tupleFastGalvanoPulses = obj as Tuple<List<string>, List<float>, int>;
                    fakeInfo = new FastGalvanoPulses(expriemntIndex, tupleFastGalvanoPulses.Item1,
                        tupleFastGalvanoPulses.Item2, tupleFastGalvanoPulses.Item3);
                    break;
                case FakeType.GalvanoStaircase:
                    // All four staircase and line kinds use one tuple layout: two float lists, an
                    // int list, a float and another int list. The items are passed positionally to
                    // the constructor.
                    var tupleGalvanoStaircase = obj as Tuple<List<float>, List<float>,
                        List<int>, float, List<int>>;
                    fakeInfo = new GalvanoStaircase(expriemntIndex, tupleGalvanoStaircase.Item1, 
                        tupleGalvanoStaircase.Item2, tupleGalvanoStaircase.Item3, tupleGalvanoStaircase.Item4, 
                        tupleGalvanoStaircase.Item5);
                    break;
                case FakeType.PotentialStaircase:
                    var tuplePotentialStaircase = obj as Tuple<List<float>, List<float>,
                        List<int>, float, List<int>>;
                    fakeInfo = new PotentialStaircase(expriemntIndex, tuplePotentialStaircase.Item1,
                        tuplePotentialStaircase.Item2, tuplePotentialStaircase.Item3,
                        tuplePotentialStaircase.Item4, tuplePotentialStaircase.Item5);
                    break;
                case FakeType.GalvanoLine:
                    var tupleGalvanoLine = obj as Tuple<List<float>, List<float>,
                        List<int>, float, List<int>>;
                    fakeInfo = new GalvanoLine(expriemntIndex, tupleGalvanoLine.Item1,
                        tupleGalvanoLine.Item2, tupleGalvanoLine.Item3, tupleGalvanoLine.Item4,
                        tupleGalvanoLine.Item5);
                    break;
                case FakeType.PotentialLine:
                    var tuplePotentialLine = obj as Tuple<List<float>, List<float>,
                        List<int>, float, List<int>>;
                    fakeInfo = new PotentialLine(expriemntIndex, tuplePotentialLine.Item1,
                        tuplePotentialLine.Item2, tuplePotentialLine.Item3, tuplePotentialLine.Item4,
                        tuplePotentialLine.Item5);
                    break;
                case FakeType.OpenCircuitZero:
                    // Needs only the index, so obj may be null for this kind.
                    fakeInfo = new OpenCircuitZero(expriemntIndex);
                    break;
            }
            return fakeInfo;
        }
    }
}
