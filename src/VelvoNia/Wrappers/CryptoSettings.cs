/*
 * Sets up anti-cheat detection for the game and reacts to cheats it finds. Instance lazily creates
 * a single component on a new GameObject. Init, when called with true, starts three detectors, and
 * each one reports to its own handler in this class. Each handler sets its flag and logs a
 * warning. It then reads the stored player id from encrypted prefs, reports the cheat through
 * ParseDBAdapter when SocialEx reports a connection, and stores a per-player marker in encrypted
 * prefs. SetObscuredTypesKey applies one integer key to several obscured value types.
 */
namespace VelvoNia.Wrappers
{
    using CodeStage.AntiCheat.Detectors;
    using CodeStage.AntiCheat.ObscuredTypes;
    using UnityEngine;

    public class CryptoSettings : MonoBehaviour
    {
        private bool speedHackDetected;
        private bool injectionDetected;
        private bool obscuredTypeCheatDetected;
        /// <summary>
        /// Cached singleton, created on first access to Instance.
        /// </summary>
        private static CryptoSettings s_instance = null;

        public static CryptoSettings Instance
        {
            get
            {
                // Unity's overloaded equality treats a destroyed component as null, so the getter
                // also builds a fresh GameObject after the old one is destroyed.
                if (s_instance == null)
                {
                    GameObject obj = new GameObject("0_CryptoSettings");
                    s_instance = (CryptoSettings) obj.AddComponent(typeof (CryptoSettings));
                }
                return s_instance;
            }
        }

        /// <summary>
        /// Passing false starts nothing. Each of the three detectors starts only when the argument
        /// is true.
        /// </summary>
        public void Init(bool startDetections = true)
        {
            if (startDetections)
            {
                SpeedHackDetector.StartDetection(OnSpeedHackDetected, 1f, 5);
            }

            if (startDetections)
            {
                if (InjectionDetector.Instance != null)
                {
                    // These options are set only on a detector instance that already exists, and
                    // they are set before StartDetection runs.
                    InjectionDetector.Instance.autoDispose = true;
                    InjectionDetector.Instance.keepAlive = true;
                }
                InjectionDetector.StartDetection(OnInjectionDetected);
            }

            if (startDetections)
            {
                ObscuredCheatingDetector.StartDetection(OnObscuredTypeCheatingDetected);
            }
        }

        private void SetObscuredTypesKey(int key)
        {
            // The string-keyed types get the key as decimal text, so 42 becomes "42".
            ObscuredString.SetNewCryptoKey(key.ToString());
            ObscuredInt.SetNewCryptoKey(key);
            ObscuredLong.SetNewCryptoKey(key);
            // The byte cast keeps only the low 8 bits, so a key of 300 gives 44 for ObscuredBool.
            ObscuredBool.SetNewCryptoKey((byte) key);
            ObscuredPrefs.SetNewCryptoKey(key.ToString());
        }

        private void OnSpeedHackDetected()
        {
            speedHackDetected = true;
            Debug.LogWarning("Speed hack detected!");
            string ID = ObscuredPrefs.GetString("player_id");
            if ((SocialEx.Instance != null) && SocialEx.Instance.InternetConnection)
            {
                // The report's result is ignored, and it is attempted only when online. The local
                // marker below is written either way.
                ParseDBAdapter.SaveCheatingInfo(ID, HackingTypes.SpeedHack, delegate(bool res) { });
            }
            // The marker key is the player id plus a suffix, so id "abc" gives "abc_SpeedHack".
            // Each cheat type gets its own key.
            ObscuredPrefs.SetBool(ID + "_SpeedHack", true);
        }

        private void OnInjectionDetected()
        {
            injectionDetected = true;
            Debug.LogWarning("Injection detected!");
            string ID = ObscuredPrefs.GetString("player_id");
            if ((SocialEx.Instance != null) && SocialEx.Instance.InternetConnection)
            {
                ParseDBAdapter.SaveCheatingInfo(ID, HackingTypes.Injection, delegate(bool res) { });
            }
            ObscuredPrefs.SetBool(ID + "_Injection", true);
        }

        private void OnObscuredTypeCheatingDetected()
        {
            obscuredTypeCheatDetected = true;
            Debug.LogWarning("Obscured type cheating detected!");
            string ID = ObscuredPrefs.GetString("player_id");
            if ((SocialEx.Instance != null) && SocialEx.Instance.InternetConnection)
            {
                ParseDBAdapter.SaveCheatingInfo(ID, HackingTypes.ObscuredTypeCheater, delegate(bool res) { });
            }
            ObscuredPrefs.SetBool(ID + "_ObscuredTypeCheater", true);
        }
    }
}
