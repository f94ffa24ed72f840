using System;

namespace App.Trading
{
    /// <summary>
    /// Summary holder whose thirteen fields are all set by the constructor. Nothing relates the
    /// values to each other, so IsOpen and IsClosed may both be true.
    /// </summary>
    public class SummaryRecord
    {
        public string Name;
        public string Title;
        public bool IsOpen;
        public bool IsClosed;
        public DateTime OpenedAt;
        public DateTime ClosedAt;
        public long Size;
        public long Capacity;
        public double Mean;
        public double Median;
        public int Rank;
        public double Spread;
        public int Order;

        /// <summary>
        /// Parameters follow field order one to one. Since many neighbouring arguments share a
        /// type, such as size and capacity, a swapped argument still compiles.
        /// </summary>
        public SummaryRecord(string name, string title, bool isOpen, bool isClosed, DateTime openedAt, DateTime closedAt, long size, long capacity, double mean, double median, int rank, double spread, int order)
        {
            this.Name = name;
            this.Title = title;
            this.IsOpen = isOpen;
            this.IsClosed = isClosed;
            this.OpenedAt = openedAt;
            this.ClosedAt = closedAt;
            this.Size = size;
            this.Capacity = capacity;
            this.Mean = mean;
            this.Median = median;
            this.Rank = rank;
            this.Spread = spread;
            this.Order = order;
        }
    }
}
