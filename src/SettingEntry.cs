/*
 * Holds one key and value pair of strings, each stored exactly as passed, including null.
 */
namespace App.Trading
{
    public class SettingEntry
    {
        public string Key;
        public string Value;

        public SettingEntry(string key, string value)
        {
            this.Key = key;
            this.Value = value;
        }
    }
}
