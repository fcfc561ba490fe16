/*
 * Opens the Facebook leaderboard from endless mode, where the environment picks the player (an
 * empty name refuses login) and the scores file. The tests check the rows shown, what gets posted
 * and stored, and that any failure closes both the board and its loading panel.
 */
using System;
using System.IO;
using System.Linq;
using Facebook;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LeaderboardTests
{
	/// <summary>
	/// Logging out first makes each open log in again as the named player, and gameTime becomes the
	/// time posted.
	/// </summary>
	static void OpenBoard(string player, float time)
	{
		Environment.SetEnvironmentVariable("FB_PLAYER", player);
		FB.LogOut();
		EncountersGame.gameTime = time;
		Play.Do("click OnFaceBookLeaderboard", "wait 0.1");
	}

	/// <summary>
	/// Texts under Content in order: a name, then that player's time, for each row.
	/// </summary>
	static string[] Rows => GameObject.Find("Content").GetComponentsInChildren<Text>().Select(t => t.text).ToArray();

	[Fact]
	public void BoardListsThePostedTimesHighestFirst()
	{
		// 125 s shows as "2m5s". A later player's 200 s is listed above it.
		Play.Endless();
		OpenBoard("Ann Lee", 125);
		Assert.Equal(new[] { "Ann Lee", "2m5s" }, Rows);
		Assert.Equal("Ann Lee", FacebookLeaderBoard.userName);
		Assert.False(Play.Active("Loading"));
		Assert.Equal(128, GameObject.Find("Picture").GetComponent<Image>().sprite.texture.width);
		Play.Do("click OnPostTimeline");
		Assert.Contains("[facebook feed] Survival time: I survived 2m5s", Play.Output);
		Play.Do("click onBackButton");
		Assert.False(Play.Active("Leaderboard"));

		OpenBoard("Bob Ray", 200);
		Assert.Equal(new[] { "Bob Ray", "3m20s", "Ann Lee", "2m5s" }, Rows);
	}

	[Fact]
	public void ALowerTimeIsNotPosted()
	{
		// A lower second time is not posted: the board and the scores file keep 300.
		Play.Endless();
		OpenBoard("Ann Lee", 300);
		Play.Do("click onBackButton");
		OpenBoard("Ann Lee", 100);
		Assert.Equal(new[] { "Ann Lee", "5m0s" }, Rows);
		Assert.Contains("\t300", File.ReadAllText(Environment.GetEnvironmentVariable("FB_SCORES")));
	}

	[Fact]
	public void ARefusedLoginOrAGraphErrorClosesTheBoard()
	{
		Play.Endless();
		OpenBoard("", 100);
		Assert.Contains("warning: login refused", Play.Output);
		Assert.False(Play.Active("Leaderboard") || Play.Active("Loading"));

		// A path under a missing directory makes posting the score fail.
		Environment.SetEnvironmentVariable("FB_SCORES", "/nonexistent/scores.txt");
		OpenBoard("Ann Lee", 100);
		Assert.Contains("error to post score", Play.Output);
		Assert.False(Play.Active("Leaderboard") || Play.Active("Loading"));

		// A failed read of the player's score, then of the board's scores.
		string scores = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Environment.SetEnvironmentVariable("FB_SCORES", scores);
		File.WriteAllText(scores, "ann.lee\tAnn Lee\tfast\n");
		OpenBoard("Ann Lee", 100);
		Assert.False(Play.Active("Leaderboard") || Play.Active("Loading"));
		File.Delete(scores);
		OpenBoard("Ann Lee", 100);
		// The board opens while the file is missing. The unreadable score is then written back, so
		// the manual reload fails and closes the board.
		File.WriteAllText(scores, "ann.lee\tAnn Lee\tfast\n");
		Play.Do("click loadScores");
		Assert.False(Play.Active("Leaderboard"));
	}
}
