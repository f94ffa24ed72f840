// Stand-in for NDde's DdeClient: the market-data DDE server ("RSS") exists only on Windows. Each
// topic is served from the text file <topic>.txt (UTF-8, one "item,value" line each) in the folder
// that the environment variable RSS_DATA names, by default stubs\rss under the working folder.
// Editing a value in that file is a change on the server: advised items are polled for it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace NDde.Client
{
    public class DdeClient : IDisposable
    {
        private const int PollMilliseconds = 250;
        private readonly string path;
        private readonly Dictionary<string, string> advised = new Dictionary<string, string>();
        private Thread poll;
        private bool disposed;

        public event EventHandler<DdeAdviseEventArgs> Advise;

        public DdeClient(string service, string topic)
        {
            string folder = Environment.GetEnvironmentVariable("RSS_DATA");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Directory.GetCurrentDirectory(), "stubs", "rss");
            }
            path = Path.Combine(folder, topic + ".txt");
        }

        public void Connect()
        {
            ReadItems();
        }

        /// <summary>
        /// Returns the item's current value as system-code-page text ending in a NUL, as CF_TEXT
        /// arrives.
        /// </summary>
        public byte[] Request(string item, int format, int timeout)
        {
            string value;
            if (!ReadItems().TryGetValue(item, out value))
            {
                throw new DdeException("The server does not serve the item " + item + ".");
            }
            return Encoding.Default.GetBytes(value + "\0");
        }

        /// <summary>
        /// Raises Advise whenever the item's value in the topic file changes from the value it has
        /// now.
        /// </summary>
        public void StartAdvise(string item, int format, bool hot, int timeout)
        {
            string value;
            ReadItems().TryGetValue(item, out value);
            lock (advised)
            {
                advised[item] = value;
                if (poll == null)
                {
                    // A thread of its own: pool threads may all be busy (a beep under Mono with no
                    // sound card holds one).
                    poll = new Thread(Poll);
                    poll.IsBackground = true;
                    poll.Start();
                }
            }
        }

        public void Dispose()
        {
            lock (advised)
            {
                disposed = true;
                advised.Clear();
            }
        }

        private void Poll()
        {
            while (true)
            {
                Thread.Sleep(PollMilliseconds);
                Dictionary<string, string> items;
                try
                {
                    items = ReadItems();
                }
                catch (Exception e) when (e is IOException || e is DdeException)
                {
                    // The file is being written or was taken away: the next poll reads it again.
                    continue;
                }
                List<DdeAdviseEventArgs> changes = new List<DdeAdviseEventArgs>();
                lock (advised)
                {
                    if (disposed)
                    {
                        return;
                    }
                    foreach (string item in new List<string>(advised.Keys))
                    {
                        string value;
                        if (items.TryGetValue(item, out value) && value != advised[item])
                        {
                            advised[item] = value;
                            changes.Add(new DdeAdviseEventArgs(item, value));
                        }
                    }
                }
                EventHandler<DdeAdviseEventArgs> handler = Advise;
                foreach (DdeAdviseEventArgs change in changes)
                {
                    if (handler != null)
                    {
                        handler(this, change);
                    }
                }
            }
        }

        private Dictionary<string, string> ReadItems()
        {
            if (!File.Exists(path))
            {
                throw new DdeException("The server does not serve the topic " + Path.GetFileNameWithoutExtension(path) + ".");
            }
            Dictionary<string, string> items = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                int comma = line.IndexOf(',');
                if (comma > 0)
                {
                    items[line.Substring(0, comma)] = line.Substring(comma + 1);
                }
            }
            return items;
        }
    }
}
