/*
 * Edits three main-window settings, the delay and the two recording flags, in a small dialog built
 * entirely in code. Setting MainWindow copies the main window's current values into the controls.
 * The save button writes each value back through SaveSetting and then has the main window reload
 * them. Closing the dialog clears the main window's OptionsOpened flag. MainWindow has to be set
 * before the dialog is used, because both handlers call into it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Trading
{
    /// <summary>
    /// The settings of save.ini that the main window reads: delay, force_recording and
    /// force_recording2.
    /// </summary>
    public class OptionsForm : Form
    {
        private MainForm mainWindow;
        private NumericUpDown delayNumericUpDown;
        private CheckBox forceRecordingCheckBox;
        private CheckBox forceRecording2CheckBox;
        private Button saveButton;

        public OptionsForm()
        {
            Label delayLabel = new Label();
            delayLabel.Text = "発注遅延(ms)";
            delayLabel.Location = new Point(8, 10);
            delayLabel.AutoSize = true;
            delayNumericUpDown = new NumericUpDown();
            delayNumericUpDown.Name = "delayNumericUpDown";
            // Minimum stays at the default of 0, so delays from 0 to 60000 are accepted; a DelayMs
            // outside that range makes the MainWindow setter throw.
            delayNumericUpDown.Maximum = 60000;
            delayNumericUpDown.Location = new Point(100, 8);
            forceRecordingCheckBox = new CheckBox();
            forceRecordingCheckBox.Name = "forceRecordingCheckBox";
            forceRecordingCheckBox.Text = "テスト記録有";
            forceRecordingCheckBox.Location = new Point(8, 36);
            forceRecordingCheckBox.AutoSize = true;
            forceRecording2CheckBox = new CheckBox();
            forceRecording2CheckBox.Name = "forceRecording2CheckBox";
            forceRecording2CheckBox.Text = "テスト記録有(ファイル記録無)";
            forceRecording2CheckBox.Location = new Point(8, 60);
            forceRecording2CheckBox.AutoSize = true;
            saveButton = new Button();
            saveButton.Name = "saveButton";
            saveButton.Text = "設定保存";
            saveButton.Location = new Point(8, 90);
            saveButton.Click += SaveButton_Click;
            Controls.AddRange(new Control[] { delayLabel, delayNumericUpDown, forceRecordingCheckBox, forceRecording2CheckBox, saveButton });
            ClientSize = new Size(260, 124);
            Name = "OptionsForm";
            Text = "設定";
            FormClosed += OptionsForm_FormClosed;
        }

        /// <summary>
        /// Setting the main window shows the values it has read from save.ini.
        /// </summary>
        public MainForm MainWindow
        {
            get { return mainWindow; }
            set
            {
                mainWindow = value;
                delayNumericUpDown.Value = value.DelayMs;
                forceRecordingCheckBox.Checked = value.ForceRecording;
                forceRecording2CheckBox.Checked = value.ForceRecording2;
            }
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // With no decimal places the value is whole, so a delay of 500 is stored as the text
            // 500.
            mainWindow.SaveSetting("delay", delayNumericUpDown.Value.ToString());
            mainWindow.SaveSetting("force_recording", forceRecordingCheckBox.Checked ? "true" : "false");
            mainWindow.SaveSetting("force_recording2", forceRecording2CheckBox.Checked ? "true" : "false");
            // Reloading after all three writes makes the main window's DelayMs and recording flags
            // follow the text just saved rather than the values it read earlier.
            mainWindow.LoadSettings();
            mainWindow.LoadRecordingSettings();
        }

        private void OptionsForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            mainWindow.OptionsOpened = false;
        }
    }
}
