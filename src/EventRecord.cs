using System;

namespace App.Trading
{
    /// <summary>
    /// Mutable event holder. The constructor fills the first eleven fields. IsLocked, IsDirty and
    /// IsReadOnly are left at false until a caller sets them.
    /// </summary>
    public class EventRecord
    {
        /// <summary>
        /// Arguments map to fields by position: blnLossCut goes to IsHidden, lngOrderPrice to
        /// Length and blnSellFlg to IsVerified. Reordering parameters silently swaps values at
        /// every call site.
        /// </summary>
        public EventRecord(int inArray, string strJyoken, string strOrder_Date, bool blnHold, bool blnLossCut, int intLossCutSpan, DateTime dteOrderDateTime, long lngOrderPrice, long lngOrderPriceAverage, double dblMoveAverage, bool blnSellFlg)
        {
            this.Id = inArray;
            this.Name = strJyoken;
            this.Description = strOrder_Date;
            this.IsEnabled = blnHold;
            this.IsHidden = blnLossCut;
            this.Level = intLossCutSpan;
            this.Timestamp = dteOrderDateTime;
            this.Length = lngOrderPrice;
            this.Offset = lngOrderPriceAverage;
            this.Score = dblMoveAverage;
            this.IsVerified = blnSellFlg;

        }
        public int Id;
        public string Name;
        public string Description;
        public bool IsEnabled;
        public bool IsHidden;
        public int Level;
        public DateTime Timestamp;
        public long Length;
        public long Offset;
        public double Score;
        public bool IsVerified;
        public bool IsLocked;
        public bool IsDirty;
        public bool IsReadOnly;
    }
}
