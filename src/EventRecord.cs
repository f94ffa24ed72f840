using System;

namespace App.Trading
{
    /// <summary>
    /// One order. The constructor fills the first eleven fields. IsOnBoard, AwaitsOpenPrice and
    /// AwaitsAfternoonOpenPrice are left at false until a caller sets them.
    /// </summary>
    public class EventRecord
    {
        /// <summary>
        /// Arguments map to fields by position: isNew goes to IsNew, quantity to
        /// Quantity and orderBlocked to OrderBlocked. Reordering parameters silently swaps values at
        /// every call site.
        /// </summary>
        public EventRecord(int id, string code, string issueName, bool isBuy, bool isNew, int positionId, DateTime orderTime, long quantity, long quantityAhead, double price, bool orderBlocked)
        {
            this.Id = id;
            this.Code = code;
            this.IssueName = issueName;
            this.IsBuy = isBuy;
            this.IsNew = isNew;
            this.PositionId = positionId;
            this.OrderTime = orderTime;
            this.Quantity = quantity;
            this.QuantityAhead = quantityAhead;
            this.Price = price;
            this.OrderBlocked = orderBlocked;

        }
        public int Id;
        public string Code;
        public string IssueName;
        public bool IsBuy;
        public bool IsNew;
        public int PositionId;
        public DateTime OrderTime;
        public long Quantity;
        public long QuantityAhead;
        public double Price;
        public bool OrderBlocked;
        public bool IsOnBoard;
        public bool AwaitsOpenPrice;
        public bool AwaitsAfternoonOpenPrice;
    }
}
