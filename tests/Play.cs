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
