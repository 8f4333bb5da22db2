using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// One config table: the rows of a JSON data file under Resources/Config, keyed by id.
    /// </summary>
    public class ConfigMap<T> where T : ConfigBaseTemp
    {
        private static Dictionary<string, Dictionary<int, T>> cached = new Dictionary<string, Dictionary<int, T>>();
        private Dictionary<int, T> rows;

        /// <summary>
        /// With cache set, the parsed table is kept and served again to the next map of that path.
        /// </summary>
        public ConfigMap(string path, bool cache)
        {
            if (cache && cached.TryGetValue(path, out rows))
            {
                return;
            }
            rows = new Dictionary<int, T>();
            TextAsset asset = Resources.Load<TextAsset>("Config/" + path);
            if (asset == null)
            {
                Debug.LogError("config missing " + path);
                return;
            }
            foreach (T row in JsonMapper.ToObject<T[]>(asset.text))
            {
                rows[row.id] = row;
            }
            if (cache)
            {
                cached[path] = rows;
            }
        }

        public int Count
        {
            get { return rows.Count; }
        }

        /// <summary>
        /// The row of that id, or null.
        /// </summary>
        public T Get(int id)
        {
            T row;
            rows.TryGetValue(id, out row);
            return row;
        }

        public IEnumerable<int> Keys()
        {
            return rows.Keys;
        }
    }
}
