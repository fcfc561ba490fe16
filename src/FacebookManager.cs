using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
using Facebook;

/// <summary>
/// Runs the leaderboard's Facebook calls: login, the player's profile and score, the app's scores,
/// pictures and the feed; every login or graph error reaches onError as text.
/// </summary>
public class FacebookManager
{
	public class PlayerProfile
	{
		public string FirstName;
		public string LastName;
	}

	public class ScoreEntry
	{
		public string Id;
		public string Name;
		public int Score;
	}

	/// <summary>
	/// One shared instance for the whole program.
	/// </summary>
	public static FacebookManager Instance { get; } = new FacebookManager();

	public void Login(string scope, Action onDone, Action<string> onError)
	{
		FB.Login(scope, (result) =>
			{
				if(result.Error != null)
					onError(result.Error);
				else
					onDone();
			});
	}

	public void getPlayerScore(Action<List<ScoreEntry>> onDone, Action<string> onError)
	{
		// The player's own scores, read as a list in the same shape as RequestScores.
		Graph("/me/scores", HttpMethod.GET, null, (result) => onDone(ReadScores(result.Text)), onError);
	}

	public void RequestPlayerInfo(Action<PlayerProfile> onDone, Action<string> onError)
	{
		Graph("/me?fields=first_name,last_name", HttpMethod.GET, null, (result) =>
			{
				JsonElement me = JsonDocument.Parse(result.Text).RootElement;
				onDone(new PlayerProfile { FirstName = me.GetProperty("first_name").GetString(), LastName = me.GetProperty("last_name").GetString() });
			}, onError);
	}

	public void PostScore(int score, Action onDone, Action<string> onError)
	{
		var form = new Dictionary<string, string> { { "score", score.ToString() } };
		Graph("/me/scores", HttpMethod.POST, form, (result) => onDone(), onError);
	}

	/// <summary>Every player's score, highest first.</summary>
	public void RequestScores(Action<List<ScoreEntry>> onDone, Action<string> onError)
	{
		Graph("/app/scores", HttpMethod.GET, null, (result) => onDone(ReadScores(result.Text)), onError);
	}

	public void RequestPicture(string id, int width, int height, bool redirect, Action<Texture2D> onDone, Action<string> onError)
	{
		// bool.ToString gives "True" or "False"; the query needs "true" or "false".
		Graph("/" + id + "/picture?width=" + width + "&height=" + height + "&redirect=" + redirect.ToString().ToLower(), HttpMethod.GET, null,
			(result) => onDone(result.Texture), onError);
	}

	public void PostToWall(int seconds)
	{
		// 125 seconds gives "2m5s". The seconds are not zero-padded.
		FB.Feed("Survival time", "I survived " + seconds / 60 + "m" + seconds % 60 + "s in the endless mode!");
	}

	void Graph(string query, HttpMethod method, Dictionary<string, string> form, Action<FBResult> onDone, Action<string> onError)
	{
		// Each result goes to exactly one callback: onError when Error is set, otherwise onDone.
		FB.API(query, method, (result) =>
			{
				if(result.Error != null)
					onError(result.Error);
				else
					onDone(result);
			}, form);
	}

	/// <summary>
	/// Each entry needs user.id, user.name and an integer score under data; GetProperty throws when
	/// one is absent.
	/// </summary>
	static List<ScoreEntry> ReadScores(string json)
	{
		var scores = new List<ScoreEntry>();
		foreach(JsonElement e in JsonDocument.Parse(json).RootElement.GetProperty("data").EnumerateArray())
		{
			JsonElement user = e.GetProperty("user");
			scores.Add(new ScoreEntry { Id = user.GetProperty("id").GetString(), Name = user.GetProperty("name").GetString(), Score = e.GetProperty("score").GetInt32() });
		}
		return scores;
	}
}
