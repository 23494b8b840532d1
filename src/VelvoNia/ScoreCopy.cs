/*
 * On start, loads every row of the dated score table and then every player info row, most recently
 * updated first. For each distinct player_id that has at least one score, it inserts a copy of
 * that player row into test_PlayerInfo. When the new objectId comes back, it inserts each matching
 * score into the test score table, linked to that new row instead of by player_id.
 */
using UnityEngine;
using VelvoNia.Wrappers;
using Parse;
using System.Collections.Generic;
using VelvoNia.Objects;
using System;
using System.Linq;
using VelvoNia.Helpers;


namespace VelvoNia {
	public class ScoreCopy : MonoBehaviour {
		public ScoreCopy() {}

		private void Start() {

			ParseQuery<ParseObject> query = ParseObject.GetQuery("GameScore_14_09_15");

			ParseDBAdapter.GetAllDBObjects(query, (scoreList) => {

				query = ParseObject.GetQuery("PlayerInfo").OrderByDescending("updatedAt");
				ParseDBAdapter.GetAllDBObjects(query, (playerList) => {
					List<string> player_ids = new List<string>();
					foreach(var dbo in playerList) {
						if (!dbo.ContainsKey("player_id") || dbo["player_id"] == null || string.IsNullOrEmpty(dbo["player_id"].ToString())) {
							continue;
						}
						string id = dbo["player_id"].ToString();
						// Because rows are ordered newest first, only the most recently updated
						// row for each player_id is copied.
						if (player_ids.Contains(id))
							continue;

						player_ids.Add(id);
						if (scoreList.FirstOrDefault(dbo2 => dbo2.ContainsKey("player_id") && dbo2["player_id"] != null && dbo2["player_id"].ToString() == id) == null)
							continue;
						{
							
							// Removing objectId keeps the source row's id off the copied row.
							dbo.Remove("objectId");
							ParseDBAdapter.InsertDBObjectWithIdRes("player_id", "test_PlayerInfo", dbo, (objectId) => {

								List<DBObject> scores = scoreList.Where(dbo2 => dbo2.ContainsKey("player_id") && dbo2["player_id"] != null && dbo2["player_id"].ToString() == id).ToList();
								foreach(var sDbo in scores) {
									sDbo.Remove("objectId");
									sDbo.Remove("player_id");
									sDbo["playerInfo"] = ParseObject.CreateWithoutData("test_PlayerInfo", objectId);
									ParseDBAdapter.InsertDBObject("test_GameScore_14_09_15", sDbo, (res) => {
										Logger.LogInfo("inserted ... " + res);
									});
								}
							});
						}
					}
				}, 2);

			}, 2);
		}
	}
}
