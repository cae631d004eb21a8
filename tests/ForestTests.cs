/*
 * Each test builds a Scene, moves the child, trees, grass, bugs or sticky copies, runs frames and
 * checks where they stand and what state they report. Trees, grass and bugs are placed and shown
 * relative to the child, so most tests move the child far from the origin first and then walk or
 * wait. Play.freeze holds the world state for the night and progress cases, and Play.flat gives
 * ground-plane distances.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The forest's jobs: trees, grass, glowbugs, the bug light, the spawner and sticky things.
public class ForestTests
{
	[Fact]
	public void treesRiseWithinTheirRadiusOfTheChildAndSinkBeyond()
	{
		Scene s = Play.outOnItsOwn();
		s.player.transform.position = new Vector3(-300, 0.5f, 0);
		Play.freeze(s, 0, 0);
		// The radius range is narrowed and every tree respawned so all of them pick radii from 20
		// to 40 before the walk.
		s.treeFarm.radiusRange = new Vector2(20, 40);
		foreach (MagicTree tree in s.trees) tree.respawn();
		s.step(600, 0, 1);
		int standing = 0;
		foreach (MagicTree tree in s.trees) {
			float d = Play.flat(tree.transform.position, s.player.transform.position);
			// A radius outside the range is accepted only when above 100.
			Assert.True(tree.radius >= 20 && tree.radius <= 40 || tree.radius > 100);
			// Every tree must stay within radius plus 6 flat units of the child, and the standing
			// ones, above y equal to -1, within radius plus 1.
			Assert.InRange(d, 0, tree.radius + 6);
			if (tree.transform.position.y > -1) {
				standing++;
				Assert.InRange(d, 0, tree.radius + 1);
			}
		}
		// Between 5 and 40 trees must be standing after the ten-second walk.
		Assert.InRange(standing, 5, 40);
	}

	[Fact]
	public void treesReportTheirDistanceAndColliderOnlyOnCamera()
	{
		Scene s = Play.outOnItsOwn();
		s.step(300);
		float nearest = 10000;
		foreach (MagicTree tree in s.trees) {
			nearest = Mathf.Min(nearest, tree.playerDistance);
			// Each tree's collider must be enabled exactly when the tree is on camera.
			Assert.Equal(s.globals.isObjectOnCamera(tree.gameObject), tree.collider.enabled);
		}
		Assert.Equal(nearest, s.child.closestTreeDistance);
		// Both an enabled and a disabled collider must exist, so the check above covers both
		// branches.
		Assert.Contains(s.trees, tree => tree.collider.enabled);
		Assert.Contains(s.trees, tree => !tree.collider.enabled);
	}

	[Fact]
	public void aTreeThePrunerTouchesIsCutAndReplanted()
	{
		Scene s = Play.outOnItsOwn();
		s.player.transform.position = new Vector3(-300, 0.5f, 0);
		s.step(600, 0, 1);
		// A standing tree with its collider enabled is chosen, since the pruner only reaches trees
		// with an enabled collider.
		MagicTree cut = s.trees.Find(tree => tree.transform.position.y > -1 && tree.collider.enabled);
		Vector3 stood = cut.transform.position;
		s.lure.transform.position = stood;
		s.step(1);
		Assert.True(s.rabbit.isScared);
		s.step(20);
		// Twenty frames after the lure touches it, the tree must be moved more than a unit on the
		// ground and sunk below -41.
		Assert.True(Play.flat(cut.transform.position, stood) > 1);
		Assert.True(cut.transform.position.y < -41);
	}

	[Fact]
	public void wateredTreeKeepsStanding()
	{
		Scene s = Play.outOnItsOwn();
		s.player.transform.position = new Vector3(-300, 0.5f, 0);
		s.step(600);
		// The chosen tree stands beyond radius plus 1, where it would normally sink; watering must
		// keep it visible at a height between -0.5 and 0.
		MagicTree tree = s.trees.Find(t => t.playerDistance > t.radius + 1);
		tree.water();
		s.step(120);
		Assert.InRange(tree.transform.position.y, -0.5f, 0);
		Assert.True(tree.renderer.enabled);
	}

	[Fact]
	public void treesGrowAndTiltMoreAsProgressRises()
	{
		Scene s = Play.outOnItsOwn();
		s.step(1);
		float tallest = 0;
		foreach (MagicTree tree in s.trees) {
			tree.respawn();
			tallest = Mathf.Max(tallest, tree.transform.localScale.x);
			// At zero progress every respawned tree must be upright and no larger than scale 1.
			Assert.Equal(0f, Vector3.Angle(tree.transform.rotation * Vector3.up, Vector3.up), 2);
		}
		Assert.InRange(tallest, 0.25f, 1);
		// State 1 at 0.9 progress must allow scales from 1.2 to 6 and tilts from 1 to 30 degrees.
		Play.freeze(s, 1, 0.9f);
		s.step(1);
		tallest = 0;
		float tilt = 0;
		foreach (MagicTree tree in s.trees) {
			tree.respawn();
			tallest = Mathf.Max(tallest, tree.transform.localScale.x);
			tilt = Mathf.Max(tilt, Vector3.Angle(tree.transform.rotation * Vector3.up, Vector3.up));
		}
		Assert.InRange(tallest, 1.2f, 6);
		Assert.InRange(tilt, 1, 30);
	}

	[Fact]
	public void grassStandsNearTheChildHidesFartherAndIsReplantedBeyond()
	{
		Scene s = Play.outOnItsOwn();
		s.step(30);
		MagicGrass tuft = s.grass[0];
		float height = tuft.transform.localScale.y;
		float[] heights = new float[2];
		for (int i = 0; i < 2; i++) {
			// The tuft is placed 1 and then 3 units east of the child, and both must stay visible.
			tuft.transform.position = s.player.transform.position + new Vector3(1 + i * 2, 0, 0);
			s.step(1);
			heights[i] = tuft.transform.position.y;
			Assert.True(tuft.renderer.enabled);
		}
		// At 3 units the tuft's y must be height times 0.5 minus height times 0.36; for height 1
		// that is 0.14, and the nearer tuft must stand higher.
		Assert.Equal(height * 0.5f - height * 0.36f, heights[1], 3);
		Assert.True(heights[0] > heights[1]);
		tuft.transform.position = s.player.transform.position + new Vector3(7, 0, 0);
		s.step(1);
		// Seven units out hides the tuft at y equal to -100, and thirty units out replants it 6 to
		// 10 units from the child.
		Assert.False(tuft.renderer.enabled);
		Assert.Equal(-100f, tuft.transform.position.y);
		tuft.transform.position = s.player.transform.position + new Vector3(30, 0, 0);
		s.step(1);
		Assert.InRange(Play.flat(tuft.transform.position, s.player.transform.position), 6, 10);
	}

	[Fact]
	public void glowbugsWakeAtNightHitchHoverThenGuide()
	{
		Scene s = Play.outOnItsOwn();
		s.player.transform.position = new Vector3(-200, 0.5f, 0);
		s.step(120);
		// By day every bug is parked at y equal to 1000.
		foreach (Glowbug bug in s.bugs) Assert.Equal(1000f, bug.transform.position.y);
		Play.freeze(s, 2, 0);
		s.step(2);
		foreach (Glowbug bug in s.bugs)
			Assert.Equal(RenderSettings.fogEndDistance, Play.flat(bug.transform.position, s.player.transform.position), 0);
		Glowbug near = s.bugs[0];
		// An offset of 3 and 3 is about 4.2 flat units away, close enough to hitch the bug without
		// it guiding yet.
		near.transform.position = s.player.transform.position + new Vector3(3, 0.5f, 3);
		s.step(1);
		Assert.True(near.getHitched());
		Assert.False(near.isGuiding);
		int frames = 0;
		while (!near.isGuiding && frames++ < 3600) s.step(1);
		Assert.True(near.isGuiding);
		s.step(600);
		Assert.InRange(Play.flat(near.transform.position, s.glowManager.getCheckpoint()), 0, 8);
	}

	[Fact]
	public void checkpointHitsWidenAndLiftStraysResetAndPoke()
	{
		Scene s = Play.atNight();
		Glowbug bug = s.bugs[0];
		// The bug is put just above and ahead of the child so it hitches on the first frame.
		bug.transform.position = s.player.transform.position + new Vector3(0, 2, 3);
		s.step(1);
		Vector3 child = s.player.transform.position, mother = s.guardian.transform.position;
		Vector3 checkpoint = s.glowManager.getCheckpoint();
		float spread = s.glowManager.checkpointSpread;
		int streak = s.globals.getFireFlyStreak();
		Assert.Equal(spread, Play.flat(checkpoint, child), 1);
		s.player.transform.position += new Vector3(0, 0, 5);
		s.step(1);
		child = s.player.transform.position;
		checkpoint = s.glowManager.getCheckpoint();
		// After the child steps five units north, the checkpoint must lie on the straight line
		// between child and mother, so the two legs sum to the whole distance.
		Assert.Equal(Play.flat(child, mother), Play.flat(child, checkpoint) + Play.flat(checkpoint, mother), 1);

		s.player.transform.position = new Vector3(checkpoint.x, 0.5f, checkpoint.z);
		bug.rigidbody.velocity = Vector3.zero;
		s.step(1);
		// Reaching the checkpoint must add one to the streak, widen the spread by 2.5 and send the
		// bug upward faster than 1.
		Assert.Equal(streak + 1, s.globals.getFireFlyStreak());
		Assert.Equal(spread + 2.5f, s.glowManager.checkpointSpread);
		Assert.True(bug.rigidbody.velocity.y > 1);

		bug.isGuiding = true;
		s.player.transform.position += new Vector3(0, 0, 100);
		// A guiding bug a hundred units from the child must stop guiding, leave the streak
		// unchanged and move the checkpoint to the spread distance from the child.
		s.step(1);
		Assert.False(bug.isGuiding);
		Assert.Equal(streak + 1, s.globals.getFireFlyStreak());
		Assert.Equal(s.glowManager.checkpointSpread, Play.flat(s.glowManager.getCheckpoint(), s.player.transform.position), 1);
	}

	[Fact]
	public void bugLightFollowsHitchedBugsAndGoesOutWithoutThem()
	{
		Scene s = Play.atNight();
		Light light = s.bugLight.light;
		s.step(1);
		Assert.False(light.enabled);
		// Two bugs beside the child are enough to switch the light on, centred on the glowbug
		// centre within 0.3.
		foreach (Glowbug bug in s.bugs.GetRange(0, 2))
			bug.transform.position = s.player.transform.position + new Vector3(0, 2, 3);
		s.step(1);
		Assert.True(light.enabled);
		Assert.InRange(Vector3.Distance(s.bugLight.transform.position, s.globals.getGlowbugCenter()), 0, 0.3f);
		s.step(600);
		// After ten seconds the intensity must settle at 0.05 while the light keeps tracking the
		// centre within a unit.
		Assert.Equal(0.05f, light.intensity, 3);
		Assert.InRange(Vector3.Distance(s.bugLight.transform.position, s.globals.getGlowbugCenter()), 0, 1);
		foreach (Glowbug bug in s.bugs) bug.isHitched = false;
		// Both former bugs are moved far away after unhitching, so none remain near the child and
		// the light must go out.
		s.bugs[0].transform.position = s.bugs[1].transform.position = new Vector3(0, 1000, 0);
		s.step(1);
		Assert.False(light.enabled);
	}

	[Fact]
	public void spawnerThrowsCopiesIntoTheCubeAroundTheOrigin()
	{
		Scene s = Scene.build();
		s.step(1);
		List<GameObject> copies = new List<GameObject>(GameObject.FindGameObjectsWithTag("sticky"));
		// The cube carries the same tag, so it is taken out before the count is compared with
		// spawner.n.
		copies.Remove(s.cube);
		Assert.Equal(s.spawner.n, copies.Count);
		foreach (GameObject copy in copies) {
			Vector3 p = copy.transform.position, v = copy.rigidbody.velocity;
			// Every copy must start within 10.5 of the origin on each axis with a velocity between
			// -10 and 10 on each axis.
			foreach (float axis in new[] { p.x, p.y, p.z }) Assert.InRange(axis, -10.5f, 10.5f);
			foreach (float axis in new[] { v.x, v.y, v.z }) Assert.InRange(axis, -10, 10);
			Assert.NotNull(copy.GetComponent(typeof(sticky)));
		}
		Assert.True(copies[0].transform.position != copies[1].transform.position);
	}

	[Fact]
	public void stickyThingsJoinAndMoveTogether()
	{
		Scene s = Scene.build();
		s.step(1);
		// A copy 0.8 units from the cube must join it with a FixedJoint in a single frame.
		GameObject other = (GameObject)Object.Instantiate(s.cube, new Vector3(50.8f, 50, 50), Quaternion.identity);
		s.cube.transform.position = new Vector3(50, 50, 50);
		s.player.transform.position = new Vector3(49.3f, 50, 50);
		s.step(1);
		Assert.Same(other.rigidbody, ((FixedJoint)s.cube.GetComponent(typeof(FixedJoint))).connectedBody);
		s.cube.rigidbody.velocity = new Vector3(3, 0, 0);
		s.step(60);
		// After sixty frames of pushing the cube, the joined pair keeps its 0.8 gap and shares one
		// velocity.
		Assert.Equal(0.8f, other.transform.position.x - s.cube.transform.position.x, 3);
		Assert.Equal(s.cube.rigidbody.velocity, other.rigidbody.velocity);
	}
}
