using System;

namespace App.Trading
{
    /// <summary>
    /// One fill report for the order whose Id is OrderId.
    /// </summary>
    public class CounterSample
    {
        public int OrderId;
        public long AheadReduction;
        public long FilledQuantity;
        public double FillPrice;

        public CounterSample(int orderId, long aheadReduction, long filledQuantity, double fillPrice)
        {
            this.OrderId = orderId;
            this.AheadReduction = aheadReduction;
            this.FilledQuantity = filledQuantity;
            this.FillPrice = fillPrice;
        }
    }
}
