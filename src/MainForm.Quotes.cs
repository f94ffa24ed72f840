/*
 * Keeps order-book data for several symbols in the Quotes records and shows the book of the
 * current symbol in orderGrid. In that grid, rows 1 to 10 hold asks and rows 11 to 20 hold bids;
 * column 1 is ask depth, column 2 is price and column 3 is bid depth. Feed updates come in through
 * ApplyQuotePrice and ApplyQuoteQuantity. Each stores its value in the matching records and, for
 * the displayed symbol, either writes the cell itself or leaves placement to MarkRow when
 * FixedBoardCheckBox is checked. RefreshDisplay repaints the labels, grid, lot buttons and
 * special-quote headers from a record, using the price texts that LoadSnapshot copies out. Helpers
 * tidy number text, pick a width or a rounding rule by price band, keep a short list of recent
 * symbols, build EventRecord entries and ask for order confirmation.
 */
using System;
using System.Windows.Forms; // FormとControlのプロパティ操作用
using NDde.Client; //ddeクライアント用
using NDde;
using System.Drawing;
using System.Linq;

using System.Text.RegularExpressions;


namespace App.Trading
{
    public partial class MainForm : Form
    {
        //板情報を格納する

        private void ApplyQuoteQuantity(string[] items, string symbol, string[] values, int column, int row, string level, bool isBid, string price, ref string lastValue, ref TimeSpan lastTime)
        {
            // Stores one depth-of-book quantity, then for the displayed symbol shows it and
            // reports it back through the ref arguments. The level code picks the field: "m20",
            // "m10", then "00" to "70" fill AskQuantity10 down to AskQuantity1, and "82" to "172"
            // fill BidQuantity1 to BidQuantity10. Any exception skips the remaining steps without
            // telling the caller. For example, a values array with fewer than two items leaves
            // both the record and the grid unchanged.
            try
            {
                int quantity, rowIndex;

                // A quote matches when its Code contains symbol, so the test is by substring. With
                // codes "1234" and "12345", the symbol "1234" matches both, and the break after
                // the first match means only the earlier one in Quotes is updated.
                foreach (ReportSettings quote in Quotes)
                {
                    if (quote.Code.Contains(symbol))
                    {
                        // values[1] carries the quantity text, and NormalizeNumber drops an
                        // all-zero fraction first, so "1500.00" parses as 1500. Text that
                        // Int32.TryParse rejects, such as "1,500" or "12.5", leaves quantity at 0,
                        // and that 0 is still stored.
                        Int32.TryParse(NormalizeNumber(values[1]), out quantity);
                        // Codes are compared as exact strings, so "082" or " 82" falls through to
                        // the final break and nothing is stored.
                        if (level == "m20")
                        {
                            quote.AskQuantity10 = quantity;
                            break;
                        }
                        else if (level == "m10")
                        {
                            quote.AskQuantity9 = quantity;
                            break;
                        }
                        else if (level == "00")
                        {
                            quote.AskQuantity8 = quantity;
                            break;
                        }
                        else if (level == "10")
                        {
                            quote.AskQuantity7 = quantity;
                            break;
                        }
                        else if (level == "20")
                        {
                            quote.AskQuantity6 = quantity;
                            break;
                        }
                        else if (level == "30")
                        {
                            quote.AskQuantity5 = quantity;
                            break;
                        }
                        else if (level == "40")
                        {
                            quote.AskQuantity4 = quantity;
                            break;
                        }
                        else if (level == "50")
                        {
                            quote.AskQuantity3 = quantity;
                            break;
                        }
                        else if (level == "60")
                        {
                            quote.AskQuantity2 = quantity;
                            break;
                        }
                        else if (level == "70")
                        {
                            quote.AskQuantity1 = quantity;
                            break;
                        }
                        else if (level == "82")
                        {
                            // Bid codes step by 10 from 82 to 172. These are the same codes
                            // RefreshDisplay passes to MarkRow for the matching depths.
                            quote.BidQuantity1 = quantity;
                            break;
                        }
                        else if (level == "92")
                        {
                            quote.BidQuantity2 = quantity;
                            break;
                        }
                        else if (level == "102")
                        {
                            quote.BidQuantity3 = quantity;
                            break;
                        }
                        else if (level == "112")
                        {
                            quote.BidQuantity4 = quantity;
                            break;
                        }
                        else if (level == "122")
                        {
                            quote.BidQuantity5 = quantity;
                            break;
                        }
                        else if (level == "132")
                        {
                            quote.BidQuantity6 = quantity;
                            break;
                        }
                        else if (level == "142")
                        {
                            quote.BidQuantity7 = quantity;
                            break;
                        }
                        else if (level == "152")
                        {
                            quote.BidQuantity8 = quantity;
                            break;
                        }
                        else if (level == "162")
                        {
                            quote.BidQuantity9 = quantity;
                            break;
                        }
                        else if (level == "172")
                        {
                            quote.BidQuantity10 = quantity;
                            break;
                        }
                        // Reached only when level matches none of the codes. Either way only the
                        // first quote whose Code contains symbol is updated.
                        break;
                    }
                }


                // The display steps run only when CurrentSymbol contains symbol, which is the
                // reverse direction of the Quotes test above. They run whether or not any quote
                // matched.
                if (CurrentSymbol.Contains(symbol))
                {
                    if (FixedBoardCheckBox.Checked)
                    {
                        double priceValue = 0;
                        // A price that does not parse leaves priceValue at 0, and MarkRow receives
                        // that 0.
                        Double.TryParse(price, out priceValue);
                        // In 板固定 mode the row comes from the price, so the row and
                        // column arguments are not used.
                        rowIndex = MarkRow(priceValue, NormalizeNumber(values[1]), isBid, ActiveLevels, level);
                        // CapQuantityAhead gets the row MarkRow returned, so it works on the row
                        // the price landed in rather than on the row argument.
                        CapQuantityAhead(isBid, rowIndex);
                    }
                    else
                    {
                        // In manual mode the caller's row and column are used as given. The yellow
                        // background marks the changed cell, and ClearCell is the method here that
                        // puts a depth cell back to white.
                        orderGrid.Rows[row].Cells[column].Value = NormalizeNumber(values[1]);
                        orderGrid.Rows[row].Cells[column].Style.BackColor = Color.Yellow;
                        CapQuantityAhead(isBid, row);
                    }
                    // lastValue keeps the normalized text rather than the parsed integer. Text
                    // that failed to parse is therefore reported as it came in, even though the
                    // record holds 0.
                    lastTime = DateTime.Now.TimeOfDay;
                    lastValue = NormalizeNumber(values[1]);
                }
            }
            catch (Exception)
            {
            }


        }

        /// <summary>
        /// Stores board price index 1 to 20 into the matching field of each quote whose Code
        /// contains symbol. Unlike ApplyQuoteQuantity, there is no break after a match, so every
        /// matching quote gets the price. An out-of-range index stops the loop.
        /// </summary>
        private void ApplyQuotePrice(string[] items, string symbol, string[] values, int index, ref string lastValue, ref TimeSpan lastTime)
        {
            // Works like ApplyQuoteQuantity but is keyed by a number. That number is used twice:
            // to choose the price field and, in manual mode, as the grid row in column 2. Index 1
            // to 20 therefore line up with rows 1 to 20, the same rows RefreshDisplay uses for
            // these prices.
            try
            {
                double price;
                foreach (ReportSettings quote in Quotes)
                {
                    if (quote.Code.Contains(symbol))
                    {
                        // Price text that does not parse stores 0 in the chosen field.
                        Double.TryParse(NormalizeNumber(values[1]), out price);
                        if (index == 1)
                        {
                            quote.AskPrice10 = price;
                        }
                        else if (index == 2)
                        {
                            quote.AskPrice9 = price;
                        }
                        else if (index == 3)
                        {
                            quote.AskPrice8 = price;
                        }
                        else if (index == 4)
                        {
                            quote.AskPrice7 = price;
                        }
                        else if (index == 5)
                        {
                            quote.AskPrice6 = price;
                        }
                        else if (index == 6)
                        {
                            quote.AskPrice5 = price;
                        }
                        else if (index == 7)
                        {
                            quote.AskPrice4 = price;
                        }
                        else if (index == 8)
                        {
                            quote.AskPrice3 = price;
                        }
                        else if (index == 9)
                        {
                            quote.AskPrice2 = price;
                        }
                        else if (index == 10)
                        {
                            quote.AskPrice1 = price;
                        }
                        else if (index == 11)
                        {
                            quote.BidPrice1 = price;
                        }
                        else if (index == 12)
                        {
                            quote.BidPrice2 = price;
                        }
                        else if (index == 13)
                        {
                            quote.BidPrice3 = price;
                        }
                        else if (index == 14)
                        {
                            quote.BidPrice4 = price;
                        }
                        else if (index == 15)
                        {
                            quote.BidPrice5 = price;
                        }
                        else if (index == 16)
                        {
                            quote.BidPrice6 = price;
                        }
                        else if (index == 17)
                        {
                            quote.BidPrice7 = price;
                        }
                        else if (index == 18)
                        {
                            quote.BidPrice8 = price;
                        }
                        else if (index == 19)
                        {
                            quote.BidPrice9 = price;
                        }
                        else if (index == 20)
                        {
                            quote.BidPrice10 = price;
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                // Fixed-board mode skips the grid write in this method, so only lastValue and
                // lastTime change here.
                if (CurrentSymbol.Contains(symbol))
                {
                    if (!(FixedBoardCheckBox.Checked))
                    {
                        // Column 2 is the price column. The cell turns yellow like a changed depth
                        // cell and keeps that colour, because ClearCell resets only columns 1 and
                        // 3.
                        orderGrid.Rows[index].Cells[2].Value = NormalizeNumber(values[1]);
                        orderGrid.Rows[index].Cells[2].Style.BackColor = Color.Yellow;
                    }
                    lastTime = DateTime.Now.TimeOfDay;
                    lastValue = NormalizeNumber(values[1]);
                    // Trim does not remove the null character, so a value that is only "\0"
                    // survives NormalizeNumber unchanged. It is reported as "0" instead.
                    if (lastValue == "\0")
                    {
                        lastValue = "0";
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void ClearCell(bool isBid, int row)
        {
            // Blanks one side's depth cell in a row and resets its background. Bids use column 3
            // and asks use column 1, the same columns RefreshDisplay and ApplyQuoteQuantity fill.
            // An invalid row index is swallowed by the catch.
            try
            {
                if (isBid)
                {
                    orderGrid.Rows[row].Cells[3].Value = "";
                    orderGrid.Rows[row].Cells[3].Style.BackColor = Color.White;
                }
                else
                {
                    orderGrid.Rows[row].Cells[1].Value = "";
                    orderGrid.Rows[row].Cells[1].Style.BackColor = Color.White;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Matches Code exactly, while the other lookups use Contains. Ask price 10 maps to
        /// AskPrice10 and bid price 10 to BidPrice10, in the same order as the grid rows 1-20.
        /// </summary>
        public void LoadSnapshot(string symbol)
        {
            foreach (ReportSettings quote in Quotes)
            {
                // With no exact match, all twenty texts keep the values they already had.
                if (quote.Code == symbol)
                {
                    AskPrice10Text = quote.AskPrice10.ToString();
                    AskPrice9Text = quote.AskPrice9.ToString();
                    AskPrice8Text = quote.AskPrice8.ToString();
                    AskPrice7Text = quote.AskPrice7.ToString();
                    AskPrice6Text = quote.AskPrice6.ToString();
                    AskPrice5Text = quote.AskPrice5.ToString();
                    AskPrice4Text = quote.AskPrice4.ToString();
                    AskPrice3Text = quote.AskPrice3.ToString();
                    AskPrice2Text = quote.AskPrice2.ToString();
                    AskPrice1Text = quote.AskPrice1.ToString();
                    BidPrice1Text = quote.BidPrice1.ToString();
                    BidPrice2Text = quote.BidPrice2.ToString();
                    BidPrice3Text = quote.BidPrice3.ToString();
                    BidPrice4Text = quote.BidPrice4.ToString();
                    BidPrice5Text = quote.BidPrice5.ToString();
                    BidPrice6Text = quote.BidPrice6.ToString();
                    BidPrice7Text = quote.BidPrice7.ToString();
                    BidPrice8Text = quote.BidPrice8.ToString();
                    BidPrice9Text = quote.BidPrice9.ToString();
                    BidPrice10Text = quote.BidPrice10.ToString();
                    break;
                }
            }
        }

        public void ReadLastPrice()
        {
            // When no Code is contained in CurrentSymbol, LastPrice keeps its previous value. This
            // loop stops at the first match, while RefreshDisplay keeps going and ends on the last
            // match. With two such quotes, the two methods can therefore set LastPrice from
            // different records.
            foreach (ReportSettings quote in Quotes)
            {
                // The first Code contained in CurrentSymbol wins, so lookup order depends on the
                // order of Quotes.
                if (CurrentSymbol.Contains(quote.Code))
                {
                    LastPrice = quote.CurrentPrice;
                    break;
                }
            }
        }

        public void RefreshDisplay()
        {
            // Repaints the panel for the displayed symbol. There is no break, so every quote whose
            // Code is contained in CurrentSymbol repaints in turn, and the last one in Quotes is
            // what stays on screen. Any exception other than the inner FormatException ends the
            // repaint at that step and is ignored.
            try
            {
                foreach (ReportSettings quote in Quotes)
                {
                    if (CurrentSymbol.Contains(quote.Code))
                    {
                        CodeLabel.Text = quote.Code;
                        CurrentPriceLabel.Text = quote.CurrentPrice.ToString();
                        LastPrice = quote.CurrentPrice;
                        PriceChange = quote.Change;
                        // The block is skipped when CurrentPrice is 0 or Change equals -100000000, leaving
                        // the change rate and limit labels as they were.
                        if ((LastPrice != 0) && (PriceChange != -100000000))
                        {
                            // PreviousClose is CurrentPrice minus Change, e.g. CurrentPrice 1000 and Change 50 give 950;
                            // that value, not CurrentPrice, is what ComputeLimits receives.
                            PreviousClose = LastPrice - PriceChange;
                            // Change rate is Change as a percent of CurrentPrice, rounded half away from zero
                            // to 2 places, e.g. Change 50 and CurrentPrice 1000 give 5. The LastPrice != 0
                            // guard avoids dividing by zero.
                            ChangePercent = Math.Round((PriceChange / LastPrice) * 100, 2, MidpointRounding.AwayFromZero);
                            PercentLabel.Text = ChangePercent.ToString();
                            // ComputeLimits returns the upper limit at index 0 and the lower at
                            // index 1. Both go into form fields as well as labels.
                            double[] limits = ComputeLimits(PreviousClose, quote.Code);
                            UpperLimit = limits[0];
                            LowerLimit = limits[1];
                            UpperLimitLabel.Text = limits[0].ToString();
                            LowerLimitLabel.Text = limits[1].ToString();
                        }
                        // These labels update whether or not the guard above let the rate and
                        // limits through.
                        VolumeLabel.Text = quote.Volume.ToString();
                        PreviousCloseLabel.Text = quote.PreviousClose.ToString();
                        HighLabel.Text = quote.High.ToString();
                        LowLabel.Text = quote.Low.ToString();

                        if (!(FixedBoardCheckBox.Checked))
                        {
                            // Manual mode writes fixed rows: ask depths go to column 1 rows 1-10,
                            // prices to column 2 rows 1-20, bid depths to column 3 rows 11-20.
                            // ApplyQuoteQuantity and ApplyQuotePrice write to the same cells.
                            orderGrid.Rows[1].Cells[1].Value = quote.AskQuantity10;
                            orderGrid.Rows[2].Cells[1].Value = quote.AskQuantity9;
                            orderGrid.Rows[3].Cells[1].Value = quote.AskQuantity8;
                            orderGrid.Rows[4].Cells[1].Value = quote.AskQuantity7;
                            orderGrid.Rows[5].Cells[1].Value = quote.AskQuantity6;
                            orderGrid.Rows[6].Cells[1].Value = quote.AskQuantity5;
                            orderGrid.Rows[7].Cells[1].Value = quote.AskQuantity4;
                            orderGrid.Rows[8].Cells[1].Value = quote.AskQuantity3;
                            orderGrid.Rows[9].Cells[1].Value = quote.AskQuantity2;
                            orderGrid.Rows[10].Cells[1].Value = quote.AskQuantity1;

                            orderGrid.Rows[1].Cells[2].Value = quote.AskPrice10;
                            orderGrid.Rows[2].Cells[2].Value = quote.AskPrice9;
                            orderGrid.Rows[3].Cells[2].Value = quote.AskPrice8;
                            orderGrid.Rows[4].Cells[2].Value = quote.AskPrice7;
                            orderGrid.Rows[5].Cells[2].Value = quote.AskPrice6;
                            orderGrid.Rows[6].Cells[2].Value = quote.AskPrice5;
                            orderGrid.Rows[7].Cells[2].Value = quote.AskPrice4;
                            orderGrid.Rows[8].Cells[2].Value = quote.AskPrice3;
                            orderGrid.Rows[9].Cells[2].Value = quote.AskPrice2;
                            orderGrid.Rows[10].Cells[2].Value = quote.AskPrice1;
                            orderGrid.Rows[11].Cells[2].Value = quote.BidPrice1;
                            orderGrid.Rows[12].Cells[2].Value = quote.BidPrice2;
                            orderGrid.Rows[13].Cells[2].Value = quote.BidPrice3;
                            orderGrid.Rows[14].Cells[2].Value = quote.BidPrice4;
                            orderGrid.Rows[15].Cells[2].Value = quote.BidPrice5;
                            orderGrid.Rows[16].Cells[2].Value = quote.BidPrice6;
                            orderGrid.Rows[17].Cells[2].Value = quote.BidPrice7;
                            orderGrid.Rows[18].Cells[2].Value = quote.BidPrice8;
                            orderGrid.Rows[19].Cells[2].Value = quote.BidPrice9;
                            orderGrid.Rows[20].Cells[2].Value = quote.BidPrice10;

                            orderGrid.Rows[11].Cells[3].Value = quote.BidQuantity1;
                            orderGrid.Rows[12].Cells[3].Value = quote.BidQuantity2;
                            orderGrid.Rows[13].Cells[3].Value = quote.BidQuantity3;
                            orderGrid.Rows[14].Cells[3].Value = quote.BidQuantity4;
                            orderGrid.Rows[15].Cells[3].Value = quote.BidQuantity5;
                            orderGrid.Rows[16].Cells[3].Value = quote.BidQuantity6;
                            orderGrid.Rows[17].Cells[3].Value = quote.BidQuantity7;
                            orderGrid.Rows[18].Cells[3].Value = quote.BidQuantity8;
                            orderGrid.Rows[19].Cells[3].Value = quote.BidQuantity9;
                            orderGrid.Rows[20].Cells[3].Value = quote.BidQuantity10;
                        }
                        else
                        {
                            // Auto-register mode places each depth at the row for its price. A
                            // price text that is not a number ends the marking there; the lot
                            // buttons, name and special-quote headers below still follow the quote.
                            try
                            {
                                // Each ask depth is paired with its level code, the same codes
                                // ApplyQuoteQuantity uses, and false selects the ask side. The
                                // prices come from the snapshot texts that LoadSnapshot fills, not
                                // from quote itself. So for MarkRow to get prices that belong to
                                // this quote, LoadSnapshot must have run for the same symbol.
                                MarkRow(Convert.ToDouble(AskPrice10Text), quote.AskQuantity10.ToString(), false, ActiveLevels, "m20");
                                MarkRow(Convert.ToDouble(AskPrice9Text), quote.AskQuantity9.ToString(), false, ActiveLevels, "m10");
                                MarkRow(Convert.ToDouble(AskPrice8Text), quote.AskQuantity8.ToString(), false, ActiveLevels, "00");
                                MarkRow(Convert.ToDouble(AskPrice7Text), quote.AskQuantity7.ToString(), false, ActiveLevels, "10");
                                MarkRow(Convert.ToDouble(AskPrice6Text), quote.AskQuantity6.ToString(), false, ActiveLevels, "20");
                                MarkRow(Convert.ToDouble(AskPrice5Text), quote.AskQuantity5.ToString(), false, ActiveLevels, "30");
                                MarkRow(Convert.ToDouble(AskPrice4Text), quote.AskQuantity4.ToString(), false, ActiveLevels, "40");
                                MarkRow(Convert.ToDouble(AskPrice3Text), quote.AskQuantity3.ToString(), false, ActiveLevels, "50");
                                MarkRow(Convert.ToDouble(AskPrice2Text), quote.AskQuantity2.ToString(), false, ActiveLevels, "60");
                                MarkRow(Convert.ToDouble(AskPrice1Text), quote.AskQuantity1.ToString(), false, ActiveLevels, "70");

                                // Bid depths pass true so MarkRow handles them as the bid side. An
                                // empty or non-numeric text in any earlier line stops these calls.
                                MarkRow(Convert.ToDouble(BidPrice1Text), quote.BidQuantity1.ToString(), true, ActiveLevels, "82");
                                MarkRow(Convert.ToDouble(BidPrice2Text), quote.BidQuantity2.ToString(), true, ActiveLevels, "92");
                                MarkRow(Convert.ToDouble(BidPrice3Text), quote.BidQuantity3.ToString(), true, ActiveLevels, "102");
                                MarkRow(Convert.ToDouble(BidPrice4Text), quote.BidQuantity4.ToString(), true, ActiveLevels, "112");
                                MarkRow(Convert.ToDouble(BidPrice5Text), quote.BidQuantity5.ToString(), true, ActiveLevels, "122");
                                MarkRow(Convert.ToDouble(BidPrice6Text), quote.BidQuantity6.ToString(), true, ActiveLevels, "132");
                                MarkRow(Convert.ToDouble(BidPrice7Text), quote.BidQuantity7.ToString(), true, ActiveLevels, "142");
                                MarkRow(Convert.ToDouble(BidPrice8Text), quote.BidQuantity8.ToString(), true, ActiveLevels, "152");
                                MarkRow(Convert.ToDouble(BidPrice9Text), quote.BidQuantity9.ToString(), true, ActiveLevels, "162");
                                MarkRow(Convert.ToDouble(BidPrice10Text), quote.BidQuantity10.ToString(), true, ActiveLevels, "172");
                            }
                            catch (FormatException)
                            {
                            }
                        }

                        UnitSharesLabel.Text = quote.UnitShares.ToString();
                        // Lot buttons show 1 to 5 times the lot size, e.g. UnitShares 100 gives 100株
                        // to 500株.
                        Lot1Button.Text = quote.UnitShares + "株";
                        Lot2Button.Text = (quote.UnitShares * 2) + "株";
                        Lot3Button.Text = (quote.UnitShares * 3) + "株";
                        Lot4Button.Text = (quote.UnitShares * 4) + "株";
                        Lot5Button.Text = (quote.UnitShares * 5) + "株";
                        // These show the same OpenPrice and AfternoonOpenPrice values that
                        // AddOrder checks for 0 when it sets its flags.
                        OpenLabel.Text = quote.OpenPrice.ToString();
                        AfternoonOpenLabel.Text = quote.AfternoonOpenPrice.ToString();
                        //発注を連続に行った時、指定された単元分の株数を送る
                        BaseQuantity = quote.UnitShares;
                        // UpdateQuantity must run after BaseQuantity is set, so that OrderQuantity
                        // is scaled from the new lot size rather than the previous symbol's.
                        UpdateQuantity();
                        NameLabel.Text = quote.Name;

                        // Replace removes null characters, so a flag holding "S" followed by null
                        // characters counts as set. Any other value blanks the header of column 3,
                        // the bid-depth column, and clears HasSpecialBuy.
                        if (quote.SpecialBuyFlag.Replace("\0", "") == "S")
                        {
                            orderGrid.Columns[3].HeaderText = "特買い";
                            orderGrid.Columns[3].HeaderCell.Style.ForeColor = Color.Red;
                            HasSpecialBuy = true;
                        }
                        else
                        {
                            orderGrid.Columns[3].HeaderText = "";
                            orderGrid.Columns[3].HeaderCell.Style.ForeColor = Color.Black;
                            HasSpecialBuy = false;
                        }
                        // The sell flag follows the same rule for column 1, the ask-depth column.
                        if (quote.SpecialSellFlag.Replace("\0", "") == "S")
                        {
                            orderGrid.Columns[1].HeaderText = "特売り";
                            orderGrid.Columns[1].HeaderCell.Style.ForeColor = Color.Red;
                            HasSpecialSell = true;
                        }
                        else
                        {
                            orderGrid.Columns[1].HeaderText = "";
                            orderGrid.Columns[1].HeaderCell.Style.ForeColor = Color.Black;
                            HasSpecialSell = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        private void UpdateQuantity()
        {
            // Checks Lot1Button to Lot5Button in order and takes the first one that is disabled.
            // OrderQuantity becomes BaseQuantity times that button's number: BaseQuantity 100 with
            // only Lot3Button disabled gives 300. If every button is enabled, OrderQuantity keeps
            // its previous value.
            if (!(Lot1Button.Enabled))
            {
                OrderQuantity = BaseQuantity;
                return;
            }
            if (!(Lot2Button.Enabled))
            {
                OrderQuantity = BaseQuantity * 2;
                return;
            }
            if (!(Lot3Button.Enabled))
            {
                OrderQuantity = BaseQuantity * 3;
                return;
            }
            if (!(Lot4Button.Enabled))
            {
                OrderQuantity = BaseQuantity * 4;
                return;
            }
            if (!(Lot5Button.Enabled))
            {
                OrderQuantity = BaseQuantity * 5;
            }
        }
        public void HandleTick(int value1, int value2, int value3)
        {

        }

        public string NormalizeNumber(string text)
        {
            // Trims whitespace, then cuts the text at the first dot when the part after it has no
            // digit 1 to 9. For example, "1500.00" and "1500." give "1500", while "12.50" stays as
            // it is. Only the segment up to a second dot is tested, so "1.0.5" gives "1". Null
            // text throws from Trim; the callers in this file wrap the call in try blocks.
            text = text.Trim();
            int dotIndex = text.IndexOf(".");
            Regex nonZero = new Regex("[1-9]");
            if (dotIndex > -1)
            {
                string[] parts = text.Split('.');
                if (!(nonZero.IsMatch(parts[1])))
                {
                    text = text.Substring(0, dotIndex);
                }
            }
            return text;
        }

        public double GetFeeTier(double price)
        {
            // Returns a width for the price band. Each band includes its lower bound and excludes
            // its upper one, so 1499 gives 300 and 1500 gives 400. Anything below 100, including
            // negatives, gives 30, and 50000000 or more gives 10000000. Every other number hits
            // exactly one test, so only NaN, which fails all comparisons, returns the starting 0.
            double range = 0;
            if (price < 100)
            {
                range = 30;
            }
            else if ((price >= 100) && (price < 200))
            {
                range = 50;
            }
            else if ((price >= 200) && (price < 500))
            {
                range = 80;
            }
            else if ((price >= 500) && (price < 700))
            {
                range = 100;
            }
            else if ((price >= 700) && (price < 1000))
            {
                range = 150;
            }
            else if ((price >= 1000) && (price < 1500))
            {
                range = 300;
            }
            else if ((price >= 1500) && (price < 2000))
            {
                range = 400;
            }
            else if ((price >= 2000) && (price < 3000))
            {
                range = 500;
            }
            else if ((price >= 3000) && (price < 5000))
            {
                range = 700;
            }
            else if ((price >= 5000) && (price < 7000))
            {
                range = 1000;
            }
            else if ((price >= 7000) && (price < 10000))
            {
                range = 1500;
            }
            else if ((price >= 10000) && (price < 15000))
            {
                range = 3000;
            }
            else if ((price >= 15000) && (price < 20000))
            {
                range = 4000;
            }
            else if ((price >= 20000) && (price < 30000))
            {
                range = 5000;
            }
            else if ((price >= 30000) && (price < 50000))
            {
                range = 7000;
            }
            else if ((price >= 50000) && (price < 70000))
            {
                range = 10000;
            }
            else if ((price >= 70000) && (price < 100000))
            {
                range = 15000;
            }
            else if ((price >= 100000) && (price < 150000))
            {
                range = 30000;
            }
            else if ((price >= 150000) && (price < 200000))
            {
                range = 40000;
            }
            else if ((price >= 200000) && (price < 300000))
            {
                range = 50000;
            }
            else if ((price >= 300000) && (price < 500000))
            {
                range = 70000;
            }
            else if ((price >= 500000) && (price < 700000))
            {
                range = 100000;
            }
            else if ((price >= 700000) && (price < 1000000))
            {
                range = 150000;
            }
            else if ((price >= 1000000) && (price < 1500000))
            {
                range = 300000;
            }
            else if ((price >= 1500000) && (price < 2000000))
            {
                range = 400000;
            }
            else if ((price >= 2000000) && (price < 3000000))
            {
                range = 500000;
            }
            else if ((price >= 3000000) && (price < 5000000))
            {
                range = 700000;
            }
            else if ((price >= 5000000) && (price < 7000000))
            {
                range = 1000000;
            }
            else if ((price >= 7000000) && (price < 10000000))
            {
                range = 1500000;
            }
            else if ((price >= 10000000) && (price < 15000000))
            {
                range = 3000000;
            }
            else if ((price >= 15000000) && (price < 20000000))
            {
                range = 4000000;
            }
            else if ((price >= 20000000) && (price < 30000000))
            {
                range = 5000000;
            }
            else if ((price >= 30000000) && (price < 50000000))
            {
                range = 7000000;
            }
            else if (price >= 50000000)
            {
                range = 10000000;
            }
            return range;
        }

        public double RoundToTick(double price, string symbol)
        {
            // Chooses a rounding rule from two things: whether symbol counts as special, and the
            // price band. Unlike GetFeeTier, these bands include their upper bound, so exactly
            // 3000 follows the at-or-below-3000 rule.
            double result = 0;
            int isSpecial = 0;
            // Only the first 100 entries of SpecialCodes are checked, and null entries are
            // skipped. A match is by substring, so symbol only has to contain the entry.
            for (int i = 0; i < 100; i++)
            {
                if (SpecialCodes[i] != null && symbol.Contains(SpecialCodes[i]))
                {
                    isSpecial = 1;
                    break;
                }
            }

            if (isSpecial == 1)
            {
                if (price <= 1000)
                {
                    // Special prices up to 1000 round half away from zero to one decimal; for
                    // example, 123.46 gives 123.5.
                    result = Math.Round(price, 1, MidpointRounding.AwayFromZero);
                }
                else if (price > 1000 && price <= 3000)
                {
                    // Doubling, rounding to a whole number and halving gives steps of one half.
                    // For example, 1234.3 becomes 2468.6, then 2469, then 1234.5.
                    result = Math.Round(price * 2, 0, MidpointRounding.AwayFromZero);
                    result /= 2;
                }
                else if (price > 3000 && price <= 10000)
                {
                    result = Math.Round(price, 0, MidpointRounding.AwayFromZero);
                }
                else if (price > 10000 && price <= 30000)
                {
                    result = Math.Round(price, 0, MidpointRounding.AwayFromZero);
                    // Rounding and then integer division truncates to a multiple of 5 at or below
                    // the rounded value. For example, 12347 gives 12345, and 12344 gives 12340.
                    result = (int)result / 5 * 5;
                }
                else if (price > 30000 && price <= 100000)
                {
                    result = Math.Round(price, -1, MidpointRounding.AwayFromZero);
                }
                else if (price > 100000 && price <= 300000)
                {
                    result = Math.Round(price, -1, MidpointRounding.AwayFromZero);
                    result = (int)result / 50 * 50;
                }
                else if (price > 300000 && price <= 1000000)
                {
                    result = Math.Round(price, -2, MidpointRounding.AwayFromZero);
                }
                else if (price > 1000000 && price <= 3000000)
                {
                    result = Math.Round(price, -2, MidpointRounding.AwayFromZero);
                    result = (int)result / 500 * 500;
                }
                else if (price > 3000000 && price <= 10000000)
                {
                    result = Math.Round(price, -3, MidpointRounding.AwayFromZero);
                }
                else if (price > 10000000 && price <= 30000000)
                {
                    result = Math.Round(price, -3, MidpointRounding.AwayFromZero);
                    result = (int)result / 5000 * 5000;
                }
                else if (price > 30000000)
                {
                    result = Math.Round(price, -4, MidpointRounding.AwayFromZero);
                }
            }
            else if (isSpecial == 0)
            {
                if (price <= 3000)
                {
                    // Ordinary prices up to 3000 round to whole units half away from zero; for
                    // example, 1234.5 gives 1235.
                    result = Math.Round(price, 0, MidpointRounding.AwayFromZero);
                }
                else if (price > 3000 && price <= 5000)
                {
                    result = Math.Round(price, 0, MidpointRounding.AwayFromZero);
                    // Whole-unit rounding followed by integer division leaves a multiple of 5 at
                    // or below the rounded value. For example, 3004 gives 3000, and 3006 gives
                    // 3005.
                    result = (int)result / 5 * 5;
                }
                else if (price > 5000 && price <= 30000)
                {
                    result = Math.Round(price, -1, MidpointRounding.AwayFromZero);
                }
                else if (price > 30000 && price <= 50000)
                {
                    result = Math.Round(price, -1, MidpointRounding.AwayFromZero);
                    result = (int)result / 50 * 50;
                }
                else if (price > 50000 && price <= 300000)
                {
                    result = Math.Round(price, -2, MidpointRounding.AwayFromZero);
                }
                else if (price > 300000 && price <= 500000)
                {
                    result = Math.Round(price, -2, MidpointRounding.AwayFromZero);
                    result = (int)result / 500 * 500;
                }
                else if (price > 500000 && price <= 3000000)
                {
                    result = Math.Round(price, -3, MidpointRounding.AwayFromZero);
                }
                else if (price > 3000000 && price <= 5000000)
                {
                    result = Math.Round(price, -3, MidpointRounding.AwayFromZero);
                    result = (int)result / 5000 * 5000;
                }
                else if (price > 5000000 && price <= 30000000)
                {
                    result = Math.Round(price, -4, MidpointRounding.AwayFromZero);
                }
                else if (price > 30000000 && price <= 50000000)
                {
                    result = Math.Round(price, -4, MidpointRounding.AwayFromZero);
                    result = (int)result / 50000 * 50000;
                }
                else if (price > 50000000)
                {
                    result = Math.Round(price, -5, MidpointRounding.AwayFromZero);
                }
            }
            // A price that fits no band, such as NaN, returns the starting 0.
            return result;
        }

        public void RefreshHistory()
        {
            try
            {
                // Appends the displayed symbol to RecentEntries unless an entry already contains
                // its text. Once the list holds 12 or more, adding a new symbol first removes the
                // oldest entry, so the count stops growing at 12. Any exception leaves the list as
                // it was at that step.
                bool isEmpty = true;
                bool isNew = true;
                if (RecentEntries.Count() == 0)
                {
                    isEmpty = true;

                }
                else
                {
                    isEmpty = false;
                    foreach (string entry in RecentEntries)
                    {
                        // Matching is by substring, so an entry for "12345" also counts as already
                        // holding the symbol "1234".
                        if (entry.Contains(CurrentSymbol.ToString()))
                        {
                            isNew = false;
                        }
                    }


                }

                // An empty list always gets the entry, whatever isNew says.
                if (isEmpty)
                {
                    AddHistoryEntry();
                }
                else if (isNew)
                {
                    if (RecentEntries.Count() < 12)
                    {
                        AddHistoryEntry();
                    }
                    else
                    {
                        // Index 0 is the earliest entry, because AddHistoryEntry always appends at
                        // the end.
                        RecentEntries.RemoveAt(0);
                        AddHistoryEntry();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void AddHistoryEntry()
        {
            // Each entry is the symbol text, a space, then whatever NameLabel currently shows.
            // RefreshDisplay sets that label, so calling this before a repaint records the
            // previous quote's name.
            string name = "";
            name = NameLabel.Text;
            string entry = CurrentSymbol.ToString() + " " + name;
            RecentEntries.Add(entry);
        }

        private void OnGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void OnGridCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Reads BidPrice1Text, not the clicked cell. When that text contains both a dot and a
            // space, the part before the first space goes into CodeTextBox, and PerformClick
            // raises SearchButton's Click handler. Otherwise the double-click does nothing.
            try
            {
                if (sender is DataGridView)
                {
                    if (BidPrice1Text.Contains(".") && BidPrice1Text.Contains(" "))
                    {
                        string[] parts = BidPrice1Text.Split(' ');
                        CodeTextBox.Text = parts[0];
                        SearchButton.PerformClick();
                    }


                }
            }
            catch (Exception)
            {
            }
        }
        private void OnGridCellEnter(object sender, DataGridViewCellEventArgs e)
        {
        }




        private async void StartDataRefresh(int milliseconds)
        {
        }

        private async void StartOrderSync(int milliseconds)
        {
        }



        /// <summary>
        /// Takes OpenPrice and AfternoonOpenPrice from every quote whose Code equals CurrentSymbol, with
        /// no break, so the last match wins. A value of 0, or no match at all, sets the matching
        /// flag on the record.
        /// </summary>
        private void AddOrder(int id, string code, string name, bool isBuy, bool isNew, int count, DateTime time, long value1, long value2, double rate, bool flag)
        {
            double marketCap = 0;
            double afternoonOpen = 0;
            bool noMarketCap = false;
            bool noAfternoonOpen = false;

            EventRecord record;

            foreach (ReportSettings quote in Quotes)
            {
                // This lookup tests equality with CurrentSymbol, not Contains as RefreshDisplay
                // does. A symbol text that only contains a Code therefore leaves both values at 0
                // and sets both flags.
                if (quote.Code == (CurrentSymbol))
                {
                    marketCap = quote.OpenPrice;
                    afternoonOpen = quote.AfternoonOpenPrice;
                }
            }

            if (marketCap == 0)
            {
                noMarketCap = true;
            }
            if (afternoonOpen == 0)
            {
                noAfternoonOpen = true;
            }


            // The record is built from the arguments alone. Only the two flags come from Quotes,
            // and they are set after construction, before the record is added to Orders.
            record = new EventRecord(id, code, name, isBuy, isNew, count, time, value1, value2, rate, flag);
            record.AwaitsOpenPrice = noMarketCap;
            record.AwaitsAfternoonOpenPrice = noAfternoonOpen;
            Orders.Add(record);
        }

        private bool ConfirmOrder(bool isBuy, bool isNew, long quantity, double price)
        {

            // With ConfirmCheckBox unchecked, the method returns true without asking. Otherwise it
            // builds a prompt from CodeLabel's text, 新規 or 返済 chosen by isNew, 買いで or 売りで chosen
            // by isBuy, the quantity and the price. For example, a new buy of 100 at 1500 reads
            // "<code>を新規買いで100株、1500円で発注します。".
            if (ConfirmCheckBox.Checked)
            {

                string message = CodeLabel.Text + "を";
                if (isNew)
                {
                    message += "新規";
                }
                else
                {
                    message += "返済";
                }

                if (isBuy)
                {
                    message += "買いで";
                }
                else
                {
                    message += "売りで";
                }

                message += quantity + "株、";

                // A price of 0 or 2000000000 prints 成行 in place of a yen amount.
                if (price == 2000000000 || price == 0)
                {
                    message += "成行";
                }
                else
                {
                    message += price + "円";
                }
                message += "で発注します。";
                // Button2 is the default, so pressing Enter answers No. No and Cancel both return
                // false; only Yes returns true.
                DialogResult r = MessageBox.Show(message, "発注確認", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);

                if (r == DialogResult.Yes)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }
    }
}
