using System;

namespace App.Trading
{
    /// <summary>
    /// One open position, with public fields that callers read and write directly. No field is checked,
    /// so any value, including null strings, is kept as given.
    /// </summary>
    public class MetricRecord
    {
        /// <summary>
        /// Arguments map to fields by position, not by name: the seventh argument, quantity,
        /// lands in Quantity and the eleventh in UnitShares. Keep the argument order in step with every
        /// caller.
        /// </summary>
        public MetricRecord(int id, string code, string issueName, bool isBuy, DateTime orderTime, DateTime fillTime, long quantity, long closableQuantity, double orderPrice, double fillPrice, int unitShares)
        {
            this.Id = id;
            this.Code = code;
            this.IssueName = issueName;
            this.IsBuy = isBuy;
            this.OrderTime = orderTime;
            this.FillTime = fillTime;
            this.Quantity = quantity;
            this.ClosableQuantity = closableQuantity;
            this.OrderPrice = orderPrice;
            this.FillPrice = fillPrice;
            this.UnitShares = unitShares;
        }
        public int Id;
        public string Code;
        public string IssueName;
        public bool IsBuy;
        public DateTime OrderTime;
        public DateTime FillTime;
        public long Quantity;
        public long ClosableQuantity;
        public double OrderPrice;
        public double FillPrice;
        public int UnitShares;
    }
}
