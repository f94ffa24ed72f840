/*
 * Pairs a name with a list of GroupItem entries, keeping a reference to the list passed in rather
 * than a copy.
 */
using System.Collections.Generic;

namespace App.Trading
{
    public class Group
    {
        public string Name;
        public List<GroupItem> Items;

        public Group(string name, List<GroupItem> items)
        {
            this.Name = name;
            this.Items = items;
        }
    }
}
