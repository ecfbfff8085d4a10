/*
 * Serializable record pairing a key and rate with an array of complex values.
 */
using System;
using Algorithm;

namespace ZalneBex
{
    [Serializable]
    public class ItemKeyValue
    {
        public string Key { get; set; }

        public double Rate { get; set; }

        public dcomplex[] Value { get; set; }
    }

}
