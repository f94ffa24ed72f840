/*
 * Checks how the main window shows an issue. A search fills the labels, the lot button, the board
 * and the recent list, and server changes reach them while the issue is shown. Manual read and
 * refresh restore lost values, and blank, unserved and warned codes are handled.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace App.Trading.Tests
{
    public class SearchTests
    {
        [Fact]
        public void SearchShowsTheBoardOfTheIssue()
        {
            Ui.Run(form =>
            {
                Ui.Find<TextBox>(form, "CodeTextBox").Text = " 7203 ";
                // The code is entered with spaces around it and searched by pressing Enter, and
                // the labels must show it trimmed.
                Ui.Raise(Ui.Find<TextBox>(form, "CodeTextBox"), "OnKeyDown", new KeyEventArgs(Keys.Enter));
                Assert.Equal("7203", Ui.Find<Label>(form, "CodeLabel").Text);
                Assert.Equal("トヨタ自動車", Ui.Find<Label>(form, "NameLabel").Text);
                Assert.Equal("2850", Ui.Find<Label>(form, "CurrentPriceLabel").Text);
                Assert.True(Ui.WaitFor(() => Ui.Find<Label>(form, "QuoteLabel").Text == "35"));
                Assert.Equal("12345600", Ui.Find<Label>(form, "VolumeLabel").Text);
                Assert.Equal("3315", Ui.Find<Label>(form, "UpperLimitLabel").Text);
                Assert.Equal("2315", Ui.Find<Label>(form, "LowerLimitLabel").Text);
                Assert.Equal("100株", Ui.Find<Button>(form, "Lot1Button").Text);
                // Asks fill rows 1 to 10, from 2855 down to the best ask 2850.5, with quantities
                // in column 1. Bids fill rows 11 to 20, from 2850 down to 2845.5, with quantities
                // in column 3.
                Assert.Equal(new[] { "2855", "6100" }, new[] { Ui.Cell(form, 1, 2), Ui.Cell(form, 1, 1) });
                Assert.Equal(new[] { "2850.5", "1200" }, new[] { Ui.Cell(form, 10, 2), Ui.Cell(form, 10, 1) });
                Assert.Equal(new[] { "2850", "1500" }, new[] { Ui.Cell(form, 11, 2), Ui.Cell(form, 11, 3) });
                Assert.Equal(new[] { "2845.5", "2400" }, new[] { Ui.Cell(form, 20, 2), Ui.Cell(form, 20, 3) });
                // Each entry is the code and the name separated by a space, the form that the
                // history window splits back into a code.
                Assert.Equal(new List<string> { "7203 トヨタ自動車" }, form.RecentEntries);
            });
        }

        [Fact]
        public void ServerChangesReachTheBoardAndSpecialQuotesMarkTheHeader()
        {
            Ui.Run(form =>
            {
                Ui.Search(form, "7203");
                Ui.Serve("7203", "最良売気配数量１", "900");
                Assert.True(Ui.WaitFor(() => Ui.Cell(form, 10, 1) == "900"));

                Ui.Serve("7203", "特別売気配フラグ", "S");
                Assert.True(Ui.WaitFor(() => Ui.Grid(form).Columns[1].HeaderText == "特売り"));

                // A base price of 400000 has daily limits 70000 apart from it.
                Ui.Serve("7203", "前日終値", "400000");
                Assert.True(Ui.WaitFor(() => Ui.Find<Label>(form, "UpperLimitLabel").Text == "470000"));
                Assert.Equal("330000", Ui.Find<Label>(form, "LowerLimitLabel").Text);
            });
        }

        [Fact]
        public void ManualReadFetchesMissingValuesAndRefreshRedrawsTheBoard()
        {
            Ui.Run(form =>
            {
                Ui.Search(form, "7203");
                ReportSettings quote = Ui.Get<List<ReportSettings>>(form, "Quotes")[0];
                // Zeroing values in the first stored quote makes them count as missing, so
                // LoadButton fetches them again.
                quote.High = 0;
                quote.AskPrice1 = 0;
                Ui.Click(form, "LoadButton");
                Assert.Equal("2862", Ui.Find<Label>(form, "HighLabel").Text);
                Assert.Equal(2850.5, quote.AskPrice1);

                // Clearing a board cell and clicking refresh must redraw it from the stored quote.
                Ui.Grid(form).Rows[1].Cells[2].Value = "";
                Ui.Click(form, "RefreshButton");
                Assert.Equal("2855", Ui.Cell(form, 1, 2));
            });
        }

        [Fact]
        public void EmptyOrUnservedCodesLeaveTheBoardAsItWas()
        {
            Ui.Run(form =>
            {
                // A blank code changes nothing: no code is shown and the board holds no prices.
                Ui.Search(form, " ");
                Assert.Equal("", Ui.Find<Label>(form, "CodeLabel").Text);
                Assert.Null(Ui.Cell(form, 10, 2));

                Ui.Search(form, "7203");
                // 9999 is not served, so after waiting the board still shows 7203 and no message
                // appears.
                Ui.Search(form, "9999");
                Ui.Pump(600);
                Assert.Equal("7203", Ui.Find<Label>(form, "CodeLabel").Text);
                Assert.Equal("2850.5", Ui.Cell(form, 10, 2));
                Assert.Empty(Ui.Messages);
            });
        }

        [Fact]
        public void WarnedCodeOpensOnlyWhenConfirmed()
        {
            Ui.Run(form =>
            {
                Ui.Search(form, "7203");
                // A code listed in data/warning.txt asks before opening; the default answer leaves
                // it unopened, and Yes opens it.
                Assert.Equal("", Ui.Find<Label>(form, "CodeLabel").Text);
                Assert.Contains("7203は警告ファイルに記載されています。開きますか？", Ui.Messages);

                Ui.Answer = DialogResult.Yes;
                Ui.Search(form, "7203");
                Assert.Equal("7203", Ui.Find<Label>(form, "CodeLabel").Text);
            }, () => File.WriteAllText(Path.Combine("data", "warning.txt"), "7203\n"));
        }
    }
}
