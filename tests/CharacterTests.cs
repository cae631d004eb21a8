/*
 * Each test builds a fresh Scene, puts the child, mother, rabbit lure or bugs in place, runs
 * frames through step and then checks positions, velocities, forces or flags. Play.outOnItsOwn
 * skips the title and drops the mother's hold, and Play.atNight moves the child far away and
 * freezes the day at state 2. Play.freeze turns progression off, so the world state and progress
 * stay where a test puts them. Play.flat measures distance on the ground plane only. Several tests
 * teleport an object and then call an update method directly, so the next step sees the new
 * distance.
 */
using UnityEngine;
using Xunit;

// The characters' jobs: the child, the mother, the rabbit and the heads.
public class CharacterTests
{
	/// <summary>
	/// Reads the HeadFocus on the object's child named Neck, which holds the look target the head
	/// tests compare against.
	/// </summary>
	static HeadFocus neckOf(GameObject o)
	{
		return (HeadFocus)o.transform.Find("Neck").GetComponent(typeof(HeadFocus));
	}

	[Fact]
	public void childWalksTurnsAndStopsWithTheArrowKeys()
	{
		Scene s = Play.outOnItsOwn();
		s.player.transform.position = new Vector3(-60, 0.5f, 0);
		// Sixty frames of forward input let the walk settle before the measured stretch starts.
		s.step(60, 0, 1);
		Vector3 from = s.player.transform.position;
		s.step(30, 0, 1);
		// The gain is projected on the current forward axis, so sideways drift does not count
		// toward the three units.
		Assert.True(Vector3.Dot(s.player.transform.position - from, s.player.transform.forward) > 3);
		s.step(1);
		// A single frame with no input must bring velocity exactly to zero, so the child stops at
		// once rather than coasting.
		Assert.Equal(Vector3.zero, s.player.rigidbody.velocity);
		float heading = s.player.transform.eulerAngles.y;
		s.step(30, 1, 0);
		// Thirty frames of horizontal input alone must add fifty degrees of yaw; the comparison
		// does not wrap, so it holds only while the heading stays below 310.
		Assert.Equal(heading + 50, s.player.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void childsPushBacksAtHalfAndWeakensWithBoostAndProgress()
	{
		Scene s = Play.outOnItsOwn();
		s.player.transform.position = new Vector3(-60, 0.5f, 0);
		// Freezing at state 0 with no progress fixes the baseline forces, which the sixty idle
		// frames then let settle at 1600.
		Play.freeze(s, 0, 0);
		s.step(60);
		Assert.Equal(1600f, s.child.vForce);
		s.step(30, 0, 1);
		float forward = s.player.rigidbody.velocity.magnitude;
		s.step(1);
		s.step(30, 0, -1);
		// Walking backward for the same thirty frames must reach 45 to 55 percent of the forward
		// speed.
		Assert.InRange(s.player.rigidbody.velocity.magnitude / forward, 0.45f, 0.55f);
		s.step(240, 0, 1);
		// A long forward walk must lower the vertical force into 1100 to 1400, and two idle
		// seconds must restore the full 1600.
		Assert.InRange(s.child.vForce, 1100, 1400);
		s.step(120);
		Assert.Equal(1600f, s.child.vForce);
		Assert.Equal(100f, s.child.hForce);

		// State 1 at 0.8 progress must cut the forces to 1150 and 80, so they depend on the frozen
		// day state.
		Play.freeze(s, 1, 0.8f);
		s.step(60);
		Assert.Equal(1150f, s.child.vForce, 1);
		Assert.Equal(80f, s.child.hForce, 3);
	}

	[Fact]
	public void childIsPulledToTheNearerHandWhileProtected()
	{
		// Both sides are run so the pull is shown to follow whichever hand is nearer, not a fixed
		// side.
		foreach (string side in new[] { "RightHand", "LeftHand" }) {
			Scene s = Scene.build();
			float x = side == "RightHand" ? 1.2f : -1.2f;
			s.player.transform.position = new Vector3(x, 0.5f, -1.5f);
			s.step(10);
			Vector3 toHand = GameObject.Find(side).transform.position - s.player.transform.position;
			Vector3 toOther = GameObject.Find(side == "RightHand" ? "LeftHand" : "RightHand").transform.position - s.player.transform.position;
			// Heights are zeroed so the angles compare only ground-plane directions toward each
			// hand.
			toHand.y = toOther.y = 0;
			Vector3 heading = s.player.transform.forward;
			Assert.True(s.mother.getProtective());
			Assert.True(Vector3.Angle(heading, toHand) < Vector3.Angle(heading, toOther));
			Assert.True(Vector3.Dot(s.player.rigidbody.velocity, heading) > 0.1f);
		}
	}

	[Fact]
	public void childsHeadLooksWhereUpdateLookingSays()
	{
		Scene s = Scene.build();
		HeadFocus neck = neckOf(s.player);
		s.player.transform.position = new Vector3(10, 0.5f, 0);
		// Standing near the mother, the neck target must settle on her within half a unit.
		s.step(31);
		Assert.InRange(Vector3.Distance(neck.target, s.guardian.transform.position), 0, 0.5f);

		s = Play.outOnItsOwn();
		neck = neckOf(s.player);
		s.player.transform.position = new Vector3(-60, 0.5f, 0);
		s.step(31);
		Assert.False(s.rabbit.getBanished());
		// Turning the child half round lets the test check that the head then tracks the lure.
		s.player.transform.rotation = Quaternion.Euler(0, 180, 0);
		s.step(31);
		Assert.InRange(Vector3.Distance(neck.target, s.lure.transform.position), 0, 0.5f);

		Play.freeze(s, 2, 0);
		s.rabbit.banish();
		// A hitched bug two up and five ahead must win the head's attention over the banished
		// rabbit within one frame.
		s.bugs[0].transform.position = s.player.transform.position + new Vector3(0, 2, 5);
		s.bugs[0].isHitched = true;
		s.step(1);
		Assert.InRange(Vector3.Distance(neck.target, s.bugs[0].transform.position), 0, 0.2f);

		s.bugs[0].isHitched = false;
		s.bugs[0].transform.position = new Vector3(0, 1000, 0);
		// The distance is preset far too high so that the assertion proves a fresh nearest-tree
		// search ran during the eleven frames.
		s.child.closestTreeDistance = 10000;
		s.step(11);
		Assert.Equal(Play.flat(s.child.closestTree.transform.position, s.player.transform.position), s.child.closestTreeDistance, 1);
		Assert.InRange(Play.flat(neck.target, s.child.closestTree.transform.position), 0, 0.01f);
		foreach (MagicTree tree in s.trees)
			Assert.True(tree.playerDistance >= s.child.closestTreeDistance - 0.5f);
	}

	[Fact]
	public void motherWalksNorthWhileProtective()
	{
		Scene s = Scene.build();
		// After two seconds the mother must still be guarding and heading north: positive z speed
		// above 1 with almost no x drift.
		s.step(120);
		Assert.True(s.mother.getProtective());
		Vector3 v = s.guardian.rigidbody.velocity;
		Assert.True(v.z > 1);
		Assert.InRange(Mathf.Abs(v.x), 0, 0.1f);
	}

	[Fact]
	public void motherFetchesTheChildAndGuardsItTenSeconds()
	{
		Scene s = Play.outOnItsOwn();
		s.player.transform.position = new Vector3(30, 0.5f, 0);
		s.step(31);
		// Thirty units from the origin with the hold released is far enough to make the mother
		// paranoid.
		Assert.True(s.mother.isParanoid);
		// The lure goes 22 units ahead at 0.25 height, the rabbit's standing height checked
		// elsewhere.
		s.lure.transform.position = s.player.transform.position + new Vector3(0, -0.25f, 22);
		int frames = 0;
		while (!s.mother.getProtective() && frames++ < 600) s.step(1);
		Assert.InRange(s.mother.getPlayerDistance(), 0, 15);
		Assert.True(s.rabbit.isScared);
		// The 300 and 330 frame steps bracket the end of her guard: still protective after the
		// first, released after the second.
		s.step(300);
		Assert.True(s.mother.getProtective());
		s.step(330);
		Assert.False(s.mother.getProtective());
	}

	[Fact]
	public void motherIsBanishedMidwayThenBroughtBack500Away()
	{
		Scene s = Play.outOnItsOwn();
		// At state 1 with 0.2 progress the mother is parked at y equal to -100; raising progress
		// to 0.7 must bring her back at y equal to 1, 500 flat units from the child.
		Play.freeze(s, 1, 0.2f);
		s.step(1);
		Assert.True(s.mother.isBanished);
		Assert.Equal(-100f, s.guardian.transform.position.y);
		s.globals.stateComplete = 0.7f;
		s.step(1);
		Assert.False(s.mother.isBanished);
		Assert.Equal(1f, s.guardian.transform.position.y);
		Assert.Equal(500f, Play.flat(s.guardian.transform.position, s.player.transform.position), 0);
	}

	[Fact]
	public void motherAtNightMirrorsThenWandersAndGuardsTheChildNearHer()
	{
		Scene s = Play.atNight();
		s.step(60, 0, 1);
		// Walking at night, the mother's velocity must match the child's within half a unit, and
		// her face stays hidden.
		Assert.InRange(Vector3.Distance(s.player.rigidbody.velocity, s.guardian.rigidbody.velocity), 0, 0.5f);
		Assert.False(s.guardian.transform.Find("Neck/Head/Face").renderer.enabled);
		// A firefly streak of five lets her wander at a speed between 1 and 5.
		s.globals.fireFlyStreak = 5;
		s.step(180);
		Assert.InRange(s.guardian.rigidbody.velocity.magnitude, 1, 5);

		// Placing the child five units beside her at ground height must show her face and make her
		// protective again.
		s.player.transform.position = s.guardian.transform.position + new Vector3(5, -0.5f, 0);
		s.step(31);
		Assert.True(s.guardian.transform.Find("Neck/Head/Face").renderer.enabled);
		Assert.True(s.mother.getProtective());
	}

	[Fact]
	public void rabbitWaitsForTheLureThenAppearsBehindTheChild()
	{
		Scene s = Scene.build();
		s.step(60);
		// While the mother guards, the rabbit stays banished with the lure parked at y equal to
		// -100, even when the child walks.
		Assert.True(s.rabbit.getBanished());
		Assert.Equal(-100f, s.lure.transform.position.y);
		s.step(30, 0, 1);
		Assert.True(s.rabbit.getBanished());
		s.mother.isProtective = false;
		s.step(1);
		Assert.False(s.rabbit.getBanished());
		Vector3 behind = s.lure.transform.position - s.player.transform.position;
		// Once the guard drops, the lure must appear 100 units behind the child along its forward
		// axis, within half a unit, at height 0.25.
		Assert.InRange(Vector3.Dot(behind, s.player.transform.forward), -100.5f, -99.5f);
		Assert.Equal(0.25f, s.lure.transform.position.y, 3);
	}

	// Where the rabbit heads from each distance while it teases, watched or not.
	[Fact]
	public void rabbitTeasesByDistanceAndGaze()
	{
		Scene s = Play.outOnItsOwn();
		s.player.transform.position = new Vector3(-60, 0.5f, 0);
		s.step(31);
		// Each case teleports the lure to that offset ahead of the child: 22 must leave it still,
		// 5 must send it away from the child, 40 must move it toward getLurePoint(25), and -40,
		// behind the child, must bring it toward the child.
		foreach (float ahead in new[] { 22f, 5f, 40f, -40f }) {
			Vector3 child = s.player.transform.position;
			s.lure.transform.position = child + new Vector3(0, -0.25f, ahead);
			s.lure.rigidbody.velocity = Vector3.zero;
			// The rabbit's stored distance is refreshed by hand so the ten frames act on the new
			// offset rather than the old one.
			s.rabbit.updatePlayerDistance();
			s.step(10);
			Vector3 v = s.lure.rigidbody.velocity, at = s.lure.transform.position;
			if (ahead == 22) Assert.Equal(Vector3.zero, v);
			else if (ahead == 5) Assert.InRange(Vector3.Angle(v, child - at), 120, 180);
			else if (ahead == 40) Assert.InRange(Vector3.Angle(v, s.rabbit.getLurePoint(25) - at), 0, 45);
			else Assert.InRange(Vector3.Angle(v, child - at), 0, 45);
		}
	}

	[Fact]
	public void rabbitIsScaredByTreesAndPeopleOnlyAndFlees()
	{
		Scene s = Play.outOnItsOwn();
		s.player.transform.position = new Vector3(-60, 0.5f, 0);
		s.step(31);
		// A bug on top of the lure must not scare the rabbit, but the child standing there must,
		// with its sound playing.
		s.bugs[0].transform.position = s.lure.transform.position;
		s.step(1);
		Assert.False(s.rabbit.isScared);
		s.player.transform.position = s.lure.transform.position;
		s.rabbit.updatePlayerDistance();
		s.step(1);
		Assert.True(s.rabbit.isScared);
		Assert.True(s.rabbit.audio.isPlaying);
		int frames = 0;
		while (s.rabbit.isScared && frames++ < 1200) s.step(1);
		Assert.False(s.rabbit.isScared);
		Assert.InRange(Play.flat(s.lure.transform.position, s.player.transform.position), 5, 1000);
	}

	[Fact]
	public void rabbitIsBanishedAtFullProgressOnceOutOfView()
	{
		Scene s = Play.outOnItsOwn();
		s.player.transform.position = new Vector3(-60, 0.5f, 0);
		s.step(31);
		// Freezing at state 2 with no progress must banish the rabbit within a single frame.
		Play.freeze(s, 2, 0);
		s.step(1);
		Assert.True(s.rabbit.getBanished());
	}

	[Fact]
	public void prunerStretchesWithTheRabbitsSpeed()
	{
		Scene s = Scene.build();
		s.step(1);
		Transform pruner = s.lure.transform.Find("Pruner");
		foreach (float speed in new[] { 0f, 5f, 100f }) {
			s.lure.rigidbody.velocity = new Vector3(speed, 0, 0);
			s.step(1);
			// Worked case: speed 5 gives stretch clamp(10, 1, 30) equal to 10, so the pruner's z
			// scale is 12 and its z offset 3; speed 0 clamps up to 1 and speed 100 down to 30.
			float stretch = Mathf.Clamp(speed * 2, 1, 30);
			Assert.Equal(stretch + 2, pruner.localScale.z, 3);
			Assert.Equal(stretch / 2 - 2, pruner.localPosition.z, 3);
		}
	}

	[Fact]
	public void headTurnsToItsTargetWithinLimitsEasingATenth()
	{
		Scene s = Play.atNight();
		Transform neck = s.guardian.transform.Find("Neck");
		HeadFocus focus = neckOf(s.guardian);
		Quaternion body = s.guardian.transform.rotation;
		float yaw = focus.normalizeAngle(neck.localEulerAngles.y);
		focus.setTarget(neck.position + body * new Vector3(10, 0, 10));
		s.step(1);
		// One frame must close a tenth of the gap to 45 degrees, the yaw of a target ten right and
		// ten ahead in the body's frame.
		Assert.Equal(yaw + (45 - yaw) / 10, focus.normalizeAngle(neck.localEulerAngles.y), 2);
		s.step(90);
		Assert.Equal(45f, neck.localEulerAngles.y, 0);
		focus.setTarget(neck.position + body * new Vector3(-10, 30, -10));
		s.step(120);
		// A target behind, to the left and high up is clamped: yaw stops at 300, which is -60, and
		// pitch at 345, which is 15 degrees up.
		Assert.Equal(300f, neck.localEulerAngles.y, 0);
		Assert.Equal(345f, neck.localEulerAngles.x, 0);
		focus.lookAhead();
		s.step(120);
		// lookAhead must bring the yaw back within half a degree of straight ahead.
		Assert.InRange(Mathf.Abs(focus.normalizeAngle(neck.localEulerAngles.y)), 0, 0.5f);
		focus.pickNewRandomArbitPoint();
		s.step(120);
		// A random point must keep the head inside the same limits of plus or minus 60 yaw and 15
		// pitch.
		Assert.InRange(focus.normalizeAngle(neck.localEulerAngles.y), -60, 60);
		Assert.InRange(focus.normalizeAngle(neck.localEulerAngles.x), -15, 15);
	}

	[Fact]
	public void headBobblesWithinItsAmountFasterWhenMoving()
	{
		Scene s = Play.outOnItsOwn();
		s.player.transform.position = new Vector3(-60, 0.5f, 0);
		BobbleHead bob = (BobbleHead)s.player.transform.Find("Neck/Head").GetComponent(typeof(BobbleHead));
		float low = 0, high = 0;
		// Over 720 frames the head's roll, mapped into the range -180 to 180, must reach close to
		// both 45 and -45 without passing them.
		for (int i = 0; i < 720; i++) {
			s.step(1);
			float z = focusless(s.player.transform.Find("Neck/Head").eulerAngles.z);
			low = Mathf.Min(low, z);
			high = Mathf.Max(high, z);
		}
		Assert.InRange(high, 44, 45.01f);
		Assert.InRange(low, -45.01f, -44);
		bob.zCounter = 0;
		s.step(30);
		float standing = bob.zCounter;
		bob.zCounter = 0;
		s.step(30, 0, 1);
		// The counter must advance more than twice as far in thirty walking frames as in thirty
		// standing ones.
		Assert.True(bob.zCounter > standing * 2);
	}

	/// <summary>
	/// Maps an angle from 0 to 360 onto -180 to 180, so 350 becomes -10 while 10 stays 10.
	/// </summary>
	static float focusless(float angle)
	{
		return angle > 180 ? angle - 360 : angle;
	}
}
