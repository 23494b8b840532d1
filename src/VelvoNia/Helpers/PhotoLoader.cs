/*
 * Caches player photos as files under the persistent data folder's photos directory, named from
 * photo id and version, and keeps a static map from file name to FileInfo for the cached files.
 * LoadPlayersPhotos first tries the disk copy for each player and, while connected, requests
 * missing ones from the database. It waits until every request has called back, then decodes,
 * assigns and saves the results, and gives the default icon to the rest. SavePhoto deletes other
 * cached versions of the same id before writing. Rank icons are loaded once from Resources and
 * matched by a two-digit name prefix.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VelvoNia.Wrappers;
using VelvoNia.Objects;

namespace VelvoNia.Helpers {
	public class PhotoLoader : MonoBehaviour {

		/// <summary>
		/// Sets the file extension and chooses the encoder in SavePhoto; LoadPhotoFileInfos also
		/// lists only files with this extension.
		/// </summary>
		private static string photo_type = ".jpg";
		private const string default_player_icon = "Player_avatar_default";
		private const string rank_photo_prefix = "_Ranks";

		/// <summary>
		/// Shared by GetRankPhoto and GetRankName and filled on first use; after OnDestroy nulls
		/// it, the next call loads it again.
		/// </summary>
		private static List<Texture2D> ranks_icons;
		/// <summary>
		/// Keyed by bare file name such as "abc-v3.jpg"; it is built the first time
		/// DeleteOldVersions runs.
		/// </summary>
		private static Dictionary<string, FileInfo> photo_files;
		private static Texture2D default_photo;

		private void OnDestroy() {
			if (ranks_icons != null) {
				for (int i = 0 ; i < ranks_icons.Count; i++) {
					Destroy(ranks_icons[i]);
				}
				ranks_icons.Clear();
				ranks_icons.TrimExcess(); 
				ranks_icons = null;
			}
		}

		
		/// <summary>
		/// Creates the directory when it is missing, so callers can write into it without checking
		/// first.
		/// </summary>
		private static string path {
			get {
				string result = string.Empty;
				result = Application.persistentDataPath + "/photos";

				if (!Directory.Exists(result)) Directory.CreateDirectory(result);

				return result;
			}
		}

		/// <summary>
		/// Returns null when no file exists for this exact version, which makes LoadPlayersPhotos
		/// fall back to the database.
		/// </summary>
		public static Texture2D LoadPhoto(string photo_id, int version) {

			if (default_photo == null) default_photo = Resources.Load(default_player_icon, typeof(Texture2D)) as Texture2D;

			string loc_path = GetFilePath(photo_id, version);

			if (!File.Exists(loc_path)) return null;

			byte[] photo_bytes = File.ReadAllBytes(loc_path);

			Texture2D photo = new Texture2D(SocialWrapper.photoSize, SocialWrapper.photoSize, TextureFormat.RGBA32, false);
			photo.LoadImage(photo_bytes);
			return photo;

		}

		public static void SavePhoto(string photo_id, int version, Texture2D texture) {
			// Runs before the write, so the new file is never among the ones removed.
			DeleteOldVersions(photo_id, version, texture);
			
			string loc_path = GetFilePath(photo_id, version);
			
			byte[] photo_bytes;
			if (photo_type == ".jpg") {
				photo_bytes = texture.EncodeToJPG();
			} else {
				photo_bytes = texture.EncodeToPNG();
			}
			
			FileStream file = File.Open(loc_path, FileMode.Create);
			BinaryWriter writer = new BinaryWriter(file);
			writer.Write(photo_bytes);
			file.Close();	

			// The scratch id used by Equals is written to disk but not recorded in the map.
			if (photo_id == "000") return;

			DirectoryInfo dirInfo = new DirectoryInfo(path);
			// Without the location the name is used as a search pattern, so it matches only the
			// file just written.
			FileInfo[] files = dirInfo.GetFiles(GetFilePath(photo_id, version, false));
			if (files.Length > 0) {
				photo_files[files[0].Name] = files[0];
			}
		}

		public static void DeleteOldVersions(string photo_id, int version,  Texture2D _texture) {
			if (photo_files == null)
				LoadPhotoFileInfos();

			if (string.IsNullOrEmpty(photo_id)) return;
			// Selects every cached name that contains photo_id and is not this version's exact
			// name; for "abc" and version 3, "abc-v1.jpg" is removed and "abc-v3.jpg" is kept.
			List<string> to_delete = photo_files.Keys.Where(photoName => photoName != GetFilePath(photo_id, version, false) && photoName.Contains(photo_id)).ToList();

			for (int i = 0; i < to_delete.Count; i++) {
				if (photo_files.ContainsKey(to_delete[i])) {
					FileInfo cachedFile = photo_files[to_delete[i]];
					try {
						cachedFile.Delete();
					} catch (System.Exception ex) {
						Logger.LogException(ex);
					}
					photo_files.Remove(to_delete[i]);
				}
			}
		}
			
		public static void LoadPhotoFileInfos() {
			
			DirectoryInfo dirInfo = new DirectoryInfo(path);
			FileInfo[] files = dirInfo.GetFiles("*" + photo_type);
			photo_files = new Dictionary<string, FileInfo>();
			for (int i = 0; i < files.Length; i++) {
				photo_files[files[i].Name] = files[i];
			}
		}

		public static int iOSVersion {
			get {
				int res = -1; 
				string ver = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
				// Reads the leading digits after the prefix. TryParse sets res to 0 when
				// there are no leading digits.
				int.TryParse(new string(ver.TakeWhile(char.IsDigit).ToArray()), out res);
				return res;
			}
		}
		
		public static IEnumerator LoadPlayersPhotos(IEnumerable<IPlayerInfo> players,  Action callback) {
			if (default_photo == null) default_photo = Resources.Load(default_player_icon, typeof(Texture2D)) as Texture2D;

			int counter = 0;
			Dictionary<string, byte[]> photosDict = new Dictionary<string, byte[]>();
			foreach (IPlayerInfo player in players.Where(p => !string.IsNullOrEmpty(p.PhotoID))) {
				
				Texture2D photo = LoadPhoto(player.PhotoID, player.PhotoVersion);
				if (photo != null) {
					player.Photo = photo;
				} else if (ConnectionChecker.Connected) {
					// Counts outstanding database requests; each callback decrements it, and the
					// wait below ends at zero.
					counter++;

					LoadPhotoFromDB(player, (string id, byte[] photo_bytes) => {
						if (photo_bytes != null) {
							photosDict[id] = photo_bytes;
						}
						counter--;
					});

				}
			}

			yield return null;

			while (counter > 0) {
				yield return null;
			}

			foreach (IPlayerInfo player in players.Where(p => p.Photo == null)) {
				// Players end up here without bytes when they have no PhotoID, were skipped while
				// offline, or their request returned null.
				if (!photosDict.ContainsKey(player.ID) || photosDict[player.ID] == null) {
					player.Photo = default_photo;
				}
				else {
					try {
						Texture2D photo = new Texture2D(SocialWrapper.photoSize, SocialWrapper.photoSize, TextureFormat.RGBA32, false);
						photo.LoadImage(photosDict[player.ID]);
						player.Photo = photo;
						// Saving puts the photo on disk for the next LoadPhoto and removes older
						// versions.
						SavePhoto(player.PhotoID, player.PhotoVersion, player.Photo);
					}
					catch (System.Exception ex) {
						player.Photo = default_photo;
						Logger.LogException(ex);
					}
				}
				
			}
			

			callback();
		}

		
		public static Texture2D GetDefaultPhoto() {
			return Resources.Load(default_player_icon, typeof(Texture2D)) as Texture2D;
		}


	
		public static Texture2D GetRankPhoto(int rank) {
			// Rank 7 gives "07" and rank 12 gives "12"; the first icon whose name starts with it
			// is returned, or null.
			string rank_prefix = rank < 10 ? "0" + rank :rank.ToString();
			if (ranks_icons == null) {
				ranks_icons = Resources.LoadAll(rank_photo_prefix, typeof(Texture2D)).Cast<Texture2D>().ToList();
			}
			return ranks_icons.FirstOrDefault(tex => tex.name.StartsWith(rank_prefix));
		} 
		
		public static string GetRankName(int rank) {
			
			string rank_prefix = rank < 10 ? "0" + rank :rank.ToString();
			if (ranks_icons == null) {
				ranks_icons = Resources.LoadAll(rank_photo_prefix, typeof(Texture2D)).Cast<Texture2D>().ToList();
			}
			Texture2D res = ranks_icons.FirstOrDefault(tex => tex.name.StartsWith(rank_prefix));
			if (res == null) return string.Empty;
			// Drops the first three characters of the icon name, the two-digit prefix and the
			// character after it.
			return res.name.Substring(3);
		} 

		public static void LoadPhotoFromDB(IPlayerInfo player, Action<string, byte[]> callback) {
			ParseDBAdapter.GetPlayerPhoto(player.PhotoID, (photo_bytes) => callback(player.ID, photo_bytes));
		}

		/// <summary>
		/// Returns true when texture2 is null and false when only texture1 is. Otherwise texture2
		/// is saved and reloaded as a JPEG under id "000", and the re-encoded bytes of both
		/// textures are compared.
		/// </summary>
		public static bool Equals(Texture2D texture1, Texture2D texture2) {

			if (texture2 == null) return true;

			if (texture1 == null) return false;
			SavePhoto("000", 0, texture2);
			texture2 = LoadPhoto("000", 0);
			var test1 = Convert.ToBase64String(texture1.EncodeToJPG());
			var test2 = Convert.ToBase64String(texture2.EncodeToJPG());

			return test1 == test2;
		}

		public static void DestroyPhotoTexture(Texture2D photo) {
			if (photo == null) return;
			DestroyImmediate(photo);
		}
		
		public static void DestroyPlayerPhoto(IPlayerInfo player, bool leaveActiveChallUntouched = true) {
			if (player == null) return;
			Logger.LogInfo("destroying player info photo.. player.ID " + player.ID + " player.PhotoID " + player.PhotoID);
			if (player.Photo == null || string.IsNullOrEmpty(player.PhotoID)) return;

		
			// A photo still used by an active challenge is kept unless the caller passes false.
			if (leaveActiveChallUntouched && ChallengeManager.ActiveChallengeContainsPhoto(player.PhotoID)) {
				Logger.LogInfo("not deleted... contained in active challenges");
				return;
			}

			if (player.Photo != null) {
				DestroyPhotoTexture(player.Photo);
			}



		}

		public static void DestroyChallengePhotos(ChallengeDBO challenge, bool leaveActiveChallUntouched = true) {
			Logger.LogInfo("destroying challenge photos.. challenge.ID " + challenge.ID + " EventName " + challenge.EventName);
			if (challenge.RecipPlayerInfo != null) DestroyPlayerPhoto(challenge.RecipPlayerInfo, leaveActiveChallUntouched);
			if (challenge.SenderPlayerInfo != null) DestroyPlayerPhoto(challenge.SenderPlayerInfo, leaveActiveChallUntouched);
		}



		/// <summary>
		/// ("abc", 3) gives the photos directory plus "/abc-v3.jpg", or just "abc-v3.jpg" when
		/// withLocation is false.
		/// </summary>
		public static string GetFilePath(string photo_id, int version, bool withLocation = true) {	
			string res = photo_id + "-v" + version + photo_type;
			if (withLocation) res = path + "/" + res;
			return res;
		}

	}
}
