/*
 * Stores a named value of type bool, int, long, float, double or string in ObscuredPrefs under
 * prefix + "cloudItem_" + name. A companion "_uploaded" key holds the upload flag. Saving
 * dispatches on the runtime type of Value; loading dispatches on the Type passed in, so both sides
 * must agree for a value to round-trip. ShouldKeyBeDeleted is a separate substring filter over key
 * names.
 */
using System;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;

namespace VelvoNia.Objects
{
    public class CloudItem : SyncItem
    {
        public string Name { get; set; }

        public object Value { get; set; }

        public Type ValueType { get; set; }

        /// <summary>
        /// For any other value type, no value is written, but the upload flag is still stored and
        /// Saved is set. Save is flushed only when saveAfterWrite is true.
        /// </summary>
        public void SaveOnDevice(string prefix, bool saveAfterWrite = false)
        {
            if (Value is Boolean)
                ObscuredPrefs.SetBool(prefix + "cloudItem_" + this.Name, (bool)this.Value);
            else if (Value is Int32)
                ObscuredPrefs.SetInt(prefix + "cloudItem_" + this.Name, (int)this.Value);
            else if (Value is Int64)
                ObscuredPrefs.SetLong(prefix + "cloudItem_" + this.Name, (long)this.Value);
            else if (Value is float)
                ObscuredPrefs.SetFloat(prefix + "cloudItem_" + this.Name, (float)this.Value);
            else if (Value is double)
                ObscuredPrefs.SetDouble(prefix + "cloudItem_" + this.Name, (double)this.Value);
            else if (Value is string)
                ObscuredPrefs.SetString(prefix + "cloudItem_" + this.Name, (string)this.Value);

            ObscuredPrefs.SetBool(prefix + "cloudItem_" + this.Name + "_uploaded", this.Uploaded);

            this.Saved = true;

            if (saveAfterWrite)
                ObscuredPrefs.Save();
        }

        /// <summary>
        /// An unsupported type leaves Value null. Missing keys yield ObscuredPrefs' defaults.
        /// </summary>
        public static CloudItem LoadFromDevice(string name, Type type, string prefix)
        {
            CloudItem ci = new CloudItem();

            if (type == typeof(Boolean))
                ci.Value = ObscuredPrefs.GetBool(prefix + "cloudItem_" + name);
            else if (type == typeof(Int32))
                ci.Value = ObscuredPrefs.GetInt(prefix + "cloudItem_" + name);
            else if (type == typeof(Int64))
                ci.Value = ObscuredPrefs.GetLong(prefix + "cloudItem_" + name);
            else if (type == typeof(float))
                ci.Value = ObscuredPrefs.GetFloat(prefix + "cloudItem_" + name);
            else if (type == typeof(double))
                ci.Value = ObscuredPrefs.GetDouble(prefix + "cloudItem_" + name);
            else if (type == typeof(string))
                ci.Value = ObscuredPrefs.GetString(prefix + "cloudItem_" + name);

            ci.Uploaded = ObscuredPrefs.GetBool(prefix + "cloudItem_" + name + "_uploaded", true); // we have to wait for this to download

            ci.Name = name;
            ci.ValueType =type;

            return ci;
        }

        /// <summary>
        /// Removes both keys but leaves Saved and Uploaded unchanged on this object.
        /// </summary>
        public void DeleteFromDevice(string prefix)
        {
            ObscuredPrefs.DeleteKey(prefix + "cloudItem_" + this.Name);
            ObscuredPrefs.DeleteKey(prefix + "cloudItem_" + this.Name + "_uploaded");
        }

        /// <summary>
        /// The matching is case-sensitive. For example, "x_stats_killed_1" returns true and
        /// "x_stats_killedg_1" returns false. "puo" matches neither of the two casings checked.
        /// </summary>
        public static bool ShouldKeyBeDeleted(string key_name)
        {
            if (
                key_name.IndexOf("_2017_") != -1 ||
                key_name.IndexOf("_2016_") != -1 ||
                key_name.IndexOf("_2015_") != -1 ||
                key_name.IndexOf("_2014_") != -1)
            {
                return true;
            }

            if ((key_name.IndexOf("Puo") != -1) || (key_name.IndexOf("PUO") != -1))
            {
                return true;
            }

            if (key_name.IndexOf("m_reward_3_stars_claimed_") != -1)
            {
                return true;
            }

            if (key_name.IndexOf("stats_killed") != -1 && key_name.IndexOf("stats_killedg") == -1)
            {
                return true;
            }

            if (key_name.IndexOf("stats_spawned") != -1 && key_name.IndexOf("stats_spawnedg") == -1)
            {
                return true;
            }

            if (key_name.IndexOf("stats_weapon") != -1 && key_name.IndexOf("stats_weapong") == -1)
            {
                return true;
            }   

            return false;
        }
    }
}
