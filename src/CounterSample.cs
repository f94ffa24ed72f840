using System;

namespace App.Trading
{
    /// <summary>
    /// Holds one sample. Index identifies the sample and the other fields carry its figures.
    /// </summary>
    public class CounterSample
    {
        public int Index;
        public long Total;
        public long Peak;
        public double Average;

        public CounterSample(int index, long total, long peak, double average)
        {
            this.Index = index;
            this.Total = total;
            this.Peak = peak;
            this.Average = average;
        }
    }
}
