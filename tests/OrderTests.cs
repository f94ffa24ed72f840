/*
 * Drives orders on the main window's board for issue 7203 and checks the fixed ladder, placing,
 * filling, moving and cancelling orders, positions and profit, and the refusals. In the normal
 * 22-row board, row 10 is the best ask at 2850.5 and row 11 the best bid at 2850, with 0.5 between
 * rows. Column 4 takes buy orders and column 0 sell orders, and row -1, the header, places an
 * order with no ladder price.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace App.Trading.Tests
{
    public class OrderTests
    {
        /// <summary>
        /// Shows 7203, then picks a mode button and a lot button; an order needs both a lot and
        /// loaded data.
        /// </summary>
        private static void Choose(MainForm form, string mode, string lot)
        {
            Ui.Search(form, "7203");
            Ui.Click(form, mode);
            Ui.Click(form, lot);
        }

        [Fact]
        public void FixedLadderSpansTheDailyLimitsAndTurnsOff()
        {
            Ui.Run(form =>
            {
                Ui.Search(form, "7203");
                DataGridView grid = Ui.Grid(form);
                Ui.Find<CheckBox>(form, "FixedBoardCheckBox").Checked = true;
                // The ladder runs from the upper limit 3315 at row 0 down in steps of 1 to 3000 at
                // row 315 (3315 - 315), then in steps of 0.5. The lower limit 2315 therefore falls
                // 1370 rows later, at row 1685, the last row before the new row.
                Assert.Equal("3315", Ui.Cell(form, 0, 2));
                Assert.Equal("3000", Ui.Cell(form, 315, 2));
                Assert.Equal("2999.5", Ui.Cell(form, 316, 2));
                Assert.Equal("2315", Ui.Cell(form, grid.Rows.Count - 2, 2));
                // Quantities stay tied to their prices: 1200 is offered at 2850.5 and 1500 is bid
                // one row down at 2850.
                int bestAsk = Enumerable.Range(0, grid.Rows.Count).Single(i => Ui.Cell(form, i, 2) == "2850.5");
                Assert.Equal("1200", Ui.Cell(form, bestAsk, 1));
                Assert.Equal("1500", Ui.Cell(form, bestAsk + 1, 3));
                // The view opens with the best ask as the tenth visible row, and each scroll-down
                // click moves the first row down by one.
                Assert.Equal(bestAsk - 9, grid.FirstDisplayedScrollingRowIndex);
                Ui.Click(form, "scrollDownButton");
                Assert.Equal(bestAsk - 8, grid.FirstDisplayedScrollingRowIndex);

                Ui.Find<CheckBox>(form, "FixedBoardCheckBox").Checked = false;
                Assert.Equal(22, grid.Rows.Count);
                Assert.Equal("2850.5", Ui.Cell(form, 10, 2));
            });
        }

        [Fact]
        public void FixedLadderIsKeptOncePerIssueWithItsLatestRows()
        {
            Ui.Run(form =>
            {
                CheckBox ladder = Ui.Find<CheckBox>(form, "FixedBoardCheckBox");
                List<Group> boards = Ui.Get<List<Group>>(form, "FixedBoards");
                Ui.Search(form, "7203");
                ladder.Checked = true;
                ladder.Checked = false;
                ladder.Checked = true;
                Ui.Serve("7203", "前日終値", "2816");
                Assert.True(Ui.WaitFor(() => Ui.Find<Label>(form, "PreviousCloseLabel").Text == "2816"));
                // A previous close of 2816 puts the top of the kept ladder at 3316, one more than
                // the 3315 from the original data, so the single kept entry holds the latest rows.
                Assert.Equal(3316, boards.Single().Items[0].Price);

                ladder.Checked = false;
                Ui.Search(form, "6758");
                ladder.Checked = true;
                // A second issue adds its own ladder after the first, in the order they were
                // shown; the setup copies the 7203 data so that 6758 is served.
                Assert.Equal(new[] { "7203", "6758" }, boards.Select(board => board.Name));
            }, () => File.Copy(Path.Combine("rss", "7203.txt"), Path.Combine("rss", "6758.txt")));
        }

        [Fact]
        public void OrderWaitsInItsColumnAtItsPrice()
        {
            Ui.Run(form =>
            {
                Choose(form, "buyModeButton", "Lot2Button");
                // Row 13 is 2849, below the best ask, so the 200-share buy waits as a new order
                // with a QuantityAhead of 3900.
                Ui.DoubleClick(form, 13, 4);
                EventRecord order = form.Orders.Single();
                Assert.Equal(new object[] { 2849.0, 200L, 3900L, true, true }, new object[] { order.Price, order.Quantity, order.QuantityAhead, order.IsBuy, order.IsNew });
                Assert.True(Ui.WaitFor(() => Ui.Cell(form, 13, 4) == "200"));
                Ui.Grid(form).CurrentCell = Ui.Grid(form).Rows[13].Cells[4];
                Assert.False(Ui.Grid(form).BeginEdit(true));

                Ui.Find<CheckBox>(form, "ConfirmCheckBox").Checked = true;
                // With confirmation on, a header double-click only asks. The default answer adds
                // nothing, and after Yes the next double-click adds a second order.
                Ui.DoubleClick(form, -1, 4);
                Assert.Contains("7203を新規買いで200株、成行で発注します。", Ui.Messages);
                Assert.Single(form.Orders);
                Ui.Answer = DialogResult.Yes;
                Ui.DoubleClick(form, -1, 4);
                Assert.Equal(2000000000.0, form.Orders.Last().Price);
            });
        }

        [Fact]
        public void OrdersFillWhenTheQuotesReachThem()
        {
            Ui.Run(form =>
            {
                Choose(form, "buyModeButton", "Lot1Button");
                // The row-9 buy fills at the best ask 2850.5 and its cell empties, while the
                // row-13 buy at 2849 keeps waiting.
                Ui.DoubleClick(form, 9, 4);
                Ui.DoubleClick(form, 13, 4);
                Assert.True(Ui.WaitFor(() => form.Positions.Count == 1));
                Assert.Equal(2850.5, form.Positions[0].FillPrice);
                Assert.Equal(2850.5, form.Executions[0].FillPrice);
                Assert.Equal("", Ui.Cell(form, 9, 4));
                Assert.Equal("100", Ui.Cell(form, 13, 4));

                // A best bid of 2848.5 and a best ask of 2849 bring the ask down to the waiting
                // order's price, so it fills at 2849 and no orders remain.
                Ui.Serve("7203", "最良買気配値１", "2848.5");
                Ui.Serve("7203", "最良売気配値１", "2849");
                Assert.True(Ui.WaitFor(() => form.Positions.Count == 2));
                Assert.Equal(2849, form.Positions[1].FillPrice);
                Assert.Empty(form.Orders);
            });
        }

        [Fact]
        public void DraggedOrderMovesToTheDropRow()
        {
            Ui.Run(form =>
            {
                Choose(form, "buyModeButton", "Lot1Button");
                Ui.DoubleClick(form, 13, 4);
                Assert.True(Ui.WaitFor(() => Ui.Cell(form, 13, 4) == "100"));
                DataGridView grid = Ui.Grid(form);
                Rectangle from = grid.GetCellDisplayRectangle(4, 13, true);
                Rectangle to = grid.GetCellDisplayRectangle(4, 15, true);
                // Pressing on row 13 and dropping on row 15 moves the order down two rows: 2849 -
                // 2 × 0.5 = 2848. DragEventArgs carries screen coordinates, hence PointToScreen
                // for the drop point.
                Ui.Raise(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, from.X + 5, from.Y + 5, 0));
                Point drop = grid.PointToScreen(new Point(to.X + 5, to.Y + 5));
                Ui.Raise(grid, "OnDragDrop", new DragEventArgs(new DataObject(), 0, drop.X, drop.Y, DragDropEffects.Move, DragDropEffects.Move));
                Assert.Equal(2848, form.Orders.Single().Price);
                Assert.True(Ui.WaitFor(() => Ui.Cell(form, 15, 4) == "100" && Ui.Cell(form, 13, 4) == ""));
            });
        }

        [Fact]
        public void CancelButtonsDropAllOrdersOfTheirSide()
        {
            Ui.Run(form =>
            {
                Choose(form, "buyModeButton", "Lot1Button");
                Ui.DoubleClick(form, 13, 4);
                // Row 3 of column 0 adds a sell order, so each cancel button has exactly one order
                // of its own side to remove, and no position results.
                Ui.DoubleClick(form, 3, 0);
                Ui.Click(form, "cancelBuyButton");
                Assert.True(Ui.WaitFor(() => form.Orders.Count == 1));
                Assert.False(form.Orders[0].IsBuy);
                Ui.Click(form, "cancelSellButton");
                Assert.True(Ui.WaitFor(() => form.Orders.Count == 0));
                Assert.Empty(form.Positions);
            });
        }

        [Fact]
        public void PositionShowsTheOpenTradeAndClosingRealisesItsProfit()
        {
            Ui.Run(form =>
            {
                Choose(form, "buyModeButton", "Lot1Button");
                Ui.DoubleClick(form, 9, 4);
                Assert.True(Ui.WaitFor(() => Ui.Find<Label>(form, "LongQuantityLabel").Text == "100"));
                Assert.Equal("2850.5", Ui.Find<Label>(form, "LongAverageLabel").Text);
                // 100 shares bought at 2850.5 and valued at the best bid 2850 give (2850 - 2850.5)
                // × 100 = -50.
                Assert.Equal("-50", Ui.Find<Label>(form, "LongPnlLabel").Text);

                Ui.Click(form, "sellModeButton");
                // In sell mode, a header double-click in column 0 closes the long with no ladder
                // price and realises the same -50.
                Ui.DoubleClick(form, -1, 0);
                Assert.True(Ui.WaitFor(() => form.Positions.Count == 0));
                Assert.Equal(-50, form.Executions.Last().Profit);
                Assert.True(Ui.WaitFor(() => Ui.Find<Label>(form, "LongQuantityLabel").Text == "0"));
            });
        }
   
        [Fact]
        public void OrdersNeedDataALotAndAPricedRow()
        {
            Ui.Run(form =>
            {
                Ui.Click(form, "buyModeButton");
                Ui.DoubleClick(form, 13, 4);
                // Before any issue is shown, the order is refused for lack of data. After
                // searching, the missing lot refuses it with no new message, since the count stays
                // at one.
                Assert.Contains("発注に必要なデータが足りません。データの読み込みまでお待ちください", Ui.Messages);
                Ui.Search(form, "7203");
                Ui.DoubleClick(form, 13, 4);
                Assert.Single(Ui.Messages);
                Ui.Click(form, "Lot1Button");
                // Row 0 holds no price in the normal board, so an order there is refused even with
                // a lot chosen.
                Ui.DoubleClick(form, 0, 4);
                Assert.Contains("そこにはデータが無いため発注できません。", Ui.Messages);
                Assert.Empty(form.Orders);
            });
        }

        [Fact]
        public void ShortSellAndClosingNeedTheirConditions()
        {
            Ui.Run(form =>
            {
                Choose(form, "buyModeButton", "Lot1Button");
                // With the status label set to 不可, a new short sell in column 0 is refused. In
                // sell mode, each column is refused because there is no position of the other side
                // to close.
                Ui.Find<Label>(form, "statusLabel").Text = "不可";
                Ui.DoubleClick(form, 3, 0);
                Assert.Contains("新規売り建て不可銘柄です。", Ui.Messages);
                Ui.Click(form, "sellModeButton");
                Ui.DoubleClick(form, 3, 0);
                Assert.Contains("返済する買い注文がありません。", Ui.Messages);
                Ui.DoubleClick(form, 13, 4);
                Assert.Contains("返済する売り注文がありません。", Ui.Messages);
                Assert.Empty(form.Orders);
            });
        }

        [Fact]
        public void FixedLadderWaitsForABasePrice()
        {
            Ui.Run(form =>
            {
                Ui.Find<CheckBox>(form, "FixedBoardCheckBox").Checked = true;
                // With no issue searched there is no base price, so the checkbox turns itself back
                // off and the board keeps its 22 rows.
                Assert.Contains("板固定必要データの読込までお待ちください。", Ui.Messages);
                Assert.False(Ui.Find<CheckBox>(form, "FixedBoardCheckBox").Checked);
                Assert.Equal(22, Ui.Grid(form).Rows.Count);
            });
        }

        [Fact]
        public void SpecialQuoteHoldsFillsUntilItEnds()
        {
            Ui.Run(form =>
            {
                Choose(form, "buyModeButton", "Lot1Button");
                // While the special bid flag is S, column 3's header reads 特買い and the row-9 buy
                // does not fill even after 1.5 s; clearing the flag lets it fill.
                Ui.Serve("7203", "特別買気配フラグ", "S");
                Assert.True(Ui.WaitFor(() => Ui.Grid(form).Columns[3].HeaderText == "特買い"));
                Ui.DoubleClick(form, 9, 4);
                Ui.Pump(1500);
                Assert.Empty(form.Positions);
                Ui.Serve("7203", "特別買気配フラグ", "");
                Assert.True(Ui.WaitFor(() => form.Positions.Count == 1));
            });
        }
    }
}
