using System;

namespace App.Trading
{
    /// <summary>
    /// Plain holder with public fields that callers read and write directly. No field is checked,
    /// so any value, including null strings, is kept as given.
    /// </summary>
    public class MetricRecord
    {
        /// <summary>
        /// Arguments map to fields by position, not by name: the seventh argument, intPrice_Max,
        /// lands in Size and the eleventh in Priority. Keep the argument order in step with every
        /// caller.
        /// </summary>
        public MetricRecord(int inArray, string strJyoken, string strOrder_Date, bool blnHold, DateTime dtmStart, DateTime dtmEnd, long intPrice_Max, long intPrice_Min, double intMoveAverage_Max, double intMoveAverage_Min, int intVolume_Max)
        {
            this.Id = inArray;
            this.Name = strJyoken;
            this.Label = strOrder_Date;
            this.IsActive = blnHold;
            this.StartTime = dtmStart;
            this.EndTime = dtmEnd;
            this.Size = intPrice_Max;
            this.Limit = intPrice_Min;
            this.Ratio = intMoveAverage_Max;
            this.Weight = intMoveAverage_Min;
            this.Priority = intVolume_Max;
        }
        public int Id;
        public string Name;
        public string Label;
        public bool IsActive;
        public DateTime StartTime;
        public DateTime EndTime;
        public long Size;
        public long Limit;
        public double Ratio;
        public double Weight;
        public int Priority;
    }
}
