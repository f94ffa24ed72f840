/*
 * Checks the details window opened from the main window. It covers the window's three grids of
 * orders, positions and executions, saving the results file path and rate into save.ini, appending
 * results in Shift JIS, keeping an open trade across a restart, and the checks on the path and the
 * rate. Several tests first place one 100-share buy that fills at the best ask of 2850.5.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace App.Trading.Tests
{
    public class DetailsTests
    {
        /// <summary>
        /// The first line a results file must get, compared exactly by the append test.
        /// </summary>
        private const string Header = "銘柄名称と銘柄コード,買/売,新規/返済,注文時刻,約定時刻,注文株数,株数,注文価格,約定価格,損益,損益金利込";

        private static Form OpenDetails(MainForm form)
        {
            Ui.Click(form, "detailsButton");
            Ui.Pump(100);
            return Application.OpenForms.OfType<PortfolioForm>().Single();
        }

        private static void FillOneBuy(MainForm form)
        {
            Ui.Search(form, "7203");
            Ui.Click(form, "buyModeButton");
            Ui.Click(form, "Lot1Button");
            // Row 9 of column 4 is priced above the best ask, and the buy fills at 2850.5, leaving
            // one position.
            Ui.DoubleClick(form, 9, 4);
            Assert.True(Ui.WaitFor(() => form.Positions.Count == 1));
        }

        private static string NewCsv(string name)
        {
            string path = Path.Combine(Ui.Folder, name);
            // The file must already exist, because the details window refuses paths to missing
            // files.
            File.WriteAllText(path, "");
            return path;
        }

        [Fact]
        public void DetailsShowTradesExecutionsAndOrders()
        {
            Ui.Run(form =>
            {
                FillOneBuy(form);
                // A second buy at row 13, priced 2849, stays below the ask and waits, giving the
                // single order row priced 2849.
                Ui.DoubleClick(form, 13, 4);
                Form details = OpenDetails(form);
                DataGridView orders = Ui.Find<DataGridView>(details, "dataGridView3");
                Assert.True(Ui.WaitFor(() => orders.Rows.Count == 1));
                Assert.Equal(2849.0, orders.Rows[0].Cells[6].Value);
                Assert.Equal("7203", Ui.Find<DataGridView>(details, "dataGridView1").Rows[0].Cells[0].Value);
                Assert.Equal(2850.5, Ui.Find<DataGridView>(details, "dataGridView1").Rows[0].Cells[7].Value);
                Assert.Equal("トヨタ自動車7203", Ui.Find<DataGridView>(details, "dataGridView2").Rows[0].Cells[0].Value);
                Assert.Equal("新規", Ui.Find<DataGridView>(details, "dataGridView2").Rows[0].Cells[2].Value);
            });
        }

        [Fact]
        public void CsvPathAndRateAreSavedAndReadBack()
        {
            Ui.Run(form =>
            {
                string csv = NewCsv("results.csv");
                Form details = OpenDetails(form);
                Ui.Find<TextBox>(details, "textBox1").Text = csv;
                Ui.Find<TextBox>(details, "textBox2").Text = "0.01";
                Ui.Click(details, "button2");
                details.Close();
                // save.ini holds one key,value pair per line, so the saved path appears as its own
                // line.
                Assert.Contains("csv_file_name," + csv, File.ReadAllLines(Path.Combine("save", "save.ini")));

                details = OpenDetails(form);
                Assert.Equal(csv, Ui.Find<TextBox>(details, "textBox1").Text);
                Assert.Equal("0.01", Ui.Find<TextBox>(details, "textBox2").Text);
            });
        }

        [Fact]
        public void ResultsAreAppendedInShiftJisWithOneHeader()
        {
            Ui.Run(form =>
            {
                FillOneBuy(form);
                string csv = NewCsv("results.csv");
                Form details = OpenDetails(form);
                Ui.Find<TextBox>(details, "textBox1").Text = csv;
                // Two appends leave the header plus one trade. The first writes the header and the
                // fill and empties form.Executions, so the second has nothing to add and writes no
                // second header.
                Ui.Click(details, "button3");
                Ui.Click(details, "button3");
                string[] lines = File.ReadAllLines(csv, Encoding.GetEncoding("shift_jis"));
                Assert.Equal(Header, lines[0]);
                Assert.Equal(2, lines.Length);
                Assert.StartsWith("トヨタ自動車7203,買,新規,", lines[1]);
                Assert.Contains("約定履歴を保存しました。", Ui.Messages);
                Assert.Empty(form.Executions);
            });
        }

        [Fact]
        public void OpenTradeSavedAtExitIsRestoredAndSearchedAtTheNextStart()
        {
            // The setup writes save.ini with a 500 ms delay and results.csv as the results file,
            // so the exit has a file to append to.
            Ui.Run(form =>
            {
                FillOneBuy(form);
                // Closing the main window writes the open trade to save/posision.csv and appends
                // its fill to the results file named in save.ini.
                form.Close();
                Assert.Contains(",未決済[100]単位", File.ReadAllText(Path.Combine("save", "posision.csv"), Encoding.GetEncoding("shift_jis")));
                Assert.StartsWith("トヨタ自動車7203,買,新規,", File.ReadAllLines(Path.Combine(Ui.Folder, "results.csv"), Encoding.GetEncoding("shift_jis"))[1]);

                // A fresh main window reads the open trade back as a position at 2850.5, searches
                // its code, and empties posision.csv.
                MainForm next = Ui.Start();
                Assert.Equal("7203", next.Positions.Single().Code);
                Assert.Equal(2850.5, next.Positions[0].FillPrice);
                Assert.True(Ui.WaitFor(() => Ui.Find<Label>(next, "CodeLabel").Text == "7203"));
                Assert.Equal("", File.ReadAllText(Path.Combine("save", "posision.csv")));
            }, () => File.WriteAllText(Path.Combine("save", "save.ini"), "delay,500\nforce_recording,false\nforce_recording2,true\ncsv_file_name," + NewCsv("results.csv") + "\ninterest,0\n"));
        }

        [Fact]
        public void MalformedUnsettledRowIsReportedAndKept()
        {
            // This row separates the name and code with a space and gives the unsettled count
            // without the brackets of the ",未決済[100]単位" form written at exit.
            string row = "トヨタ自動車 7203,買,新規,12/14/2026 10:00:00,12/14/2026 10:00:01,100,100,2851,2850.5,-,未決済100単位";
            Ui.Run(form =>
            {
                // The row is reported, no position is opened from it, and the file still holds it
                // afterwards.
                Assert.Contains("未決済トレード読み込みエラー。ポジションファイルの未決済トレード記録にエラーがあります。", Ui.Messages);
                Assert.Empty(form.Positions);
                Assert.Contains(row, File.ReadAllText(Path.Combine("save", "posision.csv"), Encoding.GetEncoding("shift_jis")));
            }, () => File.WriteAllText(Path.Combine("save", "posision.csv"), row + "\n", Encoding.GetEncoding("shift_jis")));
        }

        [Fact]
        public void CsvPathMustBeGivenExistAndHaveNoComma()
        {
            Ui.Run(form =>
            {
                Form details = OpenDetails(form);
                Ui.Click(details, "button3");
                Assert.Contains("「約定状況保存csv名」が入力されていません。ファイルを指定してください。", Ui.Messages);
                string missing = Path.Combine(Ui.Folder, "none.csv");
                Ui.Find<TextBox>(details, "textBox1").Text = missing;
                Ui.Click(details, "button2");
                Assert.Contains("「" + missing + "」は存在しません。正しいファイル名を指定してください。", Ui.Messages);
                // This file exists, so the comma in its name is the only reason for the refusal.
                Ui.Find<TextBox>(details, "textBox1").Text = NewCsv("a,b.csv");
                Ui.Click(details, "button2");
                Assert.Contains("ファイル名に「,」が含まれています。「,」を含まないファイル名を指定してください。", Ui.Messages);
                // None of the three paths was saved: save.ini still has the key with an empty
                // value.
                Assert.Contains("csv_file_name,", File.ReadAllLines(Path.Combine("save", "save.ini")));
            });
        }

        [Fact]
        public void RateMustBeANumberFromZeroToBelowHundred()
        {
            Ui.Run(form =>
            {
                TextBox rate = Ui.Find<TextBox>(OpenDetails(form), "textBox2");
                // Each check runs as the text changes, with no button click; a non-number and a
                // value of 100 both put the box back to 0.
                rate.Text = "abc";
                Assert.Contains("「仮想金利もしくは手数料」は数字ではありません。数字を指定してください。", Ui.Messages);
                Assert.Equal("0", rate.Text);
                rate.Text = "-1";
                Assert.Contains("「仮想金利もしくは手数料」はマイナスの値です。プラスの値を指定してください。", Ui.Messages);
                rate.Text = "100";
                Assert.Contains("「仮想金利もしくは手数料」は100未満の値を指定してください。", Ui.Messages);
                Assert.Equal("0", rate.Text);
                // 99.9 is accepted because the message count stays at the three earlier ones, so
                // values up to but not including 100 pass.
                rate.Text = "99.9";
                Assert.Equal(3, Ui.Messages.Count);
            });
        }
    }
}
