/*
 * Shows a trading store's open positions, executions and orders in three grids, redrawn every 500
 * ms by a Windows Forms timer that the constructor starts. The top panel holds a CSV path and an
 * interest percentage; both are read from save\save.ini on Load and written back through
 * Store.SaveSetting. The save methods append Executions, and in some cases open Positions, to
 * Shift_JIS CSV files, adding the column header only when the target file does not already contain
 * it. Two of them then clear Store.Executions and blank the executions grid. Store must be
 * assigned before the first tick or any save, and closing the form calls Store.ClearSessions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace App.Trading
{
	public class PortfolioForm : Form
	{
		/// <summary>
		/// Shared data source. RefreshGrids reads Positions, Executions and Orders from it, and the
		/// save methods read them and clear Executions. If it is still null when the timer fires,
		/// the exception is swallowed by RefreshGrids' catch and nothing is drawn.
		/// </summary>
		public MainForm Store;
		private IContainer components;
		private SplitContainer splitContainer;
		private TabControl tabControl;
		private TabPage holdingsTab;
		private TabPage executionsTab;
		private DataGridView holdingsGrid;
		private DataGridView executionsGrid;
		/// <summary>
		/// A System.Windows.Forms timer, so its ticks run on the UI thread and never interleave
		/// with the button handlers that clear Executions.
		/// </summary>
		private Timer refreshTimer;
		private TextBox interestTextBox;
		private Label interestLabel;
		private Button saveSettingsButton;
		private Button browseButton;
		private TextBox csvPathTextBox;
		private Label csvPathLabel;
		private Button saveResultsButton;
		private OpenFileDialog openFileDialog;
		private DataGridViewTextBoxColumn holdingCodeColumn;
		private DataGridViewTextBoxColumn holdingNameColumn;
		private DataGridViewTextBoxColumn holdingSideColumn;
		private DataGridViewTextBoxColumn holdingOrderTimeColumn;
		private DataGridViewTextBoxColumn holdingFillTimeColumn;
		private DataGridViewTextBoxColumn holdingSharesColumn;
		private DataGridViewTextBoxColumn holdingOrderPriceColumn;
		private DataGridViewTextBoxColumn holdingFillPriceColumn;
		private DataGridViewTextBoxColumn executionNameCodeColumn;
		private DataGridViewTextBoxColumn executionSideColumn;
		private DataGridViewTextBoxColumn executionNewCloseColumn;
		private DataGridViewTextBoxColumn executionOrderTimeColumn;
		private DataGridViewTextBoxColumn executionFillTimeColumn;
		private DataGridViewTextBoxColumn executionOrderSharesColumn;
		private DataGridViewTextBoxColumn executionFilledSharesColumn;
		private DataGridViewTextBoxColumn executionOrderPriceColumn;
		private DataGridViewTextBoxColumn executionFillPriceColumn;
		private DataGridViewTextBoxColumn executionProfitColumn;
		private DataGridViewTextBoxColumn executionProfitWithInterestColumn;
		private TabPage ordersTab;
		private DataGridView ordersGrid;
		private DataGridViewTextBoxColumn orderCodeColumn;
		private DataGridViewTextBoxColumn orderNameColumn;
		private DataGridViewTextBoxColumn orderSideColumn;
		private DataGridViewTextBoxColumn orderNewCloseColumn;
		private DataGridViewTextBoxColumn orderTimeColumn;
		private DataGridViewTextBoxColumn orderSharesColumn;
		private DataGridViewTextBoxColumn orderPriceColumn;

		/// <summary>
		/// The timer starts before Load has run, and the first tick comes 500 ms later. By then
		/// LoadSettings has usually already filled the interest box.
		/// </summary>
		public PortfolioForm()
		{
			InitializeComponent();
			refreshTimer.Start();
		}

		/// <summary>
		/// Halts the periodic redraw. Within this form, only the constructor starts the timer.
		/// </summary>
		public void StopRefresh()
		{
			refreshTimer.Stop();
		}

		private void RefreshTimer_Tick(object sender, EventArgs e)
		{
			RefreshGrids();
		}

		/// <summary>
		/// Syncs each grid's row count to its collection, then writes every row from the collection
		/// in enumeration order. Row i shows item i. All three grids disallow user-added rows, so
		/// Rows.Count is exactly the number of data rows.
		/// </summary>
		private void RefreshGrids()
		{
			// Any exception aborts the rest of the pass without a message. For example, a
			// non-numeric interest text throws at the first execution with a profit, so the
			// executions grid stops part-way and the orders grid is not touched on that tick.
			// Later ticks retry.
			try
			{
                // Trimming only runs when more than one row exists. With 1 row and 0 positions,
                // the row stays and is just blanked below. With 5 rows and 3 positions, the top 2
                // rows are removed.
                if (holdingsGrid.Rows.Count > 1)
                {

                    // Rows are removed from the top. Since every row is rewritten afterwards,
                    // which rows go does not affect what is shown.
                    while (holdingsGrid.Rows.Count > Store.Positions.Count)
                    {
                        holdingsGrid.Rows.RemoveAt(0);
                    }

                }

                // Grows the grid one row at a time until it matches Positions. For example, 2 rows
                // and 4 positions adds 2.
                while (Store.Positions.Count > holdingsGrid.Rows.Count)
				{
					holdingsGrid.Rows.Add(1);
				}

                // Every cell is blanked before refilling so no stale values are left where Positions
                // has no entry.
                for (int i = 0; i < holdingsGrid.Rows.Count; i++)
				{
					// 8 is the holdings grid's column count.
					for (int j = 0; j < 8; j++)
					{
						holdingsGrid.Rows[i].Cells[j].Value = "";
					}
				}

				int positionRow = 0;
				foreach (MetricRecord position in Store.Positions)
				{
					holdingsGrid.Rows[positionRow].Cells[0].Value = position.Code;
					holdingsGrid.Rows[positionRow].Cells[1].Value = position.IssueName;
					// A buy position shows 買 and a sell position shows 売.
					if (position.IsBuy)
					{
						holdingsGrid.Rows[positionRow].Cells[2].Value = "買";
					}
					else if (!position.IsBuy)
					{
						holdingsGrid.Rows[positionRow].Cells[2].Value = "売";
					}
					holdingsGrid.Rows[positionRow].Cells[3].Value = position.OrderTime;
					holdingsGrid.Rows[positionRow].Cells[4].Value = position.FillTime;
					holdingsGrid.Rows[positionRow].Cells[5].Value = position.Quantity;
					// An OrderPrice of exactly 0.0 shows the 成行売 label, and exactly 2000000000.0
					// shows the 成行買 label. Any other value is shown as the number. The same
					// mapping is used for every price cell and CSV field below.
					if (position.OrderPrice == 0.0)
					{
						holdingsGrid.Rows[positionRow].Cells[6].Value = "成行売";
					}
					else if (position.OrderPrice == 2000000000.0)
					{
						holdingsGrid.Rows[positionRow].Cells[6].Value = "成行買";
					}
					else
					{
						holdingsGrid.Rows[positionRow].Cells[6].Value = position.OrderPrice;
					}
					holdingsGrid.Rows[positionRow].Cells[7].Value = position.FillPrice;
					positionRow++;
				}

                //約定状況画面
                int count = Store.Executions.Count();
				// Here rows are added first and trimmed second. There is no blanking pass, so a
				// single row kept by the greater-than-one guard keeps its old values. After a
				// save, ClearHistoryGrid is what blanks it.
				int rowCount = executionsGrid.Rows.Count;
				if (count > rowCount)
				{
					// Rows.Add(n) adds n rows at once. For example, 6 executions and 2 rows adds
					// 4.
					executionsGrid.Rows.Add(count - rowCount);
				}
				if (executionsGrid.Rows.Count > 1)
				{
					while (executionsGrid.Rows.Count > count)
					{
						executionsGrid.Rows.RemoveAt(0);
					}
				}
				int executionRow = 0;
				foreach (SummaryRecord execution in Store.Executions)
				{
					// Name and code are joined with no separator, matching the first field of the
					// execution rows in the CSV.
					executionsGrid.Rows[executionRow].Cells[0].Value = execution.IssueName + execution.Code;
					if (execution.IsBuy)
					{
						executionsGrid.Rows[executionRow].Cells[1].Value = "買";
					}
					else if (!execution.IsBuy)
					{
						executionsGrid.Rows[executionRow].Cells[1].Value = "売";
					}
					// IsNew shows 新規, otherwise 返済.
					if (execution.IsNew)
					{
						executionsGrid.Rows[executionRow].Cells[2].Value = "新規";
					}
					else if (!execution.IsNew)
					{
						executionsGrid.Rows[executionRow].Cells[2].Value = "返済";
					}
					executionsGrid.Rows[executionRow].Cells[3].Value = execution.OrderTime;
					executionsGrid.Rows[executionRow].Cells[4].Value = execution.FillTime;
					executionsGrid.Rows[executionRow].Cells[5].Value = execution.OrderQuantity;
					executionsGrid.Rows[executionRow].Cells[6].Value = execution.FilledQuantity;
					if (execution.OrderPrice == 0.0)
					{
						executionsGrid.Rows[executionRow].Cells[7].Value = "成行売";
					}
					else if (execution.OrderPrice == 2000000000.0)
					{
						executionsGrid.Rows[executionRow].Cells[7].Value = "成行買";
					}
					else
					{
						executionsGrid.Rows[executionRow].Cells[7].Value = execution.OrderPrice;
					}
					executionsGrid.Rows[executionRow].Cells[8].Value = execution.FillPrice;
					// A Profit of -1000000000.0 leaves both profit cells blank.
					if (execution.Profit != -1000000000.0)
					{
						executionsGrid.Rows[executionRow].Cells[9].Value = execution.Profit;
						// Profit after interest = Profit - (int)(FillPrice * FilledQuantity * rate% *
						// (HeldDays + 1) * 0.01), truncated to int. Example: FillPrice 1000, FilledQuantity
						// 100, rate 0.005, HeldDays 0 gives 5, so a Profit of 3000 shows 2995. HeldDays
						// 2 triples the charge to 15.
						executionsGrid.Rows[executionRow].Cells[10].Value = (int)(execution.Profit - (int)(execution.FillPrice * execution.FilledQuantity * Convert.ToDouble(interestTextBox.Text) * (execution.HeldDays + 1) * 0.01));
					}
					else
					{
						// The sentinel case writes empty strings to both profit cells.
						executionsGrid.Rows[executionRow].Cells[9].Value = "";
						executionsGrid.Rows[executionRow].Cells[10].Value = "";
					}
					executionRow++;
				}

                //注文状況画面
                if (ordersGrid.Rows.Count > 1)
				{
					while (ordersGrid.Rows.Count > Store.Orders.Count)
					{
						ordersGrid.Rows.RemoveAt(0);
					}
				}
				// Orders are resized like holdings: trimmed from the top only when more than one
				// row exists, then grown to Orders.Count.
				while (Store.Orders.Count > ordersGrid.Rows.Count)
				{
					ordersGrid.Rows.Add(1);
				}
				for (int k = 0; k < ordersGrid.Rows.Count; k++)
				{
					// 7 is the orders grid's column count. Each cell is blanked before refilling.
					for (int l = 0; l < 7; l++)
					{
						ordersGrid.Rows[k].Cells[l].Value = "";
					}
				}
				int orderRow = 0;
				// Orders have no fill time or fill price, so only order-side fields are written.
				foreach (EventRecord order in Store.Orders)
				{
					ordersGrid.Rows[orderRow].Cells[0].Value = order.Code;
					ordersGrid.Rows[orderRow].Cells[1].Value = order.IssueName;
					if (order.IsBuy)
					{
						ordersGrid.Rows[orderRow].Cells[2].Value = "買";
					}
					else if (!order.IsBuy)
					{
						ordersGrid.Rows[orderRow].Cells[2].Value = "売";
					}
					if (order.IsNew)
					{
						ordersGrid.Rows[orderRow].Cells[3].Value = "新規";
					}
					else if (!order.IsNew)
					{
						ordersGrid.Rows[orderRow].Cells[3].Value = "返済";
					}
					ordersGrid.Rows[orderRow].Cells[4].Value = order.OrderTime;
					ordersGrid.Rows[orderRow].Cells[5].Value = order.Quantity;
					if (order.Price == 0.0)
					{
						ordersGrid.Rows[orderRow].Cells[6].Value = "成行売";
					}
					else if (order.Price == 2000000000.0)
					{
						ordersGrid.Rows[orderRow].Cells[6].Value = "成行買";
					}
					else
					{
						ordersGrid.Rows[orderRow].Cells[6].Value = order.Price;
					}
					orderRow++;
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Blanks every cell but keeps the rows. The next tick resizes the grid to the now-empty
		/// Executions.
		/// </summary>
		private void ClearHistoryGrid()
		{
			// Any exception while blanking is swallowed. Rows are kept, and the next RefreshGrids
			// tick resizes the grid.
			try
			{
				for (int i = 0; i < executionsGrid.Rows.Count; i++)
				{
					for (int j = 0; j < executionsGrid.ColumnCount; j++)
					{
						executionsGrid.Rows[i].Cells[j].Value = "";
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The whole text box value, which after a browse is a file path, is passed as
		/// InitialDirectory. An empty box falls back to the C drive root.
		/// </summary>
		private void BrowseButton_Click(object sender, EventArgs e)
		{
			if (csvPathTextBox.Text != null && csvPathTextBox.Text != "")
			{
				openFileDialog.InitialDirectory = csvPathTextBox.Text;
			}
			else
			{
				openFileDialog.InitialDirectory = "c:\\";
			}
			// Only .csv files are listed, and FilterIndex 1 selects that single filter.
			openFileDialog.Filter = " 仮想トレード結果保存ファイル (*.csv)|*.csv";
			openFileDialog.FilterIndex = 1;
			openFileDialog.RestoreDirectory = true;
			// Only OK replaces the path. Cancel leaves the text box as it was.
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				csvPathTextBox.Text = openFileDialog.FileName;
			}
		}

		/// <summary>
		/// An empty path passes the check and is saved as empty. A non-empty path must name an
		/// existing file without a comma. The interest text is not checked here, because
		/// TextChanged already validates it.
		/// </summary>
		private void SaveSettingsButton_Click(object sender, EventArgs e)
		{
			if (ValidateOptionalCsvPath(csvPathTextBox.Text, "約定状況保存csv名"))
			{
				SaveSettings();
			}
		}

		/// <summary>
		/// Each value goes to Store.SaveSetting under the same key that LoadSettings and
		/// InterestTextBox_TextChanged look for.
		/// </summary>
		private void SaveSettings()
		{
			if (csvPathTextBox.Text != null)
			{
				Store.SaveSetting("csv_file_name", csvPathTextBox.Text);
			}
			if (interestTextBox.Text != null)
			{
				Store.SaveSetting("interest", interestTextBox.Text);
			}
		}

		/// <summary>
		/// Reads save\save.ini under the current working directory. If the file is missing or a
		/// line has no comma, a message box is shown. Entries parsed before the failure are still
		/// applied. A key that appears twice takes its last value, because the loop overwrites.
		/// </summary>
		private void LoadSettings()
		{
			List<SettingEntry> list = new List<SettingEntry>();
			try
			{
				using (StreamReader streamReader = new StreamReader(Directory.GetCurrentDirectory() + "\\save\\save.ini"))
				{
					while (!streamReader.EndOfStream)
					{
						// Only the first two comma-separated fields are used, so text after a
						// second comma is dropped. The CSV path validators reject commas in the
						// path.
						string[] array = streamReader.ReadLine().Split(',');
						SettingEntry item = new SettingEntry(array[0], array[1]);
						list.Add(item);
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("save.iniファイル読込エラー：" + ex.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			foreach (SettingEntry item2 in list)
			{
				if (item2.Key == "csv_file_name")
				{
					csvPathTextBox.Text = Store.GetSettingValue(item2, "csv_file_name");
				}
				if (item2.Key == "interest")
				{
					// Setting the text raises TextChanged, so a loaded interest value is validated
					// immediately.
					interestTextBox.Text = Store.GetSettingValue(item2, "interest");
				}
			}
		}

		/// <summary>
		/// Lets an empty path through as valid. A non-empty path is checked for existence first, so
		/// a missing path that also contains a comma gets the not-found message.
		/// </summary>
		private bool ValidateOptionalCsvPath(string path, string caption)
		{
			if (path == null || path == "")
			{
				return true;
			}
			if (!File.Exists(path))
			{
				MessageBox.Show("「" + path + "」は存在しません。正しいファイル名を指定してください。");
				return false;
			}
			if (path.Contains(","))
			{
				MessageBox.Show("ファイル名に「,」が含まれています。「,」を含まないファイル名を指定してください。");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same checks as ValidateOptionalCsvPath, except an empty path is rejected with the
		/// caption in the message. The target file must already exist, so the save methods only
		/// ever append to an existing file.
		/// </summary>
		private bool ValidateCsvPath(string path, string caption)
		{
			if (path == null || path == "")
			{
				MessageBox.Show("「" + caption + "」が入力されていません。ファイルを指定してください。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			if (!File.Exists(path))
			{
				MessageBox.Show("「" + path + "」は存在しません。正しいファイル名を指定してください。");
				return false;
			}
			if (path.Contains(","))
			{
				MessageBox.Show("ファイル名に「,」が含まれています。「,」を含まないファイル名を指定してください。");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Accepts 0 &lt;= rate &lt; 100, parsed with NumberStyles.Any in the current culture. For
		/// example, "0.005" and "0" pass, "100" is rejected as too large, "-1" as negative, and
		/// "abc" as not a number. Each rejection shows its own message box.
		/// </summary>
		private bool ValidateRate(string text, string caption)
		{
			double rate;
			if (double.TryParse(text, NumberStyles.Any, null, out rate))
			{
				if (rate >= 0.0)
				{
					if (rate >= 100.0)
					{
						MessageBox.Show("「" + caption + "」は100未満の値を指定してください。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						return false;
					}
					return true;
				}
				MessageBox.Show("「" + caption + "」はマイナスの値です。プラスの値を指定してください。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			MessageBox.Show("「" + caption + "」は数字ではありません。数字を指定してください。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return false;
		}

		/// <summary>
		/// Appends Executions and then the open Positions to the chosen CSV, and clears nothing.
		/// </summary>
		public void AppendResultsToCsv()
		{
			if (ValidateCsvPath(csvPathTextBox.Text, "約定状況保存csv名"))
			{
				// Scans every line for the exact header text. If reading fails, an error is shown
				// and hasHeader stays false, so the write step below still runs and prepends a
				// header.
				bool hasHeader = false;
				try
				{
					using (StreamReader streamReader = new StreamReader(csvPathTextBox.Text, Encoding.GetEncoding("shift_jis")))
					{
						while (!streamReader.EndOfStream)
						{
							if (streamReader.ReadLine().Contains("銘柄名称と銘柄コード,買/売,新規/返済,注文時刻,約定時刻,注文株数,株数,注文価格,約定価格,損益,損益金利込"))
							{
								hasHeader = true;
							}
						}
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show("保存csv読込エラー：" + ex.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
				try
				{
					// Opens in append mode with the same Shift_JIS encoding used for reading. The
					// header is written once, before any data rows.
					using (StreamWriter streamWriter = new StreamWriter(csvPathTextBox.Text, append: true, Encoding.GetEncoding("shift_jis")))
					{
						if (!hasHeader)
						{
							streamWriter.WriteLine("銘柄名称と銘柄コード,買/売,新規/返済,注文時刻,約定時刻,注文株数,株数,注文価格,約定価格,損益,損益金利込");
						}
						foreach (SummaryRecord execution in Store.Executions)
						{
							string code = execution.Code;
							string issueName = execution.IssueName;
                            
							string side;
                            if (execution.IsBuy)
							{
								side = "買";
							}
							else
							{
								side = "売";
							}
							string newOrClose;
							if (execution.IsNew)
							{
								newOrClose = "新規";
							}
							else
							{
								newOrClose = "返済";
							}
							string orderTime = execution.OrderTime.ToString();
							string fillTime = execution.FillTime.ToString();
							long filledQuantity = execution.FilledQuantity;
							string orderPrice;
							if (execution.OrderPrice == 0.0)
							{
								orderPrice = "成行売";
							}
							else if (execution.OrderPrice == 2000000000.0)
							{
								orderPrice = "成行買";
							}
							else
							{
								orderPrice = execution.OrderPrice.ToString();
							}
							// NUL characters are stripped from the issue name before it is written
							// into the CSV line.
							if (issueName.Contains("\0"))
							{
								issueName = issueName.Replace("\0", "");
							}
							string profit = "";
							filledQuantity = execution.FilledQuantity;
							string profitWithInterest;
							// Rows with the Profit sentinel get 9 fields instead of 11, with no
							// profit columns.
							if (execution.Profit != -1000000000.0)
							{
								profitWithInterest = ((int)(execution.Profit - (int)(execution.FillPrice * execution.FilledQuantity * Convert.ToDouble(interestTextBox.Text) * (execution.HeldDays + 1) * 0.01))).ToString();
								profit = execution.Profit.ToString();
								// Fields are joined with bare commas and no quoting. A row with a
								// profit has 11 fields, including profit and profit after
								// interest, computed as in RefreshGrids.
								streamWriter.WriteLine(issueName + code + "," + side + "," + newOrClose + "," + orderTime + "," + fillTime + "," + execution.OrderQuantity + "," + filledQuantity + "," + orderPrice + "," + execution.FillPrice + "," + profit + "," + profitWithInterest);
							}
							else
							{
								profitWithInterest = "";
								streamWriter.WriteLine(issueName + code + "," + side + "," + newOrClose + "," + orderTime + "," + fillTime + "," + execution.OrderQuantity + "," + filledQuantity + "," + orderPrice + "," + execution.FillPrice);
							}
						}
						// Open positions are always written as 新規, with Quantity used for both the
						// ordered and filled share counts.
						foreach (MetricRecord position in Store.Positions)
						{
							string code = position.Code;
							string issueName = position.IssueName;
              
							string side;
							if (position.IsBuy)
							{
								side = "買";
							}
							else
							{
								side = "売";
							}
							string newOrClose = "新規";
							string orderTime = position.OrderTime.ToString();
							string fillTime = position.FillTime.ToString();
							long quantity = position.Quantity;
							long filledQuantity = position.Quantity;
							string orderPrice;
							if (position.OrderPrice == 0.0)
							{
								orderPrice = "成行売";
							}
							else if (position.OrderPrice == 2000000000.0)
							{
								orderPrice = "成行買";
							}
							else
							{
								orderPrice = position.OrderPrice.ToString();
							}
							double fillPrice = position.FillPrice;
							// Open positions get "-" as the profit field and their UnitShares in the
							// last column.
							string unsettled = "未決済[" + position.UnitShares + "]単位";
							if (issueName.Contains("\0"))
							{
								issueName = issueName.Replace("\0", "");
							}
							// Unlike execution rows, name and code are separated by a space.
							streamWriter.WriteLine(issueName +" "+code + "," + side + "," + newOrClose + "," + orderTime + "," + fillTime + "," + quantity + "," + filledQuantity + "," + orderPrice + "," + fillPrice + ",-," + unsettled);
						}
					}
					// Shown after the writer closes, even if both collections were empty and only
					// a header, or nothing, was written. This method never clears Executions.
					MessageBox.Show("トレード履歴(未決済含む)を保存しました。", "保存完了", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				catch (Exception ex2)
				{
					// An exception whose message contains this text is dropped without a message
					// box. Any other read or write failure is reported.
					if (!ex2.Message.Contains("コミットされていない新しい行を削除することは"))
					{
						MessageBox.Show("保存csv書込エラー：" + ex2.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
            }
        }

		/// <summary>
		/// Appends Executions to the chosen CSV and the open Positions to save\posision.csv, which has no
		/// header. Then it clears Executions only; Positions are kept.
		/// </summary>
		public void SaveTradeHistoryAndClear()
		{
			if (ValidateCsvPath(csvPathTextBox.Text, "約定状況保存csv名"))
			{
				bool hasHeader = false;
				try
				{
					using (StreamReader streamReader = new StreamReader(csvPathTextBox.Text, Encoding.GetEncoding("shift_jis")))
					{
						while (!streamReader.EndOfStream)
						{
							if (streamReader.ReadLine().Contains("銘柄名称と銘柄コード,買/売,新規/返済,注文時刻,約定時刻,注文株数,株数,注文価格,約定価格,損益,損益金利込"))
							{
								hasHeader = true;
							}
						}
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show("保存csv読込エラー：" + ex.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
				try
				{
					// Computed before anything is written or cleared, so the success message is
					// only shown when at least one execution or position existed.
					bool hasRecords = false;
					if (Store.Executions.Count != 0 || Store.Positions.Count != 0)
					{
						hasRecords = true;
					}
					// The executions part is identical to AppendResultsToCsv, including the header
					// check and the 9-field or 11-field rows.
					using (StreamWriter streamWriter = new StreamWriter(csvPathTextBox.Text, append: true, Encoding.GetEncoding("shift_jis")))
					{
						if (!hasHeader)
						{
							streamWriter.WriteLine("銘柄名称と銘柄コード,買/売,新規/返済,注文時刻,約定時刻,注文株数,株数,注文価格,約定価格,損益,損益金利込");
						}
						foreach (SummaryRecord execution in Store.Executions)
						{
							string code = execution.Code;
							string issueName = execution.IssueName;

							string side;
							if (execution.IsBuy)
							{
								side = "買";
							}
							else
							{
								side = "売";
							}
							string newOrClose;
							if (execution.IsNew)
							{
								newOrClose = "新規";
							}
							else
							{
								newOrClose = "返済";
							}
							string orderTime = execution.OrderTime.ToString();
							string fillTime = execution.FillTime.ToString();
							long filledQuantity = execution.FilledQuantity;
							string orderPrice;
							if (execution.OrderPrice == 0.0)
							{
								orderPrice = "成行売";
							}
							else if (execution.OrderPrice == 2000000000.0)
							{
								orderPrice = "成行買";
							}
							else
							{
								orderPrice = execution.OrderPrice.ToString();
							}
							if (issueName.Contains("\0"))
							{
								issueName = issueName.Replace("\0", "");
							}
							string profit = "";
							filledQuantity = execution.FilledQuantity;
							string profitWithInterest;
							if (execution.Profit != -1000000000.0)
							{
								profitWithInterest = ((int)(execution.Profit - (int)(execution.FillPrice * execution.FilledQuantity * Convert.ToDouble(interestTextBox.Text) * (execution.HeldDays + 1) * 0.01))).ToString();
								profit = execution.Profit.ToString();
								streamWriter.WriteLine(issueName + code + "," + side + "," + newOrClose + "," + orderTime + "," + fillTime + "," + execution.OrderQuantity + "," + filledQuantity + "," + orderPrice + "," + execution.FillPrice + "," + profit + "," + profitWithInterest);
							}
							else
							{
								profitWithInterest = "";
								streamWriter.WriteLine(issueName + code + "," + side + "," + newOrClose + "," + orderTime + "," + fillTime + "," + execution.OrderQuantity + "," + filledQuantity + "," + orderPrice + "," + execution.FillPrice);
							}
						}
					}
					// Creates an empty save\posision.csv if it is missing, then appends to it. If
					// the save folder does not exist, the exception lands in the catch below,
					// after the main CSV has already been appended.
					if (!File.Exists(Directory.GetCurrentDirectory() + "\\save\\posision.csv"))
					{
						File.Create(Directory.GetCurrentDirectory() + "\\save\\posision.csv").Close();
					}
					using (StreamWriter streamWriter2 = new StreamWriter(Directory.GetCurrentDirectory() + "\\save\\posision.csv", append: true, Encoding.GetEncoding("shift_jis")))
					{
						foreach (MetricRecord position in Store.Positions)
						{
							string code = position.Code;
							string issueName = position.IssueName;
                           
							string side;
							if (position.IsBuy)
							{
								side = "買";
							}
							else
							{
								side = "売";
							}
							string newOrClose = "新規";
							string orderTime = position.OrderTime.ToString();
							string fillTime = position.FillTime.ToString();
							long quantity = position.Quantity;
							long filledQuantity = position.Quantity;
							string orderPrice;
							if (position.OrderPrice == 0.0)
							{
								orderPrice = "成行売";
							}
							else if (position.OrderPrice == 2000000000.0)
							{
								orderPrice = "成行買";
							}
							else
							{
								orderPrice = position.OrderPrice.ToString();
							}
							double fillPrice = position.FillPrice;
							string unsettled = "未決済[" + position.UnitShares + "]単位";
							if (issueName.Contains("\0"))
							{
								issueName = issueName.Replace("\0", "");
							}
							// Rows use the same format as the open-position rows in
							// AppendResultsToCsv, but no header is ever written to this file.
							streamWriter2.WriteLine(issueName + " " + code + "," + side + "," + newOrClose + "," + orderTime + "," + fillTime + "," + quantity + "," + filledQuantity + "," + orderPrice + "," + fillPrice + ",-," + unsettled);
						}
					}
					if (hasRecords)
					{
						MessageBox.Show("トレード履歴(未決済含む)を保存しました。", "保存完了", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
					// Reached only after both files were written. On any exception, Executions is
					// kept, so a retry writes the same rows again.
					Store.Executions.Clear();
					ClearHistoryGrid();
				}
				catch (Exception ex2)
				{
					if (!ex2.Message.Contains("コミットされていない新しい行を削除することは"))
					{
						MessageBox.Show("保存csv書込エラー：" + ex2.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
			}
		}

		/// <summary>
		/// Appends Executions only, then clears it. Bound to the save results button.
		/// </summary>
		public void SaveExecutionsAndClear()
		{
			if (ValidateCsvPath(csvPathTextBox.Text, "約定状況保存csv名"))
			{
				bool hasHeader = false;
				try
				{
					using (StreamReader streamReader = new StreamReader(csvPathTextBox.Text, Encoding.GetEncoding("shift_jis")))
					{
						while (!streamReader.EndOfStream)
						{
							if (streamReader.ReadLine().Contains("銘柄名称と銘柄コード,買/売,新規/返済,注文時刻,約定時刻,注文株数,株数,注文価格,約定価格,損益,損益金利込"))
							{
								hasHeader = true;
							}
						}
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show("保存csv読込エラー：" + ex.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
				try
				{
					// Only Executions are written. Positions are neither saved nor cleared by this
					// path.
					using (StreamWriter streamWriter = new StreamWriter(csvPathTextBox.Text, append: true, Encoding.GetEncoding("shift_jis")))
					{
						if (!hasHeader)
						{
							streamWriter.WriteLine("銘柄名称と銘柄コード,買/売,新規/返済,注文時刻,約定時刻,注文株数,株数,注文価格,約定価格,損益,損益金利込");
						}
						foreach (SummaryRecord execution in Store.Executions)
						{
							string code = execution.Code;
							string issueName = execution.IssueName;
                            
							string side;
							if (execution.IsBuy)
							{
								side = "買";
							}
							else
							{
								side = "売";
							}
							string newOrClose;
							if (execution.IsNew)
							{
								newOrClose = "新規";
							}
							else
							{
								newOrClose = "返済";
							}
							string orderTime = execution.OrderTime.ToString();
							string fillTime = execution.FillTime.ToString();
							long filledQuantity = execution.FilledQuantity;
							string orderPrice;
							if (execution.OrderPrice == 0.0)
							{
								orderPrice = "成行売";
							}
							else if (execution.OrderPrice == 2000000000.0)
							{
								orderPrice = "成行買";
							}
							else
							{
								orderPrice = execution.OrderPrice.ToString();
							}
							if (issueName.Contains("\0"))
							{
								issueName = issueName.Replace("\0", "");
							}
							string profit = "";
							filledQuantity = execution.FilledQuantity;
							string profitWithInterest;
							if (execution.Profit != -1000000000.0)
							{
								profitWithInterest = ((int)(execution.Profit - (int)(execution.FillPrice * execution.FilledQuantity * Convert.ToDouble(interestTextBox.Text) * (execution.HeldDays + 1) * 0.01))).ToString();
								profit = execution.Profit.ToString();
								streamWriter.WriteLine(issueName + code + "," + side + "," + newOrClose + "," + orderTime + "," + fillTime + "," + execution.OrderQuantity + "," + filledQuantity + "," + orderPrice + "," + execution.FillPrice + "," + profit + "," + profitWithInterest);
							}
							else
							{
								profitWithInterest = "";
								streamWriter.WriteLine(issueName + code + "," + side + "," + newOrClose + "," + orderTime + "," + fillTime + "," + execution.OrderQuantity + "," + filledQuantity + "," + orderPrice + "," + execution.FillPrice);
							}
						}
					}
					// Shown even when Executions was empty and only a header, or nothing, was
					// written.
					MessageBox.Show("約定履歴を保存しました。", "保存完了", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					// Clearing happens only after the writer closed without an exception. The grid
					// is blanked at once, and the next tick trims it to size.
					Store.Executions.Clear();
					ClearHistoryGrid();
				}
				catch (Exception ex2)
				{
					if (!ex2.Message.Contains("コミットされていない新しい行を削除することは"))
					{
						MessageBox.Show("保存csv書込エラー：" + ex2.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
			}
		}

		/// <summary>
		/// The save results button runs the executions-only save that clears history.
		/// </summary>
		private void SaveResultsButton_Click(object sender, EventArgs e)
		{
			SaveExecutionsAndClear();
		}

		/// <summary>
		/// Settings are loaded once, after the constructor has already started the timer.
		/// </summary>
		private void PortfolioForm_Load(object sender, EventArgs e)
		{
			LoadSettings();
		}

		/// <summary>
		/// Calls Store.ClearSessions when the window closes.
		/// </summary>
		private void PortfolioForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			Store.ClearSessions();
		}

		private void PortfolioForm_Shown(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Runs on every edit. Invalid text, such as an empty box after deleting everything, shows
		/// an error and then restores the interest value from save.ini. That assignment raises
		/// TextChanged again and validates the restored value. If save.ini has no interest key, the
		/// invalid text stays in the box.
		/// </summary>
		private void InterestTextBox_TextChanged(object sender, EventArgs e)
		{
			if (!ValidateRate(interestTextBox.Text, "仮想金利もしくは手数料"))
			{
				List<SettingEntry> list = new List<SettingEntry>();
				try
				{
					// This is the same key,value parsing as LoadSettings. A read failure shows a
					// message box and leaves the text unchanged.
					using (StreamReader streamReader = new StreamReader(Directory.GetCurrentDirectory() + "\\save\\save.ini"))
					{
						while (!streamReader.EndOfStream)
						{
							string[] array = streamReader.ReadLine().Split(',');
							SettingEntry item = new SettingEntry(array[0], array[1]);
							list.Add(item);
						}
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show("save.iniファイル書込エラー：" + ex.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
				foreach (SettingEntry item2 in list)
				{
					if (item2.Key == "interest")
					{
						interestTextBox.Text = Store.GetSettingValue(item2, "interest");
					}
				}
			}
		}

		private void ExecutionsGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
		}

		/// <summary>
		/// Disposes the components container, which owns the timer, when disposing is true.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the top panel, the three tabs and their grids. All three grids disallow
		/// user-added rows, the timer interval is 500 ms, and the interest box's default "0.005" is
		/// assigned before TextChanged is attached, so the default is not validated at
		/// construction.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			splitContainer = new SplitContainer();
			saveResultsButton = new Button();
			interestTextBox = new TextBox();
			interestLabel = new Label();
			saveSettingsButton = new Button();
			browseButton = new Button();
			csvPathTextBox = new TextBox();
			csvPathLabel = new Label();
			tabControl = new TabControl();
			holdingsTab = new TabPage();
			holdingsGrid = new DataGridView();
			holdingCodeColumn = new DataGridViewTextBoxColumn();
			holdingNameColumn = new DataGridViewTextBoxColumn();
			holdingSideColumn = new DataGridViewTextBoxColumn();
			holdingOrderTimeColumn = new DataGridViewTextBoxColumn();
			holdingFillTimeColumn = new DataGridViewTextBoxColumn();
			holdingSharesColumn = new DataGridViewTextBoxColumn();
			holdingOrderPriceColumn = new DataGridViewTextBoxColumn();
			holdingFillPriceColumn = new DataGridViewTextBoxColumn();
			executionsTab = new TabPage();
			executionsGrid = new DataGridView();
			executionNameCodeColumn = new DataGridViewTextBoxColumn();
			executionSideColumn = new DataGridViewTextBoxColumn();
			executionNewCloseColumn = new DataGridViewTextBoxColumn();
			executionOrderTimeColumn = new DataGridViewTextBoxColumn();
			executionFillTimeColumn = new DataGridViewTextBoxColumn();
			executionOrderSharesColumn = new DataGridViewTextBoxColumn();
			executionFilledSharesColumn = new DataGridViewTextBoxColumn();
			executionOrderPriceColumn = new DataGridViewTextBoxColumn();
			executionFillPriceColumn = new DataGridViewTextBoxColumn();
			executionProfitColumn = new DataGridViewTextBoxColumn();
			executionProfitWithInterestColumn = new DataGridViewTextBoxColumn();
			refreshTimer = new Timer(components);
			openFileDialog = new OpenFileDialog();
			ordersTab = new TabPage();
			ordersGrid = new DataGridView();
			orderCodeColumn = new DataGridViewTextBoxColumn();
			orderNameColumn = new DataGridViewTextBoxColumn();
			orderSideColumn = new DataGridViewTextBoxColumn();
			orderNewCloseColumn = new DataGridViewTextBoxColumn();
			orderTimeColumn = new DataGridViewTextBoxColumn();
			orderSharesColumn = new DataGridViewTextBoxColumn();
			orderPriceColumn = new DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)splitContainer).BeginInit();
			splitContainer.Panel1.SuspendLayout();
			splitContainer.Panel2.SuspendLayout();
			splitContainer.SuspendLayout();
			tabControl.SuspendLayout();
			holdingsTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)holdingsGrid).BeginInit();
			executionsTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)executionsGrid).BeginInit();
			ordersTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)ordersGrid).BeginInit();
			SuspendLayout();
			splitContainer.Dock = DockStyle.Fill;
			splitContainer.FixedPanel = FixedPanel.Panel1;
			splitContainer.Location = new Point(0, 0);
			splitContainer.Name = "splitContainer1";
			splitContainer.Orientation = Orientation.Horizontal;
			splitContainer.Panel1.Controls.Add(saveResultsButton);
			splitContainer.Panel1.Controls.Add(interestTextBox);
			splitContainer.Panel1.Controls.Add(interestLabel);
			splitContainer.Panel1.Controls.Add(saveSettingsButton);
			splitContainer.Panel1.Controls.Add(browseButton);
			splitContainer.Panel1.Controls.Add(csvPathTextBox);
			splitContainer.Panel1.Controls.Add(csvPathLabel);
			splitContainer.Panel2.Controls.Add(tabControl);
			splitContainer.Size = new Size(778, 409);
			splitContainer.SplitterDistance = 46;
			splitContainer.TabIndex = 0;
			saveResultsButton.Location = new Point(341, 4);
			saveResultsButton.Name = "button3";
			saveResultsButton.Size = new Size(100, 23);
			saveResultsButton.TabIndex = 6;
			saveResultsButton.Text = "結果保存(追記)";
			saveResultsButton.UseVisualStyleBackColor = true;
			saveResultsButton.Click += SaveResultsButton_Click;
			interestTextBox.Location = new Point(212, 25);
			interestTextBox.Name = "textBox2";
			interestTextBox.Size = new Size(37, 19);
			interestTextBox.TabIndex = 5;
			interestTextBox.Text = "0.005";
			interestTextBox.TextChanged += InterestTextBox_TextChanged;
			interestLabel.AutoSize = true;
			interestLabel.Location = new Point(3, 29);
			interestLabel.Name = "label2";
			interestLabel.Size = new Size(213, 12);
			interestLabel.TabIndex = 4;
			interestLabel.Text = "仮想金利もしくは手数料(%)(初期値0.005)：";
			saveSettingsButton.Location = new Point(532, 4);
			saveSettingsButton.Name = "button2";
			saveSettingsButton.Size = new Size(75, 23);
			saveSettingsButton.TabIndex = 3;
			saveSettingsButton.Text = "設定保存";
			saveSettingsButton.UseVisualStyleBackColor = true;
			saveSettingsButton.Click += SaveSettingsButton_Click;
			browseButton.Location = new Point(298, 4);
			browseButton.Name = "button1";
			browseButton.Size = new Size(37, 23);
			browseButton.TabIndex = 2;
			browseButton.Text = "変更";
			browseButton.UseVisualStyleBackColor = true;
			browseButton.Click += BrowseButton_Click;
			csvPathTextBox.Location = new Point(116, 6);
			csvPathTextBox.Name = "textBox1";
			csvPathTextBox.Size = new Size(176, 19);
			csvPathTextBox.TabIndex = 1;
			csvPathLabel.AutoSize = true;
			csvPathLabel.Location = new Point(3, 9);
			csvPathLabel.Name = "label1";
			csvPathLabel.Size = new Size(113, 12);
			csvPathLabel.TabIndex = 0;
			csvPathLabel.Text = "約定状況保存csv名：";
			tabControl.Controls.Add(holdingsTab);
			tabControl.Controls.Add(executionsTab);
			tabControl.Controls.Add(ordersTab);
			tabControl.Dock = DockStyle.Fill;
			tabControl.Location = new Point(0, 0);
			tabControl.Name = "tabControl1";
			tabControl.SelectedIndex = 0;
			tabControl.Size = new Size(778, 359);
			tabControl.TabIndex = 0;
			holdingsTab.Controls.Add(holdingsGrid);
			holdingsTab.Location = new Point(4, 22);
			holdingsTab.Name = "tabPage1";
			holdingsTab.Padding = new Padding(3);
			holdingsTab.Size = new Size(770, 333);
			holdingsTab.TabIndex = 0;
			holdingsTab.Text = "持ち株";
			holdingsTab.UseVisualStyleBackColor = true;
			holdingsGrid.AllowUserToAddRows = false;
			holdingsGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			holdingsGrid.Columns.AddRange(holdingCodeColumn, holdingNameColumn, holdingSideColumn, holdingOrderTimeColumn, holdingFillTimeColumn, holdingSharesColumn, holdingOrderPriceColumn, holdingFillPriceColumn);
			holdingsGrid.Dock = DockStyle.Fill;
			holdingsGrid.Location = new Point(3, 3);
			holdingsGrid.Name = "dataGridView1";
			holdingsGrid.RowTemplate.Height = 21;
			holdingsGrid.Size = new Size(764, 327);
			holdingsGrid.TabIndex = 0;
			holdingCodeColumn.HeaderText = "銘柄コード";
			holdingCodeColumn.Name = "Column1";
			holdingCodeColumn.Width = 60;
			holdingNameColumn.HeaderText = "銘柄名称";
			holdingNameColumn.Name = "Column11";
			holdingSideColumn.HeaderText = "買/売";
			holdingSideColumn.Name = "Column2";
			holdingSideColumn.Width = 20;
			holdingOrderTimeColumn.HeaderText = "注文時刻";
			holdingOrderTimeColumn.Name = "Column3";
			holdingOrderTimeColumn.Width = 120;
			holdingFillTimeColumn.HeaderText = "約定時刻";
			holdingFillTimeColumn.Name = "Column4";
			holdingFillTimeColumn.Width = 120;
			holdingSharesColumn.HeaderText = "株数";
			holdingSharesColumn.Name = "Column5";
			holdingSharesColumn.Width = 40;
			holdingOrderPriceColumn.HeaderText = "注文価格";
			holdingOrderPriceColumn.Name = "Column6";
			holdingOrderPriceColumn.Width = 50;
			holdingFillPriceColumn.HeaderText = "約定価格";
			holdingFillPriceColumn.Name = "Column7";
			holdingFillPriceColumn.Width = 50;
			executionsTab.Controls.Add(executionsGrid);
			executionsTab.Location = new Point(4, 22);
			executionsTab.Name = "tabPage2";
			executionsTab.Padding = new Padding(3);
			executionsTab.Size = new Size(770, 333);
			executionsTab.TabIndex = 1;
			executionsTab.Text = "約定状況";
			executionsTab.UseVisualStyleBackColor = true;
			executionsGrid.AllowUserToAddRows = false;
			executionsGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			executionsGrid.Columns.AddRange(executionNameCodeColumn, executionSideColumn, executionNewCloseColumn, executionOrderTimeColumn, executionFillTimeColumn, executionOrderSharesColumn, executionFilledSharesColumn, executionOrderPriceColumn, executionFillPriceColumn, executionProfitColumn, executionProfitWithInterestColumn);
			executionsGrid.Dock = DockStyle.Fill;
			executionsGrid.Location = new Point(3, 3);
			executionsGrid.Name = "dataGridView2";
			executionsGrid.RowTemplate.Height = 21;
			executionsGrid.Size = new Size(764, 327);
			executionsGrid.TabIndex = 1;
			executionsGrid.CellContentClick += ExecutionsGrid_CellContentClick;
			executionNameCodeColumn.HeaderText = "銘柄名称とコード";
			executionNameCodeColumn.Name = "Column10";
			executionNameCodeColumn.Width = 160;
			executionSideColumn.HeaderText = "買/売";
			executionSideColumn.Name = "dataGridViewTextBoxColumn2";
			executionSideColumn.Width = 20;
			executionNewCloseColumn.HeaderText = "新規/返済";
			executionNewCloseColumn.Name = "Column8";
			executionNewCloseColumn.Width = 40;
			executionOrderTimeColumn.HeaderText = "注文時刻";
			executionOrderTimeColumn.Name = "dataGridViewTextBoxColumn3";
			executionOrderTimeColumn.Width = 110;
			executionFillTimeColumn.HeaderText = "約定時刻";
			executionFillTimeColumn.Name = "dataGridViewTextBoxColumn4";
			executionFillTimeColumn.Width = 110;
			executionOrderSharesColumn.HeaderText = "注文株数";
			executionOrderSharesColumn.Name = "Column12";
			executionOrderSharesColumn.Width = 40;
			executionFilledSharesColumn.HeaderText = "約定株数";
			executionFilledSharesColumn.Name = "dataGridViewTextBoxColumn5";
			executionFilledSharesColumn.Width = 40;
			executionOrderPriceColumn.HeaderText = "注文価格";
			executionOrderPriceColumn.Name = "dataGridViewTextBoxColumn6";
			executionOrderPriceColumn.Width = 50;
			executionFillPriceColumn.HeaderText = "約定価格";
			executionFillPriceColumn.Name = "dataGridViewTextBoxColumn7";
			executionFillPriceColumn.Width = 50;
			executionProfitColumn.HeaderText = "損益";
			executionProfitColumn.Name = "Column9";
			executionProfitColumn.Width = 40;
			executionProfitWithInterestColumn.HeaderText = "損益金利込";
			executionProfitWithInterestColumn.Name = "Column13";
			executionProfitWithInterestColumn.Width = 40;
			refreshTimer.Interval = 500;
			refreshTimer.Tick += RefreshTimer_Tick;
			openFileDialog.FileName = "openFileDialog1";
			ordersTab.Controls.Add(ordersGrid);
			ordersTab.Location = new Point(4, 22);
			ordersTab.Name = "tabPage3";
			ordersTab.Padding = new Padding(3);
			ordersTab.Size = new Size(770, 333);
			ordersTab.TabIndex = 2;
			ordersTab.Text = "注文状況";
			ordersTab.UseVisualStyleBackColor = true;
			ordersGrid.AllowUserToAddRows = false;
			ordersGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			ordersGrid.Columns.AddRange(orderCodeColumn, orderNameColumn, orderSideColumn, orderNewCloseColumn, orderTimeColumn, orderSharesColumn, orderPriceColumn);
			ordersGrid.Dock = DockStyle.Fill;
			ordersGrid.Location = new Point(3, 3);
			ordersGrid.Name = "dataGridView3";
			ordersGrid.RowTemplate.Height = 21;
			ordersGrid.Size = new Size(764, 327);
			ordersGrid.TabIndex = 1;
			orderCodeColumn.HeaderText = "銘柄コード";
			orderCodeColumn.Name = "dataGridViewTextBoxColumn1";
			orderCodeColumn.Width = 60;
			orderNameColumn.HeaderText = "銘柄名称";
			orderNameColumn.Name = "dataGridViewTextBoxColumn8";
			orderSideColumn.HeaderText = "買/売";
			orderSideColumn.Name = "dataGridViewTextBoxColumn9";
			orderSideColumn.Width = 20;
			orderNewCloseColumn.HeaderText = "新規/返済";
			orderNewCloseColumn.Name = "Column14";
			orderNewCloseColumn.Width = 40;
			orderTimeColumn.HeaderText = "注文時刻";
			orderTimeColumn.Name = "dataGridViewTextBoxColumn10";
			orderTimeColumn.Width = 120;
			orderSharesColumn.HeaderText = "株数";
			orderSharesColumn.Name = "dataGridViewTextBoxColumn12";
			orderSharesColumn.Width = 40;
			orderPriceColumn.HeaderText = "注文価格";
			orderPriceColumn.Name = "dataGridViewTextBoxColumn13";
			orderPriceColumn.Width = 50;
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(778, 409);
			base.Controls.Add(splitContainer);
			base.Name = "Form2";
			Text = "持ち株/約定状況";
			base.FormClosed += PortfolioForm_FormClosed;
			base.Load += PortfolioForm_Load;
			base.Shown += PortfolioForm_Shown;
			splitContainer.Panel1.ResumeLayout(false);
			splitContainer.Panel1.PerformLayout();
			splitContainer.Panel2.ResumeLayout(false);
			((ISupportInitialize)splitContainer).EndInit();
			splitContainer.ResumeLayout(false);
			tabControl.ResumeLayout(false);
			holdingsTab.ResumeLayout(false);
			((ISupportInitialize)holdingsGrid).EndInit();
			executionsTab.ResumeLayout(false);
			((ISupportInitialize)executionsGrid).EndInit();
			ordersTab.ResumeLayout(false);
			((ISupportInitialize)ordersGrid).EndInit();
			ResumeLayout(false);
		}
	}
}
