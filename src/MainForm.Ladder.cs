/*
 * Maintains a price ladder in orderGrid, where column 2 holds one price per row and columns 1 and
 * 3 hold quantities or markers beside it. Checking the fixed-board box computes upper and lower
 * bounds from PreviousClose and snaps them to the price grid with GetTickSize. BuildBoard then
 * fills rows downward using GetPriceStep, recording each price's row in a Group that MarkRow later
 * searches by exact price. Both grid helpers switch to a finer table when the code contains a
 * non-null entry of SpecialCodes, which LoadTopixCodes fills. ApplyLevelColors, ClearBelowLevels
 * and ClearAboveLevels repaint only fully visible rows against twenty ask and bid level texts,
 * while the rest of the handlers scroll, total positions, shut down and keep key,value settings in
 * save\save.ini.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NDde.Client;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace App.Trading
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Copies the ten ask and ten bid level texts into parallel arrays: asks from level 10 down
		/// to level 1 at indices 0 to 9, and bids from level 1 to 10 at indices 10 to 19. So index
		/// 9 is AskPrice1 and index 10 is BidPrice1, and text that fails to parse leaves 0. Any
		/// exception, such as an empty grid with no FirstDisplayedCell or a non-numeric price cell,
		/// ends the pass silently and leaves later rows unpainted.
		/// </summary>
		private void ApplyLevelColors()
		{
			try
			{
				double[] array = new double[20];
				double result = 0.0;
				double.TryParse(AskPrice10Text, out result);
				array[0] = result;
				result = 0.0;
				double.TryParse(AskPrice9Text, out result);
				array[1] = result;
				result = 0.0;
				double.TryParse(AskPrice8Text, out result);
				array[2] = result;
				result = 0.0;
				double.TryParse(AskPrice7Text, out result);
				array[3] = result;
				result = 0.0;
				double.TryParse(AskPrice6Text, out result);
				array[4] = result;
				result = 0.0;
				double.TryParse(AskPrice5Text, out result);
				array[5] = result;
				result = 0.0;
				double.TryParse(AskPrice4Text, out result);
				array[6] = result;
				result = 0.0;
				double.TryParse(AskPrice3Text, out result);
				array[7] = result;
				result = 0.0;
				double.TryParse(AskPrice2Text, out result);
				array[8] = result;
				result = 0.0;
				double.TryParse(AskPrice1Text, out result);
				array[9] = result;
				result = 0.0;
				double.TryParse(BidPrice1Text, out result);
				array[10] = result;
				result = 0.0;
				double.TryParse(BidPrice2Text, out result);
				array[11] = result;
				result = 0.0;
				double.TryParse(BidPrice3Text, out result);
				array[12] = result;
				result = 0.0;
				double.TryParse(BidPrice4Text, out result);
				array[13] = result;
				result = 0.0;
				double.TryParse(BidPrice5Text, out result);
				array[14] = result;
				result = 0.0;
				double.TryParse(BidPrice6Text, out result);
				array[15] = result;
				result = 0.0;
				double.TryParse(BidPrice7Text, out result);
				array[16] = result;
				result = 0.0;
				double.TryParse(BidPrice8Text, out result);
				array[17] = result;
				result = 0.0;
				double.TryParse(BidPrice9Text, out result);
				array[18] = result;
				result = 0.0;
				double.TryParse(BidPrice10Text, out result);
				array[19] = result;
				int[] array2 = new int[20];
				int.TryParse(AskQty10Text, out array2[0]);
				int.TryParse(AskQty9Text, out array2[1]);
				int.TryParse(AskQty8Text, out array2[2]);
				int.TryParse(AskQty7Text, out array2[3]);
				int.TryParse(AskQty6Text, out array2[4]);
				int.TryParse(AskQty5Text, out array2[5]);
				int.TryParse(AskQty4Text, out array2[6]);
				int.TryParse(AskQty3Text, out array2[7]);
				int.TryParse(AskQty2Text, out array2[8]);
				int.TryParse(AskQty1Text, out array2[9]);
				int.TryParse(BidQty1Text, out array2[10]);
				int.TryParse(BidQty2Text, out array2[11]);
				int.TryParse(BidQty3Text, out array2[12]);
				int.TryParse(BidQty4Text, out array2[13]);
				int.TryParse(BidQty5Text, out array2[14]);
				int.TryParse(BidQty6Text, out array2[15]);
				int.TryParse(BidQty7Text, out array2[16]);
				int.TryParse(BidQty8Text, out array2[17]);
				int.TryParse(BidQty9Text, out array2[18]);
				int.TryParse(BidQty10Text, out array2[19]);
				// Only fully shown rows are visited: with 30 such rows starting at row 12, the
				// loop covers rows 12 to 41.
				int num = orderGrid.DisplayedRowCount(includePartialRow: false);
				int rowIndex = orderGrid.FirstDisplayedCell.RowIndex;
				int num2 = rowIndex + num - 1;
				for (int i = rowIndex; i <= num2; i++)
				{
					object value = orderGrid.Rows[i].Cells[2].Value;
					// Rows whose price cell is null, empty or the text 成行 carry no price and are
					// skipped.
					if (value == null || !(value.ToString() != "成行") || !(value.ToString() != ""))
					{
						continue;
					}
					double num3 = Convert.ToDouble(value);
					bool flag = false;
					// Matching uses exact double equality, so a grid price must equal the parsed
					// level text exactly; the first matching index wins.
					for (int j = 0; j < 20; j++)
					{
						if (num3 == array[j])
						{
							flag = true;
							// An ask level writes its quantity into column 1 and whitens column 3.
							// SkyBlue is applied only over a white background, so a colour already
							// set there, such as MarkRow's yellow, survives. Bid levels mirror
							// this in column 3 with Pink.
							if (j < 10)
							{
								orderGrid.Rows[i].Cells[3].Style.BackColor = Color.White;
								orderGrid.Rows[i].Cells[1].Value = array2[j];
								if (orderGrid.Rows[i].Cells[1].Style.BackColor == Color.White)
								{
									orderGrid.Rows[i].Cells[1].Style.BackColor = Color.SkyBlue;
								}
							}
							else
							{
								orderGrid.Rows[i].Cells[1].Style.BackColor = Color.White;
								orderGrid.Rows[i].Cells[3].Value = array2[j];
								if (orderGrid.Rows[i].Cells[3].Style.BackColor == Color.White)
								{
									orderGrid.Rows[i].Cells[3].Style.BackColor = Color.Pink;
								}
							}
							break;
						}
					}
					// A price outside all twenty levels loses any text in columns 1 and 3. With
					// AskPrice1 at 101 and BidPrice1 at 99, a row at 150 turns column 1 SkyBlue, a
					// row at 90 turns column 3 Pink, and a row at 100 leaves both white. A zero
					// AskPrice1 skips the SkyBlue test.
					if (!flag)
					{
						orderGrid.Rows[i].Cells[1].Value = "";
						orderGrid.Rows[i].Cells[3].Value = "";
						if (num3 >= array[9] && array[9] != 0.0)
						{
							orderGrid.Rows[i].Cells[1].Style.BackColor = Color.SkyBlue;
							orderGrid.Rows[i].Cells[3].Style.BackColor = Color.White;
						}
						else if (num3 <= array[10])
						{
							orderGrid.Rows[i].Cells[1].Style.BackColor = Color.White;
							orderGrid.Rows[i].Cells[3].Style.BackColor = Color.Pink;
						}
						else
						{
							orderGrid.Rows[i].Cells[1].Style.BackColor = Color.White;
							orderGrid.Rows[i].Cells[3].Style.BackColor = Color.White;
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

		private void ClearBelowLevels()
		{
			try
			{
				double num = Convert.ToDouble(AskPrice1Text);
				double num2 = Convert.ToDouble(BidPrice1Text);
				int num3 = orderGrid.DisplayedRowCount(includePartialRow: false);
				int rowIndex = orderGrid.FirstDisplayedCell.RowIndex;
				int num4 = rowIndex + num3 - 1;
				for (int i = rowIndex; i <= num4; i++)
				{
					object value = orderGrid.Rows[i].Cells[2].Value;
					if (value == null || !(value.ToString() != "成行") || !(value.ToString() != ""))
					{
						continue;
					}
					double num5 = Convert.ToDouble(value);
					DateTime now = DateTime.Now;
					// Minutes since midnight: 9:05 gives 9*60+5 = 545.
					int num6 = now.Hour * 60 + now.Minute;
					// When AskPrice1 is above BidPrice1, a row priced at the bid or lower is
					// cleared whatever the time test below decides.
					if (num > num2 && num2 >= num5)
					{
						orderGrid.Rows[i].Cells[1].Value = "";
						orderGrid.Rows[i].Cells[1].Style.BackColor = Color.White;
					}
					// Inside the windows 540 to 689 and 750 to 899 minutes, with neither special
					// flag set and BidPrice1 equal to neither UpperLimit nor LowerLimit, the row
					// at the bid itself is cleared too. Otherwise only rows strictly below the bid
					// are cleared. With bid 99, a row at 99 is cleared at 10:00, but at 15:00 only
					// when the ask is above the bid.
					if (!HasSpecialSell && !HasSpecialBuy && num2 != UpperLimit && num2 != LowerLimit && ((num6 >= 540 && num6 < 690) || (num6 >= 750 && num6 < 900)))
					{
						if (num2 >= num5)
						{
							orderGrid.Rows[i].Cells[1].Value = "";
							orderGrid.Rows[i].Cells[1].Style.BackColor = Color.White;
						}
					}
					else if (num2 > num5)
					{
						orderGrid.Rows[i].Cells[1].Value = "";
						orderGrid.Rows[i].Cells[1].Style.BackColor = Color.White;
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Mirrors ClearBelowLevels for column 3. Rows at or above AskPrice1 are blanked and
		/// whitened when the ask is above the bid, and only rows strictly above it otherwise. A
		/// zero ask clears nothing, and unparsable level text makes the whole call a no-op.
		/// </summary>
		private void ClearAboveLevels()
		{
			try
			{
				double num = Convert.ToDouble(AskPrice1Text);
				double num2 = Convert.ToDouble(BidPrice1Text);
				int num3 = orderGrid.DisplayedRowCount(includePartialRow: false);
				int rowIndex = orderGrid.FirstDisplayedCell.RowIndex;
				int num4 = rowIndex + num3 - 1;
				for (int i = rowIndex; i <= num4; i++)
				{
					object value = orderGrid.Rows[i].Cells[2].Value;
					if (value == null || !(value.ToString() != "成行") || !(value.ToString() != ""))
					{
						continue;
					}
					double num5 = Convert.ToDouble(value);
					if (num > num2)
					{
						if (num <= num5 && num != 0.0)
						{
							orderGrid.Rows[i].Cells[3].Value = "";
							orderGrid.Rows[i].Cells[3].Style.BackColor = Color.White;
						}
					}
					else if (num < num5 && num != 0.0)
					{
						orderGrid.Rows[i].Cells[3].Value = "";
						orderGrid.Rows[i].Cells[3].Style.BackColor = Color.White;
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Returns {upper, lower}. The band containing num picks a fixed width, which is added and
		/// subtracted, and each result is then snapped upward onto the grid by GetTickSize with
		/// isOutIn true. For a plain code, 150 gives 200 and 100, and 1200 gives 1500 and 900. Each
		/// band excludes its high edge, so 200 falls in the 200 to 500 band and gets ±80.
		/// </summary>
		private double[] ComputeLimits(double num, string text)
		{
			double[] array = new double[2];
			double num2 = num;
			double[] array2 = new double[2];
			if (num2 < 100.0)
			{
				array2[0] = num + 30.0;
				array2[1] = num - 30.0;
				// Only the lowest band clamps the lower bound at 1, so 20 gives 50 and 1 rather
				// than -10.
				if (array2[1] < 1.0)
				{
					array2[1] = 1.0;
				}
			}
			else if (num2 < 200.0)
			{
				array2[0] = num + 50.0;
				array2[1] = num - 50.0;
			}
			else if (num2 < 500.0)
			{
				array2[0] = num + 80.0;
				array2[1] = num - 80.0;
			}
			else if (num2 < 700.0)
			{
				array2[0] = num + 100.0;
				array2[1] = num - 100.0;
			}
			else if (num2 < 1000.0)
			{
				array2[0] = num + 150.0;
				array2[1] = num - 150.0;
			}
			else if (num2 < 1500.0)
			{
				array2[0] = num + 300.0;
				array2[1] = num - 300.0;
			}
			else if (num2 < 2000.0)
			{
				array2[0] = num + 400.0;
				array2[1] = num - 400.0;
			}
			else if (num2 < 3000.0)
			{
				array2[0] = num + 500.0;
				array2[1] = num - 500.0;
			}
			else if (num2 < 5000.0)
			{
				array2[0] = num + 700.0;
				array2[1] = num - 700.0;
			}
			else if (num2 < 7000.0)
			{
				array2[0] = num + 1000.0;
				array2[1] = num - 1000.0;
			}
			else if (num2 < 10000.0)
			{
				array2[0] = num + 1500.0;
				array2[1] = num - 1500.0;
			}
			else if (num2 < 15000.0)
			{
				array2[0] = num + 3000.0;
				array2[1] = num - 3000.0;
			}
			else if (num2 < 20000.0)
			{
				array2[0] = num + 4000.0;
				array2[1] = num - 4000.0;
			}
			else if (num2 < 30000.0)
			{
				array2[0] = num + 5000.0;
				array2[1] = num - 5000.0;
			}
			else if (num2 < 50000.0)
			{
				array2[0] = num + 7000.0;
				array2[1] = num - 7000.0;
			}
			else if (num2 < 70000.0)
			{
				array2[0] = num + 10000.0;
				array2[1] = num - 10000.0;
			}
			else if (num2 < 100000.0)
			{
				array2[0] = num + 15000.0;
				array2[1] = num - 15000.0;
			}
			else if (num2 < 150000.0)
			{
				array2[0] = num + 30000.0;
				array2[1] = num - 30000.0;
			}
			else if (num2 < 200000.0)
			{
				array2[0] = num + 40000.0;
				array2[1] = num - 40000.0;
			}
			else if (num2 < 300000.0)
			{
				array2[0] = num + 50000.0;
				array2[1] = num - 50000.0;
			}
			else if (num2 < 500000.0)
			{
				array2[0] = num + 70000.0;
				array2[1] = num - 70000.0;
			}
			else if (num2 < 700000.0)
			{
				array2[0] = num + 100000.0;
				array2[1] = num - 100000.0;
			}
			else if (num2 < 1000000.0)
			{
				array2[0] = num + 150000.0;
				array2[1] = num - 150000.0;
			}
			else if (num2 < 1500000.0)
			{
				array2[0] = num + 300000.0;
				array2[1] = num - 300000.0;
			}
			else if (num2 < 2000000.0)
			{
				array2[0] = num + 400000.0;
				array2[1] = num - 400000.0;
			}
			else if (num2 < 3000000.0)
			{
				array2[0] = num + 500000.0;
				array2[1] = num - 500000.0;
			}
			else if (num2 < 5000000.0)
			{
				array2[0] = num + 700000.0;
				array2[1] = num - 700000.0;
			}
			else if (num2 < 7000000.0)
			{
				array2[0] = num + 1000000.0;
				array2[1] = num - 1000000.0;
			}
			else if (num2 < 10000000.0)
			{
				array2[0] = num + 1500000.0;
				array2[1] = num - 1500000.0;
			}
			else if (num2 < 15000000.0)
			{
				array2[0] = num + 3000000.0;
				array2[1] = num - 3000000.0;
			}
			else if (num2 < 20000000.0)
			{
				array2[0] = num + 4000000.0;
				array2[1] = num - 4000000.0;
			}
			else if (num2 < 30000000.0)
			{
				array2[0] = num + 5000000.0;
				array2[1] = num - 5000000.0;
			}
			else if (num2 < 50000000.0)
			{
				array2[0] = num + 7000000.0;
				array2[1] = num - 7000000.0;
			}
			else if (num2 >= 50000000.0)
			{
				array2[0] = num + 10000000.0;
				array2[1] = num - 10000000.0;
			}
			// Snapping rounds up to the next grid point: for a plain code, 3312 gives an upper
			// bound of 4012, which becomes 4015.
			array[0] = GetTickSize(array2[0], isOutIn: true, text);
			array[1] = GetTickSize(array2[1], isOutIn: true, text);
			return array;
		}

		/// <summary>
		/// Fills SpecialCodes in file order, one line per entry, from data\topix100.csv under the
		/// working directory. A missing file, or more lines than SpecialCodes holds, shows the
		/// error box; entries already read stay in place.
		/// </summary>
		private void LoadTopixCodes()
		{
			try
			{
				using (StreamReader streamReader = new StreamReader(Directory.GetCurrentDirectory() + "\\data\\topix100.csv"))
				{
					for (int i = 0; !streamReader.EndOfStream; i++)
					{
						SpecialCodes[i] = streamReader.ReadLine();
					}
				}
			}
			catch (Exception)
			{
				MessageBox.Show("topi100.csvの読込に失敗しました。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Snaps num onto the grid for the code in text. A code containing any non-null entry among
		/// the first 100 of SpecialCodes uses the finer table. At or below the first threshold, the
		/// value is only floored (to 2 decimals for special codes, to whole units otherwise),
		/// whatever isOutIn says. Above that threshold, FindLadderPrice walks the band's steps,
		/// upward for true and downward for false.
		/// </summary>
		private double GetTickSize(double num, bool isOutIn, string text)
		{
			double result = 0.0;
			int num2 = 0;
			for (int i = 0; i < 100; i++)
			{
				if (SpecialCodes[i] != null && text.Contains(SpecialCodes[i]))
				{
					num2 = 1;
					break;
				}
			}
			if (num2 == 1)
			{
				if (num <= 1000.0)
				{
					result = FloorToDecimals(num, 2, MidpointRounding.AwayFromZero);
				}
				else if (num > 1000.0 && num <= 3000.0)
				{
					// For a special code, 1234.3 in the 1000 to 3000 band with step 0.5 becomes
					// 1234.5 going up and 1234.0 going down.
					result = FindLadderPrice(num, 1000.0, 3000.0, 0.5, isOutIn);
				}
				else if (num > 3000.0 && num <= 10000.0)
				{
					result = FindLadderPrice(num, 3000.0, 10000.0, 1.0, isOutIn);
				}
				else if (num > 10000.0 && num <= 30000.0)
				{
					result = FindLadderPrice(num, 10000.0, 30000.0, 5.0, isOutIn);
				}
				else if (num > 30000.0 && num <= 100000.0)
				{
					result = FindLadderPrice(num, 30000.0, 100000.0, 10.0, isOutIn);
				}
				else if (num > 100000.0 && num <= 300000.0)
				{
					result = FindLadderPrice(num, 100000.0, 300000.0, 50.0, isOutIn);
				}
				else if (num > 300000.0 && num <= 1000000.0)
				{
					result = FindLadderPrice(num, 300000.0, 1000000.0, 100.0, isOutIn);
				}
				else if (num > 1000000.0 && num <= 3000000.0)
				{
					result = FindLadderPrice(num, 1000000.0, 3000000.0, 500.0, isOutIn);
				}
				else if (num > 3000000.0 && num <= 10000000.0)
				{
					result = FindLadderPrice(num, 3000000.0, 10000000.0, 1000.0, isOutIn);
				}
				else if (num > 10000000.0 && num <= 30000000.0)
				{
					result = FindLadderPrice(num, 10000000.0, 30000000.0, 5000.0, isOutIn);
				}
				else if (num > 30000000.0)
				{
					result = FindLadderPrice(num, 30000000.0, 2_000_000_000.0, 10000.0, isOutIn);
				}
			}
			else if (num2 == 0)
			{
				// For plain codes, 4012 becomes 4015 with isOutIn true and 4010 with false; 2999.7
				// floors to 2999 either way.
				if (num <= 3000.0)
				{
					result = FloorToDecimals(num, 0, MidpointRounding.AwayFromZero);
				}
				else if (num > 3000.0 && num <= 5000.0)
				{
					result = FindLadderPrice(num, 3000.0, 5000.0, 5.0, isOutIn);
				}
				else if (num > 5000.0 && num <= 30000.0)
				{
					result = FindLadderPrice(num, 5000.0, 30000.0, 10.0, isOutIn);
				}
				else if (num > 30000.0 && num <= 50000.0)
				{
					result = FindLadderPrice(num, 30000.0, 50000.0, 50.0, isOutIn);
				}
				else if (num > 50000.0 && num <= 300000.0)
				{
					result = FindLadderPrice(num, 50000.0, 300000.0, 100.0, isOutIn);
				}
				else if (num > 300000.0 && num <= 500000.0)
				{
					result = FindLadderPrice(num, 300000.0, 500000.0, 500.0, isOutIn);
				}
				else if (num > 500000.0 && num <= 3000000.0)
				{
					result = FindLadderPrice(num, 500000.0, 3000000.0, 1000.0, isOutIn);
				}
				else if (num > 3000000.0 && num <= 5000000.0)
				{
					result = FindLadderPrice(num, 3000000.0, 5000000.0, 5000.0, isOutIn);
				}
				else if (num > 5000000.0 && num <= 30000000.0)
				{
					result = FindLadderPrice(num, 5000000.0, 30000000.0, 10000.0, isOutIn);
				}
				else if (num > 30000000.0 && num <= 50000000.0)
				{
					result = FindLadderPrice(num, 30000000.0, 50000000.0, 50000.0, isOutIn);
				}
				else if (num > 50000000.0)
				{
					result = FindLadderPrice(num, 50000000.0, 2_000_000_000.0, 100000.0, isOutIn);
				}
			}
			return result;
		}

		/// <summary>
		/// Gives the distance between adjacent ladder rows at price num, using the same band edges
		/// as GetTickSize. A price exactly on an edge takes the lower band's step, so a plain code
		/// at 3000 steps by 1 and at 3005 by 5.
		/// </summary>
		private double GetPriceStep(double num, string text)
		{
			double result = 0.0;
			int num2 = 0;
			// Codes containing 0019.OS or 0018.OS get a fixed step of 5 or 10 at every price,
			// checked before SpecialCodes.
			if (text.Contains("0019.OS"))
			{
				result = 5.0;
				return result;
			}
			if (text.Contains("0018.OS"))
			{
				result = 10.0;
				return result;
			}
			for (int i = 0; i < 100; i++)
			{
				if (SpecialCodes[i] != null && text.Contains(SpecialCodes[i]))
				{
					num2 = 1;
					break;
				}
			}
			if (num2 == 1)
			{
				if (num <= 1000.0)
				{
					result = 0.1;
				}
				else if (num > 1000.0 && num <= 3000.0)
				{
					result = 0.5;
				}
				else if (num > 3000.0 && num <= 10000.0)
				{
					result = 1.0;
				}
				else if (num > 10000.0 && num <= 30000.0)
				{
					result = 5.0;
				}
				else if (num > 30000.0 && num <= 100000.0)
				{
					result = 10.0;
				}
				else if (num > 100000.0 && num <= 300000.0)
				{
					result = 50.0;
				}
				else if (num > 300000.0 && num <= 1000000.0)
				{
					result = 100.0;
				}
				else if (num > 1000000.0 && num <= 3000000.0)
				{
					result = 500.0;
				}
				else if (num > 3000000.0 && num <= 10000000.0)
				{
					result = 1000.0;
				}
				else if (num > 10000000.0 && num <= 30000000.0)
				{
					result = 5000.0;
				}
				else if (num > 30000000.0)
				{
					result = 10000.0;
				}
			}
			else if (num2 == 0)
			{
				if (num <= 3000.0)
				{
					result = 1.0;
				}
				else if (num > 3000.0 && num <= 5000.0)
				{
					result = 5.0;
				}
				else if (num > 5000.0 && num <= 30000.0)
				{
					result = 10.0;
				}
				else if (num > 30000.0 && num <= 50000.0)
				{
					result = 50.0;
				}
				else if (num > 50000.0 && num <= 300000.0)
				{
					result = 100.0;
				}
				else if (num > 300000.0 && num <= 500000.0)
				{
					result = 500.0;
				}
				else if (num > 500000.0 && num <= 3000000.0)
				{
					result = 1000.0;
				}
				else if (num > 3000000.0 && num <= 5000000.0)
				{
					result = 5000.0;
				}
				else if (num > 5000000.0 && num <= 30000000.0)
				{
					result = 10000.0;
				}
				else if (num > 30000000.0 && num <= 50000000.0)
				{
					result = 50000.0;
				}
				else if (num > 50000000.0)
				{
					result = 100000.0;
				}
			}
			return result;
		}

		/// <summary>
		/// With isOutIn true, walks start, start+width and so on up to end, returning the first
		/// point at or above num. Otherwise it walks down from end and returns the first point at
		/// or below num. Example: num 4012, start 3000, end 5000, width 5 gives 4015 or 4010. When
		/// no point qualifies, such as num above end going up, the result is 0.
		/// </summary>
		private double FindLadderPrice(double num, double start, double end, double width, bool isOutIn)
		{
			double result = 0.0;
			if (isOutIn)
			{
				for (double num2 = start; num2 <= end; num2 += width)
				{
					if (num2 >= num)
					{
						result = num2;
						break;
					}
				}
			}
			else
			{
				for (double num3 = end; num3 >= start; num3 -= width)
				{
					if (num3 <= num)
					{
						result = num3;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Truncates toward negative infinity at digit decimals: 12.349 with 2 gives
		/// floor(1234.9)/100 = 12.34, and -1.5 with 0 gives -2.
		/// </summary>
		private double FloorToDecimals(double num, int digit, MidpointRounding midpoint)
		{
			double num2 = Math.Pow(10.0, digit);
			return Math.Floor(num * num2) / num2;
		}

		/// <summary>
		/// Rebuilds orderGrid as a descending ladder from start to end. Returns a Group named text
		/// whose items record each price and the row it landed on. MarkRow and ActiveLevels look
		/// rows up through these items, so row order must stay as built.
		/// </summary>
		private Group BuildBoard(double start, double end, string text)
		{
			System.Collections.Generic.List<GroupItem> list = new System.Collections.Generic.List<GroupItem>();
			// Removes rows from the top until one row is left.
			while (orderGrid.Rows.Count > 1)
			{
				orderGrid.Rows.RemoveAt(0);
			}
			int num = 0;
			double num2 = start;
			while (true)
			{
				orderGrid.Rows.Add();
				orderGrid.Rows[num].Cells[2].Value = num2;
				GroupItem item = new GroupItem();
				item.Price = num2;
				item.RowIndex = num;
				list.Add(item);
				// Each step is taken at the current price, so spacing changes as the ladder
				// crosses a band edge: for a plain code from 3010, the rows go 3010, 3005, 3000,
				// 2999.
				double num3 = GetPriceStep(num2, text);
				num2 -= num3;
				// Repeated 0.1 or 0.5 steps accumulate binary error, so the price is rounded to
				// one decimal after each step. Without this, the values would drift away from the
				// level prices that ApplyLevelColors and MarkRow compare exactly.
				if (num3 < 1.0)
				{
					num2 = Math.Round(num2, 1, MidpointRounding.AwayFromZero);
				}
				// The loop stops only after the price drops below end, so end itself gets a row
				// when it lies on the grid. Start 200, end 100 and step 1 give rows 0 to 100 and
				// leave num at 100.
				if (num2 < end)
				{
					break;
				}
				num++;
			}
			ApplyStaticRowColors();
			// Blanks the first five cells of the row after the last price row.
			for (int j = 0; j < 5; j++)
			{
				orderGrid.Rows[num + 1].Cells[j].Value = "";
			}
			Group result = new Group(text, list);
			// Every row except the last gets a white price cell.
			for (int k = 0; k < orderGrid.Rows.Count - 1; k++)
			{
				orderGrid.Rows[k].Cells[2].Style.BackColor = Color.White;
			}
			return result;
		}

		/// <summary>
		/// Finds the first item whose price equals num exactly. Writes text with a yellow
		/// background into column 3 for isBuy, or column 1 otherwise, and stores the row index in
		/// the field that label selects. Returns that row index, or 0 when nothing matches, which
		/// is also the top row's index. Exceptions are swallowed at both levels.
		/// </summary>
		private int MarkRow(double num, string text, bool isBuy, System.Collections.Generic.List<GroupItem> list, string label)
		{
			int result = 0;
			try
			{
				foreach (GroupItem item in list)
				{
					if (item.Price != num)
					{
						continue;
					}
					try
					{
						result = item.RowIndex;
						if (isBuy)
						{
							orderGrid.Rows[item.RowIndex].Cells[3].Value = text;
							orderGrid.Rows[item.RowIndex].Cells[3].Style.BackColor = Color.Yellow;
							// Label 82 records PinkRow11Index and reruns ClearBelowLevels over the
							// visible rows. Every other label calls ClearCell for that row, and
							// labels 92 through 172 select PinkRow12Index through PinkRow20Index.
							// An unlisted label still writes the cell and calls ClearCell but
							// stores no index.
							if (label == "82")
							{
								PinkRow11Index = item.RowIndex;
								ClearBelowLevels();
							}
							else
							{
								ClearCell(false, item.RowIndex);
								if (label == "92")
								{
									PinkRow12Index = item.RowIndex;
								}
								else if (label == "102")
								{
									PinkRow13Index = item.RowIndex;
								}
								else if (label == "112")
								{
									PinkRow14Index = item.RowIndex;
								}
								else if (label == "122")
								{
									PinkRow15Index = item.RowIndex;
								}
								else if (label == "132")
								{
									PinkRow16Index = item.RowIndex;
								}
								else if (label == "142")
								{
									PinkRow17Index = item.RowIndex;
								}
								else if (label == "152")
								{
									PinkRow18Index = item.RowIndex;
								}
								else if (label == "162")
								{
									PinkRow19Index = item.RowIndex;
								}
								else if (label == "172")
								{
									PinkRow20Index = item.RowIndex;
								}
							}
						}
						else
						{
							orderGrid.Rows[item.RowIndex].Cells[1].Value = text;
							orderGrid.Rows[item.RowIndex].Cells[1].Style.BackColor = Color.Yellow;
							// The non-buy branch mirrors it: label 70 records BlueRow10Index and
							// runs ClearAboveLevels, while m20, m10 and 00 through 60 map to
							// BlueRow1Index through BlueRow9Index after ClearCell.
							if (label == "70")
							{
								BlueRow10Index = item.RowIndex;
								ClearAboveLevels();
							}
							else
							{
								ClearCell(true, item.RowIndex);
								if (label == "m10")
								{
									BlueRow2Index = item.RowIndex;
								}
								else if (label == "00")
								{
									BlueRow3Index = item.RowIndex;
								}
								else if (label == "10")
								{
									BlueRow4Index = item.RowIndex;
								}
								else if (label == "20")
								{
									BlueRow5Index = item.RowIndex;
								}
								else if (label == "30")
								{
									BlueRow6Index = item.RowIndex;
								}
								else if (label == "40")
								{
									BlueRow7Index = item.RowIndex;
								}
								else if (label == "50")
								{
									BlueRow8Index = item.RowIndex;
								}
								else if (label == "60")
								{
									BlueRow9Index = item.RowIndex;
								}
								else if (label == "m20")
								{
									BlueRow1Index = item.RowIndex;
								}
							}
						}
						break;
					}
					catch (Exception)
					{
					}
				}
			}
			catch (Exception)
			{
			}
			return result;
		}

		/// <summary>
		/// Points ActiveLevels at the items of the FixedBoards entry named exactly as CodeLabel,
		/// keeping the old list when none matches. QuoteLabel then shows the Change of each quote
		/// whose Code contains the label text, so a later match overwrites an earlier one. A Change
		/// of -100000000.0 is shown as a dash.
		/// </summary>
		private void UpdateQuoteLabels(object sender, EventArgs e)
		{
			foreach (Group item in FixedBoards)
			{
				if (CodeLabel.Text == item.Name)
				{
					ActiveLevels = item.Items;
				}
			}
			foreach (ReportSettings item2 in Quotes)
			{
				if (item2.Code.Contains(CodeLabel.Text))
				{
					if (item2.Change == -100000000.0)
					{
						QuoteLabel.Text = "-";
					}
					else
					{
						QuoteLabel.Text = item2.Change.ToString();
					}
				}
			}
		}

		/// <summary>
		/// Turning the checkbox on needs a code and a nonzero PreviousClose. It sets the daily limits
		/// first, because ClearBelowLevels compares against them, and then builds the ladder
		/// between them.
		/// </summary>
		private void OnLinkChanged(object sender, EventArgs e)
		{
			if (FixedBoardCheckBox.Checked)
			{
				if (!(CodeLabel.Text != "") || !(PreviousClose != 0.0))
				{
					MessageBox.Show("板固定必要データの読込までお待ちください。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					FixedBoardCheckBox.Checked = false;
					return;
				}
				// array[0] is the upper bound and array[1] the lower, and BuildBoard walks
				// downward from the first to the second.
				double[] array = ComputeLimits(PreviousClose, CodeLabel.Text.ToString());
				UpperLimit = array[0];
				LowerLimit = array[1];
				Group board = BuildBoard(array[0], array[1], CodeLabel.Text.ToString());
				bool flag = true;
				foreach (Group existing in FixedBoards)
				{
					if (existing.Name == board.Name)
					{
						flag = false;
						existing.Items = board.Items;
					}
				}
				// The board is added when its name is not registered yet; a registered name takes
				// the new board's rows.
				if (flag)
				{
					FixedBoards.Add(board);
				}
				ActiveLevels = board.Items;
				LoadSnapshot(board.Name);
				RefreshDisplay();
				RefreshButton.PerformClick();
			}
			else if (!FixedBoardCheckBox.Checked)
			{
				// Unchecking runs ResetBoard and then the same refresh pair as the checked path.
				ResetBoard();
				RefreshDisplay();
				RefreshButton.PerformClick();
			}
		}

		/// <summary>
		/// Scrolls so the highest-numbered BlueRow marker with enough rows above it sits at its own
		/// position: BlueRowN at row index N or more becomes the N-th visible row. With
		/// BlueRow10Index at 40, the first visible row is 31. Acts only on a checked fixed board
		/// with a code, and an out-of-range index is swallowed.
		/// </summary>
		private void ScrollToMarkedRow(object sender, EventArgs e)
		{
			if (!FixedBoardCheckBox.Checked || !(CodeLabel.Text != null) || !(CodeLabel.Text != ""))
			{
				return;
			}
			try
			{
				if (BlueRow10Index >= 10)
				{
					orderGrid.FirstDisplayedScrollingRowIndex = BlueRow10Index - 9;
				}
				else if (BlueRow9Index >= 9)
				{
					orderGrid.FirstDisplayedScrollingRowIndex = BlueRow9Index - 8;
				}
				else if (BlueRow8Index >= 8)
				{
					orderGrid.FirstDisplayedScrollingRowIndex = BlueRow8Index - 7;
				}
				else if (BlueRow7Index >= 7)
				{
					orderGrid.FirstDisplayedScrollingRowIndex = BlueRow7Index - 6;
				}
				else if (BlueRow6Index >= 6)
				{
					orderGrid.FirstDisplayedScrollingRowIndex = BlueRow6Index - 5;
				}
				else if (BlueRow5Index >= 5)
				{
					orderGrid.FirstDisplayedScrollingRowIndex = BlueRow5Index - 4;
				}
				else if (BlueRow4Index >= 4)
				{
					orderGrid.FirstDisplayedScrollingRowIndex = BlueRow4Index - 3;
				}
				else if (BlueRow3Index >= 3)
				{
					orderGrid.FirstDisplayedScrollingRowIndex = BlueRow3Index - 2;
				}
				else if (BlueRow2Index >= 2)
				{
					orderGrid.FirstDisplayedScrollingRowIndex = BlueRow2Index - 1;
				}
				else if (BlueRow1Index >= 1)
				{
					orderGrid.FirstDisplayedScrollingRowIndex = BlueRow1Index;
				}
			}
			catch (Exception)
			{
			}
		}

		private void OnPriceGridCellClick(object sender, DataGridViewCellEventArgs e)
		{
		}

		private void OnFormClosed(object sender, FormClosedEventArgs e)
		{
			ReleaseResources();
		}

		/// <summary>
		/// Called from OnFormClosed: stops both timers, then disposes each DdeClient in DdeClients.
		/// </summary>
		private void ReleaseResources()
		{
			startTimer.Stop();
			monitorTimer.Stop();
			foreach (DdeClient client in DdeClients)
			{
				client.Dispose();
			}
		}

		private void OnHeaderPaint(object sender, PaintEventArgs e)
		{
		}

		/// <summary>
		/// Opens a SubForm only while SubForms is empty, hands it this form and keeps it in the
		/// list. Once ClearSubForms empties the list, another can open.
		/// </summary>
		private void OpenSubForm(object sender, EventArgs e)
		{
			if (SubForms.Count == 0)
			{
				SubForm subForm = new SubForm();
				subForm.SetMainForm(this);
				subForm.Show();
				SubForms.Add(subForm);
			}
		}

		private void OnFooterPaint(object sender, PaintEventArgs e)
		{
		}

		/// <summary>
		/// Cell selection reuses the double-click handler with the same arguments.
		/// </summary>
		private void OnPriceGridCellSelect(object sender, DataGridViewCellEventArgs e)
		{
			OnGridCellDoubleClick(sender, e);
		}

		private void OnExitClick(object sender, EventArgs e)
		{
			Application.Exit();
		}

		/// <summary>
		/// Empties OpenDetailWindows, which StopSession reads at index 0 after opening a details
		/// window.
		/// </summary>
		public void ClearSessions()
		{
			OpenDetailWindows.Clear();
		}

		public void ClearSubForms()
		{
			SubForms.Clear();
		}

		/// <summary>
		/// Requires at least four characters, since Substring throws on shorter input. Compares the
		/// fourth, third and second characters with CodeDigit3, CodeDigit2 and CodeDigit1, and the
		/// first character with CodeDigit1 as well.
		/// </summary>
		private bool IsValidCode(string s)
		{
			if (s.Substring(3, 1) != CodeDigit3)
			{
				return false;
			}
			if (s.Substring(2, 1) != CodeDigit2)
			{
				return false;
			}
			if (s.Substring(1, 1) != CodeDigit1)
			{
				return false;
			}
			if (s.Substring(0, 1) != CodeDigit1)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Puts the BlueRow3Index row at the top of the view; an invalid index is swallowed.
		/// </summary>
		private void OnCenterClick(object sender, EventArgs e)
		{
			if (FixedBoardCheckBox.Checked)
			{
				try
				{
					orderGrid.FirstDisplayedScrollingRowIndex = BlueRow3Index;
				}
				catch (Exception)
				{
				}
			}
		}

		private void OnHelpClick(object sender, EventArgs e)
		{
			Help.ShowHelp(this, Directory.GetCurrentDirectory() + "\\data\\daytrade.chm", HelpNavigator.Topic);
		}

		/// <summary>
		/// Makes every column unsortable, so header clicks cannot reorder rows away from the row
		/// indices stored in GroupItem.
		/// </summary>
		private void DisableColumnSorting()
		{
			foreach (DataGridViewColumn column in orderGrid.Columns)
			{
				column.SortMode = DataGridViewColumnSortMode.NotSortable;
			}
		}

		/// <summary>
		/// Moves the view up one row while the fixed board is on, stopping at the top row.
		/// </summary>
		private void ScrollUp()
		{
			if (!FixedBoardCheckBox.Checked)
			{
				return;
			}
			try
			{
				int firstDisplayedScrollingRowIndex = orderGrid.FirstDisplayedScrollingRowIndex;
				if (firstDisplayedScrollingRowIndex > 0)
				{
					orderGrid.FirstDisplayedScrollingRowIndex = firstDisplayedScrollingRowIndex - 1;
				}
			}
			catch (Exception)
			{
			}
		}

		private void ScrollDown()
		{
			if (!FixedBoardCheckBox.Checked)
			{
				return;
			}
			try
			{
				int firstDisplayedScrollingRowIndex = orderGrid.FirstDisplayedScrollingRowIndex;
				// No upper bound is checked here; an index past the last row throws, and the catch
				// leaves the view as it was.
				orderGrid.FirstDisplayedScrollingRowIndex = firstDisplayedScrollingRowIndex + 1;
			}
			catch (Exception)
			{
			}
		}

		private void OnScrollUpClick(object sender, EventArgs e)
		{
			ScrollUp();
		}

		/// <summary>
		/// Each tick moves one row, the same as a click.
		/// </summary>
		private void OnScrollUpTick(object sender, EventArgs e)
		{
			ScrollUp();
		}

		private void OnScrollDownClick(object sender, EventArgs e)
		{
			ScrollDown();
		}

		private void OnScrollDownTick(object sender, EventArgs e)
		{
			ScrollDown();
		}

		/// <summary>
		/// Totals quantity and cost, split by IsBuy, for positions whose Code contains the
		/// CodeLabel text, then derives average price and profit against CurrentPriceLabel.
		/// Example: buys of 100 at 500 and 200 at 530 give 300 units, cost 156000 and average 520;
		/// at a price of 525 the long profit is 1500. A side with zero quantity shows 0 for both,
		/// and an empty price text returns without updating any label.
		/// </summary>
		private void RecalculatePositions()
		{
			if (!(CurrentPriceLabel.Text != ""))
			{
				return;
			}
			long longQuantity = 0L;
			long shortQuantity = 0L;
			double longCost = 0.0;
			double shortCost = 0.0;
			double longAverage = 0.0;
			double shortAverage = 0.0;
			double longPnl = 0.0;
			double shortPnl = 0.0;
			foreach (MetricRecord trade in Positions)
			{
				// Contains is a substring test, so a code label of 123 also counts entries for
				// 1234.
				if (trade.Code.Contains(CodeLabel.Text))
				{
					if (trade.IsBuy)
					{
						longQuantity += trade.Quantity;
						longCost += trade.Quantity * trade.FillPrice;
					}
					else if (!trade.IsBuy)
					{
						shortQuantity += trade.Quantity;
						shortCost += trade.Quantity * trade.FillPrice;
					}
				}
			}
			if (longQuantity != 0)
			{
				longAverage = longCost / longQuantity;
				longPnl = (Convert.ToDouble(CurrentPriceLabel.Text) - longAverage) * longQuantity;
			}
			if (shortQuantity != 0)
			{
				shortAverage = shortCost / shortQuantity;
				// The short side is reversed: an average of 520 against a price of 525 on 300
				// units gives -1500.
				shortPnl = (shortAverage - Convert.ToDouble(CurrentPriceLabel.Text)) * shortQuantity;
			}
			LongQuantityLabel.Text = longQuantity.ToString();
			ShortQuantityLabel.Text = shortQuantity.ToString();
			LongAverageLabel.Text = longAverage.ToString();
			ShortAverageLabel.Text = shortAverage.ToString();
			LongPnlLabel.Text = longPnl.ToString();
			ShortPnlLabel.Text = shortPnl.ToString();
		}

		/// <summary>
		/// A current price of exactly "0" resets the quote to a dash and the percent and unit
		/// labels to 0; any other text leaves them untouched.
		/// </summary>
		private void OnPriceBoxChanged(object sender, EventArgs e)
		{
			if (CurrentPriceLabel.Text == "0")
			{
				QuoteLabel.Text = "-";
				PercentLabel.Text = "0";
				UnitSharesLabel.Text = "0";
			}
		}

		private void OnGridCellContentClick(object sender, DataGridViewCellEventArgs e)
		{
		}

		/// <summary>
		/// OptionsOpened blocks a second options window once one has been shown.
		/// </summary>
		private void OnOpenOptionsClick(object sender, EventArgs e)
		{
			if (!OptionsOpened)
			{
				OptionsForm optionsForm = new OptionsForm();
				optionsForm.Show();
				optionsForm.MainWindow = this;
				OptionsOpened = true;
			}
		}

		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			StopSession();
		}

		/// <summary>
		/// The history is saved through the details window, which is opened first when none is.
		/// </summary>
		private void StopSession()
		{
			// With open positions, the clear button is clicked and ClosingRequested is set, and
			// history is saved only when ForceRecording is off and ForceRecording2 is on. With no
			// positions, ForceRecording2 alone decides whether to clear and save.
			if (Positions.Count != 0)
			{
				ClearButton.PerformClick();
				ClosingRequested = true;
				if (!ForceRecording && ForceRecording2)
				{
					OnOpenDetailsClick(this, EventArgs.Empty);
					OpenDetailWindows[0].SaveTradeHistoryAndClear();
				}
			}
			else if (ForceRecording2)
			{
				ClearButton.PerformClick();
				OnOpenDetailsClick(this, EventArgs.Empty);
				OpenDetailWindows[0].SaveTradeHistoryAndClear();
			}
		}

		/// <summary>
		/// Reads save\save.ini as key,value lines and applies the delay entry to DelayMs. A line
		/// without a comma throws inside the read, so the error box shows and only the lines before
		/// it are applied.
		/// </summary>
		public void LoadSettings()
		{
			System.Collections.Generic.List<SettingEntry> list = new System.Collections.Generic.List<SettingEntry>();
			try
			{
				using (StreamReader streamReader = new StreamReader(Directory.GetCurrentDirectory() + "\\save\\save.ini"))
				{
					while (!streamReader.EndOfStream)
					{
						// Only the first two comma fields are kept; anything after a second comma
						// is dropped.
						string[] array = streamReader.ReadLine().Split(new char[1] { ',' });
						SettingEntry entry = new SettingEntry(array[0], array[1]);
						list.Add(entry);
					}
				}
			}
			catch (Exception)
			{
				MessageBox.Show("save.iniファイル読込エラー", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			// With several delay lines the last one wins, and a non-numeric value throws from
			// Convert.ToInt32, which nothing here catches.
			foreach (SettingEntry item in list)
			{
				if (item.Key == "delay")
				{
					DelayMs = Convert.ToInt32(GetSettingValue(item, "delay"));
				}
			}
		}

		/// <summary>
		/// The entry's value when its key is the one asked for, else "".
		/// </summary>
		public string GetSettingValue(SettingEntry entry, string key)
		{
			if (entry.Key == key)
			{
				return entry.Value;
			}
			return "";
		}

		/// <summary>
		/// Writes "key,value" into save\save.ini, in place of that key's line or after the others.
		/// </summary>
		public void SaveSetting(string key, string value)
		{
			string path = Directory.GetCurrentDirectory() + "\\save\\save.ini";
			List<string> lines = new List<string>();
			if (File.Exists(path))
			{
				lines.AddRange(File.ReadAllLines(path));
			}
			// Only the first line whose text before its first comma equals key is replaced; later
			// duplicates stay.
			int index = lines.FindIndex(line => line.Split(',')[0] == key);
			if (index >= 0)
			{
				lines[index] = key + "," + value;
			}
			else
			{
				lines.Add(key + "," + value);
			}
			// The whole file is rewritten each time, and a missing save directory makes this
			// throw.
			File.WriteAllLines(path, lines);
		}
	}
}
