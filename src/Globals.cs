/*
 * Runs a three-state day cycle. State 0 waits near the guardian, with a title screen on the first
 * run; state 1 counts the distance the player walks; state 2 counts toward sunrise once the
 * guardian turns protective, then wraps back to 0. Each frame updateState sets worldState and
 * stateComplete first. Update then derives totalProgress from them, and the lighting, sound,
 * camera and title updates read that shared state. Lighting blends between three keyframe tables
 * filled at start. Other components read getters, the fire-fly streak counter and the centroid of
 * hitched bugs from here.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Globals : MonoBehaviour
{
	public GameObject player;

	public GameObject guardian;

	public GameObject lure;

	public GameObject sun;

	public GameObject spots;

	public GameObject leaves;

	public GameObject stars;

	public Camera mainCamera;

	public AudioSource safeMusic;

	public AudioSource lostMusic;

	public AudioSource dayAnimals;

	public AudioSource nightAnimals;

	/// <summary>
	/// 0 is the start near the guardian, 1 is walking and 2 is night; after 2 it cycles back to 0.
	/// </summary>
	public int worldState;

	/// <summary>
	/// Fraction of the current state done. It runs from 0 and is just over 1 on the frame the state
	/// advances.
	/// </summary>
	public float stateComplete;

	public float totalProgress;

	public float timeInCurrentState;

	/// <summary>
	/// Scratch value whose meaning depends on worldState: walked distance in state 1 and the
	/// sunrise timer in state 2.
	/// </summary>
	public float tempFloat;

	public bool atTitle;

	public bool SoundOn = true;

	public bool AmbientOn = true;

	public bool BehaviorOn = true;

	public bool CameraOn = true;

	public bool TitlesOn = true;

	public bool LevelProgressionOn = true;

	public int fireFlyStreak;

	public float LFR = 0.5f;

	/// <summary>
	/// Flat distance from the guardian that completes state 0.
	/// </summary>
	private float unsafeDistanceFromGuardian = 250.0f;

	/// <summary>
	/// Distance, summed from the player's speed, that state 1 needs before night.
	/// </summary>
	private float distanceToWalkBeforeNightfall = 750.0f;

	private float sunriseDuration = 60.0f;

	private bool firstRun = true;

	private bool isAdvancing = true;

	/// <summary>
	/// Keyframe tables indexed by worldState 0 to 2; blendLighting interpolates between two of
	/// their entries.
	/// </summary>
	private HSBColor[] fogColorArray = new HSBColor[3];

	private HSBColor[] ambientLightColorArray = new HSBColor[3];

	private HSBColor[] leavesColorArray = new HSBColor[3];

	private float[] leavesIntensityArray = new float[3];

	private float[] leavesShadowStrengthArray = new float[3];

	private HSBColor[] sunColorArray = new HSBColor[3];

	private float[] sunIntensityArray = new float[3];

	private float[] sunShadowStrengthArray = new float[3];

	private HSBColor[] spotsColorArray = new HSBColor[3];

	private float[] spotsIntensityArray = new float[3];

	private float[] spotsCookieSizeArray = new float[3];

	private float[] spotsShadowStrengthArray = new float[3];

	public void Start()
	{
		initLightingArray();
		// Turns off collisions between layers 9 and 10, and within layer 8, for the whole scene.
		Physics.IgnoreLayerCollision(9, 10, true);
		Physics.IgnoreLayerCollision(8, 8, true);
		worldState = 0;
		stateComplete = 0;
		timeInCurrentState = 0;
	}

	public bool isObjectOnCamera(GameObject obj)
	{
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(mainCamera);
		return GeometryUtility.TestPlanesAABB(planes, obj.collider.bounds);
	}

	public void Update()
	{
		// The state must update first so the progress value and all presentation below use this
		// frame's values.
		updateState();

		if (worldState < 2) {
			// Progress rises over states 0 and 1: worldState 1 with stateComplete 0.4 gives (1 +
			// 0.4) / 2 = 0.7. In state 2 it falls from 1 back toward 0.
			totalProgress = (worldState + stateComplete) / 2f;
			isAdvancing = true;
		} else {
			totalProgress = 1.0f - stateComplete;
			isAdvancing = false;
		}

		if (AmbientOn) {
			updateAmbient();
		}

		if (SoundOn) {
			updateSound();
		}

		if (CameraOn) {
			updateCamera();
		}

		if (TitlesOn) {
			updateTitles();
		}
	}

	public void updateState()
	{
		if (!LevelProgressionOn) {
			return; //manual debug for permanent at-start-state
		}
		timeInCurrentState += Time.deltaTime;
		Vector3 difference = new Vector3();
		float distance;

		if (worldState == 0) { //at start
			// The streak is cleared every frame in state 0, so it can only build up in states 1
			// and 2.
			if (fireFlyStreak > 0) {
				fireFlyStreak = 0; //RESET
			}

			if (firstRun) { //begin in atTitle for title screen
				firstRun = false;
				atTitle = true;
			}

			if (atTitle) {
				// While the title is up, a new 10-second protective coroutine starts whenever the
				// guardian is not already protective.
				if (!((MagicMother)guardian.GetComponent(typeof(MagicMother))).getProtective()) {
					((MagicMother)guardian.GetComponent(typeof(MagicMother))).StartCoroutine_Auto( ((MagicMother)guardian.GetComponent(typeof(MagicMother))).beProtectiveFor(10.0f) );
				}

				// Any horizontal or vertical input leaves the title, unless opposite axes sum to
				// exactly zero.
				float axis = Input.GetAxis("Horizontal") + Input.GetAxis("Vertical");

				if (axis != 0) {
					atTitle = false;
				}
			} else {
				difference = guardian.transform.position - player.transform.position;
				difference.y = 0; //x & z are only concerns for distance

				distance = difference.magnitude;

				// For example, 125 units away gives 0.5, and passing 250 advances to state 1.
				stateComplete = distance / unsafeDistanceFromGuardian;

				if (stateComplete > 1.0f) {
					// The state checks are not chained with else, so the new state also runs its
					// own block in this same frame.
					worldState = 1; //advance state
					stateComplete = 0;
					tempFloat = 0;
					timeInCurrentState = 0;
				}
			}
		}

		if (worldState == 1) { //walk state
			// Counts distance from the player's speed rather than displacement, so walking in
			// circles still brings night closer.
			tempFloat += player.rigidbody.velocity.magnitude * Time.deltaTime;

			stateComplete = tempFloat / distanceToWalkBeforeNightfall;
			if (stateComplete > 1.0f) {
				worldState = 2;
				tempFloat = 0;
				stateComplete = 0;
				timeInCurrentState = 0;
			}
		}

		if (worldState == 2) { //night state
			// tempFloat doubles as a started flag. It stays 0 until the guardian is protective,
			// then starts at 1 and grows with time, so sunrise ends about 59 seconds later. Once
			// started, it keeps counting even if protection stops.
			if (((MagicMother)guardian.GetComponent(typeof(MagicMother))).getProtective() && tempFloat == 0) {
				tempFloat = 1.0f;
			}

			if (tempFloat > 0) {
				tempFloat += Time.deltaTime;
			}
			stateComplete = tempFloat / sunriseDuration;
			if (stateComplete > 1.0f) {
				worldState = 0; //advance state
				tempFloat = 0;
				stateComplete = 0;
				timeInCurrentState = 0;
			}
		}
	}

	public void updateCamera()
	{
		// Mode 2 is used on the title and during state 2 once sunrise counting has begun. Before
		// that, state 2 progress is exactly 1, so mode 1 stays in use.
		if (atTitle || (!isAdvancing && !(totalProgress >= 1.0f))) {
			((PlayerCamera)mainCamera.GetComponent(typeof(PlayerCamera))).updateWithState(2);
		} else ((PlayerCamera)mainCamera.GetComponent(typeof(PlayerCamera))).updateWithState(1);
	}

	public void updateTitles()
	{
		// The title graphics show only on the title with zero progress. Both objects are looked up
		// by name on every frame.
		if (atTitle && totalProgress == 0) {
			GameObject.Find("ArrowKeys").guiTexture.enabled = true;
			GameObject.Find("GameTitle").guiTexture.enabled = true;
		} else {
			GameObject.Find("ArrowKeys").guiTexture.enabled = false;
			GameObject.Find("GameTitle").guiTexture.enabled = false;
		}
	}

	public void updateAmbient()
	{
		if (worldState < 2) {
			// States 0 and 1 blend toward the next keyframe, while state 2 blends back to keyframe
			// 0, matching the wrap to state 0.
			blendLighting(worldState, worldState + 1, stateComplete);
		} else blendLighting(worldState, 0, stateComplete);
		// Fog closes in as progress rises: at progress 0 it starts at 50 and ends at 125; at
		// progress 1 it starts at 40 and ends at 60.
		RenderSettings.fogStartDistance = 50 - (totalProgress * 10.0f);

		RenderSettings.fogEndDistance = 125 - (Mathf.Pow(
		  totalProgress, 0.6f) * 65.0f);

		if (totalProgress < 1) {
			// Stars appear only above 0.75 progress; for example, 0.875 gives an emission of 25.
			// At full progress the emission instead climbs by 5 per second, up to 300.
			stars.particleEmitter.maxEmission = 50.0f * Mathf.Max(0, (totalProgress - 0.75f) / 0.25f);
		}
		else if (stars.particleEmitter.maxEmission < 300.0f) {
			stars.particleEmitter.maxEmission = stars.particleEmitter.maxEmission + Time.deltaTime * 5;
		}
	}

	public void updateSound()
	{
		if (worldState == 0) { //valid safe state
			// The day animals restart silent and fade to 0.6 over 20 seconds.
			if (!dayAnimals.isPlaying) { //fade-in sound
				dayAnimals.volume = 0;
				dayAnimals.Play();
				StartCoroutine_Auto( fadeAudioTo(dayAnimals, .6f, 20) );
			}

			// Safe music restarts only when it has stopped and the guardian is not protective.
			// While it plays, its volume eases toward 0.2 plus stateComplete, so it swells as the
			// player moves away.
			if (!safeMusic.isPlaying && !((MagicMother)guardian.GetComponent(typeof(MagicMother))).getProtective()) {
				safeMusic.time = 0;
				safeMusic.volume = 0.2f;
				safeMusic.Play();
			} else if (safeMusic.isPlaying) {
				safeMusic.volume = Mathf.Lerp(safeMusic.volume, 0.2f + stateComplete, 0.1f);
			}
		}

		if (worldState == 1) { //stopped playing music, prepping ambience
			// A 30-second fade-out starts only on a frame where the volume equals exactly 1.0.
			if (safeMusic.volume == 1.0f) { //initial fade-out
				StartCoroutine_Auto( fadeAudioTo(safeMusic, 0, 30) );
			}

			if (safeMusic.volume < 0.05f && safeMusic.isPlaying) { //stop when faded out
				safeMusic.Stop();
			}

			// Lost music starts once safe music has stopped, fading in to full volume over 30
			// seconds.
			if (!safeMusic.isPlaying && !lostMusic.isPlaying) { //play lost music first time
				lostMusic.volume = 0;
				lostMusic.time = 0;
				lostMusic.Play();
				StartCoroutine_Auto( fadeAudioTo(lostMusic, 1f, 30) );
			}

			// tempFloat is also the walked distance in updateState, so the walked distance resets
			// to zero whenever lost music is not playing.
			if (!lostMusic.isPlaying) tempFloat = 0;

			if (!nightAnimals.isPlaying) { //move from day animals
				nightAnimals.volume = 0;
				nightAnimals.Play();
			} else {
				// Cubic crossfade: at stateComplete 0.5, each source plays at 0.125 × 0.6 = 0.075.
				dayAnimals.volume = (Mathf.Pow( 1.0f-stateComplete , 3 )*0.6f);
				nightAnimals.volume = (Mathf.Pow( stateComplete , 3 )*0.6f);
			}

			if (dayAnimals.volume < 0.05f) dayAnimals.Stop();
		}

		if (worldState == 2) { //prepping return to safety
			// Fades the lost music over half the sunrise, once sunrise counting has begun and the
			// volume is exactly 1.0.
			if (lostMusic.volume == 1.0f && !(stateComplete <= 0)) { //wait to start
				StartCoroutine_Auto( fadeAudioTo(lostMusic, 0, sunriseDuration/2.0f) );
			}

			if (lostMusic.volume < 0.05f && lostMusic.isPlaying) { //stop playing after it gets quiet
				lostMusic.Stop();
			}

			if (!dayAnimals.isPlaying) { //move from nightAnimals
				dayAnimals.volume = 0;
				dayAnimals.Play();
			} else {
				// Same cubic crossfade as the walk state, in the opposite direction.
				nightAnimals.volume = (Mathf.Pow( 1.0f-stateComplete , 3 )*0.6f);
				dayAnimals.volume = (Mathf.Pow( stateComplete , 3 )*0.6f);
			}

			if (nightAnimals.volume < 0.05f) nightAnimals.Stop();
		}
	}

	//Fades the source to target volume over 'time' seconds
	public IEnumerator fadeAudioTo(AudioSource source, float level, float time)
	{
		// Each frame lerps from the starting volume toward level. On the first frame past 'time',
		// t / time exceeds 1 and Mathf.Lerp clamps, so the fade lands exactly on level. Nothing
		// stops an earlier fade on the same source, so overlapping fades both write the volume.
		float t = 0;
		float originalVolume = source.volume;
		while (t <= time)
		{
			t += Time.deltaTime;
			source.volume = Mathf.Lerp(originalVolume, level, t / time);
			yield return null;
		}
	}

	/// <summary>
	/// Fills keyframe 0 (dawn), 1 (dusk) and 2 (night). Hue is given as a fraction of 360, and
	/// saturation and brightness as fractions of 255. This must run before the first blendLighting
	/// call, which Start ensures.
	/// </summary>
	public void initLightingArray()
	{
		// starts dawn
		// fog
		fogColorArray[0] = new HSBColor(3/360f, 24/255f, 234/255f, 1f);
		//ambientLightArray
		ambientLightColorArray[0] = new HSBColor(80/360f, 153/255f, 45/255f, 1f);
		//leaves
		leavesColorArray[0] = new HSBColor(62/360f, 35/255f, 249/255f, 1f);
		leavesIntensityArray[0] = 0.4f;
		leavesShadowStrengthArray[0] = 0.75f;
		//suns
		sunColorArray[0] = new HSBColor(60/360f, 81/255f, 253/255f, 1f);
		sunIntensityArray[0] = 0.15f;
		sunShadowStrengthArray[0] = 0.0f;
		//spotlights
		spotsColorArray[0] = new HSBColor(60/360f, 34/255f, 252/255f, 1f);
		spotsIntensityArray[0] = 0.9f;
		spotsShadowStrengthArray[0] = 0.75f;

		// starts dusk
		// fog
		fogColorArray[1] = new HSBColor(218/360f, 64/255f, 100/255f, 1f);
		//ambientLightArray
		ambientLightColorArray[1] = new HSBColor(152/360f, 1f, 21/255f, 1f);
		//leaves
		leavesColorArray[1] = new HSBColor(86/360f, 162/255f, 178/255f, 1f);
		leavesIntensityArray[1] = 0.2f;
		leavesShadowStrengthArray[1] = 0.5f;
		//suns
		sunColorArray[1] = new HSBColor(257/360f, 234/255f, 53/255f, 1f);
		sunIntensityArray[1] = 0.4f;
		sunShadowStrengthArray[1] = 0.0f;
		//spotlights
		spotsColorArray[1] = new HSBColor(68/360f, 129/255f, 214/255f, 1f);
		spotsIntensityArray[1] = 0.5f;
		spotsShadowStrengthArray[1] = 0.5f;

		// starts night
		// fog
		fogColorArray[2] = new HSBColor(246/360f, 97/255f, 21/255f, 1f);
		//ambientLightArray
		ambientLightColorArray[2] = new HSBColor(251/360f, 69/255f, 10/255f, 1f);
		//leaves
		leavesColorArray[2] = new HSBColor(242/360f, 42/255f, 209/255f, 1f);
		leavesIntensityArray[2] = 0.05f;
		leavesShadowStrengthArray[2] = 0.0f;
		//suns
		sunColorArray[2] = new HSBColor(265/360f, 225/255f, 82/255f, 1f);
		sunIntensityArray[2] = 0.1f;
		sunShadowStrengthArray[2] = 0.0f;
		//spotlights
		spotsColorArray[2] = new HSBColor(248/360f, 95/255f, 204/255f, 1f);
		spotsIntensityArray[2] = 0.3f;
		spotsShadowStrengthArray[2] = 0.3f;
	}

	/// <summary>
	/// An amount of 0 yields keyframe 'from' and 1 yields keyframe 'to', and both indices must lie
	/// from 0 to 2. It sets the fog and ambient colors and the color, intensity and shadow strength
	/// of the leaves, sun and spots lights, so each of those objects needs a Light.
	/// </summary>
	public void blendLighting(int from, int to, float amount)
	{
		RenderSettings.fogColor = (
		 HSBColor.Lerp(fogColorArray[from], 
		  fogColorArray[to], amount)).ToColor();
		RenderSettings.ambientLight = (
		 HSBColor.Lerp(ambientLightColorArray[from], 
		  ambientLightColorArray[to], amount)).ToColor();
		HSBColor blendCol = (
		 HSBColor.Lerp(leavesColorArray[from], 
		  leavesColorArray[to], amount));
		leaves.light.color = blendCol.ToColor();
		leaves.light.intensity = (
		 Mathf.Lerp(leavesIntensityArray[from], 
		  leavesIntensityArray[to], amount));
		leaves.light.shadowStrength = (
		 Mathf.Lerp(leavesShadowStrengthArray[from], 
		  leavesShadowStrengthArray[to], amount));
		blendCol = (HSBColor.Lerp(sunColorArray[from], 
		  sunColorArray[to], amount));
		sun.light.color = blendCol.ToColor();
		sun.light.intensity = (Mathf.Lerp(sunIntensityArray[from], 
		  sunIntensityArray[to], amount));
		sun.light.shadowStrength = (Mathf.Lerp(sunShadowStrengthArray[from], 
		  sunShadowStrengthArray[to], amount));
		blendCol = (HSBColor.Lerp(spotsColorArray[from], 
		  spotsColorArray[to], amount));
		spots.light.color = blendCol.ToColor();
		spots.light.intensity = (Mathf.Lerp(spotsIntensityArray[from], 
		  spotsIntensityArray[to], amount));
		spots.light.shadowStrength = (Mathf.Lerp(spotsShadowStrengthArray[from], 
		  spotsShadowStrengthArray[to], amount));
	}

	public Vector3 getGlowbugCenter()
	{
		// Averages the positions of Bug-tagged objects whose Glowbug reports hitched, so every
		// Bug-tagged object must carry a Glowbug. It returns zero when none are hitched, which
		// BugLight treats as having no target.
		GameObject[] allCubeObjects = GameObject.FindGameObjectsWithTag("Bug");
		Vector3 heldCentroid = Vector3.zero;
		float numberHeld = 0;

		foreach (GameObject cubeObj in allCubeObjects)
		{
			if ((cubeObj.GetComponent(typeof(Glowbug)) as Glowbug).getHitched())
			{
				heldCentroid += cubeObj.transform.position;
				numberHeld++;
			}
		}

		if (numberHeld != 0) return (heldCentroid / numberHeld);
		return Vector3.zero; //no glowbugs held
	}

	public float getTimeInCurrentState()
	{
		return timeInCurrentState;
	}

	public float getTotalProgress()
	{
		return totalProgress;
	}

	public bool getAdvancing()
	{
		return isAdvancing;
	}

	public GameObject getPlayer()
	{
		return player;
	}

	public GameObject getGuardian()
	{
		return guardian;
	}

	public GameObject getLure()
	{
		return lure;
	}

	public float getLFR()
	{
		return LFR;
	}

	public int getFireFlyStreak()
	{
		return fireFlyStreak;
	}

	public void incrementFireFlyStreak()
	{
		// GlowManager calls this each time the player reaches a checkpoint.
		fireFlyStreak++;
	}

	public void resetFireFlyStreak()
	{
		fireFlyStreak = 0;
	}
}
