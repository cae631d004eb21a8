/*
 * Builds one scene, then for each line of standard input parses a frame count and two axis values,
 * runs the scene that many frames and prints a status line read from the globals, the player, the
 * guardian, the rabbit, the trees, the glowbugs and the sticky objects. The scene persists across
 * lines, so each line continues the run where the last one stopped. A line that fails to parse is
 * echoed with a hint and leaves the scene untouched.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: builds the scene, then reads lines of "FRAMES HORIZONTAL VERTICAL" from standard
/// input, holds those arrow-key axes (-1..1) for that many frames of 1/60 s and prints one status
/// line of what the screen would show.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Scene scene = Scene.build();
		string line;
		while ((line = Console.ReadLine()) != null) {
			// A null separator list with RemoveEmptyEntries splits on any run of whitespace, so "
			// 60   1 0 " gives three words.
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			int frames;
			float horizontal, vertical;
			// Zero frames passes the check and prints the status without stepping. The invariant
			// culture makes "0.5" parse the same on any locale.
			if (words.Length != 3 || !int.TryParse(words[0], out frames) || frames < 0
				|| !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out horizontal)
				|| !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out vertical)) {
				Console.WriteLine("skipped \"" + line + "\": want FRAMES HORIZONTAL VERTICAL");
				continue;
			}
			// Out-of-range axes are pulled back into -1..1, so an input of 2 is held as 1 and -3
			// as -1.
			scene.step(frames, Mathf.Clamp(horizontal, -1, 1), Mathf.Clamp(vertical, -1, 1));
			Console.WriteLine(status(scene));
		}
	}

	static string status(Scene s)
	{
		Globals g = s.globals;
		int treesUp = 0, hitched = 0, joints = 0;
		foreach (MagicTree tree in s.trees)
			if (tree.transform.position.y + tree.transform.localScale.y / 2 > 0) treesUp++;
		foreach (Glowbug bug in s.bugs)
			if (bug.getHitched()) hitched++;
		foreach (GameObject cube in GameObject.FindGameObjectsWithTag("sticky"))
			if (cube.GetComponent(typeof(FixedJoint))) joints++;
		Vector3 p = s.player.transform.position, m = s.guardian.transform.position, c = s.glowManager.getCheckpoint();
		return string.Format(CultureInfo.InvariantCulture,
			"t={0:F2}s state={1} complete={2:F3} progress={3:F3} title={4}"
			+ " | player x={5:F1} z={6:F1} heading={7:F0}"
			+ " | guardian x={8:F1} z={9:F1} protective={10} banished={11}"
			+ " | rabbit banished={12} scared={13} | trees up={14} fog end={15:F1} stars={16:F1}"
			+ " | volume safe={17:F2} lost={18:F2} day={19:F2} night={20:F2}"
			+ " | glowbugs hitched={21} checkpoint x={22:F1} z={23:F1} streak={24} | sticky joints={25}",
			Time.time, g.worldState, g.stateComplete, g.totalProgress, yes(g.atTitle && g.totalProgress == 0),
			p.x, p.z, s.player.transform.eulerAngles.y,
			m.x, m.z, yes(s.mother.isProtective), yes(s.mother.isBanished),
			yes(s.rabbit.isBanished), yes(s.rabbit.isScared), treesUp, RenderSettings.fogEndDistance,
			s.stars.particleEmitter.maxEmission,
			g.safeMusic.volume, g.lostMusic.volume, g.dayAnimals.volume, g.nightAnimals.volume,
			hitched, c.x, c.z, g.fireFlyStreak, joints);
	}

	static string yes(bool b)
	{
		return b ? "yes" : "no";
	}
}
