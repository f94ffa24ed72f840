using System;

namespace App.Trading
{
    /// <summary>
    /// One execution, whose thirteen fields are all set by the constructor. Nothing relates the
    /// values to each other, so IsBuy and IsNew may both be true.
    /// </summary>
    public class SummaryRecord
    {
        public string Code;
        public string IssueName;
        public bool IsBuy;
        public bool IsNew;
        public DateTime OrderTime;
        public DateTime FillTime;
        public long OrderQuantity;
        public long FilledQuantity;
        public double OrderPrice;
        public double FillPrice;
        public int UnitShares;
        public double Profit;
        public int HeldDays;

        /// <summary>
        /// Parameters follow field order one to one. Since many neighbouring arguments share a
        /// type, such as the ordered and filled quantities, a swapped argument still compiles.
        /// </summary>
        public SummaryRecord(string code, string issueName, bool isBuy, bool isNew, DateTime orderTime, DateTime fillTime, long orderQuantity, long filledQuantity, double orderPrice, double fillPrice, int unitShares, double profit, int heldDays)
        {
            this.Code = code;
            this.IssueName = issueName;
            this.IsBuy = isBuy;
            this.IsNew = isNew;
            this.OrderTime = orderTime;
            this.FillTime = fillTime;
            this.OrderQuantity = orderQuantity;
            this.FilledQuantity = filledQuantity;
            this.OrderPrice = orderPrice;
            this.FillPrice = fillPrice;
            this.UnitShares = unitShares;
            this.Profit = profit;
            this.HeldDays = heldDays;
        }
    }
}
