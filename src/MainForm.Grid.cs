/*
 * Keeps an order-book grid in step with the program's own order and trade lists. In orderGrid,
 * column 2 holds prices, columns 1 and 3 hold the shown quantities, and columns 0 and 4 hold the
 * totals from Orders at each price. Those totals are right only if RollSessionAndClearGrid blanks
 * columns 0 and 4 before each FillGridQuantities pass. ProcessUpdates turns PendingUpdates into
 * Positions and Executions and removes filled orders, and the mouse and drag handlers move every
 * order at one price to another row's price. FixedBoardCheckBox chooses between a 21-row ladder
 * and a layout whose rows come from computed indexes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Media;
using NDde.Client;
namespace App.Trading
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Hands each order's quantity to one ladder row once DelayMs has passed since its
        /// OrderTime. Sell orders (IsBuy false) go to column 0 and buy orders (IsBuy
        /// true) to column 4. The match is on the price in column 2.
        /// </summary>
        private void FillGridQuantities()
        {

            foreach (EventRecord order in Orders)
            {
                // An order is skipped until DelayMs milliseconds after its OrderTime. For example,
                // with DelayMs 500 an order timed at t first shows on a pass at or after t + 0.5
                // s. Until then it adds nothing to columns 0 and 4, which RollSessionAndClearGrid
                // has just blanked.
                if (DateTime.Now >= order.OrderTime.AddMilliseconds(DelayMs))
                {
                    if (!order.IsBuy)
                    {
                        // In the fixed layout only rows 1 to 20 are scanned, so row 0 never gets
                        // an own-order total. The grid must have at least 21 rows, because this
                        // method has no catch around the row indexer.
                        if (!FixedBoardCheckBox.Checked)
                        {

                            for (int l = 1; l <= 20; l++)
                            {
                                // acc stays 0 when column 2 is empty or does not parse as a
                                // number. The acc != 0 test below then keeps such a row from
                                // matching any non-zero Price.
                                double acc = 0;
                                if (orderGrid.Rows[l].Cells[2].Value != null)
                                {
                                    double.TryParse(orderGrid.Rows[l].Cells[2].Value.ToString(), out acc);
                                    var stock = "";
                                    if (orderGrid.Rows[l].Cells[0].Value != null)
                                    {
                                        stock = orderGrid.Rows[l].Cells[0].Value.ToString();
                                    }
                                    // A Price of 0 stands for a buy order at the lower limit, so
                                    // it matches the row priced at LowerLimit. A non-zero Price
                                    // must equal the row price exactly, because both are doubles
                                    // parsed from the grid.
                                    if ((acc != 0 && acc == order.Price) || (order.Price == 0 && acc == LowerLimit))
                                    {
                                        Int32 stock2 = 0;
                                        Int32.TryParse(stock, out stock2);
                                        // The quantity is added to what the cell already shows, so
                                        // orders at the same price add up. For example, 300
                                        // shown plus a Quantity of 100 gives 400. A cell that is
                                        // blank or not numeric counts as 0. Columns 0 and 4 must
                                        // be blanked before each pass, or the totals keep growing.
                                        orderGrid.Rows[l].Cells[0].Value = order.Quantity + stock2;
                                        // IsOnBoard is only ever set to true, and only on a match.
                                        // An order whose price is on no row keeps whatever value
                                        // it had before.
                                        order.IsOnBoard = true;
                                        // Each order is written to at most one row, the first
                                        // one whose price matches.
                                        break;
                                    }

                                }
                            }
                        }
                        else
                        {
                            // In the 板固定 layout every row is scanned except the last.
                            // The grid keeps its new-row placeholder at the end.
                            for (int l = 0; l <= orderGrid.Rows.Count - 2; l++)
                            {

                                // The matching here is the same as in the fixed layout and only
                                // the row range differs. A change to the matching rule has to be
                                // made in all four loops of this method.
                                double acc = 0;
                                if (orderGrid.Rows[l].Cells[2].Value != null)
                                {
                                    double.TryParse(orderGrid.Rows[l].Cells[2].Value.ToString(), out acc);
                                    var stock = "";
                                    if (orderGrid.Rows[l].Cells[0].Value != null)
                                    {
                                        stock = orderGrid.Rows[l].Cells[0].Value.ToString();
                                    }
                                    if ((acc != 0 && acc == order.Price) || (order.Price == 0 && acc == LowerLimit))
                                    {
                                        Int32 stock2 = 0;
                                        Int32.TryParse(stock, out stock2);
                                        orderGrid.Rows[l].Cells[0].Value = order.Quantity + stock2;
                                        order.IsOnBoard = true;
                                        break;
                                    }

                                }
                            }
                        }
                    }
                    else if (order.IsBuy)
                    {
                        // Buy orders are totalled in column 4. Their limit sentinel is 2000000000,
                        // which matches the row priced at UpperLimit, in place of the 0 and
                        // LowerLimit pair used on the sell side.
                        if (!FixedBoardCheckBox.Checked)
                        {
                            // Rows 1 to 20 are scanned here too, so row 0's column 4 is never
                            // filled in the fixed layout, even though OnGridMouseDown accepts a
                            // press there.
                            for (int l = 1; l <= 20; l++)
                            {

                                double acc = 0;
                                if (orderGrid.Rows[l].Cells[2].Value != null)
                                {
                                    double.TryParse(orderGrid.Rows[l].Cells[2].Value.ToString(), out acc);
                                    var stock = "";
                                    if (orderGrid.Rows[l].Cells[4].Value != null)
                                    {
                                        stock = orderGrid.Rows[l].Cells[4].Value.ToString();
                                    }

                                    // For example, an order at 2000000000 lands on the row priced
                                    // at UpperLimit even though no row shows that number. An order
                                    // at 1500 needs a row whose column 2 parses to exactly 1500.
                                    if ((acc != 0 && acc == order.Price) || (order.Price == 2000000000 && acc == UpperLimit))
                                    {
                                        Int32 stock2 = 0;
                                        Int32.TryParse(stock, out stock2);
                                        // Totals add up as on the sell side: a blank or
                                        // non-numeric cell counts as 0, and each match adds this
                                        // order's Quantity.
                                        orderGrid.Rows[l].Cells[4].Value = order.Quantity + stock2;
                                        order.IsOnBoard = true;
                                        break;
                                    }

                                }
                            }

                        }
                        else
                        {
                            // Rows.Count - 2 is the highest index tried. For example, with 31
                            // rows, indexes 0 to 29 are scanned.
                            for (int l = 0; l <= orderGrid.Rows.Count - 2; l++)
                            {
                                if (orderGrid.Rows[l].Cells[2].Value != null)
                                {
                                    double acc = 0;
                                    double.TryParse(orderGrid.Rows[l].Cells[2].Value.ToString(), out acc);
                                    var stock = "";
                                    if (orderGrid.Rows[l].Cells[4].Value != null)
                                    {
                                        stock = orderGrid.Rows[l].Cells[4].Value.ToString();
                                    }

                                    if ((acc != 0 && acc == order.Price) || (order.Price == 2000000000 && acc == UpperLimit))
                                    {
                                        Int32 stock2 = 0;
                                        Int32.TryParse(stock, out stock2);
                                        orderGrid.Rows[l].Cells[4].Value = order.Quantity + stock2;
                                        order.IsOnBoard = true;
                                        break;
                                    }

                                }
                            }

                        }
                    }


                }

            }
        }

        /// <summary>
        /// Runs at most one pending session roll per call, and the long roll is checked first.
        /// Columns 0 and 4 are then blanked on every call, whether or not a roll happened.
        /// </summary>
        private void RollSessionAndClearGrid()
        {
            if (LongRefreshDue)
            {
                // The roll waits DelayMs after OnLongSessionStart set LongSessionStart, the same
                // delay that FillGridQuantities gives new orders. For example, with DelayMs 1000 a
                // start at t rolls on the first call at or after t + 1 s.
                if (DateTime.Now >= LongSessionStart.AddMilliseconds(DelayMs))
                {
                    // Clearing the flag means later calls skip this branch until
                    // OnLongSessionStart sets the flag and the start time again.
                    LongRefreshDue = false;
                    LongSessionStart = DateTime.Now.AddDays(1.0);
                    for (int l = Orders.Count - 1; l >= 0; l--)
                    {
                        if (Orders[l].IsBuy)
                        {
                            // The loop walks backwards so removing an item does not skip the next
                            // one. The long roll drops buy orders (IsBuy true), and the
                            // short roll drops sell orders.
                            Orders.Remove(Orders[l]);
                        }
                    }
                    foreach (MetricRecord position in Positions)
                    {
                        // This restores each trade's ClosableQuantity to its current Quantity.
                        position.ClosableQuantity = position.Quantity;                      
                    }
                }
            }
            else if (ShortRefreshDue)
            {

                // This is only reached when LongRefreshDue is false. While a long roll is still
                // waiting for its delay, a due short roll waits as well, until the long one has
                // run.
                if (DateTime.Now >= ShortSessionStart.AddMilliseconds(DelayMs))
                {
                    ShortRefreshDue = false;
                    ShortSessionStart = DateTime.Now.AddDays(1.0);
                    for (int l = Orders.Count - 1; l >= 0; l--)
                    {
                        if (!Orders[l].IsBuy)
                        {
                            Orders.Remove(Orders[l]);
                        }
                    }
                    foreach (MetricRecord position in Positions)
                    {
                        position.ClosableQuantity = position.Quantity;                      
                    }
                }
            }
            // Blanking to an empty string makes FillGridQuantities parse the cell as 0, so its
            // totals start again from nothing on the next pass.
            if (!FixedBoardCheckBox.Checked)
            {
                // The fixed layout has rows 0 to 20. The 板固定 layout clears every row,
                // including the last.
                for (int l = 0; l <= 20; l++)
                {
                    orderGrid.Rows[l].Cells[0].Value = "";
                    orderGrid.Rows[l].Cells[4].Value = "";
                }
            }
            else
            {
                for (int l = 0; l <= orderGrid.Rows.Count - 1; l++)
                {

                    orderGrid.Rows[l].Cells[0].Value = "";
                    orderGrid.Rows[l].Cells[4].Value = "";
                }
            }
        }

        /// <summary>
        /// Applies queued fill reports to Orders. A report with FilledQuantity 0 only shrinks the quantity
        /// ahead of the order (QuantityAhead). An IsNew order opens a new trade. Any other order
        /// closes part or all of the trade whose Id equals its PositionId.
        /// </summary>
        private void ProcessUpdates()
        {
            // Collects the Ids of orders to delete once enumeration is over. An Id can be added
            // more than once, and RemoveAll below copes with that.
            List<int> filledOrderIds = new List<int>();
            // Each report is compared with every order. A report whose OrderId matches no order is
            // simply dropped when the queue is cleared, and two reports for one order are both
            // applied.
            foreach (CounterSample fill in PendingUpdates)
            {
                foreach (EventRecord order in Orders)
                {
                    if (fill.OrderId == order.Id)
                    {
                        if (fill.FilledQuantity == 0L)
                        {
                            // A FilledQuantity of 0 marks a reduction, not a fill: less quantity is left
                            // ahead of the order, which stays until it fills.
                            order.QuantityAhead -= fill.AheadReduction;
                        }
                        else if (order.IsNew)
                        {
                            // TradeCount goes up by one for each opening fill and is passed first
                            // to the new MetricRecord.
                            TradeCount++;
                            int unitShares = 1;
                            string issueName = "";
                            // Looks up the unit size and name in Quotes. With no match they stay 1
                            // and empty. With several matches the last one wins, because the loop
                            // does not stop early.
                            foreach (ReportSettings quote in Quotes)
                            {
                                if (order.Code == quote.Code)
                                {
                                    unitShares = quote.UnitShares;
                                    issueName = quote.Name;
                                }
                            }
                            // The trade starts with Quantity and ClosableQuantity both set to the filled Quantity.
                            // Later closes reduce Quantity, and the session roll resets ClosableQuantity back to
                            // Quantity.
                            MetricRecord position = new MetricRecord(TradeCount, order.Code, issueName, order.IsBuy, order.OrderTime, DateTime.Now, order.Quantity, order.Quantity, order.Price, fill.FillPrice, unitShares);
                            Positions.Add(position);
                            // The execution gets both the order's Quantity and the report's
                            // FilledQuantity, while the trade above uses only the order's
                            // Quantity. So a report filling 50 of a 100 order still opens a 100
                            // trade and removes the order.
                            SummaryRecord execution = new SummaryRecord(order.Code, issueName, order.IsBuy, true, order.OrderTime, DateTime.Now, order.Quantity, fill.FilledQuantity, order.Price, fill.FillPrice, unitShares, -1000000000, 0);
                            Executions.Add(execution);
                            SystemSounds.Beep.Play();
                            filledOrderIds.Add(order.Id);
                        }
                        else if (!order.IsNew)
                        {
                            // profitPerShare and closedPositionIds are set up again for each
                            // report. closedPositionIds gathers the trades to delete once the
                            // Positions loop is done.
                            double profitPerShare = 0.0;
                            List<int> closedPositionIds = new List<int>();
                            foreach (MetricRecord position in Positions)
                            {
                                // Every trade with this Id is processed. Each match writes its own
                                // execution and adds the order Id to filledOrderIds again.
                                if (order.PositionId == position.Id)
                                {
                                    // A partial close reduces the trade's remaining Quantity. An exact
                                    // close marks the trade for removal after the loop, because
                                    // Positions cannot be changed while it is being enumerated.
                                    if (position.Quantity > order.Quantity)
                                    {
                                        position.Quantity -= order.Quantity;
                                    }
                                    else if (position.Quantity == order.Quantity)
                                    {
                                        closedPositionIds.Add(position.Id);
                                    }
                                    // Reached in all three cases. If the trade's Quantity is
                                    // smaller than the order's, the trade is neither reduced nor
                                    // removed, yet an execution is still written below.
                                    int unitShares = 1;
                                    string issueName = "";
                                    foreach (ReportSettings quote in Quotes)
                                    {
                                        if (order.Code == quote.Code)
                                        {
                                            unitShares = quote.UnitShares;
                                            issueName = quote.Name;
                                        }
                                    }
                                    // A buy that closes a short loses when the fill price is above
                                    // the entry FillPrice. For example, entry 1000 and fill 1010 give
                                    // -10 per share, and with Quantity 100 that is -1000. A sell that
                                    // closes a long uses the opposite sign.
                                    if (!order.IsBuy)
                                    {
                                        profitPerShare = fill.FillPrice - position.FillPrice;
                                    }
                                    else
                                    {
                                        profitPerShare = position.FillPrice - fill.FillPrice;
                                    }
                                    // Both times are counted in whole days from a base only 2000
                                    // ticks after DateTime.MinValue, so heldDays counts the
                                    // midnights crossed. A fill at 23:00 and a close at 01:00 the
                                    // next day give 1, and a close later the same day gives 0.
                                    TimeSpan span3 = position.FillTime - new DateTime(2000L);
                                    int fillDay = span3.Days;
                                    span3 = DateTime.Now - new DateTime(2000L);
                                    int heldDays = span3.Days - fillDay;
                                    // The profit passed is the per-share profit times
                                    // order.Quantity, so it follows the order's size, not
                                    // FilledQuantity.
                                    SummaryRecord execution = new SummaryRecord(order.Code, issueName, order.IsBuy, false, order.OrderTime, DateTime.Now, order.Quantity, fill.FilledQuantity, order.Price, fill.FillPrice, unitShares, profitPerShare * order.Quantity, heldDays);
                                    Executions.Add(execution);
                                    SystemSounds.Beep.Play();
                                    filledOrderIds.Add(order.Id);
                                }
                            }
                            using (List<int>.Enumerator enumerator4 = closedPositionIds.GetEnumerator())
                            {
                                while (enumerator4.MoveNext())
                                {
                                    int index = enumerator4.Current;
                                    // The trade is removed by Id after the loop, to avoid changing
                                    // Positions during its foreach.
                                    Positions.RemoveAll(p => p.Id == index);
                                }
                            }
                        }
                    }
                }
            }
            // Every queued report has been applied by now, so the queue is emptied. Filled
            // orders are removed only afterwards, because Orders was being enumerated above.
            PendingUpdates.Clear();
            // Removing by Id drops every order that has that Id. An order that only received
            // zero-quantity reports stays in Orders with its reduced QuantityAhead.
            using (List<int>.Enumerator enumerator4 = filledOrderIds.GetEnumerator())
            {
                while (enumerator4.MoveNext())
                {
                    int index = enumerator4.Current;
                    Orders.RemoveAll(p => p.Id == index);
                }
            }
            filledOrderIds.Clear();
        }

        /// <summary>
        /// Each timer tick only forwards to RunScheduledChecks.
        /// </summary>
        private void OnRefreshTick(object sender, EventArgs e)
        {
            RunScheduledChecks();
        }
        /// <summary>
        /// Caps the quantity ahead of orders at the price in the given row to the quantity shown on
        /// that row. Sell orders (isBuy false) read column 1, and buy orders read column 3.
        /// </summary>
        private void CapQuantityAhead(bool isBuy, int row)
        {
            // price and quantity stay 0 unless both cells are non-null. A cell that does not parse
            // also leaves its value at 0, because TryParse writes 0 on failure.
            double price = 0;
            long quantity = 0;


            // A missing price or quantity cell leaves price and quantity both at 0.
            try
            {
                if (!isBuy)
                {
                    if (orderGrid.Rows[row].Cells[2].Value != null && orderGrid.Rows[row].Cells[1].Value != null)
                    {
                        double.TryParse(orderGrid.Rows[row].Cells[2].Value.ToString(), out price);
                        long.TryParse(orderGrid.Rows[row].Cells[1].Value.ToString(), out quantity);
                    }
                }
                else if (isBuy)
                {
                    if (orderGrid.Rows[row].Cells[2].Value != null && orderGrid.Rows[row].Cells[3].Value != null)
                    {
                        double.TryParse(orderGrid.Rows[row].Cells[2].Value.ToString(), out price);
                        long.TryParse(orderGrid.Rows[row].Cells[3].Value.ToString(), out quantity);
                    }
                }
            }
            catch (Exception)
            {

            }

            // Every order is checked, not only the first match, so all orders on that side at this
            // price get the same cap. If price stayed 0, the first test matches orders whose Price
            // is 0.
            foreach (EventRecord order in Orders)
            {
                // Orders at the exact price are matched, and so are the limit sentinels
                // 2000000000 and 0 when the row is at UpperLimit or LowerLimit. QuantityAhead can only go
                // down here, never up.
                if (order.Price == price)
                {
                    // For example, a buy order with QuantityAhead 800 next to a row showing 500 in
                    // column 3 drops to 500. A later call with 900 shown leaves it at 500.
                    if (order.IsBuy == isBuy && order.QuantityAhead > quantity)
                    {
                        order.QuantityAhead = quantity;
                    }
                }
                else if (order.Price == 2000000000 && price == UpperLimit)
                {
                    if (order.IsBuy == isBuy && order.QuantityAhead > quantity)
                    {
                        order.QuantityAhead = quantity;
                    }
                }
                else if (order.Price == 0 && price == LowerLimit)
                {
                    if (order.IsBuy == isBuy && order.QuantityAhead > quantity)
                    {
                        order.QuantityAhead = quantity;
                    }
                }

            }

        }
        private void OnPlaceholderClick(object sender, EventArgs e)
        {

        }
        private void OnRefreshButtonClick(object sender, EventArgs e)
        {
            // The refresh button only calls RedrawBoard.
            RedrawBoard();
        }

        /// <summary>
        /// Redraws the board of the code shown from the stored quotes and brings the marked rows
        /// into view.
        /// </summary>
        private void RedrawBoard()
        {
            // The code shown in CodeLabel picks the snapshot, and the three calls always run in
            // this order.
            LoadSnapshot(CodeLabel.Text);
            RefreshDisplay();
            ScrollToMarkedRow(this, EventArgs.Empty);
        }

        private void OnGridOrderDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            int n = 0;



            // A plain click always passes 0 as row.
            HandleCellClick(sender, e, n);
        }
        private void HandleCellClick(object sender, DataGridViewCellEventArgs e, int row)
        {
            // CodeTextBox is overwritten with CurrentSymbol before any check, so it changes even
            // when the click leads to no order.
            CodeTextBox.Text = CurrentSymbol;

            // When CodeLabel shows "0", nothing else happens. Otherwise HasOrderData runs and
            // shows its own error dialog when it fails. Because of &&, that dialog never appears
            // while the label is "0".
            if (CodeLabel.Text != "0" && HasOrderData())
            {

                int num2 = e.ColumnIndex;
                int index = e.RowIndex;
                // ValidateOrderRow gets the clicked cell's row and column. HandleGridOrder
                // receives the caller's row argument, not e.RowIndex.
                if ((ValidateOrderRow(index, num2)))
                {

                    HandleGridOrder(sender, e, row);
                }
            }

        }
        private bool HasOrderData()
        {
            // Only the first quote whose Code equals CurrentSymbol decides. Every path through it
            // either returns true or breaks out to the error dialog below.
            foreach (ReportSettings q in Quotes)
            {
                if (q.Code == CurrentSymbol)
                {
                    double buyOrderPrice = q.AskPrice1;
                    double sellOrderPrice = q.BidPrice1;
                    int buyOrderCount = q.AskQuantity1;
                    int sellOrderCount = q.BidQuantity1;
                    // A BidPrice1 at UpperLimit is accepted on its own if BidQuantity1 is
                    // non-zero, even when AskPrice1 is 0. With a quantity of 0 the data counts as
                    // missing.
                    if (sellOrderPrice == UpperLimit)
                    {
                        if (sellOrderCount == 0)
                        {
                            break;
                        }
                        else
                        {
                            return true;
                        }
                    }

                    // In the same way, an AskPrice1 at LowerLimit with a non-zero AskQuantity1 is
                    // enough, whatever BidPrice1 holds.
                    if (buyOrderPrice == LowerLimit)
                    {
                        if (buyOrderCount == 0)
                        {
                            break;
                        }
                        else
                        {
                            return true;
                        }
                    }

                    // Otherwise both best prices must be non-zero. For example, AskPrice1 1010
                    // with BidPrice1 1000 passes, while a BidPrice1 of 0 fails.
                    if (buyOrderPrice == 0 || sellOrderPrice == 0)
                    {
                        break;
                    }
                    else
                    {
                        return true;
                    }


                }
            }

            // Reached after a break, or when no quote has the current code. The dialog asks the
            // user to wait until the data needed for ordering has loaded, and the method then
            // returns false.
            MessageBox.Show("発注に必要なデータが足りません。データの読み込みまでお待ちください", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return false;
        }

        private void OnLongSessionStart(object sender, EventArgs e)
        {
            // Only records the request. RollSessionAndClearGrid carries it out once DelayMs has
            // passed since LongSessionStart.
            LongRefreshDue = true;
            LongSessionStart = DateTime.Now;
        }
        private void OnShortSessionStart(object sender, EventArgs e)
        {
            // Same as OnLongSessionStart, for the short roll, which drops sell orders.
            ShortRefreshDue = true;
            ShortSessionStart = DateTime.Now;



        }

        private void OnOpenDetailsClick(object sender, EventArgs e)
        {
            // At most one window is opened from here: while OpenDetailWindows has any entry, a
            // click does nothing.
            if (OpenDetailWindows.Count == 0)
            {
                PortfolioForm r = new PortfolioForm();
                // Store gives the new window a reference to this form.
                r.Store = this;

                r.Show();
                OpenDetailWindows.Add(r);
            }
        }
        private void OnClearAllClick(object sender, EventArgs e)
        {
            // Empties the board and quote collections. Each DDE client is disposed before
            // DdeClients is cleared, so no client leaves the list while still open.
            FixedBoards.Clear();
            RecentEntries.Clear();
            Quotes.Clear();
            foreach (DdeClient client in DdeClients)
            {
                client.Dispose();
            }
            DdeClients.Clear();
        }
        private void OnGridMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // HitTest gives a RowIndex of -1 when the press is outside every row. The else
                // branch then empties DragBounds, so no drag can start.
                this.DragSourceRow = this.orderGrid.HitTest(e.X, e.Y).RowIndex;
                this.DragSourceColumn = this.orderGrid.HitTest(e.X, e.Y).ColumnIndex;
                if (DragSourceRow != -1)
                {
                    bool flag = false;
                    if (!this.FixedBoardCheckBox.Checked)
                    {
                        // Column 0 counts only on rows 1 to 20 in the fixed layout, the rows
                        // FillGridQuantities writes. The column 4 check below also allows row 0.
                        if ((this.DragSourceRow >= 1) && (this.DragSourceRow <= 20))
                        {
                            flag = true;
                        }
                    }
                    else if ((this.DragSourceRow >= 0) && (this.DragSourceRow <= (this.orderGrid.Rows.Count - 1)))
                    {
                        flag = true;
                    }
                    // A press on a filled column 0 cell records DragFromSellSide false and that
                    // row's price. A press anywhere else leaves DragFromSellSide and DragPrice
                    // from the previous press. An empty price cell throws here, and DragBounds
                    // then keeps its old value.
                    if ((flag && (this.DragSourceColumn == 0)) && (this.orderGrid.Rows[this.DragSourceRow].Cells[0].Value != null))
                    {
                        this.DragFromSellSide = false;
                        double.TryParse(this.orderGrid.Rows[this.DragSourceRow].Cells[2].Value.ToString(), out this.DragPrice);
                    }
                    flag = false;
                    if (!this.FixedBoardCheckBox.Checked)
                    {
                        if ((this.DragSourceRow >= 0) && (this.DragSourceRow <= 20))
                        {
                            flag = true;
                        }
                    }
                    else if ((this.DragSourceRow >= 0) && (this.DragSourceRow <= (this.orderGrid.Rows.Count - 1)))
                    {
                        flag = true;
                    }
                    if ((flag && (this.DragSourceColumn == 4)) && (this.orderGrid.Rows[this.DragSourceRow].Cells[4].Value != null))
                    {
                        this.DragFromSellSide = true;
                        double.TryParse(this.orderGrid.Rows[this.DragSourceRow].Cells[2].Value.ToString(), out this.DragPrice);
                    }
                    // DragBounds is a box of the system drag size centred on the press. For
                    // example, with a 4 by 4 drag size and a press at (100, 50), it covers x 98 to
                    // 101 and y 48 to 51.
                    Size dragSize = SystemInformation.DragSize;
                    this.DragBounds = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
                }
                else
                {
                    this.DragBounds = Rectangle.Empty;
                }
            }
            catch (Exception)
            {
            }
        }

        private void OnGridMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // A drag starts only while the left button is held and the pointer has left
                // DragBounds. The row is passed as drag data, but OnGridDragDrop reads the stored
                // Drag fields instead.
                if ((((e.Button & MouseButtons.Left) == MouseButtons.Left) && (this.DragBounds != Rectangle.Empty)) && !this.DragBounds.Contains(e.X, e.Y))
                {
                    this.orderGrid.DoDragDrop(this.orderGrid.Rows[this.DragSourceRow], DragDropEffects.Move);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Moves every order on the dragged side at DragPrice to the price of the drop row. A
        /// drop on the other side's column, or onto a row whose price is 0, changes nothing.
        /// </summary>
        private void OnGridDragDrop(object sender, DragEventArgs e)
        {
            try
            {
                // e.X and e.Y are screen coordinates, so they are converted to grid coordinates
                // before HitTest.
                Point point = this.orderGrid.PointToClient(new Point(e.X, e.Y));
                this.DropRow = this.orderGrid.HitTest(point.X, point.Y).RowIndex;
                this.DropColumn = this.orderGrid.HitTest(point.X, point.Y).ColumnIndex;
                // OnGridDragEnter always sets Move, so this test passes for any drag that entered
                // the grid.
                if (e.Effect == DragDropEffects.Move)
                {
                    if (this.DragFromSellSide)
                    {
                        bool flag = false;
                        if (!this.FixedBoardCheckBox.Checked)
                        {
                            if ((this.DropRow >= 1) && (this.DropRow <= 20))
                            {
                                flag = true;
                            }
                        }
                        else
                        {
                            // In the 板固定 layout any drop row passes this check, including -1 from
                            // a drop outside the rows. That value throws on the row indexer below,
                            // and the catch swallows it.
                            flag = true;
                        }
                        // The source row must have a column 4 value and the drop must land in
                        // column 4 too, so an order never changes side.
                        if ((flag && (this.DropColumn == 4)) && (this.orderGrid.Rows[this.DragSourceRow].Cells[4].Value != null))
                        {
                            double num = 0;
                            // A drop row with an empty price cell throws on ToString and nothing
                            // changes. A non-numeric price parses to 0 and is refused by the next
                            // test.
                            double.TryParse(this.orderGrid.Rows[this.DropRow].Cells[2].Value.ToString(), out num);
                            if (num != 0)
                            {
                                foreach (EventRecord order in this.Orders)
                                {
                                    // For example, with DragPrice 1000 and a drop row priced 1010,
                                    // every buy order at 1000 becomes 1010. An order at a limit
                                    // sentinel matches only if DragPrice equals that sentinel.
                                    if ((order.Price == this.DragPrice) && order.IsBuy)
                                    {
                                        order.Price = num;
                                        // Resetting OrderTime makes the moved order wait DelayMs
                                        // again before FillGridQuantities shows it.
                                        order.OrderTime = DateTime.Now;
                                    }
                                }
                            }
                        }
                    }
                    else if (!this.DragFromSellSide)
                    {
                        bool flag2 = false;
                        if (!this.FixedBoardCheckBox.Checked)
                        {
                            if ((this.DropRow >= 1) && (this.DropRow <= 20))
                            {
                                flag2 = true;
                            }
                        }
                        else
                        {
                            flag2 = true;
                        }
                        // Mirror of the branch above: the drop must be in column 0, and only sell
                        // orders (IsBuy false) at DragPrice are moved.
                        if ((flag2 && (this.DropColumn == 0)) && (this.orderGrid.Rows[this.DragSourceRow].Cells[0].Value != null))
                        {
                            double num2 = 0.0;
                            double.TryParse(this.orderGrid.Rows[this.DropRow].Cells[2].Value.ToString(), out num2);
                            if (num2 != 0)
                            {
                                foreach (EventRecord order in this.Orders)
                                {
                                    if ((order.Price == this.DragPrice) && !order.IsBuy)
                                    {
                                        order.Price = num2;
                                        order.OrderTime = DateTime.Now;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void OnGridDragEnter(object sender, DragEventArgs e)
        {
            // Accepting every drag as Move is what lets OnGridDragDrop pass its effect test.
            e.Effect = DragDropEffects.Move;
        }

        private void OnGridMouseUp(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Sets each level's cell colour once more than one second has passed since its stored time
        /// of day. The fixed layout then finishes with ColorizeGrid, while the 板固定 layout calls
        /// ApplyLevelColors first.
        /// </summary>
        private void UpdateRowColors()
        {
            try
            {
                // One second is added to each stored TimeSpan. For example, a stored 09:00:00.200
                // lets the colour be set at any time after 09:00:01.200, since the test is
                // strictly greater.
                TimeSpan timeSpan = new TimeSpan(0, 0, 1);
                TimeSpan timeOfDay = DateTime.Now.TimeOfDay;


                // In the fixed layout, ask level 10 is on row 1 and ask level 1 on row 10, while
                // bid level 1 is on row 11 and bid level 10 on row 20. Column 1 is ask quantity,
                // column 2 is price, and column 3 is bid quantity.
                if (!FixedBoardCheckBox.Checked)
                {
                    if (timeOfDay > AskQty10Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[1].Cells[1].Style.BackColor = Color.SkyBlue;
                    }
                    if (timeOfDay > AskQty9Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[2].Cells[1].Style.BackColor = Color.SkyBlue;
                    }
                    if (timeOfDay > AskQty8Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[3].Cells[1].Style.BackColor = Color.SkyBlue;
                    }
                    if (timeOfDay > AskQty7Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[4].Cells[1].Style.BackColor = Color.SkyBlue;
                    }
                    if (timeOfDay > AskQty6Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[5].Cells[1].Style.BackColor = Color.SkyBlue;
                    }
                    if (timeOfDay > AskQty5Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[6].Cells[1].Style.BackColor = Color.SkyBlue;
                    }
                    if (timeOfDay > AskQty4Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[7].Cells[1].Style.BackColor = Color.SkyBlue;
                    }
                    if (timeOfDay > AskQty3Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[8].Cells[1].Style.BackColor = Color.SkyBlue;
                    }
                    if (timeOfDay > AskQty2Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[9].Cells[1].Style.BackColor = Color.SkyBlue;
                    }
                    if (timeOfDay > AskQty1Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[10].Cells[1].Style.BackColor = Color.SkyBlue;
                    }
                    // Price cells follow the same level-to-row order: the ask half covers rows 1
                    // to 10 and the bid half rows 11 to 20, all set to White.
                    if (timeOfDay > AskPrice10Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[1].Cells[2].Style.BackColor = Color.White;
                    }
                    if (timeOfDay > AskPrice9Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[2].Cells[2].Style.BackColor = Color.White;
                    }
                    if (timeOfDay > AskPrice8Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[3].Cells[2].Style.BackColor = Color.White;
                    }
                    if (timeOfDay > AskPrice7Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[4].Cells[2].Style.BackColor = Color.White;
                    }
                    if (timeOfDay > AskPrice6Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[5].Cells[2].Style.BackColor = Color.White;
                    }
                    if (timeOfDay > AskPrice5Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[6].Cells[2].Style.BackColor = Color.White;
                    }
                    if (timeOfDay > AskPrice4Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[7].Cells[2].Style.BackColor = Color.White;
                    }
                    if (timeOfDay > AskPrice3Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[8].Cells[2].Style.BackColor = Color.White;
                    }
                    if (timeOfDay > AskPrice2Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[9].Cells[2].Style.BackColor = Color.White;
                    }
                    if (timeOfDay > AskPrice1Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[10].Cells[2].Style.BackColor = Color.White;
                    }
                    if (timeOfDay > BidPrice1Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[11].Cells[2].Style.BackColor = Color.White;
                    }
                    if (timeOfDay > BidPrice2Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[12].Cells[2].Style.BackColor = Color.White;
                    }
                    if (timeOfDay > BidPrice3Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[13].Cells[2].Style.BackColor = Color.White;
                    }
                    if (timeOfDay > BidPrice4Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[14].Cells[2].Style.BackColor = Color.White;
                    }
                    if (timeOfDay > BidPrice5Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[15].Cells[2].Style.BackColor = Color.White;
                    }
                    if (timeOfDay > BidPrice6Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[16].Cells[2].Style.BackColor = Color.White;
                    }

                    if (timeOfDay > BidPrice7Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[17].Cells[2].Style.BackColor = Color.White;
                    }
                    if (timeOfDay > BidPrice8Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[18].Cells[2].Style.BackColor = Color.White;
                    }
                    if (timeOfDay > BidPrice9Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[19].Cells[2].Style.BackColor = Color.White;
                    }
                    if (timeOfDay > BidPrice10Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[20].Cells[2].Style.BackColor = Color.White;
                    }




                    // Bid quantity cells in column 3 use the bid rows 11 to 20 and are set to
                    // Pink.
                    if (timeOfDay > BidQty1Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[11].Cells[3].Style.BackColor = Color.Pink;
                    }
                    if (timeOfDay > BidQty2Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[12].Cells[3].Style.BackColor = Color.Pink;
                    }
                    if (timeOfDay > BidQty3Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[13].Cells[3].Style.BackColor = Color.Pink;
                    }
                    if (timeOfDay > BidQty4Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[14].Cells[3].Style.BackColor = Color.Pink;
                    }
                    if (timeOfDay > BidQty5Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[15].Cells[3].Style.BackColor = Color.Pink;
                    }
                    if (timeOfDay > BidQty6Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[16].Cells[3].Style.BackColor = Color.Pink;
                    }
                    if (timeOfDay > BidQty7Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[17].Cells[3].Style.BackColor = Color.Pink;
                    }
                    if (timeOfDay > BidQty8Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[18].Cells[3].Style.BackColor = Color.Pink;
                    }
                    if (timeOfDay > BidQty9Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[19].Cells[3].Style.BackColor = Color.Pink;
                    }
                    if (timeOfDay > BidQty10Elapsed.Add(timeSpan))
                    {
                        orderGrid.Rows[20].Cells[3].Style.BackColor = Color.Pink;
                    }


                    // In the fixed layout ColorizeGrid runs after the per-cell colours, and the
                    // return keeps the 板固定 code below from running.
                    ColorizeGrid();
                    return;
                }
                // The 板固定 layout places levels at computed row indexes. If any index is
                // past the last row, nothing is recoloured, which avoids an out-of-range row
                // access.
                int num = orderGrid.Rows.Count - 1;
                // num is the highest valid row index. All twenty index fields used below are
                // checked against it before any cell is touched.
                if (PinkRow20Index > num)
                {
                    return;
                }
                if (BlueRow4Index > num)
                {
                    return;
                }
                if (BlueRow5Index > num)
                {
                    return;
                }
                if (BlueRow6Index > num)
                {
                    return;
                }
                if (BlueRow7Index > num)
                {
                    return;
                }
                if (BlueRow8Index > num)
                {
                    return;
                }
                if (BlueRow9Index > num)
                {
                    return;
                }
                if (BlueRow10Index > num)
                {
                    return;
                }
                if (PinkRow11Index > num)
                {
                    return;
                }
                if (PinkRow12Index > num)
                {
                    return;
                }
                if (PinkRow13Index > num)
                {
                    return;
                }
                if (PinkRow14Index > num)
                {
                    return;
                }
                if (PinkRow15Index > num)
                {
                    return;
                }
                if (PinkRow16Index > num)
                {
                    return;
                }
                if (PinkRow17Index > num)
                {
                    return;
                }
                if (PinkRow18Index > num)
                {
                    return;
                }
                if (BlueRow2Index > num)
                {
                    return;
                }
                if (BlueRow1Index > num)
                {
                    return;
                }
                if (PinkRow19Index > num)
                {
                    return;
                }
                if (BlueRow3Index > num)
                {
                    return;
                }
                // Here ApplyLevelColors runs before the per-level colours. Price cells in column 2
                // are not recoloured in this layout.
                ApplyLevelColors();
                if (timeOfDay > AskQty10Elapsed.Add(timeSpan))
                {
                    // BlueRow1Index to BlueRow10Index hold ask levels 10 down to 1, and
                    // PinkRow11Index to PinkRow20Index hold bid levels 1 to 10. This is the same
                    // order as rows 1 to 20 of the fixed layout.
                    orderGrid.Rows[BlueRow1Index].Cells[1].Style.BackColor = Color.SkyBlue;
                }
                if (timeOfDay > AskQty9Elapsed.Add(timeSpan))
                {
                    orderGrid.Rows[BlueRow2Index].Cells[1].Style.BackColor = Color.SkyBlue;
                }
                if (timeOfDay > AskQty8Elapsed.Add(timeSpan))
                {
                    orderGrid.Rows[BlueRow3Index].Cells[1].Style.BackColor = Color.SkyBlue;
                }
                if (timeOfDay > AskQty7Elapsed.Add(timeSpan))
                {
                    orderGrid.Rows[BlueRow4Index].Cells[1].Style.BackColor = Color.SkyBlue;
                }
                if (timeOfDay > AskQty6Elapsed.Add(timeSpan))
                {
                    orderGrid.Rows[BlueRow5Index].Cells[1].Style.BackColor = Color.SkyBlue;
                }
                if (timeOfDay > AskQty5Elapsed.Add(timeSpan))
                {
                    orderGrid.Rows[BlueRow6Index].Cells[1].Style.BackColor = Color.SkyBlue;
                }
                if (timeOfDay > AskQty4Elapsed.Add(timeSpan))
                {
                    orderGrid.Rows[BlueRow7Index].Cells[1].Style.BackColor = Color.SkyBlue;
                }
                if (timeOfDay > AskQty3Elapsed.Add(timeSpan))
                {
                    orderGrid.Rows[BlueRow8Index].Cells[1].Style.BackColor = Color.SkyBlue;
                }
                if (timeOfDay > AskQty2Elapsed.Add(timeSpan))
                {
                    orderGrid.Rows[BlueRow9Index].Cells[1].Style.BackColor = Color.SkyBlue;
                }
                if (timeOfDay > AskQty1Elapsed.Add(timeSpan))
                {
                    orderGrid.Rows[BlueRow10Index].Cells[1].Style.BackColor = Color.SkyBlue;
                }

                if (timeOfDay > BidQty1Elapsed.Add(timeSpan))
                {
                    orderGrid.Rows[PinkRow11Index].Cells[3].Style.BackColor = Color.Pink;
                }
                if (timeOfDay > BidQty2Elapsed.Add(timeSpan))
                {
                    orderGrid.Rows[PinkRow12Index].Cells[3].Style.BackColor = Color.Pink;
                }
                if (timeOfDay > BidQty3Elapsed.Add(timeSpan))
                {
                    orderGrid.Rows[PinkRow13Index].Cells[3].Style.BackColor = Color.Pink;
                }
                if (timeOfDay > BidQty4Elapsed.Add(timeSpan))
                {
                    orderGrid.Rows[PinkRow14Index].Cells[3].Style.BackColor = Color.Pink;
                }
                if (timeOfDay > BidQty5Elapsed.Add(timeSpan))
                {
                    orderGrid.Rows[PinkRow15Index].Cells[3].Style.BackColor = Color.Pink;
                }
                if (timeOfDay > BidQty6Elapsed.Add(timeSpan))
                {
                    orderGrid.Rows[PinkRow16Index].Cells[3].Style.BackColor = Color.Pink;
                }
                if (timeOfDay > BidQty7Elapsed.Add(timeSpan))
                {
                    orderGrid.Rows[PinkRow17Index].Cells[3].Style.BackColor = Color.Pink;
                }
                if (timeOfDay > BidQty8Elapsed.Add(timeSpan))
                {
                    orderGrid.Rows[PinkRow18Index].Cells[3].Style.BackColor = Color.Pink;
                }
                if (timeOfDay > BidQty9Elapsed.Add(timeSpan))
                {
                    orderGrid.Rows[PinkRow19Index].Cells[3].Style.BackColor = Color.Pink;
                }
                if (timeOfDay > BidQty10Elapsed.Add(timeSpan))
                {
                    orderGrid.Rows[PinkRow20Index].Cells[3].Style.BackColor = Color.Pink;
                }
            }
            catch (Exception)
            {
            }
        }
        private void OnEmptyClick(object sender, EventArgs e)
        {
        }
        private void ApplyStaticRowColors()
        {
            try
            {
                // The last row is left out. In the 板固定 layout it is greyed instead.
                for (int i = 0; i < orderGrid.Rows.Count - 1; i++)
                {
                    // Column 0 gets SkyBlue and column 4 gets Pink, the same colours as the ask
                    // and bid quantity columns.
                    orderGrid.Rows[i].Cells[0].Style.BackColor = Color.SkyBlue;
                    orderGrid.Rows[i].Cells[4].Style.BackColor = Color.Pink;
                }
                if (FixedBoardCheckBox.Checked)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        // Five cells of the last row are greyed, which needs at least five
                        // columns. An empty grid gives index -1 here, and the catch swallows the
                        // error.
                        orderGrid.Rows[orderGrid.Rows.Count - 1].Cells[j].Style.BackColor = Color.DarkGray;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The fixed layout: rows 0 to 20, blank, above the new-row placeholder.
        /// </summary>
        private void ResetBoard()
        {
            // Clearing first removes any 板固定 rows. The 21 added rows are indexes 0 to 20, the
            // range that the fixed-layout loops use.
            orderGrid.Rows.Clear();
            orderGrid.Rows.Add(21);
            ApplyStaticRowColors();
        }
        private void OnFormLoadNoop(object sender, EventArgs e)
        {
        }
        private void OnFormClosingNoop(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Rebuilds WarningSymbols with one entry per line of the warning file. The list is emptied
        /// first, so with no path set, or when reading fails, it ends up empty.
        /// </summary>
        public void LoadWarningFile()
        {
            try
            {
                WarningSymbols.Clear();
                if (WarningFilePath != "")
                {
                    // Lines are decoded with the encoding named by FileEncodingName.
                    string[] textbox = File.ReadAllLines(WarningFilePath, Encoding.GetEncoding(FileEncodingName));
                    // array is one longer than the file and the loop stops at array.Length - 1, so
                    // every line of the file is added once. For example, 3 lines give an array
                    // length of 4 and j runs from 0 to 2.
                    string[] array = new string[textbox.Length + 1];
                    for (int j = 0; j < array.Length - 1; j++)
                    {
                        WarningSymbols.Add(textbox[j]);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Returns true when k is in no warning line, or when the user answers Yes. No or Cancel
        /// returns false.
        /// </summary>
        private bool ConfirmWarnedSymbol(string k)
        {
            bool flag = true;
            using (List<string>.Enumerator enumerator = WarningSymbols.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    string b = enumerator.Current;
                    // Contains tests for a substring of the whole line, so a line such as "1234
                    // note" matches a k of "1234". Only the first matching line triggers a dialog.
                    if (b.Contains(k))
                    {
                        // The dialog asks whether to open a code that is listed in the warning
                        // file. It defaults to its second button, No, so pressing Enter declines.
                        DialogResult result1 = MessageBox.Show(k + "は警告ファイルに記載されています。開きますか？", "RSS読込確認", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                        if (result1 == DialogResult.Yes)
                        {
                            flag = true;
                            return flag;
                        }
                        // Any result other than No or Cancel returns the initial true.
                        if ((result1 != DialogResult.No) && (result1 != DialogResult.Cancel))
                        {
                            return flag;
                        }
                        flag = false;
                        return flag;
                    }
                }
            }
            return flag;

        }

    }
}
