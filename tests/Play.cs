using UnityEngine;
using Xunit;

// The engine stand-in is one scene for the whole process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	// Past the title, with the mother's first hold let go, as ten seconds of play would leave it.
	public static Scene outOnItsOwn()
	{
		Scene s = Scene.build();
		s.step(1, 0, 1);
		s.mother.isProtective = false;
		return s;
	}

	// A night before the sunrise, the child far from the mother so that she does not guard it.
	public static Scene atNight()
	{
		Scene s = outOnItsOwn();
		s.player.transform.position = new Vector3(-200, 0.5f, 0);
		s.step(31);
		freeze(s, 2, 0);
		s.step(1);
		return s;
	}

	// Holds the day at a state and its progress, as the game would have reached them.
	public static void freeze(Scene s, int worldState, float stateComplete)
	{
		s.globals.LevelProgressionOn = false;
		s.globals.worldState = worldState;
		s.globals.stateComplete = stateComplete;
	}

	public static float flat(Vector3 a, Vector3 b)
	{
		a.y = b.y;
		return Vector3.Distance(a, b);
	}
}
