/*
 * Plays scripted input against the arena scene (level 1) through the Game helpers and checks
 * movement, lifting, punching, powers, rune spawning, colour areas, winning, restarting, sprites
 * and splashes. Each test starts with a fresh Play and then alternates Run or Output scripts with
 * assertions on objects found by name, so each assertion depends on the state the earlier script
 * steps left behind. Rune repurposes a rune that has already spawned rather than creating one, so
 * tests wait briefly before calling it.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class ArenaTests
{
	[Fact]
	public void StickMovesItsPlayerWithFrictionAndASlopeLiftsIt()
	{
		Play(1, "axis Horizontal0 1", "wait 1");
		Movement movement = Find("Player0").GetComponent<Movement>();
		// A positive Horizontal0 axis is expected to carry Player0 from its start at x = -3 to
		// below -4.5 within one second, and to lift it above y = 0 on the slope.
		Assert.True(movement.transform.position.x < -4.5f);
		Assert.True(movement.transform.position.y > 0);
		Assert.True(movement.movingToTheRight);
		Assert.Equal(new Vector3(-1, 0, 0), movement.lastDirection);
		// Player1 stays at its spawn point, so one stick moves only its own player.
		Assert.Equal(new Vector3(3, 0, 0), Find("Player1").transform.position);
		Run("axis Horizontal0 0", "wait 1");
		// With the stick released, friction must bring the leftward velocity back above -0.1
		// within one second.
		Assert.True(movement.GetComponent<Rigidbody>().velocity.x > -0.1f);
	}

	[Fact]
	public void PlayerStandsWhileLiftingAndIsSlowerWhileCarrying()
	{
		Play(1, "wait 0.02");
		Rune(RelicColor.Red, Front(0));
		// A on controller 1 starts the lift, and the stick is then held for 0.3 s while the lift
		// is still running.
		Run("press Joystick1Button0", "wait 0.02", "axis Horizontal0 -1", "wait 0.3");
		// Compared to two decimals, so Player0 must not have moved from x = -3 during the lift.
		Assert.Equal(-3, Find("Player0").transform.position.x, 2);
		Run("wait 0.26", "axis Horizontal1 -1");
		// Both x positions are sampled after the lift has ended, as the baseline for the walking
		// comparison that follows.
		float carrier = Find("Player0").transform.position.x, walker = Find("Player1").transform.position.x;
		Run("wait 1");
		// Over the same second, the carrier must cover less than 85% of the distance the
		// empty-handed walker covers.
		Assert.True(Find("Player0").transform.position.x - carrier < 0.85f * (Find("Player1").transform.position.x - walker));
	}

	[Fact]
	public void RunesSpawnAtOnceAndEverySevenSecondsShowingTheirColour()
	{
		Play(1, "wait 0.02");
		// A single rune exists right after the scene loads.
		Assert.Single(Runes());
		// Waiting 7.1 s crosses the first seven-second spawn tick, so a second rune is expected.
		Run("wait 7.1");
		Assert.Equal(2, Runes().Length);
		foreach (Relic rune in Runes()) {
			Color color = rune.GetComponent<MeshRenderer>().material.color;
			// The colour enum value must equal the material colour packed as r | g << 8 | b << 16;
			// for example, (1, 0, 1) would pack to 1 + 65536 = 65537.
			Assert.Equal((int)rune.relicColor, (int)color.r | (int)color.g << 8 | (int)color.b << 16);
			// Exactly one child is active, and it is named after the rune's colour.
			Assert.Equal(new[] { rune.relicColor.ToString() }, rune.transform.Cast<Transform>().Where(child => child.gameObject.activeSelf).Select(child => child.gameObject.name));
			// Runes spawn only in the three z lanes -1.5, 0 and 1.5.
			Assert.Contains(rune.transform.position.z, new[] { -1.5f, 0, 1.5f });
		}
	}

	[Fact]
	public void APicksUpAndLiftsARuneAgainDropsItAndBThrowsIt()
	{
		// A short stick tap followed by 0.5 s of rest turns Player0 and lets it settle before the
		// rune is placed in front of it.
		Play(1, "axis Horizontal0 -1", "wait 0.1", "axis Horizontal0 0", "wait 0.5");
		Relic rune = Rune(RelicColor.Red, Front(0));
		Run("press Joystick1Button0", "wait 1");
		Assert.Same(Find("Player0").transform, rune.transform.parent);
		Assert.Equal(1, rune.transform.localPosition.y, 3);
		// While the rune is held, it is parented one unit above the player and has no Rigidbody.
		Assert.Null(rune.GetComponent<Rigidbody>());
		// A second A press drops the rune, which gives it back a Rigidbody.
		Run("press Joystick1Button0", "wait 0.02");
		Assert.Null(rune.transform.parent);
		Assert.NotNull(rune.GetComponent<Rigidbody>());
		Run("press Joystick1Button0", "wait 1", "press Joystick1Button1", "wait 0.02");
		Assert.Null(rune.transform.parent);
		// After the rune is picked up again, B throws it: it is released and flies faster than 5
		// units per second along x.
		Assert.True(rune.GetComponent<Rigidbody>().velocity.x > 5);
	}

	[Fact]
	public void AWhileLiftingLetsGo()
	{
		Play(1, "wait 0.02");
		Relic rune = Rune(RelicColor.Red, Front(0));
		// The second A press comes 0.1 s into the lift, which cancels it, so the stick can move
		// Player0 past x = -3.5.
		Run("press Joystick1Button0", "wait 0.1", "press Joystick1Button0", "axis Horizontal0 1", "wait 0.5");
		Assert.Null(rune.transform.parent);
		Assert.NotNull(rune.GetComponent<Rigidbody>());
		Assert.True(Find("Player0").transform.position.x < -3.5f);
	}

	[Fact]
	public void PunchPushesTheOtherPlayerAndMakesItDropItsRune()
	{
		Play(1, "axis Horizontal0 -1", "wait 0.1", "axis Horizontal0 0", "wait 0.5");
		// Player1 is placed 1.3 units along +x from Player0, within punching reach.
		Find("Player1").transform.position = Find("Player0").transform.position + new Vector3(1.3f, 0, 0);
		Relic rune = Rune(RelicColor.Red, Front(1));
		// Joystick2 is controller 1, so Player1 lifts the rune.
		Run("press Joystick2Button0", "wait 1");
		Assert.Same(Find("Player1").transform, rune.transform.parent);
		// Player0's B punch hits: it plays the hit sound, pushes Player1 along +x and knocks the
		// rune loose.
		Assert.Contains("sound: hit", Output("press Joystick1Button1", "wait 0.02"));
		Assert.True(Find("Player1").GetComponent<Rigidbody>().velocity.x > 3);
		Assert.Null(rune.transform.parent);
		Run("wait 1");
		Find("Player1").transform.position = Find("Player0").transform.position + new Vector3(1.3f, 0, 0);
		Rune(RelicColor.Red, Front(1));
		// Here the punch lands 0.1 s into Player1's lift, so the rune ends up loose on the ground
		// (y < 0.5) instead of being held.
		Run("press Joystick2Button0", "wait 0.1", "press Joystick1Button1", "wait 1");
		Assert.Null(rune.transform.parent);
		Assert.True(rune.transform.position.y < 0.5f);
	}

	[Fact]
	public void PunchMissesWaitsForItsClipAndNotWhileCarrying()
	{
		Play(1, "wait 0.02");
		// A punch with nobody in reach plays the miss sound.
		Assert.Contains("sound: miss", Output("press Joystick1Button1", "wait 0.02"));
		Find("Player1").transform.position = new Vector3(-1.5f, 0, 0);
		// Player1 is now in reach, but the earlier clip is still playing, so this punch stays
		// silent.
		Assert.DoesNotContain("sound:", Output("press Joystick1Button1", "wait 0.3"));
		Rune(RelicColor.Red, Front(0));
		Run("press Joystick1Button0", "wait 1");
		// While Player0 carries a rune, B neither punches nor plays a sound.
		Assert.DoesNotContain("sound:", Output("press Joystick1Button1", "wait 0.02"));
		Assert.Equal(Vector3.zero, Find("Player1").GetComponent<Rigidbody>().velocity);
	}

	[Fact]
	public void PickupGivesThreeShotsInTheFacingDirection()
	{
		// Holding up for 0.6 s walks Player0 onto the fireball pickup, and 0.3 s of rest lets it
		// stop.
		Play(1, "axis Vertical0 1", "wait 0.6", "axis Vertical0 0", "wait 0.3");
		Powers powers = Find("Player0").GetComponent<Powers>();
		Assert.Equal(PickupItem.ItemType.Fireball, powers.currentItem);
		Assert.DoesNotContain(Engine.objects, go => go.name == "FireballPickup");
		Run("press Joystick1Button3", "wait 0.1");
		// Player0 last moved along +z, so the shot must leave along +z faster than 10.
		Assert.True(Find("Fireball").GetComponent<Rigidbody>().velocity.z > 10);
		Run("press Joystick1Button3", "wait 0.1", "press Joystick1Button3", "wait 0.1");
		Assert.Equal(PickupItem.ItemType.None, powers.currentItem);
		Run("press Joystick1Button3", "wait 0.1");
		// The fourth press finds no item left, so only three fireballs exist.
		Assert.Equal(3, Engine.objects.Count(go => go.name == "Fireball"));
	}

	[Fact]
	public void SnowballFreezesAndFireballBurnsTheOtherPlayer()
	{
		// Both players collect their pickups. Player1's turns out to freeze and Player0's to burn,
		// as the assertions below show.
		Play(1, "axis Vertical0 1", "axis Vertical1 1", "wait 0.6", "axis Vertical0 0", "axis Vertical1 0", "wait 0.3");
		// Short opposite stick taps turn the two players toward each other before they fire.
		Run("axis Horizontal0 -1", "axis Horizontal1 1", "wait 0.06", "axis Horizontal0 0", "axis Horizontal1 0", "wait 0.3");
		Relic rune = Rune(RelicColor.Red, Front(1));
		Run("press Joystick2Button0", "wait 1");
		// Both players fire in the same frame, and one captured output must contain both sounds.
		string output = Output("press Joystick1Button3", "press Joystick2Button3", "wait 0.3");
		Assert.Contains("sound: frozen", output);
		Assert.True(Find("Player0").GetComponentInChildren<MeshRenderer>().enabled);
		Assert.Equal(0, Find("Player0").GetComponent<Movement>().speed);
		Assert.Contains("sound: burning", output);
		Assert.Equal("burning", Find("Player1").GetComponentInChildren<SpriteAnimator>().GetComponentInChildren<Renderer>().material.mainTexture.name);
		Assert.Null(rune.transform.parent);
		// Burning makes Player1 drop its rune and gives it an x velocity of exactly 5 (to three
		// decimals).
		Assert.Equal(5, Find("Player1").GetComponent<Rigidbody>().velocity.x, 3);
		// Both effects wear off within two seconds: the frozen mesh is hidden again, speed returns
		// to 20 and the burning sheet returns to idle.
		Run("wait 2");
		Assert.False(Find("Player0").GetComponentInChildren<MeshRenderer>().enabled);
		Assert.Equal(20, Find("Player0").GetComponent<Movement>().speed);
		Assert.Equal("idle", Find("Player1").GetComponentInChildren<SpriteAnimator>().GetComponentInChildren<Renderer>().material.mainTexture.name);
	}

	[Fact]
	public void RuneOfTheAreasColourIsHeldAndRaisesThePillar()
	{
		Play(1, "wait 0.02");
		// The red rune is placed directly inside the red area at (-7, 0, -3).
		Relic rune = Rune(RelicColor.Red, new Vector3(-7, 0, -3));
		Run("wait 0.1");
		Assert.True(Find("RedArea").GetComponent<RelicArea>().IsActivated());
		Assert.Same(Find("RedPillar").transform, rune.transform.parent);
		Run("wait 6");
		Assert.Equal(1, Find("RedPillar").transform.position.y, 3);
		// After six seconds the pillar has risen to y = 1, and the rune sits 0.75 above it at
		// 1.75.
		Assert.Equal(1.75f, rune.transform.position.y, 3);
	}

	[Fact]
	public void RuneCarriedInAndThrownOutLowersTheCount()
	{
		Play(1, "axis Horizontal0 1", "wait 0.1", "axis Horizontal0 0", "wait 0.5");
		Rune(RelicColor.Red, Front(0));
		Run("press Joystick1Button0", "wait 1");
		// Teleporting the carrier into the red area counts the held rune as present.
		Find("Player0").transform.position = new Vector3(-6.5f, 0, -3);
		Run("wait 0.1");
		Assert.True(Find("RedArea").GetComponent<RelicArea>().IsActivated());
		// Throwing the rune out with B must deactivate the area again.
		Run("press Joystick1Button1", "wait 1");
		Assert.False(Find("RedArea").GetComponent<RelicArea>().IsActivated());
	}

	[Fact]
	public void WrongColourLeavesTheAreaAsItWasAndOneHeldAreaIsNoWin()
	{
		Play(1, "wait 0.02");
		// A blue rune in the red area neither activates it nor gets taken by the pillar, so it
		// keeps its Rigidbody.
		Relic rune = Rune(RelicColor.Blue, new Vector3(-7, 0, -3));
		Run("wait 0.1");
		Assert.False(Find("RedArea").GetComponent<RelicArea>().IsActivated());
		Assert.NotNull(rune.GetComponent<Rigidbody>());
		rune.transform.position = new Vector3(-7, 0, 3);
		// Holding only the blue area is no win.
		Assert.DoesNotContain("WIN!!!", Output("wait 0.1"));
		Assert.True(Find("BlueArea").GetComponent<RelicArea>().IsActivated());
		Assert.Single(Runes());
	}

	[Fact]
	public void TeamWithEveryAreaHeldWinsAndItsSpawnerRainsRunes()
	{
		// 7.04 s is enough for the second rune to spawn, giving the two indices that Rune uses
		// below.
		Play(1, "wait 7.04");
		Rune(RelicColor.Red, new Vector3(-7, 0, -3), 0);
		Rune(RelicColor.Blue, new Vector3(-7, 0, 3), 1);
		Assert.Contains("WIN!!!", Output("wait 0.1"));
		// After the win, more than two runes must sit at x = -7, y = 5 above the winning side, and
		// none may sit at x = 7.
		Assert.True(Runes().Count(rune => rune.transform.position.x == -7 && rune.transform.position.y == 5) > 2);
		Assert.DoesNotContain(Runes(), rune => rune.transform.position.x == 7);
	}

	[Fact]
	public void StartTwiceReloadsTheLevelAndOnceDoesNot()
	{
		Play(1, "wait 0.02");
		GameObject player = Find("Player0");
		// Two start presses 3.1 s apart do not reload, but the next press comes one second after
		// the previous one, which starts a restart window.
		Run("press Joystick1Button7", "wait 1", "wait 2.1", "press Joystick1Button7", "wait 1");
		Assert.Same(player, Find("Player0"));
		Run("press Joystick1Button7", "wait 0.1");
		// The third press, inside that window, reloads: Find now returns a new Player0 and level 1
		// is loaded again.
		Assert.NotSame(player, Find("Player0"));
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void PlayerFarFromItsStartDropsAllCountsDownAndIsPutBack()
	{
		Play(1, "axis Vertical0 1", "wait 0.6", "axis Vertical0 0", "wait 0.3");
		Relic rune = Rune(RelicColor.Red, Front(0));
		// Holding down for 12 s takes Player0, carrying a rune and holding an item, far from its
		// start.
		Run("press Joystick1Button0", "wait 1", "axis Vertical0 -1", "wait 12", "axis Vertical0 0");
		Assert.Null(rune.transform.parent);
		Assert.Equal(PickupItem.ItemType.None, Find("Player0").GetComponent<Powers>().currentItem);
		// While the countdown runs, the timer shows a single digit from 1 to 5.
		Assert.Matches("^[1-5]$", Find("Timer0").GetComponent<TextMesh>().text);
		Run("wait 5");
		// After the countdown the player is put back at (-3, 0, 0) with zero velocity, and the
		// timer text is cleared.
		Assert.Equal(new Vector3(-3, 0, 0), Find("Player0").transform.position);
		Assert.Equal(Vector3.zero, Find("Player0").GetComponent<Rigidbody>().velocity);
		Assert.Equal("", Find("Timer0").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void SheetsFollowWalkingAndCarryingAndFramesAdvance()
	{
		Play(1, "wait 0.02");
		Renderer sprite = Find("Player0").GetComponentInChildren<SpriteAnimator>().GetComponentInChildren<Renderer>();
		Vector2 offset = sprite.material.mainTextureOffset;
		Run("wait 0.1");
		Assert.Equal("idle", sprite.material.mainTexture.name);
		// The texture offset changes after 0.1 s of standing still, so idle frames advance.
		Assert.NotEqual(offset, sprite.material.mainTextureOffset);
		Run("axis Horizontal0 1", "wait 0.1");
		Assert.Equal("walk", sprite.material.mainTexture.name);
		Run("axis Horizontal0 0", "wait 0.5");
		Assert.Equal("idle", sprite.material.mainTexture.name);
		Rune(RelicColor.Red, Front(0));
		Run("press Joystick1Button0", "wait 0.1");
		Assert.Equal("carry", sprite.material.mainTexture.name);
	}

	[Fact]
	public void SpritesFaceTheCameraAndTurnWithThePlayer()
	{
		Play(1, "wait 0.02");
		Transform sprite = Find("Player0").GetComponentInChildren<LookAtCamera>().transform;
		Transform front = sprite.GetComponentInChildren<Renderer>().transform;
		// The billboard's yaw faces a camera at 3 across and 12 back: atan2(3, 12) is about 14.04
		// degrees.
		Assert.Equal(Mathf.Atan2(3, 12) * 180 / Mathf.PI, sprite.eulerAngles.y, 3);
		Run("axis Horizontal0 1", "wait 0.5");
		// Moving along the positive axis flips the front renderer to 180 degrees, and moving along
		// the negative axis turns it back to 0.
		Assert.Equal(180, front.localEulerAngles.y);
		Run("axis Horizontal0 -1", "wait 0.8");
		Assert.Equal(0, front.localEulerAngles.y);
	}

	[Fact]
	public void TimerTextFollowsItsPlayer()
	{
		Play(1, "axis Horizontal0 1", "wait 0.5");
		// The timer text floats exactly two units above its player.
		Assert.Equal(Find("Player0").transform.position + new Vector3(0, 2, 0), Find("Timer0").transform.position);
	}

	[Fact]
	public void EnteringWaterMakesASplashThere()
	{
		Play(1, "axis Vertical0 -1", "wait 3");
		Transform splash = Find("Splash").transform;
		// Walking down for three seconds reaches water beyond z = -8, where the splash spawns
		// turned -90 degrees about x.
		Assert.True(splash.position.z < -8);
		Assert.Equal(-90, splash.eulerAngles.x);
	}
}
