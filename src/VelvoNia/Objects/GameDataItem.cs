/*
 * A keyed set of named values with an order number, describing one game data entry.
 */
using VelvoNia.Objects;
using System.Collections.Generic;

namespace VelvoNia.Objects
{
    public class GameDataItem
    {
        public Dictionary<string, object> Values = new Dictionary<string, object>();
        public string Key { get; set; }
        public int Order = 0;
    }
}
