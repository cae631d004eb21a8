/*
 * Assembles a fresh scene for the game's scripts. It clears the engine and seeds the random
 * numbers, then creates the controller with the globals and glow manager, the player and guardian
 * with nested neck, head and hand objects, the rabbit, the camera, lights and GUI objects, pools
 * of trees, grass and glowbugs, and a sticky cube handed to the spawner. No Start runs during
 * build, since the engine calls each one on the first step, so every field wired here is set
 * before a script reads it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The host's part of a Unity scene: builds, with the engine stand-in, every object that the
/// scripts find or are handed, named and nested as they look them up, and wires the inspector
/// fields. Trees, grass and bugs are placed anywhere: the scripts plant them.
/// </summary>
public class Scene
{
	public GameObject player, guardian, lure, mainCamera, stars, bugLight, cube;
	public Globals globals;
	public GlowManager glowManager;
	public MagicChild child;
	public MagicMother mother;
	public MagicRabbit rabbit;
	public TreeFarm treeFarm;
	public spawner spawner;
	public List<MagicTree> trees = new List<MagicTree>();
	public List<MagicGrass> grass = new List<MagicGrass>();
	public List<Glowbug> bugs = new List<Glowbug>();

	public static Scene build(int seed = 1)
	{
		// This must come first because every new GameObject registers itself with the engine:
		// clearing later would drop objects built here, and without it a second build would leave
		// the earlier scene's objects running.
		Engine.Clear();
		// The seed is set before any script draws a value, so the same seed gives the same run.
		Random.seed = seed;
		Scene s = new Scene();
		// The name matters, because PlayerCamera.Start looks the controller up by
		// "GameController".
		GameObject controller = new GameObject("GameController");
		s.globals = add<Globals>(controller);
		s.glowManager = add<GlowManager>(controller);

		// A centre at y 0.5 with height 1 puts the player's feet on y = 0. The guardian below, 2
		// tall at y 1, stands on the same ground.
		s.player = body("Player", 9, new Vector3(0, 0.5f, -3), new Vector3(0.6f, 1, 0.6f), 2);
		add<Renderer>(s.player);
		s.child = add<MagicChild>(s.player);
		GameObject neck = nest(s.player, "Neck", new Vector3(0, 0.4f, 0));
		add<HeadFocus>(neck);
		add<BobbleHead>(nest(neck, "Head", new Vector3(0, 0.1f, 0)));

		s.guardian = body("Mother", 9, new Vector3(0, 1, 0), new Vector3(1, 2, 1), 2);
		s.mother = add<MagicMother>(s.guardian);
		neck = nest(s.guardian, "Neck", new Vector3(0, 0.4f, 0));
		add<HeadFocus>(neck);
		GameObject head = nest(neck, "Head", new Vector3(0, 0.1f, 0));
		add<BobbleHead>(head);
		add<Renderer>(nest(head, "Face", new Vector3(0, 0, 0.4f)));
		nest(s.guardian, "RightHand", new Vector3(0.7f, 0, 0));
		nest(s.guardian, "LeftHand", new Vector3(-0.7f, 0, 0));

		s.lure = body("Body", 0, new Vector3(0, 0.25f, 30), new Vector3(0.5f, 0.5f, 0.8f), 2);
		// The parent setter keeps the world position, so the body stays at z 30 under its new
		// Rabbit parent.
		s.lure.transform.parent = new GameObject("Rabbit").transform;
		add<Renderer>(s.lure);
		add<AudioSource>(s.lure);
		s.rabbit = add<MagicRabbit>(s.lure);
		add<HeadFocus>(nest(s.lure, "Neck", new Vector3(0, 0.5f, 0.5f)));
		// The pruner has no Rigidbody of its own but moves with the lure's, so the two never meet
		// each other. As a trigger, its overlaps send OnTriggerEnter rather than OnCollisionEnter.
		add<Collider>(nest(s.lure, "Pruner", Vector3.zero)).isTrigger = true;

		s.mainCamera = new GameObject("Main Camera");
		s.mainCamera.transform.position = new Vector3(0, 12, -30);
		add<Camera>(s.mainCamera);
		add<PlayerCamera>(s.mainCamera);
		GameObject sun = new GameObject("Sun"), spots = new GameObject("Spots"), leaves = new GameObject("Leaves");
		add<Light>(sun);
		add<Light>(spots);
		add<Light>(leaves);
		s.stars = new GameObject("Stars");
		add<ParticleEmitter>(s.stars);
		add<GUITexture>(new GameObject("ArrowKeys"));
		add<GUITexture>(new GameObject("GameTitle"));

		Globals g = s.globals;
		g.player = s.player;
		g.guardian = s.guardian;
		g.lure = s.lure;
		g.sun = sun;
		g.spots = spots;
		g.leaves = leaves;
		g.stars = s.stars;
		g.mainCamera = (Camera)s.mainCamera.GetComponent(typeof(Camera));
		g.safeMusic = add<AudioSource>(controller);
		g.lostMusic = add<AudioSource>(controller);
		g.dayAnimals = add<AudioSource>(controller);
		g.nightAnimals = add<AudioSource>(controller);

		s.treeFarm = add<TreeFarm>(new GameObject("TreeManager"));
		// Trees start far off at y -100 and z 1000, so none counts as up in the status until a
		// script moves it.
		for (int i = 0; i < 40; i++) {
			GameObject tree = new GameObject("Tree");
			tree.layer = 8;
			tree.transform.position = new Vector3(0, -100, 1000);
			add<Collider>(tree);
			add<Renderer>(tree);
			s.trees.Add(add<MagicTree>(tree));
		}
		for (int i = 0; i < 8; i++) {
			GameObject tuft = new GameObject("Grass");
			tuft.transform.position = new Vector3(0, -100, 100);
			add<Renderer>(tuft);
			s.grass.Add(add<MagicGrass>(tuft));
		}
		for (int i = 0; i < 6; i++) {
			// x runs from -15 to 15 in steps of 6 (i = 0 gives -15, i = 5 gives 15), all at z 60
			// and 2 above ground.
			GameObject bug = body("Glowbug", 10, new Vector3(i * 6 - 15, 2, 60), new Vector3(0.2f, 0.2f, 0.2f), 1);
			bug.tag = "Bug";
			add<Renderer>(bug);
			Glowbug glowbug = add<Glowbug>(bug);
			glowbug.Manager = s.glowManager;
			s.bugs.Add(glowbug);
		}
		s.bugLight = new GameObject("BugLight");
		add<Light>(s.bugLight);
		add<BugLight>(s.bugLight);

		// The cube sits far below the play area at y -500 with no drag. The status counts
		// FixedJoints on it as on any other object tagged sticky.
		s.cube = body("Cube", 0, new Vector3(0, -500, 0), new Vector3(1, 1, 1), 0);
		s.cube.tag = "sticky";
		add<sticky>(s.cube);
		s.spawner = add<spawner>(new GameObject("Spawner"));
		s.spawner.thing = s.cube;
		return s;
	}

	// Holds the arrow-key axes for that many frames.
	public void step(int frames, float horizontal = 0, float vertical = 0)
	{
		Engine.SetAxis("Horizontal", horizontal);
		Engine.SetAxis("Vertical", vertical);
		// 60 frames advance Time.time by about one second. Zero frames leave the scene as it was,
		// though the axes are still set for the next step.
		for (int i = 0; i < frames; i++) Engine.Step(1 / 60f);
	}

	/// <summary>
	/// AddComponent builds the component through its parameterless constructor, and MonoBehaviours
	/// are registered with the engine so that they get Start and Update.
	/// </summary>
	static T add<T>(GameObject o) where T : Component
	{
		return (T)o.AddComponent(typeof(T));
	}

	// A moving thing: Rigidbody with the given drag and a collider the size of its scale.
	static GameObject body(string name, int layer, Vector3 position, Vector3 scale, float drag)
	{
		GameObject o = new GameObject(name);
		o.layer = layer;
		o.transform.position = position;
		o.transform.localScale = scale;
		// Drag scales velocity by 1 - drag/60 each frame, so drag 2 keeps about 0.967 of it per
		// frame. The collider added next takes its size from this scale.
		add<Rigidbody>(o).drag = drag;
		add<Collider>(o);
		return o;
	}

	static GameObject nest(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject o = new GameObject(name);
		// The parent is set before the local position, so the position given is relative to the
		// parent. Set the other way round, the parent setter would keep the world origin instead.
		o.transform.parent = parent.transform;
		o.transform.localPosition = localPosition;
		return o;
	}
}
