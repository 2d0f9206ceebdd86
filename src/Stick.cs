/*
 * Drives one on-pitch character: its logical position, facing, stamina, action timing, animator
 * state and the visual extras (shadow, control ring, arrow, special-character particles).
 * Assigning `role` builds the model through SetRole, so team, KI and the GameProfile selections
 * must already be set at that point. After that, Update clamps and applies `pos3d` and turns the
 * model, FixedUpdate advances the timers and runs Anim, and LateUpdate draws the sprites. The do*
 * methods start an action by zeroing every action counter, setting one counter and requesting an
 * animator state. Anim then advances whichever counter comes first in its fixed priority chain
 * until that action hands back to doStand.
 */
using UnityEngine;

public class Stick : MonoBehaviour {

	// Assembling
	[Header("Assembling")]
	public Transform visualParts;
	public Transform shadow1;
	public Transform control;
	public Transform arrow;

	/// <summary>
	/// SetRole assigns all three particle systems together, either all instantiated or all null, so
	/// the rest of the class tests only the left run particle or the kick particle before using the
	/// others.
	/// </summary>
	private ParticleSystem specialCharacterRunParticleL = null;
	private ParticleSystem specialCharacterRunParticleR = null;
	private ParticleSystem specialCharacterKickParticle = null;

	/// <summary>
	/// True exactly when SetRole found both a run and a kick particle prefab for the chosen
	/// character definition.
	/// </summary>
	public bool isSpecialCharacter { get { return specialCharacterKickParticle != null; } }

	protected SpriteRenderer spriteRendererArrow;
	protected SpriteRenderer spriteRendererControl;
	protected Animator animator;
	protected SkinnedMeshRenderer skinnedMeshRenderer;

	[HideInInspector] public GameEngineAnimatedCharacter animatedCharacter;

	/// <summary>
	/// GetHash hashes the member name, so animator states and triggers must carry exactly these
	/// names. ResetTriggers walks only the values strictly between None and End (Stand through
	/// ChearJump). The negative block is driven through CrossFade or Play, or, for the stand-up,
	/// Header and FallRueck cases, through a trigger plus an immediate Play.
	/// </summary>
	public enum AnimationState 
	{
		Unknown = -999, 
		Faint,
		Dancing,
		Dancing1,
		Dancing2,
		Dancing3,
		Emotion,
		Emotion1,
		Emotion2,
		Emotion3,
		Emotion4,
		Emotion5,
		Emotion6,
		Emotion7,
		Emotion8,
		Emotion9,
		Emotion10,
		Emotion11,
		Emotion12,

		StandUpBack = -980,
		StandUpFront = -979,
		RefWhistle = -978,
		RefShowCard = -977,

		None = 0,
		Stand,
		Run,
		JogBackward,
		Walk,
		Kick,
		Header,
		FallRueck,
		ThrowIn,
		Tackle,
		Stumble,
		BodyBlock,
		Slide,
		ChearJump,
		End,
	}
	/// <summary>
	/// Last state requested through SetAnimationState, used to skip repeated requests. Callers that
	/// need a retrigger reset it to None first. Awake starts it at Unknown so the first request
	/// always goes through.
	/// </summary>
	public AnimationState animationState;
	/// <summary>
	/// Value mirrored to other clients. doFaint sets it to Faint directly, because fainting
	/// switches to the ragdoll instead of going through SetAnimationState.
	/// </summary>
	public AnimationState animationStateSendOnline;
	/// <summary>
	/// Fixed step that CalcFactorWithDeltaTime counts per frame to scale per-step decay factors.
	/// </summary>
	private const float oneSixtieth = 1f / 60f;
	/// <summary>
	/// Indexed by the `dance` counter. Slot 0 is a placeholder, so dance types 1 to 3 map directly
	/// to Dancing1 to Dancing3.
	/// </summary>
	AnimationState[] danceAnims = {AnimationState.None, AnimationState.Dancing1, AnimationState.Dancing2, AnimationState.Dancing3} ;
	/// <summary>
	/// Indexed by the `emotion` counter. Slot 0 is a placeholder, so doEmotion picks from 1 to 12.
	/// </summary>
	AnimationState[] emotionAnims = {AnimationState.None, AnimationState.Emotion1, AnimationState.Emotion2, AnimationState.Emotion3,
							AnimationState.Emotion4, AnimationState.Emotion5, AnimationState.Emotion6, AnimationState.Emotion7,
							AnimationState.Emotion8, AnimationState.Emotion9, AnimationState.Emotion10, AnimationState.Emotion11, AnimationState.Emotion12};

	// Configuration
	[Header("Configuration")]
	public PlayerDefinition playerDefinition;
	public CharacterDefinition characterDefinition;

	Game.Role _role;
	/// <summary>
	/// Setting the role rebuilds the whole character through SetRole: a new model, avatar,
	/// materials and particles on every assignment.
	/// </summary>
	public Game.Role role
	{
		get
		{
			return _role;
		}

		set
		{
			_role = value;
			SetRole();
		}
	}

	/// <summary>
	/// Used by SetRole as the match-result index, and as the player index directly for Team1 or
	/// minus 11 for Team2. It is also compared against the game's hasBall, hadBall, passTarget and
	/// closeUpStick values.
	/// </summary>
	public int KI;
	public Game.Team team;
	public string playerName;
	public int stat_goals = 0;
	public int stat_shots = 0;
	public int stat_cards = 0;
	/// <summary>
	/// Saved by OnPlayback on entering playback and restored on leaving it.
	/// </summary>
	[HideInInspector] public bool playbackAnimatorWasEnabled = true;
	[HideInInspector] public bool playbackWasRagdoll = false;

	public float speedAttribute;
	public float defendingAttribute;
	public float passingAttribute;
	public float shootingAttribute;
	public float goaltendingAttribute;
	/// <summary>
	/// Sets both sprint drain and sprint refill in Player: a higher value drains sprint more slowly
	/// and also refills it more slowly.
	/// </summary>
	public float staminaAttribute;
	/// <summary>
	/// Added only to the sprint drain rate in Player, never to the refill rate.
	/// </summary>
	public float staminaSpeedCorrection;
	public float fallrueckAttribute;

	public bool active = false;
	public bool isWoman = false;
	public bool dontRun;
	public bool dontMove;
	public bool dontWalk;
	public bool backwards;
	public bool rotationFixed;

	// Position + Movement
	public Vector3 basePos, pos3d, runTo, posShadow;

	// Rotation
	public float rot3d, rot3dnow, rot3dspeed;
	/// <summary>
	/// Planar unit direction: x maps to world x and y maps to world z.
	/// </summary>
	public Vector2 runDir;

	// Moving stats
	public float curSpeed;
	public float interceptCnt;
	// Defending
	public float defend;
	// Sprint
	public float sprint;
	public bool isSprinting;
	// Running stats
	public int run;
	// falling stats
	public int faint;
	public int standup;
	public int chearJump;
	public int dance;
	public int waitMs;
	// action stats
	public int trip;
	public int goaljump;
	public int pass;
	public int kick;
	public int throwin;
	public int slide;
	public int receive;
	public int jump;
	public int chear;
	public bool holdingBall;
	public int emotion;
	public int referee;
	/// <summary>
	/// Seconds since the last resetStats, advanced only in FixedUpdate. Every phase boundary in
	/// Anim is measured against it.
	/// </summary>
	public float timer;
	public float timerEvalRun;
	public float timerEvalSprint;
	public float timerDribble;
	public float life;
	public float goaljumpHeight;
	public float distanceToBall;
	public float distanceToBallPrev;
	public bool doDribbleKick;
	public bool switchedFromPhysicToRagdoll;

	// playback
	public bool poseMode;

	public bool isSelectable;

	private Global global;
	private Ball ball;
	Game game;

	public string gizmo;

	Vector3 scaleArrow;
	Joypad joypad;

	/// <summary>
	/// When nonzero, Position follows the Rigidbody instead of writing pos3d into the transform.
	/// </summary>
	int colliding = 0;
	/// <summary>
	/// Recomputed at the start of every Anim call. Several branches add half of it to pos3d.y each
	/// step so the model eases back onto the ground.
	/// </summary>
	float correctionY;

	Shader origShader;

	// Audio
	[Header("Audio Clips")]
	public AudioClip audioClipGrunt1, audioClipGrunt2, audioClipGrunt3, audioClipPain, audioClipGrunt1girl, audioClipGrunt2girl, audioClipGrunt3girl, audioClipPaingirl;

	// Use this for initialization
	void Awake () {
		// Awake defaults these attributes; speedAttribute is not set here. The state starts as
		// Unknown so the first SetAnimationState call is not skipped as a repeat.
		this.animator = GetComponent<Animator>();
		animationState = AnimationState.Unknown;
		spriteRendererArrow = arrow.GetComponent<SpriteRenderer> ();
		spriteRendererControl = control.GetComponent<SpriteRenderer> ();

		global = Global.global;
		game = global.game;

		defendingAttribute = 0.75f;
		passingAttribute = 0.75f;
		shootingAttribute = 0.75f;
		goaltendingAttribute = 0.75f;
		staminaAttribute = 0.5f;
		fallrueckAttribute = 0.5f;
	}

	// Use this for initialization
	void Start ()
	{
		// Cached base scale of the arrow, which DrawShadowsArrows shrinks or stretches each frame.
		scaleArrow = this.arrow.transform.localScale;

		// Start runs after every Awake, so the ball and joypad can be fetched from the game object
		// here.
		this.ball = this.global.game.ball.GetComponent<Ball>();
		this.joypad = this.game.joypad;

		sprint = 1f;
	}

	/// <summary>
	/// Covers both faint phases: the thrown ragdoll and lying on the ground.
	/// </summary>
	public bool isPhysics()
	{
		return faint != 0;
	}

	public bool IsConcentrated()
	{
		return game.isGameRunningCached || game.penalty != 0;
	}

	// Update is called once per physics timestep
	public void FixedUpdate()
	{
		// In global playback nothing is simulated. In synced playback only the referee and
		// fainting characters keep simulating. Timers advance only below this point, so skipped
		// characters also freeze their action timing.
		if (Game.playbackModeActive || (game.syncPlaybackModeActive && role != Game.Role.Referee && faint == 0))
		{
			return;
		}

		if (poseMode)
		{
			return;
		}

		// The timers advance before Anim, so Anim compares phase boundaries against this step's
		// time.
		timer += Game.deltaTime;
		timerEvalRun += Game.deltaTime;
		timerEvalSprint += Game.deltaTime;
		life += Game.deltaTime;
		Anim();
	}

	/// <summary>
	/// The order matters: Player clamps pos3d and runTo, Position writes the transform from them,
	/// and turning is done only for visible characters.
	/// </summary>
	public void Update () {
		if (Game.playbackModeActive)
		{
			return;
		}

		if (poseMode)
		{
			return;
		}

		// Perform stuff per cam
		Vector3 screenPos = game.mainCamera.WorldToScreenPoint(transform.position);
		// Visible means: the main camera is off, or this is the close-up character, or the screen
		// x lies within 5% outside either edge (for a 1920-pixel screen, between -96 and 2016). It
		// also counts when the ball is past 27 on x and the character is above the screen bottom,
		// or when a keeper stands on the ball's half.
		bool isEnabledVisual = (!game.mainCamera.enabled || KI == game.closeUpStick || (screenPos.x > -Screen.width * 0.05f && screenPos.x < Screen.width * 1.05f) ||
			(Mathf.Abs(ball.x) > 27f && screenPos.y > 0f) ||
			(this.role == Game.Role.Goal && Mathf.Sign(ball.x) == Mathf.Sign(pos3d.x)));
		
		bool animatorEnabled = animator.enabled;
		// The animator runs only for visible characters that are not in ragdoll, and only those
		// can be selected.
		this.animator.enabled = !Game.playbackModeActive && !animatedCharacter.isRagdoll && isEnabledVisual;
		this.isSelectable = this.animator.enabled;

		// The animator is rebound only when its enabled state just flipped, so a re-enabled
		// animator starts from freshly bound bones.
		if (animatorEnabled != animator.enabled)
		{
			animator.Rebind();
		}

		// Full skin quality and shadows only during the intro, close-ups and fouls. The else-if
		// check keeps the cheap settings from being reassigned every frame.
		if (game.intro != 0 || game.closeUpStick != -1 || game.foulStick != -1)
		{
			skinnedMeshRenderer.quality = SkinQuality.Auto;
			skinnedMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
		}
		else if (skinnedMeshRenderer.quality != SkinQuality.Bone1)
		{
		 	skinnedMeshRenderer.quality = SkinQuality.Bone1;
			skinnedMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		}

		Player();
		Position();
		if (isEnabledVisual)
		{
			Rotations();
			LookAt();
		}
	}

	public void LateUpdate()
	{
		// Shadows and arrows are drawn for every character before the online turn check can return
		// early.
		this.DrawShadowsArrows();

		if (this.game.isOnline && !game.networkManager.localPlayer.hasTurn)
		{
			return;
		}

		// The kick particle switched on by doKick stays on until the ball bounces, a goal is
		// scored or someone else takes the ball. The ball's trail is then shown again.
		if (specialCharacterKickParticle != null && specialCharacterKickParticle.gameObject.activeSelf)
		{
			if (this.ball.bounce || game.goal != 0 || (game.hasBall != -1 && game.hasBall != KI))
			{
				specialCharacterKickParticle.gameObject.SetActive(false);
				this.ball.hideTrail = false;
			}
		}
	}

	void SetRole()
	{
		// The animator stays off while the model and avatar are swapped, and is re-enabled and
		// rebound at the end.
		this.animator.enabled = false;

		// get team selected
		TeamDefinition teamDefinition = null;
		GameProfile gameProfile = GameProfile.Instance;
		if (team == Game.Team.Team1)
		{
			teamDefinition = gameProfile.selectedTeam1;
		}
		else if (team == Game.Team.Team2)
		{
			teamDefinition = gameProfile.selectedTeam2;
		}

		GameEngineAnimatedCharacter prefabAnimatedCharacter = null;
		float playerSizeFactor = 1f;
		// Locals shadow the fields so that the particle fields are replaced only once, after the
		// model is built.
		ParticleSystem specialCharacterRunParticleL = null;
		ParticleSystem specialCharacterRunParticleR = null;
		ParticleSystem specialCharacterKickParticle = null;

		// player left team setup
		if (team == Game.Team.Team1 && KI < teamDefinition.players.Length)
		{
			this.playerDefinition = teamDefinition.players[KI];

			if (this.playerDefinition != null)
			{
				this.characterDefinition = this.playerDefinition.characterDefinition;
				prefabAnimatedCharacter = this.playerDefinition.characterDefinition.prefabAnimatedCharacter;
				playerSizeFactor = this.playerDefinition.characterSizeFactor;

				// Particles are created only when both a run and a kick prefab exist, which keeps
				// the three references all set or all null.
				if (playerDefinition.characterDefinition.prefabRunParticle != null && playerDefinition.characterDefinition.prefabKickParticle != null)
				{
					specialCharacterRunParticleL = Instantiate(playerDefinition.characterDefinition.prefabRunParticle);
					specialCharacterRunParticleR = Instantiate(playerDefinition.characterDefinition.prefabRunParticle);
					specialCharacterKickParticle = Instantiate(playerDefinition.characterDefinition.prefabKickParticle);
				}

				gameProfile.matchResults.playerResult[KI].playerDefinition = playerDefinition;
				gameProfile.matchResults.playerResult[KI].characterDefinition = playerDefinition.characterDefinition;
			}
		}

		// player right team setup
		else if (team == Game.Team.Team2)
		{
			// Team2 indexes its player list from 11 upward. For example, KI 13 reads player 2,
			// while the match result still uses slot 13.
			int playerIndex = KI - 11;
			if (playerIndex < teamDefinition.players.Length)
			{
				this.playerDefinition = teamDefinition.players[playerIndex];

				if (playerDefinition != null)
				{
					gameProfile.matchResults.playerResult[KI].playerDefinition = playerDefinition;

					// With several local players or online play, Team2 uses the selected
					// characters. Otherwise it uses either a random special character or the
					// player's default definition and default size factor.
					if(gameProfile.players > 1 || game.isOnline)
					{
						this.characterDefinition = playerDefinition.characterDefinition;
						prefabAnimatedCharacter = this.characterDefinition.prefabAnimatedCharacter;
						playerSizeFactor = this.playerDefinition.characterSizeFactor;
						gameProfile.matchResults.playerResult[KI].characterDefinition = playerDefinition.characterDefinition;
					}
					else
					{
						CharacterDefinition definition;

						if (game.useRandomSpecialCharacter[playerIndex])
						{
							definition = this.GetRandomSpecialCharacterDefinition(teamDefinition, playerDefinition);
						}
						else
						{
							definition = playerDefinition.defaultCharacterDefinition;
						}

						this.characterDefinition = definition;
						prefabAnimatedCharacter = characterDefinition.prefabAnimatedCharacter;
						playerSizeFactor = this.playerDefinition.defaultCharacterSizeFactor;

						gameProfile.matchResults.playerResult[KI].characterDefinition = definition;
					}

					// The null check is needed because this path can take the default character
					// definition.
					if (characterDefinition != null && characterDefinition.prefabRunParticle != null && characterDefinition.prefabKickParticle != null)
					{
						specialCharacterRunParticleL = Instantiate(characterDefinition.prefabRunParticle);
						specialCharacterRunParticleR = Instantiate(characterDefinition.prefabRunParticle);
						specialCharacterKickParticle = Instantiate(characterDefinition.prefabKickParticle);
					}
				}
			}
		}

		// default setup
		if (prefabAnimatedCharacter == null)
		{
			if (this.role == Game.Role.Referee)
			{
				prefabAnimatedCharacter = gameProfile.refereeDefinitions[Random.Range(0, gameProfile.refereeDefinitions.Count)];
			}
			else if (this.role ==  Game.Role.Flitzer)
			{
				prefabAnimatedCharacter = gameProfile.flitzerDefinition;
			}
			else if (this.role == Game.Role.Goal)
			{
				prefabAnimatedCharacter = gameProfile.defaultCharacterDefinitionGoal[0].prefabAnimatedCharacter;
			}
			else
			{
				prefabAnimatedCharacter = gameProfile.defaultCharacterDefinitionField[0].prefabAnimatedCharacter;
			}
		}
		
		// sanitize invalid values
		if (playerSizeFactor == 0f)
		{
			playerSizeFactor = 1f;
		}

		// A size factor of zero counts as unset and becomes 1. The model is then scaled 1.45 times
		// larger, so a factor of 1.1 gives a scale of 1.595.
		float sizeFactor = playerSizeFactor * 1.45f;

        this.animatedCharacter = prefabAnimatedCharacter.InstantiateCharacter(transform, null, transform.position, transform.rotation, GetComponent<Animator>());

		animatedCharacter.transform.localScale = new Vector3(sizeFactor, sizeFactor, sizeFactor);
	
		// Walks every child, including the new model. Each child moves to this object's layer, and
		// any object parented under a transform whose name matches the prefab's foot, hand or head
		// bone is deactivated. The match is by name only. The last SkinnedMeshRenderer found
		// becomes the cached renderer.
		Transform[] transforms = this.gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform transform in transforms)
		{
			transform.gameObject.layer = this.gameObject.layer;

			// disable parent objects
			if (transform.parent != null)
			{
				if (transform.parent.name == prefabAnimatedCharacter.transformLeftFoot.name ||
					transform.parent.name == prefabAnimatedCharacter.transformRightFoot.name ||
					transform.parent.name == prefabAnimatedCharacter.transformLeftHand.name ||
					transform.parent.name == prefabAnimatedCharacter.transformRightHand.name ||
					transform.parent.name == prefabAnimatedCharacter.bodyHead.transform.name)
				{
					transform.gameObject.SetActive(false);
				}
			}

			MeshRenderer meshRenderer = transform.GetComponent<MeshRenderer>(); 
			if (meshRenderer != null)
			{
				meshRenderer.receiveShadows = false;
			}

			SkinnedMeshRenderer skinnedMeshRenderer = transform.GetComponent<SkinnedMeshRenderer>();
			if (skinnedMeshRenderer != null)
			{
				// save a reference for character material changes and so on
				this.skinnedMeshRenderer = skinnedMeshRenderer;

				// disable shadow receive
				skinnedMeshRenderer.receiveShadows = false;

				// Set player material
				if (role != Game.Role.Goal)
				{
					if (team == Game.Team.Team1)
					{
						skinnedMeshRenderer.material = gameProfile.selectedTeam1.selectedMaterialTeam1;
					}
					else if (team == Game.Team.Team2)
					{
						skinnedMeshRenderer.material = gameProfile.selectedTeam2.selectedMaterialTeam2;
					}
				}
			}
		}

		animator.avatar = animatedCharacter.avatar;

		// enable player
		this.animator.enabled = true;
		animator.Rebind();
		
		// Load team information
		if (teamDefinition)
		{
			this.isWoman = teamDefinition.isWoman;
		}

		// Set particle parents to visualParts
		this.specialCharacterRunParticleL = specialCharacterRunParticleL;
		this.specialCharacterRunParticleR = specialCharacterRunParticleR;
		this.specialCharacterKickParticle = specialCharacterKickParticle;

		// Run particles start stopped and cleared, and the kick particle object stays inactive
		// until doKick turns it on.
		if (specialCharacterRunParticleL != null)
		{
			specialCharacterRunParticleL.transform.parent = visualParts;
			specialCharacterRunParticleL.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
			specialCharacterRunParticleR.transform.parent = visualParts;
			specialCharacterRunParticleR.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
			specialCharacterKickParticle.transform.parent = visualParts;
			specialCharacterKickParticle.gameObject.SetActive(false);
		}
	}

	public bool IsRunParticleActive()
	{
		return specialCharacterRunParticleL != null && specialCharacterRunParticleL.isEmitting;
	}

	/// <summary>
	/// Playing only when not already emitting avoids restarting the run trails every call. Stopping
	/// uses StopEmitting, so existing particles fade out naturally.
	/// </summary>
	public void ActivateRunParticle(bool active)
	{
		if (specialCharacterRunParticleL == null)
		{
			return;
		}
		
		if (active)
		{
			if (!specialCharacterRunParticleL.isEmitting)
			{
				specialCharacterRunParticleL.Play(true);
				specialCharacterRunParticleR.Play(true);
			}
		}
		else
		{
			specialCharacterRunParticleL.Stop(true, ParticleSystemStopBehavior.StopEmitting);
			specialCharacterRunParticleR.Stop(true, ParticleSystemStopBehavior.StopEmitting);
		}
	}

	public bool IsKickParticleActive()
	{
		return specialCharacterKickParticle != null && specialCharacterKickParticle.gameObject.activeSelf;
	}

	public void ActivateKickParticle(bool active)
	{
		if (specialCharacterKickParticle == null)
		{
			return;
		}

		specialCharacterKickParticle.gameObject.SetActive(active);
	}

	/// <summary>
	/// Picks a special character for a role. Def and Mid share the Midfield pool and the team's
	/// defense rating. Roles not listed keep an empty type.
	/// </summary>
	private CharacterDefinition GetRandomSpecialCharacterDefinition(TeamDefinition teamDefinition, PlayerDefinition playerDefinition)
	{
		string type = string.Empty;
		int teamRating = 0;

		switch (role)
		{
			case Game.Role.Goal:
				type = "Goal";
				teamRating = teamDefinition.goal;
				break;
			case Game.Role.Def:
			case Game.Role.Mid:
				type = "Midfield";
				teamRating = teamDefinition.defense;
				break;
			case Game.Role.Off:
				type = "Strike";
				teamRating = teamDefinition.offense;
				break;
		}
		
		CharacterDefinition chosenDefinition = null;
		// Count minus one is the last valid index, so -1 means the pool is empty and the default
		// definition is used.
		int makeSpecialCharacterCount = GameProfile.Instance.GetSpecialCharacterCount(type) - 1;
		const int playerLevelMinValue = 30;
		const int playerLevelMaxValue = 80;

		if (makeSpecialCharacterCount  != -1)
		{
			// The average of playerLevel and teamRating, with source bounds 30 and 80, is scaled
			// toward a target range of 40% to 100% of the last index, then truncated. Random.Range
			// with ints excludes its maximum, so the +1 makes randomEnd itself selectable. For
			// example, with 11 entries the last index is 10 and the target range is 4 to 10.
			int randomEnd = (int)GameEngineMath.ScaleValueWithSourceClamped((GameProfile.Instance.playerLevel + teamRating) * 0.5f, playerLevelMinValue, playerLevelMaxValue, makeSpecialCharacterCount * 0.4f, makeSpecialCharacterCount);
			int randomIndex = Random.Range(0, randomEnd + 1);

			chosenDefinition = GameProfile.Instance.GetSpecialCharacter(type, randomIndex);
		}

		if (chosenDefinition == null)
		{
			chosenDefinition = playerDefinition.defaultCharacterDefinition;
		}
		
		return chosenDefinition;
	}

	public void SetMaterial(Material material)
	{
		// GetComponentInChildren returns the first renderer found, which need not be the renderer
		// cached in SetRole.
		GetComponentInChildren<SkinnedMeshRenderer>().material = material;
	}
	public void SetShader(Shader shader)
	{
		// Stores the cached renderer's current shader so SetOriginalShader can restore it.
		// SetOriginalShader depends on this call having happened first.
		this.origShader = this.skinnedMeshRenderer.material.shader;
		GetComponentInChildren<SkinnedMeshRenderer>().material.shader = shader;
	}

	public void SetOriginalShader()
	{
		skinnedMeshRenderer.sharedMaterial.shader = this.origShader;
	}

	/// <summary>
	/// Keeps positions on the pitch and updates sprint stamina. Inside the goal depth band the
	/// narrower MAXXGOAL bound applies, and elsewhere the MAXX bound.
	/// </summary>
	public void Player()
	{
		if (this.role != Game.Role.Referee)
		{
			if (Mathf.Abs(pos3d.z) < Game.GOALZ)
			{
				pos3d.x = Mathf.Clamp (pos3d.x, -Game.MAXXGOAL, Game.MAXXGOAL);
				runTo.x = Mathf.Clamp (runTo.x, -Game.MAXXGOAL, Game.MAXXGOAL);
			} else {
				pos3d.x = Mathf.Clamp (pos3d.x, -Game.MAXX, Game.MAXX);
				runTo.x = Mathf.Clamp (runTo.x, -Game.MAXX, Game.MAXX);
			}		
		}

		if (role == Game.Role.Goal) 
		{
			runTo.x = Mathf.Clamp (runTo.x, -53.190002f, 53.190002f);
		}

		// Depth is clamped only between kickoff start and match end, so intros and outros can
		// place characters outside the field.
		if (game.start != 0 && game.end == 0)
		{
			// don't run outside the field
			pos3d.z = Mathf.Clamp (pos3d.z, -Game.MAXZ, Game.MAXZ);
			runTo.z = Mathf.Clamp (runTo.z, -Game.MAXZ, Game.MAXZ);
		}

		if (isSprinting)
		{
			// With staminaAttribute 0.5, no correction and a factor of 1, the drain is 0.015 per
			// step, so a full bar lasts about 67 steps. The refill of 0.005 takes about 200 steps
			// from empty to full. Running empty also ends the sprint.
			this.sprint -= 0.015f * Game.deltaTimeFactor * (1.5f - this.staminaAttribute + this.staminaSpeedCorrection);
			if (this.sprint <= 0f)
			{
				this.sprint = 0f;
				this.isSprinting = false;
			}
		}
		else
		{
			this.sprint += 0.005f * Game.deltaTimeFactor * (1.5f - this.staminaAttribute);
			if (this.sprint > 1f)
			{
				this.sprint = 1f;
			}
		}
	}

	public void Position()
	{
		// Three sources of position: pos3d drives the transform normally, the Rigidbody drives it
		// while colliding, and the ragdoll pelvis drives pos3d while in ragdoll.
		if (!animatedCharacter.isRagdoll)
		{
			if (colliding == 0)
			{
				transform.position = pos3d;
			}
			else
			{
				// While colliding, physics owns x and z. pos3d copies them back and the Rigidbody
				// velocity follows runDir at 10 units per second.
				transform.position = new Vector3(transform.position.x, pos3d.y, transform.position.z);
				pos3d = new Vector3(GetComponent<Rigidbody>().position.x, pos3d.y, GetComponent<Rigidbody>().position.z);							
				GetComponent<Rigidbody>().velocity = new Vector3 (runDir.x * 10f, 0,  runDir.y*10f);
	
				bool isplayerctrl = this.game.HasCtrl(this.KI, true);

				// A controlled character with a centred stick gets runTo set to its current
				// position, so it stops instead of pushing against the collision.
				if (isplayerctrl) {
					if (this.joypad.joy.x == 0f) {
						if (this.joypad.joy.y == 0f) {
							this.runTo = this.pos3d;
						}
					}
				}
			}
		}
		else
		{
			pos3d = animatedCharacter.bodyPelvis.position;
		}

		// The run particles track the feet, and the kick particle sits at the ball's previous
		// position.
		if (specialCharacterRunParticleL != null)
		{
			specialCharacterRunParticleL.transform.position = animatedCharacter.transformLeftFoot.position;
			specialCharacterRunParticleR.transform.position = animatedCharacter.transformRightFoot.position;
			specialCharacterKickParticle.transform.position = this.ball.pos3dPrev;
		}

		// This runs for every character each Update, overwriting the ball's previous position with
		// its current transform position.
		if (game.isOnline)
		{
			// This value is sent to the others - but ball is lurching with it.
			this.ball.pos3dPrev = this.ball.transform.position;											
		}

	}

	/// <summary>
	/// Keeps the yaw gap within 180 degrees before stepping. For example, with rot3d 170 and
	/// rot3dnow -170 the gap is 340, so rot3dnow becomes 190 and turns 20 degrees instead of 340.
	/// Each step moves by rot3dspeed times the frame factor, and snaps to rot3d once the gap is
	/// smaller than one step.
	/// </summary>
	public void Rotations()
	{
		// Clamp rot3dnow => handle overflows
		while (Mathf.Abs(rot3dnow - rot3d) > 180f && rot3dnow > 0f)
		{
			rot3dnow -= 360f;
		}
		while (Mathf.Abs(rot3dnow - rot3d) > 180f && rot3dnow < 0f)
		{
			rot3dnow += 360f;
		}

		// Rotate "smoothly" to the direction the player's currently looking at
		float diff = rot3dspeed * Game.deltaTimeFactor;

		if (Mathf.Abs(rot3dnow - rot3d) >= diff)
			rot3dnow += rot3dnow < rot3d ? diff : -diff;
		else
			rot3dnow = rot3d;

		if (!animatedCharacter.isRagdoll)
		{
			// The model's yaw is offset by 90 degrees from rot3d. The pitch eases 10% per frame
			// toward a 15-degree forward lean while sprinting and back to upright otherwise.
			animatedCharacter.transform.rotation = Quaternion.Euler(Mathf.Lerp(this.animatedCharacter.transform.eulerAngles.x, this.isSprinting ? 15f : 0f, 0.1f), rot3dnow + 90f, 0f);
		}
	}
	
	public void LookAt()
	{
		runTo.y = 0f;

		// Ragdoll, stand-up, cheer jump, trip and slide control their own facing, so they are left
		// untouched.
		if (isPhysics() || standup != 0 || chearJump != 0 || trip != 0 || slide != 0)
		{
			return;
		}

		// Faces the ball by default. Goal jumps face the origin, dances and emotions face a fixed
		// point at z -90, backward jogging faces away from the travel direction, and running or
		// throw-ins face runTo.
		Vector3 pointOfInterest = this.ball.transform.position;

		if (goaljump != 0) {
			pointOfInterest.Set (0f, 0f, 0f);
		} else if (dance != 0 || emotion != 0) {
			pointOfInterest.Set (0f, 0f, -90f);
		} else if (backwards) {
			pointOfInterest.Set (pos3d.x - runDir.x, 0f, pos3d.z - runDir.y);
		} else if (run != 0 || throwin != 0 || isPhysics()) {
			pointOfInterest.Set (runTo.x, 0f, runTo.z);
		}

		this.SetRot3d (pointOfInterest);
	}

	public void SetRot3d(Vector3 lookAt)
	{
		if (rotationFixed) {
			return;
		}

		// Converts the planar offset to degrees (57.29578 degrees per radian) and negates it. For
		// example, a target straight along +z gives atan2 of 90, so rot3d becomes -90.
		this.rot3d = 57.29578f * Mathf.Atan2 (lookAt.z - pos3d.z, lookAt.x - pos3d.x) * -1;
	}

	public void DrawShadowsArrows()
	{
		// Set shadow position
		posShadow = animatedCharacter.bodyMiddleSpine.transform.position;
		posShadow.y = 0.01f;
		visualParts.position = posShadow;

		GameProfile gameProfile = GameProfile.Instance;
		bool isplayerctrl = this.game.HasCtrl(this.KI, true);

		// The control ring shows for the controlled character or the pass target, outside demo
		// mode, after kickoff or during a shootout, and only while there is no end, goal,
		// close-up, replay or foul. The arrow additionally requires control.
		this.spriteRendererControl.enabled = (isplayerctrl || this.KI == this.game.passTarget) && !gameProfile.demo && (game.start != 0 || game.shootout != 0) && (game.end == 0 && game.goal == 0 && game.closeUpStick == -1 && game.replay == 0) && game.foulStick == -1;
		this.spriteRendererArrow.enabled = this.spriteRendererControl.enabled && isplayerctrl;
		
		// arrows for save games
		if (gameProfile.players > 1 && isplayerctrl)
		{
			if (game.joypad.currentJoypad == 0)
			{
				this.spriteRendererArrow.color = Color.red;
				this.spriteRendererControl.color = Color.red;
			}

			if (game.joypad.currentJoypad == 1)
			{
				this.spriteRendererArrow.color = Color.blue;
				this.spriteRendererControl.color = Color.blue;
			}

			if (game.joypad.currentJoypad == 2)
			{
				this.spriteRendererArrow.color = Color.green;
				this.spriteRendererControl.color = Color.green;
			}

			if (game.joypad.currentJoypad == 3)
			{
				this.spriteRendererArrow.color = Color.yellow;
				this.spriteRendererControl.color = Color.yellow;
			}
		}
		else
		{
			this.spriteRendererArrow.color = Color.white;
			this.spriteRendererControl.color = Color.white;
		}

		// hide other sticks at kickoff
		if (game.kickoff != 0)
		{
			if(KI == game.passTarget && gameProfile.players == 1)
			{
				this.spriteRendererControl.enabled = false;
			}
			this.spriteRendererArrow.enabled = false;
		}

		// Disable control if player has not turn in a multiplayer game
		if(this.game.isOnline)
		{
			if (!this.game.networkManager.localPlayer.hasTurn || game.out_ == 40)
			{
				this.spriteRendererControl.enabled = this.spriteRendererArrow.enabled = false;
			}
		}

		if (this.spriteRendererControl.enabled)
		{
			if (KI == this.game.passTarget)
			{
				// The pass target's ring pulses between 0 and 0.8 alpha through sin(life × 20),
				// which gives a period of about 0.31 seconds. Other rings stay at 0.4.
				this.spriteRendererControl.color = new Color(this.spriteRendererControl.color.r, this.spriteRendererControl.color.g, this.spriteRendererControl.color.b, 0.4f + Mathf.Sin(life * 20f) * 0.4f);
			}
			else
			{
				this.spriteRendererControl.color = new Color(this.spriteRendererControl.color.r, this.spriteRendererControl.color.g, this.spriteRendererControl.color.b, 0.4f);
			}
		}

		if (this.spriteRendererArrow.enabled)
		{
			// With the stick centred, the arrow points 0 or 180 degrees depending on the team's
			// side. In shootout penalty mode 2 the keeper points 180 and the others 0. A stick
			// input overrides both: joy (1,0) gives 0 degrees and joy (0,1) gives -90.
			float rot = (this.game.side == -1 && this.team == Game.Team.Team1) || (this.game.side == 1 && this.team == Game.Team.Team2) ? 0 : 180;

			if (game.shootout != 0 && game.penalty == 2)
			{
				rot = (this.role == Game.Role.Goal) ? 180 : 0;
			}

			if (this.joypad.joy.x != 0f || this.joypad.joy.y != 0f)
			{
				rot = 57.29578f * Mathf.Atan2 (this.joypad.joy.x, this.joypad.joy.y) - 90f;
			}

			float addWidth = 0;

			if (this.joypad.ButtonPush(Joypad.ButtonA, false, Game.Team.NotSet))
			{
				// Holding A widens the arrow by 6 per second of press time, up to 4. For example,
				// 0.5 seconds gives 3. The cap is reached after about 0.67 seconds.
				addWidth = Mathf.Min (4f, this.joypad.buttonPressTime * 6f);
			}
			
			this.arrow.rotation = Quaternion.Euler(90f, rot, 0f);
			// Sideways arrows lose up to 3 in width through the sine term: at 90 degrees the full
			// 3 is removed.
			this.arrow.localScale = new Vector3(this.scaleArrow.x - Mathf.Abs(Mathf.Sin(rot * Mathf.Deg2Rad) * 3f) + addWidth, this.scaleArrow.y - addWidth, 1f);
		}
		
		if (specialCharacterRunParticleL != null)
		{
			if (this.game.isOnline && !game.networkManager.localPlayer.hasTurn)
			{
				return;
			}

			// Run particles play while this character had the ball less than a second ago during
			// live play, and stop once any of those conditions fails. With timeBall exactly 1 and
			// the particles already emitting, neither branch runs.
			if (this.game.hadBall == KI && !specialCharacterRunParticleL.isEmitting && game.timeBall < 1f && game.isGameRunningCached)
			{
				specialCharacterRunParticleL.Play(true);
				specialCharacterRunParticleR.Play(true);
			}
			else if (game.hadBall != KI || game.timeBall > 1f || !game.isGameRunningCached)
			{
				specialCharacterRunParticleL.Stop(true, ParticleSystemStopBehavior.StopEmitting);
				specialCharacterRunParticleR.Stop(true, ParticleSystemStopBehavior.StopEmitting);
			}
		}
	}

	/// <summary>
	/// Entering playback saves the ragdoll and animator flags, switches to animation and turns the
	/// animator off. Leaving playback restores both flags.
	/// </summary>
	public void OnPlayback(bool playbackMode)
	{
		if(playbackMode)
		{
			playbackWasRagdoll = animatedCharacter.isRagdoll;
			playbackAnimatorWasEnabled = this.GetComponent<Animator>().enabled;
			if (animatedCharacter.isRagdoll)
			{
				animatedCharacter.EnableAnimation();
			}

			this.GetComponent<Animator>().enabled = false;
		}
		else
		{
			if (playbackWasRagdoll)
			{
				animatedCharacter.EnableRagdoll();
			}
			
			this.GetComponent<Animator>().enabled = playbackAnimatorWasEnabled;
		}
	}

	public void RefShowCard()
	{
		// Referee code 2 shows the yellow card, and any other value, including 3 from
		// doRefShowCard, shows the red card.
		if (this.referee == 2)
		{
			this.game.yellowCard.gameObject.SetActive(true);
		}
		else
		{
			this.game.redCard.gameObject.SetActive(true);
		}
		animatedCharacter.bonePelvis.gameObject.SetActive(true);
	}

	public void RefHideCard()
	{
		game.yellowCard.gameObject.SetActive(false);
		game.redCard.gameObject.SetActive(false);
		// The pelvis bone object stays active while in ragdoll.
		if (!animatedCharacter.isRagdoll)
		{
			animatedCharacter.bonePelvis.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hashes are cached in a table shared through Global and keyed by the enum value. A stored
	/// hash of 0 is treated as missing and recomputed from the enum name.
	/// </summary>
	int GetHash(AnimationState anim)
	{
		int animHash = 0;
		this.global.animationHashes.TryGetValue((int)anim, out animHash);
		if (animHash == 0)
		{
			animHash = Animator.StringToHash(anim.ToString());
			this.global.animationHashes.Add((int)anim, animHash);
		}

		return animHash;
	}

	bool IsAnimationRunning(AnimationState state)
	{
		return IsAnimationRunning(this.GetHash(state));
	}

	/// <summary>
	/// Returns false when not transitioning and the state asked for differs from the current
	/// animationState. During the first 0.3 seconds it returns true, which covers the delay before
	/// the animator enters the state. After that it compares layer 0's short name hash. Passing
	/// false for the state check allows probing sub-states such as the dance variants, which never
	/// equal animationState.
	/// </summary>
	bool IsAnimationRunning(int animHash, bool checkAnimationState = true)
	{
		// check for gap - e.g. for state "Stand" the animator prolongs the state duration.
		if (checkAnimationState && !this.animator.IsInTransition(0) && this.GetHash(this.animationState) != animHash)
		{
			return false;
		}

		if (timer < 0.3f)
		{
			return true;
		}

		return this.animator.GetCurrentAnimatorStateInfo(0).shortNameHash == animHash;
	}

	public float AnimatorGetCurrentAnimatorStateInfoNormalizedTime()
	{
		return this.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
	}

	public bool AnimatorIsInTransition()
	{
		return this.animator.IsInTransition(0);
	}

	void ResetTriggers()
	{
		if (this.animator != null)
		{
			int animState = (int)AnimationState.None;
			// Pre-increment starts at Stand and stops before End, so only values 1 through 13 are
			// reset.
			while (++animState != (int)AnimationState.End)
			{
				this.animator.ResetTrigger(GetHash((AnimationState)animState));
			}
		}
	}

	/// <summary>
	/// Stand and Faint go through doStand and doFaint so counters and ragdoll state follow. Other
	/// states are played directly without updating animationState.
	/// </summary>
	public void SetAnimationStateFromOnline(AnimationState newState)
	{
		ResetTriggers();

		if (newState == AnimationState.Stand)
		{
			this.doStand();
		}
		else if (newState == AnimationState.Faint)
		{
			this.doFaint();
		}
		else
		{
			this.animator.Play(this.GetHash(newState), 0);
		}
	}

	void SetAnimationState(AnimationState newState, int param = 0)
	{
		// Skipped when the state is unchanged, which is why callers set animationState to None
		// before a forced retrigger.
		if (animationState == newState || this.animator == null)
		{
			return;
		}

		this.animationState = newState;
		this.animationStateSendOnline = this.animationState;
		ResetTriggers();

		switch (animationState)
		{
			// These are triggered and also played at once, so they start without waiting for a
			// transition.
			case AnimationState.StandUpBack:
			case AnimationState.StandUpFront:
			case AnimationState.Header:
			case AnimationState.FallRueck:
				this.animator.SetTrigger(this.GetHash(animationState));
				animator.Play(this.GetHash(animationState), 0);
			break;

			case AnimationState.BodyBlock:
				// `param` is read only here: 1 mirrors the body-block animation.
				this.animator.SetBool("MirrorBodyBlock", param == 1);
				this.animator.SetTrigger(this.GetHash(animationState));
			break;

			// Dancing and Emotion cross-fade into the sub-state picked by the dance or emotion
			// counter, so that counter must be set before the call.
			case AnimationState.Dancing:
				this.animator.CrossFadeInFixedTime(GetHash(danceAnims[dance]), 0.1f, 0);
			break;

			case AnimationState.Emotion:
				this.animator.CrossFadeInFixedTime(GetHash(emotionAnims[emotion]), 0.1f, 0);
			break;

			case AnimationState.RefWhistle:
			this.animator.CrossFadeInFixedTime(GetHash(this.animationState), 0.1f, 0);
			break;
			
			case AnimationState.RefShowCard:
			this.animator.CrossFadeInFixedTime(GetHash(this.animationState), 0.2f, 0);
			break;

			default:
				this.animator.SetTrigger(this.GetHash(animationState));
			break;
		}
	}

	/// <summary>
	/// Raises value to one power per started 1/60-second step in this frame. With deltaTime 1/30,
	/// left is about 0.0323: the loop multiplies once, so 0.95 becomes 0.9025. At 1/60 or shorter,
	/// value is returned unchanged. The 0.001 slack keeps float rounding from adding an extra step.
	/// </summary>
	float CalcFactorWithDeltaTime(float value)
	{
		float left = Game.deltaTime - 0.001f;
		float computedVal = value;
		for (float timeStep = oneSixtieth; timeStep < left; timeStep += oneSixtieth)
		{
			computedVal *= value;
		}
		return computedVal;
	}

	/// <summary>
	/// Runs only the first active action in this order: faint, trip, slide, goaljump, standup,
	/// receive, kick 1 to 3, pass, cheer jump, dance, throw-in, wait, emotion or referee, and
	/// finally free locomotion. Most branches end by calling doStand once their animation has
	/// finished.
	/// </summary>
	void Anim()
	{
		// Lifts the model so the lower foot sits at 0.1. For example, feet at -0.05 and 0.2 give
		// 0.15. If the head is below 0.5, the head height is corrected to 0.5 instead.
		this.correctionY = -Mathf.Min(this.animatedCharacter.transformLeftFoot.position.y, this.animatedCharacter.transformRightFoot.position.y) + 0.1f;
		
		if (this.animatedCharacter.bodyHead.transform.position.y < 0.5f)
		{
			this.correctionY = 0.5f - this.animatedCharacter.bodyHead.transform.position.y;
		}

		float speed = this.curSpeed * Game.deltaTimeFactor;

		if (this.receive != 0)
		{
			this.isSprinting = false;
		}

		animator.SetFloat("RunAnimMultiplier", isSprinting ? 1.2f : 1f);

		// Cleared every step and recomputed only in the free-locomotion branch, so LookAt sees
		// false during any action.
		this.backwards = false;

		if (this.faint != 0)
		{
			if (this.faint == 1)
			{
				// While thrown, the character drifts along runDir and its speed decays by 0.95 per
				// 1/60 second.
				this.pos3d.x += this.runDir.x * speed;
				this.pos3d.z += this.runDir.y * speed;
				this.curSpeed *= CalcFactorWithDeltaTime(0.95f);

				// While the pelvis rises, the knees are pushed forward and the head and pelvis
				// backward with about 500 force, tipping the body over. Once it falls, the pelvis
				// is pushed down hard.
				if (this.animatedCharacter.bodyPelvis.velocity.y > 0f)
				{
					float moveForce = 500f + Random.Range (-50f, 50f);
					this.animatedCharacter.bodyLeftKnee.AddForce (this.runDir.x * moveForce, moveForce * -0.2f, this.runDir.y * moveForce);
					moveForce = 500f + Random.Range (-50f, 50f);
					this.animatedCharacter.bodyRightKnee.AddForce (this.runDir.x * moveForce, moveForce * -0.2f, this.runDir.y * moveForce);
					this.animatedCharacter.bodyHead.AddForce (this.runDir.x * -moveForce, moveForce * 0.5f, this.runDir.y * -moveForce);
					this.animatedCharacter.bodyPelvis.AddForce (this.runDir.x * -moveForce, 0f, this.runDir.y * -moveForce);
				}
				else
				{
					float moveUpForce = -3000f;
					this.animatedCharacter.bodyPelvis.AddForce (0f, moveUpForce, 0f);
				}

				// The thrown phase ends when the head drops below 0.5, or after 2 seconds for
				// keepers and 5 seconds for others. timer resets so faint 2 can wait 0.5 seconds
				// before doStandUp.
				if (this.animatedCharacter.bodyHead.transform.position.y < 0.5f || this.timer > (this.role == Game.Role.Goal ? 2f : 5f))
				{
					this.faint = 2;
					this.timer = 0f;
				}
			}
			else if (this.faint == 2)
			{
				if (this.timer > 0.5f)
				{
					doStandUp();
				}			
			}
		}
		else if (trip > 0)
		{
			if (trip == 1)
			{
				if (timer <= 0.4f)
				{
					// Trip 1 hops along a sine arc peaking at 1.4 over 0.4 seconds; at timer 0.2
					// the height is 1.4.
					float t = timer / 0.4f * Mathf.PI;
					float maxHeight = 1.4f;
					pos3d.y = Mathf.Sin (t) * maxHeight;
				}
				else
				{
					pos3d.y += correctionY * 0.5f;
				}

				curSpeed *= CalcFactorWithDeltaTime(0.92f);
			}
			else if (trip == 2)
			{
				// Trip 2 creeps at a fixed 0.05 along the reversed direction that doTrip set.
				curSpeed = 0.05f;
				pos3d.y += correctionY * 0.5f;
			}

			speed = this.curSpeed * Game.deltaTimeFactor;
			
			this.pos3d.x += this.runDir.x * speed;
			this.pos3d.z += this.runDir.y * speed;

			if (!IsAnimationRunning(AnimationState.Tackle) && !IsAnimationRunning(AnimationState.Stumble))
			{
				doStand();
			}
		}
		else if (slide > 0)
		{
			// Set up on the first tick only: head for runTo at 0.3, face 70 degrees off the
			// target, and advance slide to 2 so this block does not repeat.
			if (slide == 1)
			{
				this.runDir.Set(this.runTo.x - this.pos3d.x, this.runTo.z - this.pos3d.z);
				this.runDir.Normalize();
				this.curSpeed = 0.3f;
				this.SetRot3d(this.runTo);
				this.rot3d -= 70f;
				this.slide++;
			}
			if (this.timer <= 0.5f)
			{
				// Dips along half of a sine period to -0.3 at 0.5 seconds, then eases back up
				// through correctionY.
				float t = this.timer / 1f * Mathf.PI;
				float maxHeight = -0.3f;
				this.pos3d.y = Mathf.Sin (t) * maxHeight;
			}
			else
			{
				this.pos3d.y += this.correctionY * 0.5f;
			}

			this.pos3d.x += this.runDir.x * speed;
			this.pos3d.z += this.runDir.y * speed;
			
			this.curSpeed *= CalcFactorWithDeltaTime(0.95f);

			if (!this.IsAnimationRunning(AnimationState.Slide))
			{
				this.slide = 0;
			}
		}
		else if (goaljump > 0)
		{
			if (goaljump == 1)
			{
				// Speed is 0.0333 of the distance to runTo, capped at 0.25. For example, 6 units
				// gives 0.2 and 9 units is capped at 0.25.
				runDir.Set (runTo.x - pos3d.x, runTo.z - pos3d.z);
				float h = runDir.magnitude;
				runDir.Normalize ();
				this.curSpeed = h * 0.0333f;
				
				if (this.curSpeed > 0.25f)
				{
					curSpeed = 0.25f;
				}
				
				goaljump++;
			}

			if (timer <= 0.5f)
			{
				// If the body-block animation has not started after 0.1 seconds, it is forced to
				// play.
				if (timer > 0.1f && !IsAnimationRunning (AnimationState.BodyBlock))
				{
					animator.Play (this.GetHash(AnimationState.BodyBlock), 0);
				}

				// The arc lands at 0.45 seconds and dips slightly negative until 0.5. Afterwards
				// the height eases back but stays at or above -0.2.
				float fac = timer / 0.45f * Mathf.PI;
				pos3d.y = Mathf.Sin (fac) * this.goaljumpHeight;
			}
			else
			{
				curSpeed *= CalcFactorWithDeltaTime(0.92f);
				pos3d.y += correctionY * 0.5f;

				if (pos3d.y < -0.2f)
				{
					pos3d.y = -0.2f;
				}
			}

			speed = this.curSpeed * Game.deltaTimeFactor;
			// Sideways x motion during the dive is halved.
			this.pos3d.x += runDir.x * speed * 0.5f;
			this.pos3d.z += runDir.y * speed;

			if (this.timer > 0.5f && !IsAnimationRunning (AnimationState.BodyBlock))
			{
				this.goaljump = 0;
			}
		}
		else if (standup != 0)
		{
			pos3d.y += correctionY * 0.5f;
			
			// Height stays at or above 0.1 while standing up. doStand follows after 0.5 seconds
			// once neither stand-up animation is running.
			if (pos3d.y < 0.1f)
			{
				pos3d.y = 0.1f;
			}

			if (this.timer > 0.5f && !IsAnimationRunning (AnimationState.StandUpBack) && !IsAnimationRunning (AnimationState.StandUpFront))
			{
				doStand();
			}
		}
		else if (this.receive > 0)
		{
			// For example, ball speed 14 gives 0.2, so a character moving faster than 0.2 stops
			// dead before receiving. Ball speeds of 7 or less never stop it.
			float zoll = this.ball.speed / 70f;

			if (zoll > 0.1f && curSpeed > zoll)
			{
				this.curSpeed = 0f;
			}

			if (jump != 0)
			{
				float fac = this.timer / 0.5f * Mathf.PI;
				float maxHeight = 1.5f;
				this.pos3d.y = Mathf.Sin(fac) * maxHeight;
			}

			// Each axis moves only while inside its bound, so a receiver at the edge slides along
			// it.
			if (Mathf.Abs(this.pos3d.x) < 52.65)
			{
				this.pos3d.x += this.runDir.x * speed;
			}

			if (Mathf.Abs(this.pos3d.z) < 29.25)
			{
				this.pos3d.z += this.runDir.y * speed;
			}

			// Receiving ends once the ball is below 1.25 and the timer has passed 0.3 seconds, or
			// 0.5 seconds when jumping.
			if (this.ball.y < 1.25f)
			{
				if ((this.jump == 0 && this.timer > 0.3f) ||
					(this.jump != 0 && this.timer > 0.5f))
				{
					this.doStand();
				}
			}
		}
		else if (kick == 1)
		{
			pos3d.x += this.runDir.x * speed;
			pos3d.z += this.runDir.y * speed;

			
			this.curSpeed *= CalcFactorWithDeltaTime(0.95f);

			// A normal kick lifts along a sine arc to 1 over 0.5 seconds.
			if (this.timer <= 0.5f)
			{
				float fac = this.timer / 0.5f * Mathf.PI;
				float maxHeight = 1f;
				this.pos3d.y = Mathf.Sin(fac) * maxHeight;
			}
			else
			{
				this.pos3d.y += this.correctionY * 0.5f;
			}

			if (this.timer > 0.5f && !this.IsAnimationRunning(AnimationState.Kick))
			{
				this.doStand();
			}
		}
		else if (kick == 2)
		{
			pos3d.x += this.runDir.x * speed;
			pos3d.z += this.runDir.y * speed;

			// Headers and FallRueck kicks decay speed by 0.75 per 1/60 second, much faster than
			// the normal kick's 0.95.
			this.curSpeed *= CalcFactorWithDeltaTime(0.75f);

			// The header arc peaks at 2, runs from 0.1 to 0.6 seconds, and the height is pinned at
			// 0 outside it.
			if (this.timer >= 0.1f && this.timer <= 0.6f)
			{
				float fac = (this.timer - 0.1f) / 0.5f * Mathf.PI;
				float maxHeight = 2f;

				this.pos3d.y = Mathf.Sin(fac) * maxHeight;
			}
			else
			{
				this.pos3d.y = 0f;
			}

			if (this.timer > 0.6f && !this.IsAnimationRunning(AnimationState.Header))
			{
				this.doStand();
			}
		}
		else if (kick == 3)
		{
			pos3d.x += this.runDir.x * speed;
			pos3d.z += this.runDir.y * speed;

			this.curSpeed *= CalcFactorWithDeltaTime(0.75f);
			
			// The facing is fixed by pitch half: 180 on the positive side and 0 on the negative.
			if (this.pos3d.x > 0f)
			{
				this.rot3d = 180f;
			}
			else
			{
				this.rot3d = 0f;
			}

			if (this.timer >= 0.1f && this.timer <= 0.7f)
			{
				float fac = (this.timer - 0.1f) / 0.6f * Mathf.PI;
				float maxHeight = 2f;
				this.pos3d.y = Mathf.Sin(fac) * maxHeight;
			}
			else
			{
				this.pos3d.y += this.correctionY * 0.5f;
			}

			if (this.timer > 0.8f && !this.IsAnimationRunning(AnimationState.FallRueck))
			{
				this.doStand();
			}
		}
		else if (pass > 0)
		{
			pos3d.x += this.runDir.x * speed;
			pos3d.z += this.runDir.y * speed;

			this.curSpeed *= CalcFactorWithDeltaTime(0.95f);

			if (!this.IsAnimationRunning(AnimationState.Kick))
			{
				this.doStand();
			}
		}
		else if (chearJump != 0)
		{
			pos3d.x += this.runDir.x * speed;
			pos3d.z += this.runDir.y * speed;
			// The cheer jump drifts at a fixed 0.025 while following an arc to 1.5 between 0.1 and
			// 0.6 seconds.
			this.curSpeed = 0.025f;

			if (this.timer > 0.1f && this.timer <= 0.6f)
			{
				float fac = (this.timer - 0.1f) / 0.5f * Mathf.PI;
				float maxHeight = 1.5f;
				this.pos3d.y = Mathf.Sin(fac) * maxHeight;
			}
			else
			{
				this.pos3d.y = 0f;
			}

			if (this.timer > 0.6f && !this.IsAnimationRunning(AnimationState.ChearJump))
			{
				this.doStand();
			}
		}
		else if (dance != 0)
		{
			this.pos3d.y += this.correctionY * 0.5f;

			bool isAnyDanceAnimRunning = false;

			// Checks every dance variant with the state check off, because animationState stays at
			// Dancing while the animator plays a numbered sub-state.
			foreach (AnimationState danceAnim in danceAnims)
			{
				isAnyDanceAnimRunning |= this.IsAnimationRunning(this.GetHash(danceAnim), false);
			}

			if (this.timer > 0.5f && !isAnyDanceAnimRunning)
			{
				this.doStand();
			}
		}
		else if (throwin != 0)
		{
			pos3d.x += this.runDir.x * speed;
			pos3d.z += this.runDir.y * speed;
			this.curSpeed = 0.08f;

			// throwin becomes 2 through throwInReleaseBallEvent. The throw-in then clears once the
			// ball is more than 6 away.
			if (this.throwin == 2 && this.game.distToBall(this) > 6f)
			{
				this.throwin = 0;
			}
		}
		else if (waitMs != 0)
		{
			// waitMs is compared in hundredths of a second, so 50 ends after 0.5 seconds.
			if (timer * 100f > waitMs)
			{
				waitMs = 0;
			}
		}
		else if (this.emotion != 0 || this.referee != 0)
		{
			// Emotions and referee actions pin the character in place. Only the whistle (referee
			// 1) ends here, once its animation stops.
			this.pos3d.y = 0f;
			this.runTo = this.pos3d;

			if (referee == 1 && !IsAnimationRunning(GetHash(AnimationState.RefWhistle), false))
			{
				this.doStand();
			}
		}
		else
		{
			pos3d.y += correctionY * 0.5f;
			
			if (pos3d.y < 0f)
			{
				pos3d.y = 0f;
			}

			this.runDir.Set(this.runTo.x - this.pos3d.x, this.runTo.z - this.pos3d.z);
			this.runDir.Normalize();
			// Below 0.3 from the target, or when dontMove is set, the character stands and its
			// speed and run counter are zeroed.
			float cp = game.distToRunTo(this);
			
			if (cp > 0.3f && !this.dontMove)
			{
				// Speed multiplier: 0.2 running, 0.25 sprinting, 0.1 walking, 0.15 jogging
				// backward.
				float mulSpeed = 0.2f;

				if (this.isSprinting)
				{
					mulSpeed = 0.25f;
				}

				if (this.dontRun && !this.dontWalk)
				{
					// Setting None when the animation is not actually playing makes
					// SetAnimationState send the trigger again.
					if (!IsAnimationRunning(AnimationState.Walk))
					{
						this.animationState = AnimationState.None;
					}

					SetAnimationState(AnimationState.Walk);
					mulSpeed = 0.1f;
				}
				else
				{
					// Jogs backward only when not holding the ball, not sprinting, in live play
					// and moving mostly along x away from the ball. Non-referees also need the
					// ball more than 12 away in x but within 12 in z.
					backwards = game.hasBall != KI && !isSprinting && this.game.end == 0 && game.isGameRunningCached && Mathf.Abs (runDir.x) > 0.9f &&  !(Mathf.Sign(runDir.x) == Mathf.Sign(ball.x - pos3d.x));
					if (this.role != Game.Role.Referee) backwards &= Mathf.Abs (this.ball.x - this.pos3d.x) > 12f && Mathf.Abs (this.ball.z - this.pos3d.z) < 12f;
					
					if (backwards)
					{
						if (!IsAnimationRunning(AnimationState.JogBackward))
						{
							this.animationState = AnimationState.None;
						}

						this.SetAnimationState(AnimationState.JogBackward);
						mulSpeed = 0.15f;
					}
					else
					{
						if (!IsAnimationRunning(AnimationState.Run))
						{
							this.animationState = AnimationState.None;
						}

						SetAnimationState(AnimationState.Run);
					}
				}

				// Blends one fifth toward the target speed. With attribute 1 and multiplier 0.2
				// from rest, the speed goes 0.04, 0.072 and so on, approaching 0.2.
				curSpeed = (this.speedAttribute * mulSpeed + curSpeed * 4f) / 5f;
				speed = this.curSpeed * Game.deltaTimeFactor;

				this.pos3d.x += this.runDir.x * speed;
				this.pos3d.z += this.runDir.y * speed;

				// The speed is compared with the remaining distance, so a step that would
				// overshoot lands exactly on runTo.
				if (this.curSpeed > cp)
				{
					this.pos3d = this.runTo;
				}

				this.doRun ();
			}
			else
			{
				this.doStand ();
				this.run = 0;
				this.curSpeed = 0f;
			}
		}
	}
	
	public void resetStats()
	{
		// Zeroes every action counter and timer. isSprinting, curSpeed and holdingBall are left as
		// they are.
		this.run = this.faint = standup = receive = jump = pass = kick = trip = slide = goaljump = throwin = chear = dance = chearJump = waitMs = emotion = referee = 0;
		timer = 0f;
	}
	
	public bool CanRun()
	{
		// Throw-ins, dances, emotions, referee actions, cheer jumps and waits do not block
		// running.
		return this.faint == 0 && standup == 0 && receive == 0 && jump == 0 && pass == 0 && kick == 0 && trip == 0 && slide == 0 && goaljump == 0 && this.active;
	}

	public bool CanStartSprint()
	{
		return !this.isSprinting && this.sprint >= 0.5f;
	}

	public void doStand()
	{
		// Ignored while fainted, so only doStandUp can end the ragdoll phase.
		if (this.isPhysics())
		{
			return;
		}
		
		this.resetStats ();
		this.rot3dspeed = 10f;
		
		if(this.animatedCharacter != null && this.animatedCharacter.isRagdoll){			
			this.animatedCharacter.EnableAnimation();
		}
		animationState = AnimationState.None;
		SetAnimationState(AnimationState.Stand);
	}

	public void doRun()
	{
		// Acts only on the first call of a run. The run animation is chosen by Anim's locomotion
		// branch, not here.
		if (this.run != 0)
		{
			return;
		}
		
		this.resetStats();
		this.run = 1;
		
		// return to animation if player runs
		if(this.animatedCharacter.isRagdoll)
		{
			this.animatedCharacter.EnableAnimation();
		}
	}

	public void doChear(int type)
	{
		// Type 0 is a cheer jump, and any other type is passed on as a dance type, which indexes
		// danceAnims.
		if(type == 0)
		{
			this.doChearJump();
		}
		else
		{
			this.doDance(type);
		}
	}
	
	public void doDance(int type)
	{
		if (this.dance != 0)
		{
			return;
		}

		resetStats();
		this.dance = type;
		SetAnimationState(AnimationState.Dancing, this.dance);
	}
	
	public void doEmotion(bool onlyAngry = false)
	{
		if (this.emotion != 0)
		{
			return;
		}

		this.resetStats();

		if (onlyAngry)
		{
			// These values index emotionAnims. Without onlyAngry, any of 1 to 12 can be picked.
			int[] angryEmotions = {1, 2, 5, 6, 10, 12};
			this.emotion = angryEmotions[Random.Range(0, angryEmotions.Length)];
		}
		else
		{
			this.emotion = Random.Range(1, this.emotionAnims.Length);
		}

		SetAnimationState(AnimationState.Emotion);
	}
	
	public void doRefWhistle()
	{
		this.resetStats();
		// Referee codes are 1 for the whistle, 2 for a yellow card and 3 for a red card.
		// RefShowCard and Anim read them. Neither method guards against restarting.
		this.referee = 1;
		SetAnimationState(AnimationState.RefWhistle);
	}
	
	public void doRefShowCard(bool red)
	{
		this.resetStats();
		this.referee = red ? 3 : 2;
		SetAnimationState(AnimationState.RefShowCard);
	}
	
	public void doChearJump()
	{
		if (this.chearJump != 0 || this.isPhysics() || !this.CanRun())
		{
			return;
		}
		
		resetStats ();
		this.chearJump = 1;
		// The target yaw gets a random spin of up to a full turn either way, which Rotations then
		// plays out.
		this.rot3d += this.game.RandomRange(-360f, 360f);
		SetAnimationState(AnimationState.ChearJump);
	}

	public void doFaint()
	{
		if (this.isPhysics())
		{
			return;
		}

		this.resetStats();
		this.faint = 1;

		if(!isWoman)
		{
			Game.PlayRecordableAudioClip(this.audioClipPain, Vector3.zero, 1f);
		}
		else
		{
			Game.PlayRecordableAudioClip(this.audioClipPaingirl, Vector3.zero, 1f);
		}

		// The character is thrown toward a point 10 ball-acceleration steps ahead of the ball,
		// while facing a point the same distance behind it. Setting rot3dnow to rot3d skips the
		// smooth turn.
		this.runTo = new Vector3 (this.ball.x + (this.ball.accX * 10f), 0f, this.ball.z + (this.ball.accZ * 10f));
		this.runDir.Set (this.runTo.x - this.pos3d.x, this.runTo.z - this.pos3d.z);
		this.runDir.Normalize ();
		this.SetRot3d (new Vector3 (this.ball.x - (this.ball.accX * 10f), 0f, this.ball.z - (this.ball.accZ * 10f)));
		this.rot3dnow = this.rot3d;

		animatedCharacter.EnableRagdoll();

		// Offline, the pelvis gets horizontal speed along runDir plus an upward push of 120.
		// Online, only the upward push is applied and the drift speed is zeroed.
		if (!game.isOnline)
		{
			this.curSpeed = this.speedAttribute * 0.33f;
			animatedCharacter.bodyPelvis.velocity = new Vector3(this.runDir.x * 25f, 120f, this.runDir.y * 25f);
		}
		else
		{
			this.curSpeed = 0f;
			animatedCharacter.bodyPelvis.velocity = new Vector3(0f, 120f, 0f);
		}
		
		animationStateSendOnline = AnimationState.Faint;
	}

	public void doStandUp()
	{
		if (this.standup > 0)
		{
			return;
		}

		this.resetStats();
		this.standup = 1;
		this.switchedFromPhysicToRagdoll = true;

		// Coming out of ragdoll, the pelvis forward vector picks the animation: pointing up means
		// StandUpBack, otherwise StandUpFront. The model turns to face along the flattened pelvis
		// axis. The transform snaps to pos3d, and rot3d undoes the 90-degree model offset that
		// Rotations adds.
		if (!this.animator.enabled)
		{
			Quaternion newRotation;

			if (animatedCharacter.bodyPelvis.transform.forward.y >= 0f)
			{
				Vector3 v = -animatedCharacter.bodyPelvis.transform.up;
				v.y = 0f;
				newRotation = Quaternion.LookRotation(v, Vector3.up);
				SetAnimationState(AnimationState.StandUpBack);
			}
			else
			{
				Vector3 v = animatedCharacter.bodyPelvis.transform.up;
				v.y = 0f;
				newRotation = Quaternion.LookRotation(v, Vector3.up);
				SetAnimationState(AnimationState.StandUpFront);
			}
			
			this.animatedCharacter.transform.rotation = newRotation;
			this.transform.position = this.pos3d;
			this.rot3d = this.rot3dnow = newRotation.eulerAngles.y - 90f;
			this.animatedCharacter.EnableAnimation();
		}
		else
		{
			SetAnimationState(AnimationState.StandUpBack);
		}
	}

	public void throwInReleaseBallEvent()
	{
		// Switches the throw-in to its second phase, which Anim ends once the ball is more than 6
		// away.
		this.throwin = 2;
	}

	public void doThrowin()
	{
		if (this.throwin > 0)
		{
			return;
		}

		this.resetStats();
		this.throwin = 1;
		this.runDir.Set(this.runTo.x - this.pos3d.x, this.runTo.z - this.pos3d.z);
		this.runDir.Normalize();

		SetAnimationState(AnimationState.ThrowIn);
	}

	public void doPass()
	{
		if (this.pass > 0)
		{
			return;
		}

		this.resetStats();
		this.pass = 1;
		// Pass reuses the Kick animation. The pass counter sends Anim into its separate branch.
		SetAnimationState(AnimationState.Kick);
	}

	public void doKick(bool header = false, bool fallRueck = false)
	{
		if (this.kick > 0)
		{
			return;
		}

		this.resetStats();
		// Without a header this is always a normal kick, whatever fallRueck says. FallRueck
		// applies only together with a header.
		if (!header)
		{
			this.kick = 1;
			this.SetAnimationState(AnimationState.Kick);
			this.curSpeed *= 1.5f;
		}
		else if (fallRueck)
		{
			this.kick = 3;
			this.SetAnimationState(AnimationState.FallRueck);
			this.curSpeed *= 1.25f;
		}
		else if (header)
		{
			this.kick = 2;
			this.SetAnimationState(AnimationState.Header);
			this.curSpeed *= 1.25f;
		}

		// The kick particle replaces the ball trail until LateUpdate turns it off again.
		if (this.specialCharacterKickParticle != null)
		{
			this.specialCharacterKickParticle.gameObject.SetActive(true);
			this.ball.hideTrail = true;
		}
	}

	public void doGoalJump(float jumpHeight)
	{
		if (this.goaljump > 0)
		{
			return;
		}

		this.resetStats();
		this.goaljump = 1;
		this.goaljumpHeight = jumpHeight;
		int mirrorBodyBlock = 0;

		// The body block is mirrored when a keeper on the negative half dives toward +z, or one on
		// the positive half dives toward -z.
		if (this.pos3d.x < 0f && this.runTo.z > this.pos3d.z || this.pos3d.x > 0f && this.runTo.z < this.pos3d.z)
		{
			mirrorBodyBlock = 1;
		}
		
		// Forced to None so that consecutive dives retrigger BodyBlock.
		this.animationState = AnimationState.None;
		SetAnimationState(AnimationState.BodyBlock, mirrorBodyBlock);
	}

	public void doReceive(bool dojump, bool jumpLow)
	{
		if (this.receive > 0)
		{
			return;
		}

		this.resetStats();
		this.receive = 1;
		
		// A high jump plays ChearJump, sets the jump counter that drives Anim's arc and cuts speed
		// to 75%. A low jump plays the same animation with no arc. Otherwise the animation is left
		// unchanged.
		if (dojump)
		{
			this.jump = 1;
			this.curSpeed *= 0.75f;
			SetAnimationState(AnimationState.ChearJump);
		}
		else if (jumpLow)
		{
			SetAnimationState(AnimationState.ChearJump);
		}
	}

	public void doTrip(bool randomType = true)
	{
		if (this.trip > 0)
		{
			return;
		}

		this.resetStats();
		float r = Random.value;

		// With randomType off, r becomes 1, so the result is always the stumble. Random trips
		// tackle only when r is below 0.33.
		if (!randomType)
		{
			r = 1f;
		}

		if (r < 0.33f)
		{
			trip = 1;
		}
		else
		{
			this.trip = 2;
			// A stumble retreats toward a point 6 units back along runDir, reversing runDir.
			this.runTo = new Vector3(this.pos3d.x - this.runDir.x * 6f, 0f, this.pos3d.z - this.runDir.y * 6f);
			this.runDir.Set (this.runTo.x - this.pos3d.x, this.runTo.z - this.pos3d.z);
			this.runDir.Normalize ();
		}

		if(trip == 1)
		{
			SetAnimationState(AnimationState.Tackle);
		}
		else if (trip == 2)
		{
			SetAnimationState(AnimationState.Stumble);
		}
	}

	public void doSlide()
	{
		if (this.slide > 0)
		{
			return;
		}

		this.resetStats();
		this.slide = 1;
		SetAnimationState(AnimationState.Slide);
	}
}
