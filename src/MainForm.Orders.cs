/*
 * Places orders from clicks on orderGrid and re-prices open orders as quotes, traded volume and
 * timers arrive. HandleGridOrder reads prices and quantities from orderGrid rows 10 and 11, or
 * from BlueRow10Index and PinkRow11Index when FixedBoardCheckBox is checked, asks ConfirmOrder and
 * records orders through AddOrder; in close mode it spreads OrderQuantity across matching
 * Positions. The re-pricing passes walk Orders, collect CounterSample entries in PendingUpdates
 * and then call ProcessUpdates, with QueueScheduledOrder deciding for each order whether an
 * auction price governs it instead. They share the Quotes entry for CurrentSymbol, whose stamps
 * and flags ApplyQuote sets and the Queue and Requeue passes clear, plus LastPrice, UpperLimit and
 * LowerLimit. The button handlers at the end set IsBuyMode, IsSellMode and OrderQuantity, which
 * HandleGridOrder reads.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace App.Trading
{
    public partial class MainForm : Form
    {
        // 発注ロジック

        private void HandleGridOrder(object sender, DataGridViewCellEventArgs e, int buy_or_sell)
        {
            // Nothing happens while OrderQuantity is 0, so one of the lot handlers at the end,
            // which set it from BaseQuantity, has to have run first. The buy_or_sell argument
            // picks the whole-side path: 2 for column 0 and 1 for column 4, as the branches below
            // show.
            if (OrderQuantity != 0)
            {
                // Events from any other sender are ignored without a message.
                if (sender is DataGridView)
                {
                    int column = e.ColumnIndex;
                    // RowIndex is -1 for a header cell. The branches below send that case down the
                    // same path as the whole-side buy_or_sell value, so no grid row is indexed
                    // with it.
                    int row = e.RowIndex;

                    // IsBuyMode is tested before IsSellMode, so if both were set only the
                    // new-order branch would run, and with neither set the event does nothing.
                    // OnBuyModeClick and OnSellModeClick keep exactly one of them true.
                    if (IsBuyMode)
                    {
                        // ダブルクリック時の発注ロジック
                        if (column == 0)
                        {
                            bool buy_hantei = false;
                            // With the board not fixed, only rows up to 20 can place an order.
                            // With FixedBoardCheckBox checked every row passes. A header row of -1
                            // also passes the row <= 20 test.
                            if (FixedBoardCheckBox.Checked == false)
                            {
                                if (row <= 20)
                                {
                                    buy_hantei = true;
                                }
                            }
                            else
                            {
                                buy_hantei = true;
                            }

                            if (buy_hantei == true)
                            {
                                // Column 0 orders go ahead only while statusLabel shows 可. The
                                // text 不可 shows the error box below, and any other text does
                                // nothing at all, not even advancing OrderCounter.
                                if (statusLabel.Text == "可")
                                {
                                    // The counter is advanced before ConfirmOrder is asked, and
                                    // its new value is the first argument given to AddOrder.
                                    OrderCounter++;

                                    // On the whole-side path the price sent is 0, not a grid
                                    // price. The row-10 cells are read only to choose the quantity
                                    // argument: column 1's quantity when column 2's price equals
                                    // LowerLimit, and 0 otherwise. For example, row 10 showing
                                    // 1000 with LowerLimit 1000 and quantity 300 passes 300.
                                    if (buy_or_sell == 2 || row == -1)
                                    {
                                        double buy_price = 0;
                                        string issueName = GetIssueName(CurrentSymbol.ToString());
                                        double 気配売 = 0;
                                        int 数量気配売 = 0;
                                        // Each cell is parsed only when its Value is non-null. A
                                        // failed TryParse sets the out value to 0, so a missing or
                                        // unparsable cell counts as price 0 or quantity 0.
                                        if (FixedBoardCheckBox.Checked == false)
                                        {
                                            if (orderGrid.Rows[10].Cells[2].Value != null)
                                                Double.TryParse(orderGrid.Rows[10].Cells[2].Value.ToString(), out 気配売);
                                            if (orderGrid.Rows[10].Cells[1].Value != null)
                                                int.TryParse(orderGrid.Rows[10].Cells[1].Value.ToString(), out 数量気配売);
                                        }
                                        else
                                        {
                                            if (orderGrid.Rows[BlueRow10Index].Cells[2].Value != null)
                                                Double.TryParse(orderGrid.Rows[BlueRow10Index].Cells[2].Value.ToString(), out 気配売);
                                            if (orderGrid.Rows[BlueRow10Index].Cells[1].Value != null)
                                                int.TryParse(orderGrid.Rows[BlueRow10Index].Cells[1].Value.ToString(), out 数量気配売);
                                        }

                                        // Both branches ask ConfirmOrder with the same arguments.
                                        // They differ only in the quantity passed to AddOrder
                                        // after the order quantity.
                                        if (気配売 == LowerLimit)
                                        {
                                            if (ConfirmOrder(false, IsBuyMode, OrderQuantity, buy_price) == true)
                                            {
                                                // Column 0 passes false as AddOrder's fourth
                                                // argument and as ConfirmOrder's first, where column
                                                // 4 passes true. The sixth argument is 0 for new
                                                // orders, while the closing calls further down pass
                                                // position.Id there.
                                                AddOrder(OrderCounter, CurrentSymbol.ToString(), issueName, false, true, 0, DateTime.Now, OrderQuantity, 数量気配売, buy_price, IsOrderBlocked());
                                            }
                                        }
                                        else
                                        {
                                            if (ConfirmOrder(false, IsBuyMode, OrderQuantity, buy_price) == true)
                                            {
                                                AddOrder(OrderCounter, CurrentSymbol.ToString(), issueName, false, true, 0, DateTime.Now, OrderQuantity, 0, buy_price, IsOrderBlocked());
                                            }
                                        }
                                    }
                                    else
                                    {
                                        double buy_price = 0;
                                        // The clicked row's column 2 supplies the price, and a
                                        // value that does not parse leaves it at 0.
                                        double.TryParse(orderGrid.Rows[row].Cells[2].Value.ToString(), out buy_price);

                                        // By default the quantity argument is the clicked row's
                                        // own column 1 value.
                                        int 数量気配売 = 0;
                                        if (orderGrid.Rows[row].Cells[1].Value != null)
                                            int.TryParse(orderGrid.Rows[row].Cells[1].Value.ToString(), out 数量気配売);

                                        // Clicking a row priced at LowerLimit swaps in the column
                                        // 1 quantity of row 10 (BlueRow10Index when fixed). For
                                        // example, a LowerLimit row showing 200 with row 10
                                        // showing 500 sends 500.
                                        if (buy_price == LowerLimit)
                                        {
                                            if (FixedBoardCheckBox.Checked == false)
                                            {
                                                if (orderGrid.Rows[10].Cells[1].Value != null)
                                                    int.TryParse(orderGrid.Rows[10].Cells[1].Value.ToString(), out 数量気配売);
                                            }
                                            else
                                            {
                                                if (orderGrid.Rows[BlueRow10Index].Cells[1].Value != null)
                                                    int.TryParse(orderGrid.Rows[BlueRow10Index].Cells[1].Value.ToString(), out 数量気配売);
                                            }
                                        }
                                        string issueName = GetIssueName(CurrentSymbol.ToString());
                                        // Unlike the whole-side path, this one passes the clicked
                                        // row's quantity even when its price is not LowerLimit.
                                        if (ConfirmOrder(false, IsBuyMode, OrderQuantity, buy_price) == true)
                                        {
                                            AddOrder(OrderCounter, CurrentSymbol.ToString(), issueName, false, true, 0, DateTime.Now, OrderQuantity, 数量気配売, buy_price, IsOrderBlocked());
                                        }
                                    }
                                }
                                else if (statusLabel.Text == "不可")
                                {
                                    MessageBox.Show("新規売り建て不可銘柄です。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                        }
                        // ダブルクリック時の発注ロジック
                        else if (column == 4)
                        {
                            // Column 4 applies the same row gate as column 0 but never checks
                            // statusLabel, so it places orders whatever that label shows.
                            bool sell_hantei = false;
                            if (FixedBoardCheckBox.Checked == false)
                            {
                                if (row <= 20)
                                {
                                    sell_hantei = true;
                                }
                            }
                            else
                            {
                                sell_hantei = true;
                            }

                            if (sell_hantei == true)
                            {
                                OrderCounter++;

                                // On the whole-side path the price is the literal 2000000000. The
                                // quantity argument is row 11's column 3 (PinkRow11Index when
                                // fixed) only when row 11's column 2 price equals UpperLimit, and
                                // 0 otherwise.
                                if (buy_or_sell == 1 || row == -1)
                                {
                                    double sell_price = 2000000000;
                                    string issueName = GetIssueName(CurrentSymbol.ToString());

                                    double 気配買 = 0;
                                    int 数量気配買 = 0;
                                    // Row 11 and PinkRow11Index are read here, the mirror of the
                                    // row-10 and BlueRow10Index reads on the column 0 side.
                                    if (FixedBoardCheckBox.Checked == false)
                                    {
                                        if (orderGrid.Rows[11].Cells[2].Value != null)
                                            Double.TryParse(orderGrid.Rows[11].Cells[2].Value.ToString(), out 気配買);
                                        if (orderGrid.Rows[11].Cells[3].Value != null)
                                            int.TryParse(orderGrid.Rows[11].Cells[3].Value.ToString(), out 数量気配買);
                                    }
                                    else
                                    {
                                        if (orderGrid.Rows[PinkRow11Index].Cells[2].Value != null)
                                            Double.TryParse(orderGrid.Rows[PinkRow11Index].Cells[2].Value.ToString(), out 気配買);
                                        if (orderGrid.Rows[PinkRow11Index].Cells[3].Value != null)
                                            int.TryParse(orderGrid.Rows[PinkRow11Index].Cells[3].Value.ToString(), out 数量気配買);
                                    }

                                    if (気配買 == UpperLimit)
                                    {
                                        if (ConfirmOrder(true, IsBuyMode, OrderQuantity, sell_price) == true)
                                        {
                                            AddOrder(OrderCounter, CurrentSymbol.ToString(), issueName, true, true, 0, DateTime.Now, OrderQuantity, 数量気配買, sell_price, IsOrderBlocked());
                                        }
                                    }
                                    else
                                    {
                                        if (ConfirmOrder(true, IsBuyMode, OrderQuantity, sell_price) == true)
                                        {
                                            AddOrder(OrderCounter, CurrentSymbol.ToString(), issueName, true, true, 0, DateTime.Now, OrderQuantity, 0, sell_price, IsOrderBlocked());
                                        }
                                    }
                                }
                                else
                                {
                                    // The clicked row's column 2 is the price, and column 3 rather
                                    // than column 1 supplies the quantity on this side.
                                    double sell_price = 0;
                                    double.TryParse(orderGrid.Rows[row].Cells[2].Value.ToString(), out sell_price);

                                    int 数量気配買 = 0;
                                    if (orderGrid.Rows[row].Cells[3].Value != null)
                                        int.TryParse(orderGrid.Rows[row].Cells[3].Value.ToString(), out 数量気配買);

                                    // A clicked price equal to UpperLimit swaps the quantity for
                                    // row 11's column 3 (PinkRow11Index when fixed), the mirror of
                                    // the LowerLimit swap in column 0.
                                    if (sell_price == UpperLimit)
                                    {
                                        if (FixedBoardCheckBox.Checked == false)
                                        {
                                            if (orderGrid.Rows[11].Cells[3].Value != null)
                                                int.TryParse(orderGrid.Rows[11].Cells[3].Value.ToString(), out 数量気配買);
                                        }
                                        else
                                        {
                                            if (orderGrid.Rows[PinkRow11Index].Cells[3].Value != null)
                                                int.TryParse(orderGrid.Rows[PinkRow11Index].Cells[3].Value.ToString(), out 数量気配買);
                                        }
                                    }
                                    string issueName = GetIssueName(CurrentSymbol.ToString());
                                    if (ConfirmOrder(true, IsBuyMode, OrderQuantity, sell_price) == true)
                                    {
                                        AddOrder(OrderCounter, CurrentSymbol.ToString(), issueName, true, true, 0, DateTime.Now, OrderQuantity, 数量気配買, sell_price, IsOrderBlocked());
                                    }
                                }
                            }
                        }
                    }

                    // ×　決済
                    // ダブルクリック時の発注ロジック

                    else if (IsSellMode)
                    {
                        // Closing walks Positions in list order and hands OrderQuantity out across
                        // matching trades until it is used up.
                        string 銘柄code = CurrentSymbol;

                        // In close mode column 0 works through the positions of CurrentSymbol
                        // whose IsBuy is true, and column 4 below through those whose IsBuy is
                        // false.
                        if (column == 0)
                        {
                            bool cal_hantei = false;
                            if (FixedBoardCheckBox.Checked == false)
                            {
                                if (row <= 20)
                                {
                                    cal_hantei = true;
                                }
                            }
                            else
                            {
                                cal_hantei = true;
                            }

                            if (cal_hantei == true)
                            {
                                // This flag turns true as soon as any matching trade is found
                                // eligible and never turns back. It stays false only when no trade
                                // qualifies, and that case shows the error box after the loop.
                                bool sales_contractio_flag = false;

                                // 残量計算用
                                long remaining_quantity = OrderQuantity;

                                // flg makes ConfirmOrder run at most once per event, on the first
                                // eligible trade, while remaining_quantity still holds the full
                                // OrderQuantity. flg2 keeps that answer for every later trade, so
                                // declining leaves all trades and OrderCounter untouched.
                                bool flg = false;
                                bool flg2 = false;
                                // 返済注文部分
                                foreach (MetricRecord position in this.Positions)
                                {
                                    // Trades are visited in Positions list order, so earlier
                                    // entries are drawn down first.
                                    if ((銘柄code == position.Code) && (position.IsBuy == true))
                                    {
                                        bool sales_position_flag = false;
                                        bool isempty_flag = false;
                                        bool flg3 = true;
                                        // A trade is eligible when some order that references it
                                        // (PositionId equals its Id) leaves a nonzero ClosableQuantity, when
                                        // Orders is empty, or when no order references it at
                                        // all.
                                        foreach (EventRecord order in Orders)
                                        {
                                            isempty_flag = true;

                                            if (position.Id == order.PositionId)
                                            {
                                                // この注文が約定済み且つ残量が0より上
                                                if (position.ClosableQuantity != 0)
                                                {
                                                    sales_contractio_flag = true;
                                                    sales_position_flag = true;
                                                }
                                                // flg3 turns false as soon as any order references
                                                // the trade, even when ClosableQuantity is 0. So a
                                                // trade that is referenced and has nothing left
                                                // stays ineligible.
                                                flg3 = false;
                                            }
                                        }

                                        // An empty Orders list leaves isempty_flag false, so
                                        // every matching trade counts as closable.
                                        if (isempty_flag == false)
                                        {
                                            sales_contractio_flag = true;
                                            sales_position_flag = true;
                                        }
                                        if (flg3 == true)
                                        {
                                            sales_contractio_flag = true;
                                            sales_position_flag = true;
                                        }

                                        // Prices and quantities are read afresh for each eligible
                                        // trade but depend only on the grid and the click, so
                                        // every trade in one event gets the same price.
                                        if (sales_position_flag == true)
                                        {
                                            double sell_price = 0;
                                            int 数量気配買 = 0;
                                            // On the whole-side path the price is 0, and the
                                            // row-10 quantity is used only when row 10's price
                                            // equals LowerLimit. Otherwise the clicked row's
                                            // column 2 price and column 1 quantity are used, with
                                            // the same LowerLimit swap as in the new-order path.
                                            if (buy_or_sell == 2 || row == -1)
                                            {
                                                sell_price = 0;

                                                double 気配買 = 0;
                                                int 数量気配 = 0;
                                                if (FixedBoardCheckBox.Checked == false)
                                                {
                                                    if (orderGrid.Rows[10].Cells[2].Value != null)
                                                    {
                                                        Double.TryParse(orderGrid.Rows[10].Cells[2].Value.ToString(), out 気配買);
                                                    }
                                                    if (orderGrid.Rows[10].Cells[1].Value != null)
                                                        int.TryParse(orderGrid.Rows[10].Cells[1].Value.ToString(), out 数量気配);
                                                }
                                                else
                                                {
                                                    if (orderGrid.Rows[BlueRow10Index].Cells[2].Value != null)
                                                        Double.TryParse(orderGrid.Rows[BlueRow10Index].Cells[2].Value.ToString(), out 気配買);
                                                    if (orderGrid.Rows[BlueRow10Index].Cells[1].Value != null)
                                                        int.TryParse(orderGrid.Rows[BlueRow10Index].Cells[1].Value.ToString(), out 数量気配);
                                                }

                                                if (気配買 == LowerLimit)
                                                {
                                                    数量気配買 = 数量気配;
                                                }
                                            }
                                            else
                                            {
                                                double.TryParse(orderGrid.Rows[row].Cells[2].Value.ToString(), out sell_price);

                                                if (orderGrid.Rows[row].Cells[1].Value != null)
                                                    int.TryParse(orderGrid.Rows[row].Cells[1].Value.ToString(), out 数量気配買);

                                                if (sell_price == LowerLimit)
                                                {
                                                    if (FixedBoardCheckBox.Checked == false)
                                                    {
                                                        if (orderGrid.Rows[10].Cells[1].Value != null)
                                                            int.TryParse(orderGrid.Rows[10].Cells[1].Value.ToString(), out 数量気配買);
                                                    }
                                                    else
                                                    {
                                                        if (orderGrid.Rows[BlueRow10Index].Cells[1].Value != null)
                                                            int.TryParse(orderGrid.Rows[BlueRow10Index].Cells[1].Value.ToString(), out 数量気配買);
                                                    }
                                                }
                                            }

                                            //送信宣言ステータスの更新
                                            if (flg == false)
                                            {
                                                // ConfirmOrder gets false as its second argument
                                                // here rather than IsBuyMode, and false as its first
                                                // argument, matching the column 0 new orders.
                                                flg2 = ConfirmOrder(false, false, remaining_quantity, sell_price);
                                                flg = true;
                                            }

                                            if (flg2 == true)
                                            {
                                                // For example, OrderQuantity 300 against trades with
                                                // ClosableQuantity 100 and then 500. The first trade
                                                // gives 100 - 300 < 0, so remaining becomes 200,
                                                // AddOrder gets 100 and the trade drops to 0. The
                                                // second gives 500 - 200 >= 0, so the trade becomes
                                                // 300, AddOrder gets 200 and remaining becomes 0.
                                                // Any later trades are skipped by this check.
                                                if (remaining_quantity > 0)
                                                {
                                                    // 注文の残量が０以上
                                                    if ((position.ClosableQuantity - remaining_quantity) >= 0)
                                                    {
                                                        // 約定の残量 - この残量
                                                        position.ClosableQuantity -= remaining_quantity;

                                                        // Each AddOrder call takes its own counter value, so
                                                        // one event can use several.
                                                        OrderCounter++;
                                                        string issueName = GetIssueName(CurrentSymbol.ToString());
                                                        // リストと発注
                                                        AddOrder(OrderCounter, CurrentSymbol.ToString(), issueName, false, false, position.Id, DateTime.Now, remaining_quantity, 数量気配買, sell_price, IsOrderBlocked());
                                                        // Once remaining_quantity reaches 0, the loop keeps
                                                        // running but places nothing more.
                                                        remaining_quantity = 0;
                                                    }
                                                    else if ((position.ClosableQuantity - remaining_quantity) < 0)
                                                    {
                                                        // 注文の残量
                                                        remaining_quantity -= position.ClosableQuantity;

                                                        OrderCounter++;
                                                        string issueName = GetIssueName(CurrentSymbol.ToString());
                                                        // リストと発注
                                                        AddOrder(OrderCounter, CurrentSymbol.ToString(), issueName, false, false, position.Id, DateTime.Now, position.ClosableQuantity, 数量気配買, sell_price, IsOrderBlocked());
                                                        // The trade is zeroed only after AddOrder, so the
                                                        // quantity passed is its full remaining amount.
                                                        position.ClosableQuantity = 0;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // No message appears when trades were eligible but the
                                // ConfirmOrder prompt was declined; the error is only for the case
                                // where nothing matched.
                                if (sales_contractio_flag == false)
                                {
                                    MessageBox.Show("返済する買い注文がありません。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                        }
                        else if (column == 4)
                        {
                            // Same row gate as column 0 of close mode.
                            bool cal_hantei = false;
                            if (FixedBoardCheckBox.Checked == false)
                            {
                                if (row <= 20)
                                {
                                    cal_hantei = true;
                                }
                            }
                            else
                            {
                                cal_hantei = true;
                            }

                            if (cal_hantei == true)
                            {
                                bool sales_contractio_flag = false;
                                // 残量計算用
                                long remaining_quantity = OrderQuantity;

                                bool flg = false;
                                bool flg2 = false;
                                // 返済注文部分
                                foreach (MetricRecord position in this.Positions)
                                {
                                    // This loop uses the same eligibility test and allocation as
                                    // column 0, applied to positions whose IsBuy is false.
                                    if ((銘柄code == position.Code) && (position.IsBuy == false))
                                    {
                                        bool sales_position_flag = false;
                                        bool isempty_flag = false;
                                        bool flg3 = true;
                                        foreach (EventRecord order in Orders)
                                        {
                                            isempty_flag = true;

                                            if (position.Id == order.PositionId)
                                            {
                                                // この注文が約定済み且つ残量が0より上
                                                if (position.ClosableQuantity != 0)
                                                {
                                                    sales_contractio_flag = true;
                                                    sales_position_flag = true;
                                                }
                                                flg3 = false;
                                            }
                                        }

                                        if (isempty_flag == false)
                                        {
                                            sales_contractio_flag = true;
                                            sales_position_flag = true;
                                        }
                                        if (flg3 == true)
                                        {
                                            sales_contractio_flag = true;
                                            sales_position_flag = true;
                                        }

                                        if (sales_position_flag == true)
                                        {
                                            double buy_price = 0;
                                            int 数量気配売 = 0;
                                            // On the whole-side path the price is the literal
                                            // 2000000000. The quantity is taken from row 10
                                            // (BlueRow10Index when fixed) columns 2 and 3 and used
                                            // only when that row's price equals UpperLimit.
                                            // Without the fixed board, both cells are read only
                                            // when column 3 is non-null.
                                            if (buy_or_sell == 1 || row == -1)
                                            {
                                                buy_price = 2000000000;

                                                double 気配売 = 0;
                                                int 数量気配 = 0;
                                                if (FixedBoardCheckBox.Checked == false)
                                                {
                                                    if (orderGrid.Rows[10].Cells[3].Value != null)
                                                    {
                                                        if (orderGrid.Rows[10].Cells[2].Value != null)
                                                        {
                                                            Double.TryParse(orderGrid.Rows[10].Cells[2].Value.ToString(), out 気配売);
                                                        }
                                                        if (orderGrid.Rows[10].Cells[3].Value != null)
                                                            int.TryParse(orderGrid.Rows[10].Cells[3].Value.ToString(), out 数量気配);
                                                    }
                                                }
                                                else
                                                {
                                                    if (orderGrid.Rows[BlueRow10Index].Cells[2].Value != null)
                                                        Double.TryParse(orderGrid.Rows[BlueRow10Index].Cells[2].Value.ToString(), out 気配売);
                                                    if (orderGrid.Rows[BlueRow10Index].Cells[3].Value != null)
                                                        int.TryParse(orderGrid.Rows[BlueRow10Index].Cells[3].Value.ToString(), out 数量気配);
                                                }
                                                if (気配売 == UpperLimit)
                                                {
                                                    数量気配売 = 数量気配;
                                                }
                                            }
                                            else
                                            {
                                                // On a clicked row, columns 2 and 3 give price and
                                                // quantity. A price equal to UpperLimit swaps in row
                                                // 11's column 3 (PinkRow11Index when fixed), so this
                                                // path and the whole-side path above read different
                                                // rows for their quantity.
                                                double.TryParse(orderGrid.Rows[row].Cells[2].Value.ToString(), out buy_price);

                                                if (orderGrid.Rows[row].Cells[3].Value != null)
                                                    int.TryParse(orderGrid.Rows[row].Cells[3].Value.ToString(), out 数量気配売);

                                                if (buy_price == UpperLimit)
                                                {
                                                    if (FixedBoardCheckBox.Checked == false)
                                                    {
                                                        if (orderGrid.Rows[11].Cells[3].Value != null)
                                                            int.TryParse(orderGrid.Rows[11].Cells[3].Value.ToString(), out 数量気配売);
                                                    }
                                                    else
                                                    {
                                                        if (orderGrid.Rows[PinkRow11Index].Cells[3].Value != null)
                                                            int.TryParse(orderGrid.Rows[PinkRow11Index].Cells[3].Value.ToString(), out 数量気配売);
                                                    }
                                                }
                                            }

                                            //送信宣言ステータスの更新
                                            if (flg == false)
                                            {
                                                // Here ConfirmOrder's first argument is true,
                                                // matching the column 4 new orders. It is still
                                                // asked only once per event.
                                                flg2 = ConfirmOrder(true, false, remaining_quantity, buy_price);
                                                flg = true;
                                            }

                                            if (flg2 == true)
                                            {
                                                // Same split as the worked example in column 0. It
                                                // passes true as AddOrder's fourth argument and the
                                                // trade's position.Id as the sixth.
                                                if (remaining_quantity > 0)
                                                {
                                                    // 注文の残量が０以上
                                                    if ((position.ClosableQuantity - remaining_quantity) >= 0)
                                                    {
                                                        // 約定の残量 - この残量
                                                        position.ClosableQuantity -= remaining_quantity;

                                                        OrderCounter++;
                                                        string issueName = GetIssueName(CurrentSymbol.ToString());
                                                        // リストと発注
                                                        AddOrder(OrderCounter, CurrentSymbol.ToString(), issueName, true, false, position.Id, DateTime.Now, remaining_quantity, 数量気配売, buy_price, IsOrderBlocked());
                                                        remaining_quantity = 0;
                                                    }
                                                    else if ((position.ClosableQuantity - remaining_quantity) < 0)
                                                    {
                                                        // 注文の残量
                                                        remaining_quantity -= position.ClosableQuantity;

                                                        OrderCounter++;
                                                        string issueName = GetIssueName(CurrentSymbol.ToString());
                                                        // リストと発注
                                                        AddOrder(OrderCounter, CurrentSymbol.ToString(), issueName, true, false, position.Id, DateTime.Now, position.ClosableQuantity, 数量気配売, buy_price, IsOrderBlocked());
                                                        position.ClosableQuantity = 0;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // As on the other side, a declined prompt gives no message; only
                                // the absence of any eligible trade does.
                                if (sales_contractio_flag == false)
                                {
                                    MessageBox.Show("返済する売り注文がありません。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the price in row 10 column 2, or BlueRow10Index when FixedBoardCheckBox is
        /// checked. An empty or unparsable cell returns 0, which the re-pricing passes treat as no
        /// price.
        /// </summary>
        private double ReadBuyPrice()
        {
            double check_kehai = 0;
            if (FixedBoardCheckBox.Checked == false)
            {
                if (orderGrid.Rows[10].Cells[2].Value != null)
                    Double.TryParse(orderGrid.Rows[10].Cells[2].Value.ToString(), out check_kehai);
            }
            else
            {
                if (orderGrid.Rows[BlueRow10Index].Cells[2].Value != null)
                    Double.TryParse(orderGrid.Rows[BlueRow10Index].Cells[2].Value.ToString(), out check_kehai);
            }

            return check_kehai;
        }

        /// <summary>
        /// Reads row 10's column 1, or BlueRow10Index when fixed, as an int and returns it widened
        /// to double. It returns 0 when the cell is empty or does not parse.
        /// </summary>
        private double ReadBuyQuantity()
        {

            int check_kehai = 0;
            if (FixedBoardCheckBox.Checked == false)
            {
                if (orderGrid.Rows[10].Cells[1].Value != null)
                    int.TryParse(orderGrid.Rows[10].Cells[1].Value.ToString(), out check_kehai);
            }
            else
            {
                if (orderGrid.Rows[BlueRow10Index].Cells[1].Value != null)
                    int.TryParse(orderGrid.Rows[BlueRow10Index].Cells[1].Value.ToString(), out check_kehai);
            }

            return check_kehai;
        }

        /// <summary>
        /// Reads row 11's column 2, or PinkRow11Index when fixed. ApplyQuote and the limit pass
        /// compare this value with UpperLimit, and 0 stands for an empty or unparsable cell.
        /// </summary>
        private double ReadSellPrice()
        {

            double check_kehai = 0;
            if (FixedBoardCheckBox.Checked == false)
            {
                if (orderGrid.Rows[11].Cells[2].Value != null)
                    Double.TryParse(orderGrid.Rows[11].Cells[2].Value.ToString(), out check_kehai);
            }
            else
            {
                if (orderGrid.Rows[PinkRow11Index].Cells[2].Value != null)
                    Double.TryParse(orderGrid.Rows[PinkRow11Index].Cells[2].Value.ToString(), out check_kehai);
            }

            return check_kehai;
        }

        /// <summary>
        /// Reads row 11's column 3, or PinkRow11Index when fixed, parsed as an int and returned as
        /// double. It is 0 when the cell is missing or does not parse.
        /// </summary>
        private double ReadSellQuantity()
        {

            int check_kehai = 0;
            if (FixedBoardCheckBox.Checked == false)
            {
                if (orderGrid.Rows[11].Cells[3].Value != null)
                    int.TryParse(orderGrid.Rows[11].Cells[3].Value.ToString(), out check_kehai);
            }
            else
            {
                if (orderGrid.Rows[PinkRow11Index].Cells[3].Value != null)
                    int.TryParse(orderGrid.Rows[PinkRow11Index].Cells[3].Value.ToString(), out check_kehai);
            }

            return check_kehai;
        }

        /// <summary>
        /// Returns true while the current session's auction price for CurrentSymbol is still 0:
        /// OpenPrice in the morning window (9:00 to 11:30) and AfternoonOpenPrice in the afternoon window
        /// (12:30 to 15:00). Outside both windows it always returns false, and a symbol with no
        /// entry in Quotes counts as 0.
        /// </summary>
        private bool IsEntryBlocked()
        {
            double openPrice = 0;
            double afternoonOpenPrice = 0;

            // If several Quotes entries share the code, the last one wins, because the loop keeps
            // overwriting both values.
            foreach (ReportSettings quote in Quotes)
            {
                if (quote.Code == CurrentSymbol)
                {
                    openPrice = quote.OpenPrice;
                    afternoonOpenPrice = quote.AfternoonOpenPrice;
                }
            }
            // Time is counted in minutes since midnight, with 540 = 9:00, 690 = 11:30, 750 = 12:30
            // and 900 = 15:00. For example, 10:15 gives 615, which falls in the morning window.
            // Unlike QueueSellRules, this method makes no weekday check.
            int intTime = System.DateTime.Now.Hour * 60 + DateTime.Now.Minute;
            if (540 <= intTime && intTime < 690)
            {
                // 寄付が取れたか否かを判別
                if (openPrice == 0)
                {
                    return true;
                }
            }
            else if (750 <= intTime && intTime < 900)
            {
                if (afternoonOpenPrice == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs only on a weekday in a session window with a nonzero LastPrice. It only acts if
        /// UpperLimitLeftAt was stamped by ApplyQuote, and it resets UpperLimitLeftAt to the 2000-01-01 marker
        /// afterwards, so one stamp drives one pass.
        /// </summary>
        public void QueueSellRules()
        {
            // Now is read once here, so the minute and the weekday come from the same instant.
            System.DateTime dtNow = System.DateTime.Now;
            int intTime = dtNow.Hour * 60 + dtNow.Minute;
            //9:00前、11:30~12:30、15:00以降、土日は外に出す
            if (intTime < 540 || (690 <= intTime && intTime < 750) || (900 <= intTime)
                || (dtNow.DayOfWeek == DayOfWeek.Saturday) || (dtNow.DayOfWeek == DayOfWeek.Sunday))
            {
                // 処理をしない
                return;
            }
            if (LastPrice == 0)
            {
                return;
            }
            if (LastPrice != 0)
            {
                // Both values start at the same 2000-01-01 marker. So when no Quotes entry matches
                // CurrentSymbol, the stamp equals notSet, no order is queued, and ProcessUpdates
                // still runs.
                System.DateTime upperLimitLeftAt = new System.DateTime(2000, 1, 1);
                System.DateTime notSet = new System.DateTime(2000, 1, 1);
                foreach (ReportSettings quote in Quotes)
                {
                    if (quote.Code == CurrentSymbol)
                    {
                        upperLimitLeftAt = quote.UpperLimitLeftAt;
                    }
                }
                // QueueScheduledOrder may queue an auction-price update for an order before that
                // order is skipped here.
                foreach (EventRecord order in Orders)
                {
                    //送信ならやらない
                    if (QueueScheduledOrder(order))
                    {
                        continue;
                    }
                    if (order.IsBuy == true)
                    {
                        if (upperLimitLeftAt != notSet)
                        {
                            // Buy orders priced at or above UpperLimit and the others at or
                            // below it are all reset to exactly UpperLimit.
                            if (order.Price >= UpperLimit)
                            {
                                //送信宣言ステータスの更新
                                CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, UpperLimit);
                                // The update keeps the order's QuantityAhead and Quantity and
                                // changes only the price. For example, with UpperLimit 1500 a sell
                                // order at 1480 is queued at 1500, while one at 1520 is left
                                // alone.
                                PendingUpdates.Add(update);
                            }
                        }
                    }
                    else if (order.IsBuy == false)
                    {
                        if (upperLimitLeftAt != notSet)
                        {
                            if (order.Price <= UpperLimit)
                            {
                                //送信宣言ステータスの更新
                                CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, UpperLimit);
                                PendingUpdates.Add(update);
                            }
                        }
                    }
                }
                // The reset comes after the loop so every order sees the same stamp in this
                // pass.
                foreach (ReportSettings quote in Quotes)
                {
                    if (quote.Code == CurrentSymbol)
                    {
                        quote.UpperLimitLeftAt = notSet;
                    }
                }

                //リストと発注
                ProcessUpdates();
            }
        }

        /// <summary>
        /// Mirror of QueueSellRules for LowerLimit, driven by LowerLimitLeftAt instead of UpperLimitLeftAt.
        /// </summary>
        public void QueueBuyRules()
        {
            System.DateTime dtNow = System.DateTime.Now;
            int intTime = dtNow.Hour * 60 + dtNow.Minute;
            //9:00前、11:30~12:30、15:00以降、土日は外に出す
            if (intTime < 540 || (690 <= intTime && intTime < 750) || (900 <= intTime)
                || (dtNow.DayOfWeek == DayOfWeek.Saturday) || (dtNow.DayOfWeek == DayOfWeek.Sunday))
            {
                // 処理をしない
                return;
            }
            if (LastPrice == 0)
            {
                return;
            }
            if (LastPrice != 0)
            {
                // Only whether the stamp differs from the marker matters here; the stamp's actual
                // time is never compared.
                System.DateTime lowerLimitLeftAt = new System.DateTime(2000, 1, 1);
                System.DateTime notSet = new System.DateTime(2000, 1, 1);
                foreach (ReportSettings quote in Quotes)
                {
                    if (quote.Code == this.CurrentSymbol)
                    {
                        lowerLimitLeftAt = quote.LowerLimitLeftAt;
                    }
                }
                foreach (EventRecord order in Orders)
                {
                    //送信ならやらない
                    if (QueueScheduledOrder(order))
                    {
                        continue;
                    }
                    if (order.IsBuy == true)
                    {
                        if (lowerLimitLeftAt != notSet)
                        {
                            // Buy orders at or above LowerLimit and the others at or below
                            // it are reset to LowerLimit.
                            if (order.Price >= LowerLimit)
                            {
                                //送信宣言ステータスの更新
                                CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, LowerLimit);
                                PendingUpdates.Add(update);
                            }
                        }
                    }
                    else if (order.IsBuy == false)
                    {
                        if (lowerLimitLeftAt != notSet)
                        {
                            // For example, with LowerLimit 900 a buy order at 950 is queued at 900
                            // and one at 880 is not, while a sell order at 880 is queued at 900.
                            if (order.Price <= LowerLimit)
                            {
                                //送信宣言ステータスの更新
                                CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, LowerLimit);
                                PendingUpdates.Add(update);
                            }
                        }
                    }
                }
                // Only LowerLimitLeftAt is cleared here, so the upper and lower passes each use up
                // their own stamp independently.
                foreach (ReportSettings quote in Quotes)
                {
                    if (quote.Code == this.CurrentSymbol)
                    {
                        quote.LowerLimitLeftAt = notSet;
                    }
                }

                //リストと発注
                ProcessUpdates();
            }
        }

        /// <summary>
        /// Tracks when the quoted prices leave the limit prices. While the row-11 price sits at
        /// UpperLimit, AtUpperLimit stays set. On the first quote where it no longer does, UpperLimitLeftAt is
        /// stamped and QueueSellRules runs once. AtLowerLimit and LowerLimitLeftAt do the same for the row-10
        /// price and LowerLimit.
        /// </summary>
        private void ApplyQuote(string[] quote, string symbol)
        {
            // While an auction price is still 0 in a session window, quotes are ignored entirely,
            // and AtUpperLimit and AtLowerLimit are neither set nor cleared.
            if (IsEntryBlocked())
            {
                return;
            }
            foreach (ReportSettings settings in Quotes)
            {
                // Matching uses Contains, so a Code that merely contains symbol also matches. Both
                // paths inside end in return, so only the first matching entry is handled.
                if (settings.Code.Contains(symbol))
                {
                    // The limit tests read orderGrid through ReadSellPrice and ReadBuyPrice, so
                    // they see whatever the grid shows when this is called. For example, with
                    // UpperLimit 1500, quotes showing 1500, 1500 and then 1490 set the flag twice,
                    // then stamp UpperLimitLeftAt and run QueueSellRules once. A further 1490
                    // finds the flag already false and does nothing.
                    if (ReadSellPrice() == UpperLimit)
                    {
                        settings.AtUpperLimit = true;
                    }
                    else
                    {
                        if (settings.AtUpperLimit)
                        {
                            // The stamp must be set before QueueSellRules runs, because that
                            // method ignores orders while UpperLimitLeftAt still holds the marker.
                            settings.UpperLimitLeftAt = DateTime.Now;
                            QueueSellRules();
                        }
                        settings.AtUpperLimit = false;
                    }
                    // Returning here skips the AtLowerLimit reset below, so the flag survives until a
                    // quote arrives with the row-10 price off LowerLimit.
                    if (ReadBuyPrice() == LowerLimit)
                    {
                        // The upper check above has already run by this point, so one quote can
                        // both trigger QueueSellRules and set AtLowerLimit.
                        settings.AtLowerLimit = true;
                        return;
                    }
                    if (settings.AtLowerLimit)
                    {
                        settings.LowerLimitLeftAt = DateTime.Now;
                        QueueBuyRules();
                    }
                    settings.AtLowerLimit = false;
                    return;
                }
            }
        }

        /// <summary>
        /// Re-prices every order not governed by an auction price, using the SpecialBuyEndedAt/SpecialSellEndedAt
        /// markers and the SpecialBuyAtUpperLimit/SpecialSellAtLowerLimit flags of the current symbol. All four are cleared
        /// after the pass, so each setting is used once.
        /// </summary>
        public void RequeueOrders()
        {
            // These early returns leave the four settings of the symbol uncleared, so they stay in
            // place for a later call.
            if (IsOrderBlocked())
            {
                return;
            }
            if (IsEntryBlocked())
            {
                return;
            }
            // With LastPrice 0 the settings are also kept, and nothing is sent.
            if (LastPrice != 0)
            {
                System.DateTime start_time = new System.DateTime(2000, 1, 1);
                System.DateTime end_time = new System.DateTime(2000, 1, 1);
                System.DateTime notSet = new System.DateTime(2000, 1, 1);
                bool upper_flag = false;
                bool lower_flag = false;
                // As in the other lookups, the last Quotes entry with a matching Code supplies the
                // values.
                foreach (ReportSettings quote in Quotes)
                {
                    if (quote.Code == CurrentSymbol)
                    {
                        end_time = quote.SpecialBuyEndedAt;
                        start_time = quote.SpecialSellEndedAt;
                        upper_flag = quote.SpecialBuyAtUpperLimit;
                        lower_flag = quote.SpecialSellAtLowerLimit;
                    }
                }
                foreach (EventRecord order in Orders)
                {
                    //送信ならやらない
                    if (QueueScheduledOrder(order))
                    {
                        continue;
                    }
                    if (order.IsBuy == true)
                    {
                        // SpecialBuyEndedAt takes precedence. SpecialSellEndedAt is only looked at when SpecialBuyEndedAt still
                        // holds the 2000-01-01 marker.
                        if (end_time != notSet)
                        {
                            // Buy orders go to UpperLimit when SpecialBuyAtUpperLimit is set and Price
                            // is at least UpperLimit. Otherwise they go to LastPrice when Price is
                            // at or above it, e.g. Price 1520 with LastPrice 1500 gives 1500.
                            if (upper_flag && order.Price >= UpperLimit)
                            {
                                CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, UpperLimit);
                                PendingUpdates.Add(update);
                            }
                            else if (order.Price >= LastPrice)
                            {
                                CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, LastPrice);
                                PendingUpdates.Add(update);
                            }
                        }
                        else if (start_time != notSet)
                        {
                            // In this branch the flag checked is SpecialSellAtLowerLimit and the
                            // target is LowerLimit. For example, with LowerLimit 900 and the flag
                            // set, a buy at 950 goes to 900.
                            if (lower_flag && order.Price >= LowerLimit)
                            {
                                CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, LowerLimit);
                                PendingUpdates.Add(update);
                            }
                            else if (order.Price >= LastPrice)
                            {
                                CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, LastPrice);
                                PendingUpdates.Add(update);
                            }
                        }
                    }
                    else if (order.IsBuy == false)
                    {
                        // Sell orders mirror the buy rule: UpperLimit when SpecialBuyAtUpperLimit
                        // is set and Price is at most UpperLimit, otherwise LastPrice when Price
                        // is at or below it. For example, Price 1480 with LastPrice 1500 gives
                        // 1500.
                        if (end_time != notSet)
                        {
                            if (upper_flag && order.Price <= UpperLimit)
                            {
                                CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, UpperLimit);
                                PendingUpdates.Add(update);
                            }
                            else if (order.Price <= LastPrice)
                            {
                                CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, LastPrice);
                                PendingUpdates.Add(update);
                            }
                        }
                        else if (start_time != notSet)
                        {
                            if (lower_flag && order.Price <= LowerLimit)
                            {
                                CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, LowerLimit);
                                PendingUpdates.Add(update);
                            }
                            else if (order.Price <= LastPrice)
                            {
                                CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, LastPrice);
                                PendingUpdates.Add(update);
                            }
                        }
                    }
                }
                // The settings are cleared even when no order was queued in this pass.
                foreach (ReportSettings quote in Quotes)
                {
                    if (quote.Code == CurrentSymbol)
                    {
                        quote.SpecialBuyEndedAt = notSet;
                        quote.SpecialSellEndedAt = notSet;
                        quote.SpecialBuyAtUpperLimit = false;
                        quote.SpecialSellAtLowerLimit = false;
                    }
                }

                //リストと発注
                ProcessUpdates();
            }
        }

        /// <summary>
        /// Only runs the auction-price check for each order and sends whatever was queued; it
        /// does no limit or last-price re-pricing of its own.
        /// </summary>
        public void RefreshOrders()
        {
            // With LastPrice 0 nothing is queued and ProcessUpdates is not called. Otherwise the
            // return value is ignored, and QueueScheduledOrder is called only for its effect on
            // PendingUpdates and on the order's flags.
            if (LastPrice != 0)
            {
                foreach (EventRecord order in Orders)
                {
                    QueueScheduledOrder(order);
                }

                //リストと発注
                ProcessUpdates();
            }
        }

        /// <summary>
        /// Returns true when this order is still governed by the auction price for the current
        /// session, so callers skip their own re-pricing for it. It also queues an update at the
        /// auction price when that price is on the order's side of Price, and clears the order's
        /// flag when it is not.
        /// </summary>
        public bool QueueScheduledOrder(EventRecord order)
        {
            // The return value is true both when an update was queued and when the order is still
            // waiting on its flag.
            bool queued = false;
            double openPrice = 0;
            double afternoonOpenPrice = 0;

            // The last Quotes entry with a matching Code supplies both auction prices, and a
            // symbol with no entry leaves both at 0.
            foreach (ReportSettings quote in Quotes)
            {
                if (quote.Code == CurrentSymbol)
                {
                    openPrice = quote.OpenPrice;
                    afternoonOpenPrice = quote.AfternoonOpenPrice;
                }
            }
            // Minutes since midnight, on the same scale as IsEntryBlocked. No weekday check is
            // made here.
            int intTime = System.DateTime.Now.Hour * 60 + DateTime.Now.Minute;
            // Only the morning flag AwaitsOpenPrice and OpenPrice are used before 11:30, and only the
            // afternoon flag AwaitsAfternoonOpenPrice and AfternoonOpenPrice after 12:30. At lunch, before 9:00 or after
            // 15:00 this returns false and changes nothing.
            if (540 <= intTime && intTime < 690)
            {
                // An auction price of 0 means it has not arrived yet, so the flag is left set and
                // the order stays held back by the check below.
                if (order.AwaitsOpenPrice && openPrice != 0)
                {
                    if (order.IsBuy)
                    {
                        // Buy orders move to the auction price when it is at or below Price,
                        // e.g. auction 1500 and Price 1510. Otherwise the flag is dropped and the
                        // order goes back to normal re-pricing on later passes.
                        if (openPrice <= order.Price)
                        {
                            // The flag is not cleared after queueing, so each later call re-queues
                            // the auction price for as long as it stays on the order's side.
                            CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, openPrice);
                            PendingUpdates.Add(update);
                            queued = true;
                        }
                        else
                        {
                            order.AwaitsOpenPrice = false;
                        }
                    }
                    else if (openPrice >= order.Price)
                    {
                        // Sell orders mirror this: the auction price is taken when it is at or
                        // above Price. For example, auction 1500 with Price 1490 queues 1500,
                        // while auction 1480 clears the flag.
                        CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, openPrice);
                        PendingUpdates.Add(update);
                        queued = true;
                    }
                    else
                    {
                        order.AwaitsOpenPrice = false;
                    }
                }
                // Checked after the block above, so a flag that was just cleared releases the
                // order in this same call, and a flag still waiting on a 0 auction price keeps
                // it held.
                if (order.AwaitsOpenPrice)
                {
                    queued = true;
                }
            }
            else if (750 <= intTime && intTime < 900)
            {
                // The afternoon window applies the same rules to AwaitsAfternoonOpenPrice and
                // AfternoonOpenPrice. The morning flag is neither read nor cleared here.
                if (order.AwaitsAfternoonOpenPrice && afternoonOpenPrice != 0)
                {
                    if (order.IsBuy)
                    {
                        if (afternoonOpenPrice <= order.Price)
                        {
                            CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, afternoonOpenPrice);
                            PendingUpdates.Add(update);
                            queued = true;
                        }
                        else
                        {
                            order.AwaitsAfternoonOpenPrice = false;
                        }
                    }
                    else if (afternoonOpenPrice >= order.Price)
                    {
                        CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, afternoonOpenPrice);
                        PendingUpdates.Add(update);
                        queued = true;
                    }
                    else
                    {
                        order.AwaitsAfternoonOpenPrice = false;
                    }
                }
                if (order.AwaitsAfternoonOpenPrice)
                {
                    queued = true;
                }
            }

            // Several updates for one order can be queued in one pass, because callers that get
            // false here may add their own.
            return queued;
        }

        /// <summary>
        /// When the row-11 price is at UpperLimit, every sell order is reset to
        /// UpperLimit. Otherwise, when the row-10 price is at LowerLimit, every buy order is
        /// reset to LowerLimit. The UpperLimit case wins if both hold.
        /// </summary>
        private void QueueMarketPriceOrders()
        {
            // Same window and weekday gate as QueueSellRules, using one reading of Now.
            System.DateTime dtNow = System.DateTime.Now;
            int intTime = dtNow.Hour * 60 + dtNow.Minute;
            //9:00前、11:30~12:30、15:00以降、土日は外に出す
            if (intTime < 540 || (690 <= intTime && intTime < 750) || (900 <= intTime)
                || (dtNow.DayOfWeek == DayOfWeek.Saturday) || (dtNow.DayOfWeek == DayOfWeek.Sunday))
            {
                // 処理をしない
                return;
            }
            // These early returns skip ProcessUpdates, so anything already sitting in
            // PendingUpdates is not sent by this method.
            if (LastPrice == 0)
            {
                return;
            }
            if (IsEntryBlocked())
            {
                return;
            }
            double kehai_buy = ReadBuyPrice();
            // For example, with UpperLimit 1500 and row 11 showing 1500, every sell order is
            // queued at 1500 whatever its price, and the buy side is not examined.
            if (ReadSellPrice() == UpperLimit)
            {
                // This loop does not consult QueueScheduledOrder or DelayMs, so it applies even to
                // orders held back elsewhere.
                foreach (EventRecord order in Orders)
                {
                    if (order.IsBuy == false)
                    {
                        CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, UpperLimit);
                        PendingUpdates.Add(update);
                    }
                }
            }
            else if (kehai_buy == LowerLimit)
            {
                foreach (EventRecord order in Orders)
                {
                    if (order.IsBuy == true)
                    {
                        CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, LowerLimit);
                        PendingUpdates.Add(update);
                    }
                }
            }

            //リストと発注
            ProcessUpdates();
        }

        /// <summary>
        /// Runs the limit-price pass first, then re-prices buy orders whose Price is above
        /// LastPrice and other orders whose Price is below it, once DelayMs has passed since
        /// their OrderTime. Any exception is discarded, so the caller carries on.
        /// </summary>
        public void ProcessTimedOrders()
        {
            try
            {
                // Runs first, so a limit-price update and a per-order update for the same order
                // can both be sent in one call.
                QueueMarketPriceOrders();
                // The limit-price pass above still runs when orders are blocked; only the
                // per-order re-pricing is stopped.
                if (IsOrderBlocked())
                {
                    return;
                }

                // With LastPrice 0 neither the loop nor the second ProcessUpdates runs.
                if (LastPrice != 0)
                {
                    foreach (EventRecord order in Orders)
                    {
                        //送信ならやらない
                        if (QueueScheduledOrder(order))
                        {
                            continue;
                        }
                        if (order.IsBuy == true)
                        {
                            // DelayMs acts as a minimum wait after the order's OrderTime, e.g.
                            // OrderTime 10:00:00.000 with DelayMs 500 waits until 10:00:00.500.
                            if (DateTime.Now >= order.OrderTime.AddMilliseconds(DelayMs))
                            {
                                // Only buy orders priced above LastPrice are touched. For example,
                                // with LastPrice 1500 a buy at 1500 or 1490 is left alone.
                                if (order.Price > LastPrice)
                                {
                                    if (order.IsOnBoard)
                                    {
                                        // A buy order on the board may get two updates in one
                                        // pass: LowerLimit when LastPrice has reached LowerLimit,
                                        // then its own price below.
                                        if (order.Price > LowerLimit && LastPrice == LowerLimit)
                                        {
                                            CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, LowerLimit);
                                            PendingUpdates.Add(update);
                                        }
                                        //送信宣言ステータスの更新
                                        if (order.Price == 2000000000 || order.Price == UpperLimit)
                                        {
                                            // A buy priced at the literal 2000000000 or at
                                            // UpperLimit is re-queued at UpperLimit. Any other
                                            // price is re-queued unchanged at order.Price.
                                            CounterSample update1 = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, UpperLimit);
                                            PendingUpdates.Add(update1);
                                        }
                                        else
                                        {
                                            CounterSample update1 = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, order.Price);
                                            PendingUpdates.Add(update1);
                                        }
                                    }
                                    else
                                    {
                                        // A buy order not on the board follows the row-10 price,
                                        // but only down to it: for example, Price 1510 with row-10
                                        // price 1500 queues 1500, while a row-10 price of 1520
                                        // queues nothing. A price of 0 means the cell was empty or
                                        // unparsable and is ignored.
                                        double price = ReadBuyPrice();
                                        // A row-10 price of 0 counts as no price, so nothing is
                                        // queued for this order.
                                        if (price != 0)
                                        {
                                            if (price <= order.Price)
                                            {
                                                //送信宣言ステータスの更新
                                                CounterSample update2 = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, price);
                                                PendingUpdates.Add(update2);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (order.IsBuy == false)
                        {
                            if (DateTime.Now >= order.OrderTime.AddMilliseconds(DelayMs))
                            {
                                if (order.Price < LastPrice)
                                {
                                    // Sell orders on the board mirror the buy case: UpperLimit is
                                    // queued when LastPrice has reached it, then a Price of 0 or
                                    // LowerLimit goes to LowerLimit, and any other price is
                                    // re-queued as it stands.
                                    if (order.IsOnBoard)
                                    {
                                        if (order.Price < UpperLimit && LastPrice == UpperLimit)
                                        {
                                            CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, UpperLimit);
                                            PendingUpdates.Add(update);
                                        }
                                        //送信宣言ステータスの更新
                                        if (order.Price == 0 || order.Price == LowerLimit)
                                        {
                                            CounterSample update1 = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, LowerLimit);
                                            PendingUpdates.Add(update1);
                                        }
                                        else
                                        {
                                            CounterSample update1 = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, order.Price);
                                            PendingUpdates.Add(update1);
                                        }
                                    }
                                    else
                                    {
                                        // A sell order not on the board follows the
                                        // row-11 price, but only upward to it.
                                        double price = ReadSellPrice();
                                        if (price != 0)
                                        {
                                            // For example, Price 1490 with row 11 at 1500 queues
                                            // 1500, while row 11 at 1480 queues nothing.
                                            if (price >= order.Price)
                                            {
                                                //送信宣言ステータスの更新
                                                CounterSample update2 = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, price);
                                                PendingUpdates.Add(update2);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //リストと発注
                    ProcessUpdates();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 発注中の注文の訂正
        /// </summary>
        /// <param name="tradedVolume"></param>
        public void ProcessTradedVolume(long tradedVolume)
        {
            // Follows the flow of ProcessTimedOrders: the limit pass, the block check, then a loop
            // gated by DelayMs. It adds handling for orders priced exactly at LastPrice, driven by
            // tradedVolume. Any exception is discarded.
            try
            {
                QueueMarketPriceOrders();
                if (IsOrderBlocked())
                {
                    return;
                }

                // With LastPrice 0 no per-order updates are queued and ProcessUpdates is not
                // called here.
                if (LastPrice != 0)
                {
                    foreach (EventRecord order in Orders)
                    {
                        //送信ならやらない
                        if (QueueScheduledOrder(order))
                        {
                            continue;
                        }
                        if (order.IsBuy == true)
                        {
                            if (DateTime.Now >= order.OrderTime.AddMilliseconds(DelayMs))
                            {
                                if (order.Price > LastPrice)
                                {
                                    if (order.IsOnBoard)
                                    {
                                        if (order.Price > LowerLimit && LastPrice == LowerLimit)
                                        {
                                            CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, LowerLimit);
                                            PendingUpdates.Add(update);
                                        }
                                        //送信宣言ステータスの更新
                                        if (order.Price == 2000000000 || order.Price == UpperLimit)
                                        {
                                            CounterSample update1 = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, UpperLimit);
                                            PendingUpdates.Add(update1);
                                        }
                                        else
                                        {
                                            CounterSample update1 = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, order.Price);
                                            PendingUpdates.Add(update1);
                                        }
                                    }
                                    else
                                    {
                                        double price = ReadBuyPrice();
                                        // Same rule as ProcessTimedOrders written as one
                                        // condition: a row-10 price of 0, or one above Price,
                                        // queues nothing.
                                        if (price != 0 && price <= order.Price)
                                        {
                                            CounterSample update2 = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, price);
                                            PendingUpdates.Add(update2);
                                        }
                                    }
                                }
                                else if (order.Price == LastPrice || (order.Price == 2000000000 && LastPrice == UpperLimit))
                                {
                                    // When the order's QuantityAhead is at or past tradedVolume,
                                    // the update carries tradedVolume with length and price
                                    // 0. Otherwise the order is re-sent unchanged with its own
                                    // QuantityAhead, Quantity and Price.
                                    if (order.QuantityAhead >= tradedVolume)
                                    {
                                        // This case also covers a buy at the literal 2000000000
                                        // while LastPrice equals UpperLimit. For example,
                                        // QuantityAhead 800 with tradedVolume 300 queues (Id, 300,
                                        // 0, 0), while QuantityAhead 200 with tradedVolume 300
                                        // re-queues the order's own values.
                                        CounterSample update = new CounterSample(order.Id, tradedVolume, 0, 0);
                                        PendingUpdates.Add(update);
                                    }
                                    else if (order.QuantityAhead < tradedVolume)
                                    {
                                        //送信宣言ステータスの更新
                                        CounterSample update1 = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, order.Price);
                                        PendingUpdates.Add(update1);
                                    }
                                }
                            }
                        }
                        else if (order.IsBuy == false)
                        {
                            if (DateTime.Now >= order.OrderTime.AddMilliseconds(DelayMs))
                            {
                                if (order.Price < LastPrice)
                                {
                                    if (order.IsOnBoard)
                                    {
                                        if (order.Price < UpperLimit && LastPrice == UpperLimit)
                                        {
                                            CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, UpperLimit);
                                            PendingUpdates.Add(update);
                                        }

                                        //送信宣言ステータスの更新
                                        if (order.Price == 0 || order.Price == LowerLimit)
                                        {
                                            CounterSample update1 = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, LowerLimit);
                                            PendingUpdates.Add(update1);
                                        }
                                        else
                                        {
                                            CounterSample update1 = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, order.Price);
                                            PendingUpdates.Add(update1);
                                        }
                                    }
                                    else
                                    {
                                        double price = ReadSellPrice();
                                        if (price != 0 && price >= order.Price)
                                        {
                                            CounterSample update2 = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, price);
                                            PendingUpdates.Add(update2);
                                        }
                                    }
                                }
                                else if (order.Price == LastPrice || (order.Price == 0 && LastPrice == LowerLimit))
                                {
                                    // On the sell side an order counts as at LastPrice when Price
                                    // equals it, or when Price is 0 and LastPrice equals
                                    // LowerLimit. The same QuantityAhead comparison then follows.
                                    if (order.QuantityAhead >= tradedVolume)
                                    {
                                        CounterSample update = new CounterSample(order.Id, tradedVolume, 0, 0);
                                        PendingUpdates.Add(update);
                                    }
                                    else if (order.QuantityAhead < tradedVolume)
                                    {
                                        //送信宣言ステータスの更新
                                        CounterSample update1 = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, order.Price);
                                        PendingUpdates.Add(update1);
                                    }
                                }
                                else if (LastPrice == UpperLimit)
                                {
                                    // Reached by sell orders priced above LastPrice while
                                    // LastPrice equals UpperLimit. The update carries tradedVolume
                                    // as the second argument, 0 as the third and UpperLimit as the
                                    // price. Buy orders below LastPrice have no matching branch.
                                    CounterSample update1 = new CounterSample(order.Id, tradedVolume, 0, UpperLimit);
                                    PendingUpdates.Add(update1);
                                }
                            }
                        }
                    }

                    //リストと発注
                    ProcessUpdates();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Refreshes LastPrice and positions first so the re-pricing below sees current values. For
        /// each free order past DelayMs, the buy orders move to the row-10 price when they sit
        /// at or above it, and the others to the row-11 price when they sit at or below it.
        /// </summary>
        private void RunScheduledChecks()
        {
            try
            {
                // LastPrice and positions are refreshed before the block check, so they update
                // even when no order is re-priced.
                ReadLastPrice();
                RecalculatePositions();

                // When LastPrice is 0 or orders are blocked, the loop is skipped, but
                // ProcessUpdates and the two grid calls below still run.
                if (LastPrice != 0 && !IsOrderBlocked())
                {
                    foreach (EventRecord order in Orders)
                    {
                        // QueueScheduledOrder is evaluated first, so its auction updates are
                        // queued even for orders whose DelayMs has not passed.
                        if (!QueueScheduledOrder(order) && DateTime.Now >= order.OrderTime.AddMilliseconds(DelayMs))
                        {
                            if (order.IsBuy == true)
                            {
                                double kehai_buy = ReadBuyPrice();
                                double kehai_sell = ReadSellPrice();
                                // For example, with row 10 at 1500 and row 11 at 1510, a buy at
                                // 1505 or 1500 is queued at 1500, while one at 1495 is not.
                                // Nothing is queued when both rows show the same price, when row
                                // 11 shows UpperLimit, or when row 10 is 0.
                                if (order.Price >= kehai_buy && kehai_buy != kehai_sell && kehai_sell != UpperLimit && kehai_buy != 0)
                                {
                                    CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, kehai_buy);
                                    PendingUpdates.Add(update);
                                }
                            }
                            else if (order.IsBuy == false)
                            {
                                double kehai_sell = ReadSellPrice();
                                double kehai_buy = ReadBuyPrice();
                                // For example, with row 11 at 1510 and row 10 at 1500, a sell at
                                // 1505 is queued at 1510. Nothing is queued when the rows match,
                                // when row 11 equals LowerLimit, or when it is 0.
                                if (order.Price <= kehai_sell && kehai_sell != kehai_buy && kehai_sell != LowerLimit && kehai_sell != 0)
                                {
                                    CounterSample update = new CounterSample(order.Id, order.QuantityAhead, order.Quantity, kehai_sell);
                                    PendingUpdates.Add(update);
                                }
                            }
                        }
                    }
                }

                //リストと発注
                ProcessUpdates();
                // These two calls run after ProcessUpdates, so this pass re-prices from the grid
                // as it stood before they run.
                RollSessionAndClearGrid();
                FillGridQuantities();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Disables the pressed button and enables the other, so only one mode button can be
        /// pressed at a time and IsBuyMode and IsSellMode never hold the same value here.
        /// </summary>
        private void OnBuyModeClick(object sender, EventArgs e)
        {
            buyModeButton.Enabled = false;
            sellModeButton.Enabled = true;

            IsBuyMode = true;
            IsSellMode = false;
        }

        /// <summary>
        /// Switches HandleGridOrder to its close-mode branch, which draws OrderQuantity down across
        /// existing positions instead of placing new orders.
        /// </summary>
        private void OnSellModeClick(object sender, EventArgs e)
        {
            sellModeButton.Enabled = false;
            buyModeButton.Enabled = true;

            IsBuyMode = false;
            IsSellMode = true;
        }

        /// <summary>
        /// Each lot button disables only itself and sets OrderQuantity to BaseQuantity times its
        /// number. For example, BaseQuantity 100 gives 100 here. A BaseQuantity of 0 makes
        /// OrderQuantity 0, so HandleGridOrder does nothing.
        /// </summary>
        private void OnLot1Click(object sender, EventArgs e)
        {
            Lot1Button.Enabled = false;
            Lot2Button.Enabled = true;
            Lot3Button.Enabled = true;
            Lot4Button.Enabled = true;
            Lot5Button.Enabled = true;

            OrderQuantity = BaseQuantity * 1;
        }

        /// <summary>
        /// Twice BaseQuantity, e.g. 100 gives 200.
        /// </summary>
        private void OnLot2Click(object sender, EventArgs e)
        {
            Lot1Button.Enabled = true;
            Lot2Button.Enabled = false;
            Lot3Button.Enabled = true;
            Lot4Button.Enabled = true;
            Lot5Button.Enabled = true;

            OrderQuantity = BaseQuantity * 2;
        }

        /// <summary>
        /// Three times BaseQuantity, e.g. 100 gives 300, which close mode then spreads across
        /// trades.
        /// </summary>
        private void OnLot3Click(object sender, EventArgs e)
        {
            Lot1Button.Enabled = true;
            Lot2Button.Enabled = true;
            Lot3Button.Enabled = false;
            Lot4Button.Enabled = true;
            Lot5Button.Enabled = true;

            OrderQuantity = BaseQuantity * 3;
        }

        /// <summary>
        /// Four times BaseQuantity, e.g. 100 gives 400.
        /// </summary>
        private void OnLot4Click(object sender, EventArgs e)
        {
            Lot1Button.Enabled = true;
            Lot2Button.Enabled = true;
            Lot3Button.Enabled = true;
            Lot4Button.Enabled = false;
            Lot5Button.Enabled = true;

            OrderQuantity = BaseQuantity * 4;
        }

        /// <summary>
        /// Five times BaseQuantity, e.g. 100 gives 500. The other four buttons are re-enabled so
        /// any lot can be chosen next.
        /// </summary>
        private void OnLot5Click(object sender, EventArgs e)
        {
            Lot1Button.Enabled = true;
            Lot2Button.Enabled = true;
            Lot3Button.Enabled = true;
            Lot4Button.Enabled = true;
            Lot5Button.Enabled = false;

            OrderQuantity = BaseQuantity * 5;
        }
    }
}
