/*
 * Drives the play field from the title screen through the host and checks it against
 * SceneControl's private state, which the base class reads by reflection. Each test starts a fresh
 * game, then either waits simulated seconds or writes fields of the current player directly to
 * force a state. It then asserts on units, the player record and the on-screen texts. The enemy
 * and ally lists are the live collections SceneControl holds, so a list fetched before a wait
 * already shows the units added or removed during it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
	/// <summary>
	/// Read on each access, so it always gives the player record that App currently holds.
	/// </summary>
	private GamePlayer Player { get { return App.currentPlayer; } }

	/// <summary>
	/// Enemies whose collision bounds meet the player's reach bounds, leaving out units already in
	/// DEATH so that a unit killed by an earlier tap is not counted again.
	/// </summary>
	private GameUnit[] EnemiesInReach()
	{
		var bound = Private<Bounds>("playerBound");
		return Private<ListFieldGameUnit>("fieldUnitEnemy")
			.Where(u => u.currentAI != UnitAIPattern.DEATH && u.collision.Intersects(bound)).ToArray();
	}

	[Fact]
	public void StartBringsThePlayerInAndEnemiesWalkPastToTheLeftEdge()
	{
		StartGame();

		Assert.False(Shown("pnTitle"));
		Assert.True(Shown("pnStatus"));
		Assert.Contains("bgm: game01", host.Look());
		// The game camera is expected to rest at height zero once play has started.
		Assert.Equal(Vector3.zero.y, Control.cameraGame.transform.localPosition.y);
		var player = Private<GameUnit>("unitPlayer");
		Assert.Equal(-350f, player.position.x, 1);
		// The test expects the player's depth to be 0.9 times the height of the posUnitPlayer
		// anchor.
		Assert.Equal(Private<Vector3>("posUnitPlayer").y * 0.9f, player.position.z, 2);
		Assert.Same(player, GObject.ReferenceGameUnit(player.id));
		// Id 0 is expected to find no unit, while a live unit's own id finds that same instance.
		Assert.Null(GObject.ReferenceGameUnit(0));
		// Reads GObject's static pool of idle sprites; at least one pooled sprite must sit at the
		// refDisplayOut position.
		var idle = (System.Collections.Generic.Stack<SsSprite>)typeof(GObject).GetField("ssSpritePoolStack",
			System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
		Assert.Contains(idle, s => s.transform.position.Equals(GameObject.Find("refDisplayOut").transform.position));

		var enemies = Private<ListFieldGameUnit>("fieldUnitEnemy");
		// Polls in 0.1 s steps for at most 300 steps, which is 30 simulated seconds, and stops as
		// soon as the first enemy appears.
		for (int i = 0; i < 300 && enemies.Count == 0; i++) {
			host.Wait(0.1f);
		}
		var first = enemies[0];
		// The first enemy appears beyond x 600, and 2.5 s later it has left the list without being
		// killed; the defeatEnemyPop counter must have risen by then.
		Assert.True(first.position.x > 600f);
		host.Wait(2.5f);
		Assert.DoesNotContain(first, enemies);
		Assert.True(Player.defeatEnemyPop > 0);
	}

	[Fact]
	public void TapsKillEnemiesInReachAndTheirCoinsRaiseTheScore()
	{
		StartGame();
		// No enemy is in reach right after the start, so a tap here must kill nothing and
		// defeatEnemy stays 0.
		Assert.Empty(EnemiesInReach());
		host.Tap(1);
		Assert.Equal(0L, (long)Player.defeatEnemy);

		// Polls in 0.01 s steps for at most 600 steps (6 s) until two live enemies are inside the
		// reach bounds.
		for (int i = 0; i < 600 && EnemiesInReach().Length < 2; i++) {
			host.Wait(0.01f);
		}
		// The two leftmost targets are captured before tapping, because once dead they drop out of
		// EnemiesInReach.
		var targets = EnemiesInReach().OrderBy(u => u.position.x).Take(2).ToArray();
		host.Tap(2);

		Assert.Equal(2L, (long)Player.defeatEnemy);
		Assert.All(targets, u => Assert.Equal(UnitAIPattern.DEATH, u.currentAI));
		var player = Private<GameUnit>("unitPlayer");
		// After the kills the player sprite must run the ATTACK clip taken from its own master
		// animation table.
		Assert.Same(player.masterAnimation.animation[(int)UnitAnimationType.ATTACK], player.ssSprite.Animation);
		// Kills spawn coin effects in listAnmKoban; 1.5 s later that list is empty, the score has
		// risen and txtScore shows it as plain digits.
		Assert.True(Private<LinkedListGameEfx>("listAnmKoban").Count > 0);

		host.Wait(1.5f);
		Assert.Empty(Private<LinkedListGameEfx>("listAnmKoban"));
		Assert.True(Player.score > 0);
		Assert.Equal(Player.score.ToString(), Control.txtScore.text);
	}

	[Fact]
	public void ReinforcementFollowsTheKillRatioAndTheScoreScale()
	{
		StartGame();

		// Forces a reinforcement tick: 8 of 10 wave enemies defeated, reinforce at 0 and the timer
		// nearly due. The test then expects 4 allies and the matching notification text.
		Player.reinforce = 0L;
		Player.defeatWaveEnemy = 8;
		Player.defeatWaveEnemyPop = 10;
		Player.reinforceTime = 0.01f;
		host.Wait(0.1f);
		Assert.Equal(4L, (long)Player.reinforce);
		Assert.Equal("4 allies joined!", Control.txtNotification.text);
		Assert.True(Shown("pnNinjaNotification"));
		host.Wait(1f);
		// One second later the four allies exist as units on the field.
		Assert.Equal(4, Private<ListFieldGameUnit>("fieldUnitPlayer").Count);

		// With reinforce at 1000 and no kills this wave, the expected gain is 17, giving 1017, and
		// the reinforce bar starts again near empty.
		Player.reinforce = 1000L;
		Player.defeatWaveEnemy = 0;
		Player.defeatWaveEnemyPop = 10;
		Player.reinforceTime = 0.01f;
		host.Wait(0.1f);
		Assert.Equal(1017L, (long)Player.reinforce);
		Assert.True(Control.barReinforce.value < 0.05f);
		host.Wait(7.5f);
		// After 7.5 s the bar is expected at about half, to one decimal place.
		Assert.Equal(0.5f, Control.barReinforce.value, 1);
		var allies = Private<ListFieldGameUnit>("fieldUnitPlayer");
		// The field holds only 12 ally units, even though reinforce counts more than a thousand.
		Assert.Equal(12, allies.Count);
		// Allies walking at speed 40 have a target x within 50 of the left anchor and 50 short of
		// the player. At least one must lie strictly inside that range.
		var left = Private<Vector3>("posLeftAnchor").x + 50f;
		var right = Private<Vector3>("posUnitPlayer").x - 50f;
		var settled = allies.Where(u => u.walkSpeed == 40f).ToArray();
		Assert.NotEmpty(settled);
		Assert.All(settled, u => Assert.InRange(u.nextPosition.x, left, right));
		Assert.Contains(settled, u => u.nextPosition.x > left && u.nextPosition.x < right);
	}

	[Fact]
	public void AnAllyKillsAnEnemyThatPassedThePlayerAndFalls()
	{
		StartGame();
		// Six allies take the field; the test then waits up to 10 s in 0.1 s steps for one of them
		// to be hit.
		Player.reinforce = 6L;
		host.Wait(2f);
		var allies = Private<ListFieldGameUnit>("fieldUnitPlayer");
		Assert.Equal(6, allies.Count);

		for (int i = 0; i < 100 && Player.reinforce == 6L; i++) {
			host.Wait(0.1f);
		}
		// An ally falling to an enemy that got past the player lowers reinforce and leaves a DEATH
		// unit in the ally list. The player's own kill count stays 0.
		Assert.True(Player.reinforce < 6L);
		Assert.Contains(allies, u => u.currentAI == UnitAIPattern.DEATH);
		Assert.Equal(0L, (long)Player.defeatEnemy);
	}

	[Fact]
	public void PlayTimeCountsAchievementsUnlockAndScoresGoToTheSignedInService()
	{
		LaunchToTitle();
		var bridge = SocialPlatformSDKBridge.GetObjectInScene();
		// Signing in before Start lets the scores and achievements of this run go to the service.
		bridge.Login();
		host.Wait(1f);
		Assert.True(bridge.isLogin);
		Press("btnStart");
		host.Wait(2f);

		// After at least 10 s of play with reinforce 50 and score 500, reinforce_10 is complete
		// and uploaded. reinforce_100 and score_1000 stay open.
		Player.reinforce = 50L;
		Player.score = 500L;
		host.Wait(10.5f);
		Assert.True(Player.playTime >= 10);
		Assert.True(App.unlock.GetAchievementRecord("reinforce_10").complete);
		Assert.False(App.unlock.GetAchievementRecord("reinforce_100").complete);
		Assert.False(App.unlock.GetAchievementRecord("score_1000").complete);
		Assert.True(App.unlock.GetAchievementRecord("reinforce_10").uploadSocialPlatform);

		var service = GooglePlayGames.PlayGamesPlatform.Instance;
		// The service instance must hold four score posts and 100 percent progress for the
		// gp.reinforce10 achievement.
		Assert.Equal(4, service.scores.Count);
		Assert.Equal(100.0, service.progress["gp.reinforce10"]);
	}

	[Fact]
	public void ProgressIsSavedOnPauseAndShownAfterARestart()
	{
		StartGame();
		Player.score = 1234L;
		Player.reinforce = 7L;
		// Pausing saves. Engine.Reset then drops everything in memory, so the values on the
		// relaunched field can only come from the saved file.
		host.Execute("pause");

		Engine.Reset();
		LaunchToTitle();
		Press("btnStart");
		host.Wait(1f);
		Assert.Equal("1234", Control.txtScore.text);
		Assert.Equal("7", Control.txtReinforce.text);
		Assert.Contains("txtScore: 1234", host.Look());
	}
}
