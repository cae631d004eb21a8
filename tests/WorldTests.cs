/*
 * Each test builds a Scene and drives it with frames and arrow input, or freezes the day with
 * Play.freeze, then checks the title, world state, progress, lights, fog, stars, sounds and camera
 * distance. Progress is derived from the child's distance in states 0 and 1 and from time in state
 * 2, and each state maps stateComplete into totalProgress differently.
 */
using UnityEngine;
using Xunit;

// Globals' jobs: the title and the day's progression, day into night, music and the camera.
public class WorldTests
{
	[Fact]
	public void titleShowsUntilAnArrowKeyIsHeld()
	{
		Scene s = Scene.build();
		s.step(30);
		Assert.True(GameObject.Find("GameTitle").guiTexture.enabled);
		Assert.True(GameObject.Find("ArrowKeys").guiTexture.enabled);
		Assert.True(s.mother.getProtective());
		// A single frame of left input must leave the title and hide its texture.
		s.step(1, -1, 0);
		Assert.False(s.globals.atTitle);
		Assert.False(GameObject.Find("GameTitle").guiTexture.enabled);
	}

	[Fact]
	public void dayMovesOnWithDistanceThenSunrise()
	{
		Scene s = Scene.build();
		Globals g = s.globals;
		s.step(1, 0, 1);
		Vector3 mother = s.guardian.transform.position;
		// A flat offset of 60 and 80 is 100 units, which must give 0.4 of state 0 and 0.2 total,
		// half the state's share.
		s.player.transform.position = mother + new Vector3(60, 30, 80);
		s.step(1);
		Assert.Equal(0.4f, g.stateComplete, 3);
		Assert.Equal(0.2f, g.totalProgress, 3);

		// At 251 units, with the guard dropped, the day must pass into state 1.
		s.player.transform.position = mother + new Vector3(0, 0, 251);
		s.mother.isProtective = false;
		s.step(1);
		Assert.Equal(1, g.worldState);
		Vector3 start = s.player.transform.position;
		s.step(120, 0, 1);
		float walked = Vector3.Distance(start, s.player.transform.position);
		// In state 1 progress is the distance walked over 750 units, and total progress is halfway
		// plus half the state's progress.
		Assert.InRange(g.stateComplete * 750, walked - 0.5f, walked + 0.5f);
		Assert.Equal((1 + g.stateComplete) / 2, g.totalProgress, 4);

		// A tempFloat of 750 with a streak of 3 must carry the day into state 2 within sixty
		// frames, starting it at 0.
		g.tempFloat = 750;
		g.fireFlyStreak = 3;
		s.step(60, 0, 1);
		Assert.Equal(2, g.worldState);
		Assert.Equal(0f, g.stateComplete);
		s.mother.StartCoroutine(s.mother.beProtectiveFor(70));
		float sunrise = Time.time;
		s.step(1800);
		// After 1800 more frames progress must read 31/60, with total progress running back down
		// as 1 minus it.
		Assert.Equal(31 / 60f, g.stateComplete, 2);
		Assert.Equal(1 - g.stateComplete, g.totalProgress, 4);
		while (g.worldState == 2 && Time.time < sunrise + 70) s.step(1);
		Assert.Equal(0, g.worldState);
		// The loop waits up to 70 seconds; the day must return to state 0 between 58.9 and 59.1
		// seconds after the mark, and the streak must drop to 0 or 1.
		Assert.InRange(Time.time - sunrise, 58.9f, 59.1f);
		s.step(1);
		Assert.InRange(g.fireFlyStreak, 0, 1);
	}

	[Fact]
	public void nothingMovesOnWithProgressionOff()
	{
		Scene s = Play.outOnItsOwn();
		s.globals.LevelProgressionOn = false;
		s.player.transform.position = new Vector3(0, 0.5f, 400);
		s.step(10);
		Assert.Equal(0, s.globals.worldState);
		Assert.Equal(0f, s.globals.stateComplete);
	}

	[Fact]
	public void dayTurnsIntoNight()
	{
		Scene s = Scene.build();
		s.step(1);
		Light sun = GameObject.Find("Sun").light;
		ParticleEmitter stars = s.stars.particleEmitter;
		Color dawnFog = RenderSettings.fogColor;
		Assert.Equal(0.15f, sun.intensity, 4);
		Assert.Equal(125f, RenderSettings.fogEndDistance);

		Play.freeze(s, 1, 0.5f);
		s.step(1);
		Assert.Equal(0.25f, sun.intensity, 4);
		Assert.Equal(0.4f, GameObject.Find("Spots").light.shadowStrength, 4);
		Assert.NotEqual(dawnFog, RenderSettings.fogColor);
		// Worked case: state 1 at 0.5 is total progress 0.75, so the fog ends at 125 minus 0.75 to
		// the 0.6 times 65, about 70.3 units.
		Assert.Equal(125 - Mathf.Pow(0.75f, 0.6f) * 65, RenderSettings.fogEndDistance, 3);
		Assert.Equal(0f, stars.maxEmission);

		s.globals.stateComplete = 0.9f;
		s.step(1);
		// Stars stay off at half progress, reach 40 at 0.9 and 45 in state 2.
		Assert.Equal(40f, stars.maxEmission, 3);

		Play.freeze(s, 2, 0);
		s.step(60);
		Assert.Equal(45f, stars.maxEmission, 2);
		Assert.Equal(0.1f, sun.intensity, 4);
	}

	[Fact]
	public void musicAndAmbienceFollowTheDay()
	{
		Scene s = Play.outOnItsOwn();
		Globals g = s.globals;
		s.step(60);
		Assert.True(g.dayAnimals.isPlaying);
		Assert.Equal(0.03f, g.dayAnimals.volume, 2);
		Assert.True(g.safeMusic.isPlaying);
		Play.freeze(s, 0, 1);
		s.step(60);
		// Full progress in state 0 must bring the safe music to full volume.
		Assert.Equal(1f, g.safeMusic.volume);

		Play.freeze(s, 1, 0.5f);
		s.step(1800);
		Assert.False(g.safeMusic.isPlaying);
		Assert.True(g.lostMusic.isPlaying);
		// Deep in state 1 the lost music replaces the safe music quietly, and both ambiences sit
		// at 0.075 until 0.9 progress stops the day animals.
		Assert.InRange(g.lostMusic.volume, 0.01f, 0.2f);
		Assert.Equal(0.075f, g.nightAnimals.volume, 4);
		Assert.Equal(0.075f, g.dayAnimals.volume, 4);
		g.stateComplete = 0.9f;
		s.step(1);
		Assert.False(g.dayAnimals.isPlaying);

		s.step(1800);
		Play.freeze(s, 2, 0);
		s.step(60);
		Assert.Equal(1f, g.lostMusic.volume);
		Assert.True(g.dayAnimals.isPlaying);
		g.stateComplete = 0.5f;
		s.step(60);
		// In state 2, half progress must leave the lost music at about 1 minus 1/30 with the day
		// animals back at 0.075.
		Assert.Equal(1 - 1 / 30f, g.lostMusic.volume, 2);
		Assert.Equal(0.075f, g.dayAnimals.volume, 4);
	}

	[Fact]
	public void cameraFollowsThePlayerNearerOnceOut()
	{
		Scene s = Scene.build();
		s.step(180);
		float atTitle = Vector3.Distance(s.mainCamera.transform.position, s.player.transform.position);
		s.step(1, 0, 1);
		s.step(180);
		Vector3 toPlayer = s.player.transform.position - s.mainCamera.transform.position;
		Assert.InRange(atTitle, 28, 36);
		Assert.InRange(toPlayer.magnitude, 9, 13);
		// At the title the camera stays 28 to 36 units from the child; once out it closes to 9 to
		// 13 and points at the child within two degrees.
		Assert.InRange(Vector3.Angle(s.mainCamera.transform.forward, toPlayer), 0, 2);
	}

	[Fact]
	public void cameraPullsBackOnlyOnceTheSunriseBegins()
	{
		Scene s = Play.outOnItsOwn();
		Play.freeze(s, 2, 0);
		s.step(180);
		Assert.InRange(Vector3.Distance(s.mainCamera.transform.position, s.player.transform.position), 9, 13);
		s.globals.stateComplete = 0.5f;
		// Half progress in state 2 must pull the camera back to the title's distance of 28 to 36.
		s.step(180);
		Assert.InRange(Vector3.Distance(s.mainCamera.transform.position, s.player.transform.position), 28, 36);
	}
}
