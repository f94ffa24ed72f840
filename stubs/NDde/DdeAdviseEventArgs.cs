// Stand-in for NDde's advise event arguments: the item whose value changed and its new text.
using System;

namespace NDde.Client
{
    public class DdeAdviseEventArgs : EventArgs
    {
        public DdeAdviseEventArgs(string item, string text)
        {
            Item = item;
            Text = text;
        }

        public string Item { get; private set; }

        public string Text { get; private set; }
    }
}
