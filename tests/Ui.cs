using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using App.Trading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Trading.Tests
{
    /// <summary>
    /// Runs a test as the program runs: on one STA thread, from a working folder holding copies of
    /// save\, data\ and the stand-in server's topic files, with MainForm built as Program.Main
    /// builds it. Message boxes are answered with Answer and their texts kept in Messages.
    /// </summary>
    internal static class Ui
    {
        public static DialogResult Answer;
        public static List<string> Messages = new List<string>();
        public static string Folder;

        public static void Run(Action<MainForm> body, Action beforeStart = null)
        {
            Exception failure = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    Prepare();
                    if (beforeStart != null)
                    {
                        beforeStart();
                    }
                    Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
                    using (System.Windows.Forms.Timer answering = new System.Windows.Forms.Timer())
                    {
                        answering.Interval = 50;
                        answering.Tick += AnswerMessageBoxes;
                        answering.Start();
                        MainForm form = Start();
                        try
                        {
                            body(form);
                        }
                        finally
                        {
                            // Closing the board may open the details window to record.
                            while (Application.OpenForms.Count > 0)
                            {
                                Application.OpenForms[0].Close();
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null)
            {
                throw new Exception("Failed on the window's thread", failure);
            }
        }

        /// <summary>
        /// A fresh working folder for one test; RSS_DATA points the stand-in server at its topics.
        /// </summary>
        private static void Prepare()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "save", "save.ini")))
            {
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }
            Folder = Path.Combine(Path.GetTempPath(), "board-" + Guid.NewGuid().ToString("N"));
            Copy(Path.Combine(root, "save"), Path.Combine(Folder, "save"));
            Copy(Path.Combine(root, "data"), Path.Combine(Folder, "data"));
            Copy(Path.Combine(root, "stubs", "rss"), Path.Combine(Folder, "rss"));
            Directory.SetCurrentDirectory(Folder);
            Environment.SetEnvironmentVariable("RSS_DATA", Path.Combine(Folder, "rss"));
            Answer = DialogResult.No;
            Messages.Clear();
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
        }

        public static MainForm Start()
        {
            MainForm form = new MainForm();
            form.Show();
            Pump(200);
            return form;
        }

        private static void AnswerMessageBoxes(object sender, EventArgs e)
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
            {
                Messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                box.DialogResult = Answer;
            }
        }

        /// <summary>
        /// Lets the window's timers and the feed run.
        /// </summary>
        public static void Pump(int milliseconds)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (DateTime.UtcNow < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static bool WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(5);
            while (!condition() && DateTime.UtcNow < end)
            {
                Pump(50);
            }
            return condition();
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static void Click(Control parent, string name)
        {
            Find<Button>(parent, name).PerformClick();
        }

        public static T Get<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Searches a code as a user does: types it and presses search.
        /// </summary>
        public static void Search(MainForm form, string code)
        {
            Find<TextBox>(form, "CodeTextBox").Text = code;
            Click(form, "SearchButton");
            Pump(200);
        }

        /// <summary>
        /// Raises a control's event as the window does, through its protected On... method.
        /// </summary>
        public static void Raise(Control control, string method, EventArgs e)
        {
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        /// <summary>
        /// Raises the grid's CellDoubleClick as Windows does, for the header too (row -1); Mono's
        /// grid raises it for cells only.
        /// </summary>
        public static void DoubleClick(MainForm form, int row, int column)
        {
            DataGridView grid = Grid(form);
            object key = typeof(DataGridView).GetField("CellDoubleClickEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            EventHandlerList events = (EventHandlerList)typeof(Component).GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grid);
            ((DataGridViewCellEventHandler)events[key]).Invoke(grid, new DataGridViewCellEventArgs(column, row));
        }

        public static DataGridView Grid(MainForm form)
        {
            return Find<DataGridView>(form, "orderGrid");
        }

        public static string Cell(MainForm form, int row, int column)
        {
            object value = Grid(form).Rows[row].Cells[column].Value;
            return value == null ? null : value.ToString();
        }

        /// <summary>
        /// Changes one item of a topic on the stand-in server.
        /// </summary>
        public static void Serve(string topic, string item, string value)
        {
            string path = Path.Combine(Folder, "rss", topic + ".txt");
            string[] lines = File.ReadAllLines(path);
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].StartsWith(item + ","))
                {
                    lines[i] = item + "," + value;
                }
            }
            // Written beside it and swapped in, so that the server never reads half a file.
            File.WriteAllLines(path + ".new", lines);
            File.Replace(path + ".new", path, null);
        }
    }
}
