/*
 * Reads A/B test setup from the Parse classes "ABTestVariations" and "ABTestPlayers" and gives
 * each player a variation value for an experiment. Results come back through callbacks, so callers
 * must not expect a value on return. A first-time value is picked at random, saved to the player's
 * row, and then reported to Analytics. The two KeepPlayerAsActive overloads share one static cache
 * of active experiment names, which is filled by the first call that finds it empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using VelvoNia.Helpers;
using VelvoNia.Objects;
using CodeStage.AntiCheat.ObscuredTypes;
using VelvoNia.Wrappers;
using Parse;

namespace VelvoNia.Objects
{
	public class ABTesting
	{
		/// <summary>
		/// Null until a KeepPlayerAsActive overload fills it from the first GetActiveExperiments
		/// result; the shown code never refreshes it after that.
		/// </summary>
		private static List<string> activeExperiments = null;

		/// <summary>
		/// Gets the names of experiments whose "active" flag is true, skipping rows with a missing
		/// or empty name. The callback receives an empty list, never null, when nothing matches.
		/// </summary>
		public static void GetActiveExperiments(System.Action<List<string>> callback)
		{
			ParseQuery<ParseObject> query = ParseObject.GetQuery("ABTestVariations").WhereEqualTo("active", true);
			ParseDBAdapter.GetAllDBObjects(query, delegate(List<DBObject> dbExperiments) {

		     	List<string> result = new List<string>();
			    
			    if(dbExperiments != null && dbExperiments.Count > 0)
			    {
					foreach(DBObject dbExperiment in dbExperiments)
					{
						object obj_temp;
						if(dbExperiment.TryGetValue("experiment_name",out obj_temp) && obj_temp != null && obj_temp.ToString() != string.Empty)
						{	
							result.Add(obj_temp.ToString());							
						}
					}
				}

				callback(result);

		    },2);			
		}


		/// <summary>
		/// Resolves in order. No experiment row, or an unparsable "active" value, yields empty. An
		/// inactive experiment yields its "final_value", or empty if that is missing. An active one
		/// yields the player's stored value if it is non-empty. Otherwise a random entry from
		/// "variations" is stored and returned.
		/// </summary>
		public static void GetPlayerVariationValue(string player_id, string experiment_name, System.Action<string> callback)
		{
			ParseQuery<ParseObject> query = null;

			query = ParseObject.GetQuery("ABTestVariations").WhereEqualTo("experiment_name", experiment_name);
			ParseDBAdapter.GetDBObject(query, delegate(DBObject dbExperiment) {

				object obj_temp;

				if(dbExperiment == null)
				{
					callback(string.Empty);
					return;
				}

				bool active;
				if(!dbExperiment.TryGetValue("active", out obj_temp) || obj_temp == null || !bool.TryParse(obj_temp.ToString(), out active) )
				{
					callback(string.Empty);
					return;
				}	

				if(!active)
				{
					if(dbExperiment.TryGetValue("final_value", out obj_temp) && obj_temp != null)
					{
						callback(obj_temp.ToString());					
					}
					else
					{
						callback(string.Empty);
					}
					return;
				}



				// Reuses the captured query variable for the second lookup, now against the
				// per-player table.
				query = ParseObject.GetQuery("ABTestPlayers").WhereEqualTo("player_id", player_id);
				ParseDBAdapter.GetDBObject(query, delegate(DBObject dbVariations) {
					
					if(dbVariations != null && dbVariations.TryGetValue(experiment_name, out obj_temp) && obj_temp != null && obj_temp.ToString() != string.Empty )
					{
						callback(obj_temp.ToString());
						return;
					}
					
					if(!dbExperiment.TryGetValue("variations", out obj_temp) || obj_temp == null || obj_temp.ToString() == string.Empty)
					{
						callback(string.Empty);
						return;
					}	

					
					// For example, "A,B,C" returns one of "A", "B" or "C".
					string player_variation_value = GetRandomValueFromString(obj_temp.ToString());				

					// With no player row, a new row is inserted; otherwise only this experiment's
					// column is overwritten. Analytics is notified only inside the save callback,
					// whatever its result.
					if(dbVariations == null)
					{
						DBObject new_player = new DBObject();
						new_player["player_id"] = player_id;
						new_player[experiment_name] = player_variation_value;
						ParseDBAdapter.InsertDBObject("ABTestPlayers", new_player, delegate(bool res) {
							Analytics.RegisterPlayerAsExperimentParticipant(player_id,experiment_name, player_variation_value);
						});
					}
					else
					{
						dbVariations[experiment_name] = player_variation_value;
						ParseDBAdapter.UpdateDBObject("ABTestPlayers", dbVariations, delegate(bool res) {
							Analytics.RegisterPlayerAsExperimentParticipant(player_id, experiment_name, player_variation_value);
						});
					}

					// Runs without waiting for the insert or update to finish.
					callback(player_variation_value);

				},2);

			},2);

		}


		public static void KeepPlayerAsActive(string player_id)
		{
			if(activeExperiments == null)
			{
				ABTesting.GetActiveExperiments(delegate(List<string> dbActiveExperiments) {
					activeExperiments = dbActiveExperiments;

					foreach(string experiment_name in activeExperiments)
					{
						Analytics.KeepPlayerAsActive(player_id, experiment_name);
					}
				});
			}
			else
			{
				foreach(string experiment_name in activeExperiments)
				{
					Analytics.KeepPlayerAsActive(player_id, experiment_name);
				}
			}
		}

		/// <summary>
		/// Same cache flow as the one-argument overload, but it reports a purchase amount for each
		/// active experiment.
		/// </summary>
		public static void KeepPlayerAsActive(string player_id, string money_spent)
		{
			if(activeExperiments == null)
			{
				ABTesting.GetActiveExperiments(delegate(List<string> dbActiveExperiments) {
					activeExperiments = dbActiveExperiments;
					
					foreach(string experiment_name in activeExperiments)
					{
						Analytics.TrackPlayerPurchase(player_id, experiment_name, money_spent);
					}
				});
			}
			else
			{
				foreach(string experiment_name in activeExperiments)
				{
					Analytics.TrackPlayerPurchase(player_id, experiment_name, money_spent);
				}
			}
		}

		/// <summary>
		/// Entries are not trimmed, so "red, blue" can return " blue". Range's upper bound is
		/// exclusive for ints, so every index is valid.
		/// </summary>
		private static string GetRandomValueFromString(string array)
		{
			if(string.IsNullOrEmpty(array))
			{
				return string.Empty;
			}

			string[] arrayElements = array.Split(',');

			return arrayElements[UnityEngine.Random.Range(0, arrayElements.Length)];
		}
	}
}
