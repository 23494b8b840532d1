/*
 * Pairs a device token with a player id, both read from a DBObject.
 */
using VelvoNia.Helpers;
namespace VelvoNia.Objects
{
    public class DeviceDBO
    {
        public DeviceDBO()
        { }

        /// <summary>
        /// Both keys must be present with non-null values, or the indexer or ToString throws.
        /// </summary>
        public DeviceDBO(DBObject dbObject)
        {
            Device_token = dbObject["device_token"].ToString();
            Player_id = dbObject["player_id"].ToString();
        }

        public string Player_id { get; set; }

        public string Device_token { get; set; }
    }
}
