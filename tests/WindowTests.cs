/*
 * Drives MainForm through Ui.Run, so each test starts from a fresh copy of save\, data\ and the
 * topic files. The tests check that the recent-issues window lists searches and opens only once,
 * that the settings window writes save.ini and applies it to the form, and that Clear and Exit
 * behave.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace App.Trading.Tests
{
    public class WindowTests
    {
        [Fact]
        public void RecentIssuesWindowOpensThePickedIssueAndOpensAgain()
        {
            Ui.Run(form =>
            {
                // Adds a 6758 topic by copying 7203's and swapping the name, so the two issues
                // differ only in name.
                File.WriteAllText(Path.Combine(Ui.Folder, "rss", "6758.txt"), File.ReadAllText(Path.Combine(Ui.Folder, "rss", "7203.txt")).Replace("トヨタ自動車", "ソニーグループ"));
                Ui.Search(form, "7203");
                Ui.Search(form, "6758");
                Ui.Click(form, "historyButton");
                ListBox recent = Ui.Find<ListBox>(Application.OpenForms.OfType<SubForm>().Single(), "recentListBox");
                // Entries appear in search order.
                Assert.Equal(new object[] { "7203 トヨタ自動車", "6758 ソニーグループ" }, recent.Items.Cast<object>().ToArray());
                // Selecting an entry, with no further click, loads that issue on the main form.
                recent.SelectedIndex = 0;
                Assert.Equal("7203", Ui.Find<Label>(form, "CodeLabel").Text);
                Assert.Equal("トヨタ自動車", Ui.Find<Label>(form, "NameLabel").Text);

                Application.OpenForms.OfType<SubForm>().Single().Close();
                Ui.Click(form, "historyButton");
                Assert.Single(Application.OpenForms.OfType<SubForm>());
            });
        }

        [Fact]
        public void SettingsWindowShowsSavesAndAppliesSaveIni()
        {
            Ui.Run(form =>
            {
                Ui.Click(form, "optionsButton");
                Form options = Application.OpenForms.OfType<OptionsForm>().Single();
                Assert.Equal(500, Ui.Find<NumericUpDown>(options, "delayNumericUpDown").Value);
                Ui.Find<NumericUpDown>(options, "delayNumericUpDown").Value = 0;
                Ui.Find<CheckBox>(options, "forceRecordingCheckBox").Checked = true;
                Ui.Click(options, "saveButton");
                // Every key is written in this order, untouched ones too; the relative path
                // resolves against the working folder that Ui.Run set.
                Assert.Equal(new[] { "delay,0", "force_recording,true", "force_recording2,false", "csv_file_name,", "interest,0" }, File.ReadAllLines(Path.Combine("save", "save.ini")));
                Assert.Equal(0, form.DelayMs);
                Assert.True(form.ForceRecording);

                options.Close();
                Ui.Click(form, "optionsButton");
                Assert.True(Ui.Find<CheckBox>(Application.OpenForms.OfType<OptionsForm>().Single(), "forceRecordingCheckBox").Checked);
            });
        }

        [Fact]
        public void ClearForgetsTheIssuesAndExitEndsTheProgram()
        {
            Ui.Run(form =>
            {
                Ui.Search(form, "7203");
                Ui.Click(form, "ClearButton");
                Assert.Empty(form.RecentEntries);
                // After Clear, a served change must not reach the grid: the cell keeps 1200 even
                // after 800 ms of pumping.
                Ui.Serve("7203", "最良売気配数量１", "900");
                Ui.Pump(800);
                Assert.Equal("1200", Ui.Cell(form, 10, 1));

                // Searching again picks up the served 900.
                Ui.Search(form, "7203");
                Assert.Equal("900", Ui.Cell(form, 10, 1));

                // Exit must close every window, leaving Ui.Run's closing loop nothing to do.
                Ui.Click(form, "exitButton");
                Ui.Pump(100);
                Assert.Empty(Application.OpenForms);
            });
        }
    }
}
