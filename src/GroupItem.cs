namespace App.Trading
{
    /// <summary>
    /// One row of a fixed ladder: its price and the grid row that shows it.
    /// </summary>
    public class GroupItem
    {
        public double Price;
        public int RowIndex;
    }
}
