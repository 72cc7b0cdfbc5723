/*
 * Keeps the program's string settings in a text file of key=value lines, one pair per line, loaded
 * into an in-memory list of mutable KeyValue pairs. The constructor loads the file if it exists
 * and otherwise writes an empty one. Every setKey rewrites the whole file, so the list and the
 * file stay in step after each change. Lookups scan the list in order and stop at the first match.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace ZallaZo
{
    class Config
    {
        private string location;
        /// <summary>
        /// Entries keep file order, and duplicate keys read from the file are all kept; getString
        /// and keyExists stop at the first matching entry.
        /// </summary>
        private List<KeyValue<String, String>> configs = new List<KeyValue<String, String>>();
        public Config(string location)
        {
            this.location = location;
            if (File.Exists(location))
            {
                load();
            }
            else
            {
                save();
            }
        }

        /// <summary>
        /// Splits each line at its first '=' only, so 'path=a=b' gives key 'path' and value 'a=b'.
        /// Lines without '=' are dropped here and are gone from the file after the next save.
        /// </summary>
        public void load()
        {
            configs.Clear();
            if (File.Exists(location))
            {
                string[] lines = File.ReadAllLines(location);
                foreach (string i in lines)
                {
                    if (i.Contains("="))
                    {
                        configs.Add(new KeyValue<string, string>(i.Split(new char[] { '=' }, 2)[0], i.Split(new char[] { '=' }, 2)[1]));
                    }
                }
            }

        }


        /// <summary>
        /// Overwrites the whole file with the current list, in list order.
        /// </summary>
        public void save()
        {
            StreamWriter SW = new StreamWriter(location);
            foreach (KeyValue<String, String> i in configs)
            {
                SW.WriteLine(i.getKey() + "=" + i.getValue());
            }
            SW.Close();
        }

        /// <summary>
        /// Returns String.Empty for a missing key, so callers cannot tell a missing key from one
        /// stored with an empty value.
        /// </summary>
        public String getString(String Key)
        {
            foreach (KeyValue<String, String> i in configs)
            {
                if (i.isKey(Key))
                {
                    return i.getValue();
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// A new key is appended at the end of the list. For an existing key, every entry with that
        /// key gets the new value, duplicates included, and the file is rewritten in both cases.
        /// </summary>
        public void setKey(String key, String value)
        {
            if (!keyExists(key))
            {
                configs.Add(new KeyValue<String, String>(key, value));
                save();
                return;
            }

            foreach (KeyValue<String, String> i in configs)
            {
                if (i.isKey(key))
                { i.setValue(value); }
            }
            save();
        }

        public Boolean keyExists(String key)
        {
            if (configs.Count == 0) return false;
            foreach (KeyValue<String, String> i in configs)
            {
                if (i.isKey(key))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Mutable pair. isKey uses the stored key's Equals, which for strings is an ordinal,
    /// case-sensitive comparison.
    /// </summary>
    class KeyValue<K,V>
    {
        private K key;
        private V value;

        public KeyValue(K key, V value)
        {
            this.key = key;
            this.value = value;
        }

        public V getValue()
        {
            return this.value;
        }

        public K getKey()
        {
            return this.key;
        }

        public Boolean isKey(K key)
        {
            return this.key.Equals(key);
        }

        public void setValue(V value)
        {
            this.value = value;
        }

        public void setKey(K key)
        {
            this.key = key;
        }

    }
}
