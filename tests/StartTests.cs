/*
 * Checks the state right after start: a 22-row board whose last row is the new row, the 500 ms
 * delay read from the settings, and no messages.
 */
using System.Windows.Forms;
using Xunit;

namespace App.Trading.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheFixedLadderAndReadsTheDelay()
        {
            Ui.Run(form =>
            {
                Assert.Equal(22, Ui.Grid(form).Rows.Count);
                Assert.True(Ui.Grid(form).Rows[21].IsNewRow);
                Assert.Equal(500, form.DelayMs);
                Assert.Empty(Ui.Messages);
            });
        }
    }
}
