/*
 * Lists the main window's recent entries in a docked list box and reopens one in the main window
 * when it is picked. SetMainForm copies the entries once, so later additions do not appear.
 * Choosing an entry fills the code box and clicks the search button, and closing the window asks
 * the main window to clear its sub forms.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Trading
{
    /// <summary>
    /// Recent issues ("code name"). Picking one searches it in the main window.
    /// </summary>
    public class SubForm : Form
    {
        private MainForm mainForm;
        private ListBox recentListBox;

        public SubForm()
        {
            recentListBox = new ListBox();
            recentListBox.Name = "recentListBox";
            recentListBox.Dock = DockStyle.Fill;
            recentListBox.SelectedIndexChanged += RecentListBox_SelectedIndexChanged;
            Controls.Add(recentListBox);
            ClientSize = new Size(240, 200);
            Name = "SubForm";
            Text = "履歴";
            FormClosed += SubForm_FormClosed;
        }

        public void SetMainForm(MainForm form)
        {
            mainForm = form;
            recentListBox.Items.AddRange(form.RecentEntries.ToArray());
        }

        private void RecentListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (recentListBox.SelectedItem != null)
            {
                // Only the text before the first space is the code: the entry "7203 トヨタ自動車"
                // searches 7203.
                mainForm.CodeTextBox.Text = recentListBox.SelectedItem.ToString().Split(' ')[0];
                mainForm.SearchButton.PerformClick();
            }
        }

        private void SubForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            mainForm.ClearSubForms();
        }
    }
}
