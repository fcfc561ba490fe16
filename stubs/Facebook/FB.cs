// Stand-in for the Facebook SDK and its Graph server, which are not rebuilt here. One local player
// logs in under the name that FB_PLAYER gives ("First Last"; with none set, the login is refused).
// Posted scores are kept in the file that FB_SCORES names (fb_scores.txt by default), so several
// players can stand on one board. A feed post prints what it would post.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET, POST }

	public class FBResult
	{
		public string Text;
		public string Error;
		public Texture2D Texture;
	}

	public static class FB
	{
		static string userId, firstName, lastName;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn => userId != null;

		static string ScoreFile => Environment.GetEnvironmentVariable("FB_SCORES") ?? "fb_scores.txt";

		public static void Init(Action onInitComplete, Action<bool> onHideUnity)
		{
			IsInitialized = true;
			onInitComplete();
		}

		public static void Login(string scope, Action<FBResult> callback)
		{
			string player = Environment.GetEnvironmentVariable("FB_PLAYER")?.Trim();
			if (string.IsNullOrEmpty(player))
			{
				callback(new FBResult { Error = "login refused: no player (FB_PLAYER is not set)" });
				return;
			}
			string[] names = player.Split(' ', 2);
			firstName = names[0];
			lastName = names.Length > 1 ? names[1] : "";
			userId = player.ToLowerInvariant().Replace(' ', '.');
			callback(new FBResult());
		}

		public static void LogOut() => userId = null;

		/// <summary>Answers /me, /me/scores (read and post), /app/scores and /{id}/picture.</summary>
		public static void API(string query, HttpMethod method, Action<FBResult> callback, Dictionary<string, string> formData = null)
		{
			var result = new FBResult();
			string path = query.Split('?')[0];
			Dictionary<string, string> args = query.Contains('?')
				? query.Split('?')[1].Split('&').Select(a => a.Split('=')).ToDictionary(a => a[0], a => a[1])
				: new Dictionary<string, string>();
			try
			{
				if (!IsLoggedIn)
					result.Error = "not logged in";
				else if (path == "/me")
					result.Text = JsonSerializer.Serialize(new { id = userId, first_name = firstName, last_name = lastName });
				else if (path == "/me/scores" && method == HttpMethod.POST)
				{
					var scores = ReadScores().Where(s => s.id != userId).ToList();
					scores.Add((userId, (firstName + " " + lastName).Trim(), int.Parse(formData["score"])));
					File.WriteAllLines(ScoreFile, scores.Select(s => s.id + "\t" + s.name + "\t" + s.score));
					result.Text = "{\"success\":true}";
				}
				else if (path == "/me/scores" || path == "/app/scores")
				{
					var scores = ReadScores().Where(s => path == "/app/scores" || s.id == userId).OrderByDescending(s => s.score);
					result.Text = JsonSerializer.Serialize(new { data = scores.Select(s => new { user = new { s.id, s.name }, s.score }) });
				}
				else if (path.EndsWith("/picture"))
					result.Texture = new Texture2D(int.Parse(args["width"]), int.Parse(args["height"])) { name = path.Split('/')[1] };
				else
					result.Error = "unknown graph path " + path;
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is FormatException)
			{
				result.Error = e.Message;
			}
			callback(result);
		}

		static List<(string id, string name, int score)> ReadScores() => File.Exists(ScoreFile)
			? File.ReadAllLines(ScoreFile).Select(l => l.Split('\t')).Select(p => (p[0], p[1], int.Parse(p[2]))).ToList()
			: new List<(string, string, int)>();

		public static void Feed(string caption, string description) => Console.WriteLine("[facebook feed] " + caption + ": " + description);
	}
}
