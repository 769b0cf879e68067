/*
 * Moves the player's bike through a race. The collision callbacks set the floor, ramp, inAir and
 * impulse flags, which both update loops read. Update turns touch or Space into the held flag,
 * handles the tutorial pauses and triggers the boost. FixedUpdate applies the forces: thrust on
 * the ground, flips in the air, height-scaled gravity, the boost timers and a cap on forward
 * speed. GameController events start and reset the bike, and a loss or DeathCheck crash runs dead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Kino;
public class PlayerController : MonoBehaviour
{
    public delegate void PlayerEvent();
    /// <summary>
    /// Raised by the crash coroutine half a second after dead() starts it, once the body has been
    /// made kinematic.
    /// </summary>
    public static event PlayerEvent OnCrash;
	public static event PlayerEvent OnRequestGameStart;
    public static event PlayerEvent OnPickup; 
	public int firstTime;
    [SerializeField]
	private Rigidbody rb = null;
    /// <summary>
    /// True while the player holds a touch or Space. It drives forward thrust on the ground and
    /// flipping in the air.
    /// </summary>
    [SerializeField]
    private bool held;
    /// <summary>
    /// Update sets this whenever neither floor nor ramp contact is flagged. Ground or Ramp
    /// collisions clear it.
    /// </summary>
    [SerializeField]
    private bool inAir;
    [SerializeField]
    private bool upsideDown;
    public bool CanBoost = true;

    [SerializeField] private float angleSpeed = 5f;
    [SerializeField] private float groundDistOffset = 0.2f;
    /// <summary>
    /// True while touching a Ramp. It swaps held thrust for full CurrBoost impulses, and adds a
    /// half-CurrBoost push every grounded step even without input.
    /// </summary>
    [SerializeField]
    private bool impulse;
    /// <summary>
    /// While true, held thrust on flat ground is 250 × CurrSpeed instead of 5 × CurrSpeed.
    /// </summary>
    [SerializeField]
    private bool boost = false;
    /// <summary>
    /// Guards the EndPos trigger so end runs once per race; GameStart clears it.
    /// </summary>
    [SerializeField]
    private bool scoreCalled;
    [SerializeField]
    private bool ramp;
    [SerializeField]
    private bool floor;
    /// <summary>
    /// Set once the bike rises above y = 6 and cleared by every Ground or Ramp contact. Together
    /// with Perfect and CanBoost it triggers Boost in Update.
    /// </summary>
    public bool beenInAir;
    public bool Perfect;
    public bool Crash;
    [SerializeField]
    private Transform objectToMove;
    /// <summary>
    /// Change in the Y Euler angle over one flip step; a jump of 179 or more counts a rotation.
    /// </summary>
    [SerializeField]
    private float angledif;
    [SerializeField]
    private float angle1;
    [SerializeField]
    private float angle2;
    public Color gold;
    public Color blue;
    public GameObject PerfParticlePos;
    public GameObject ParticlePos;
    [SerializeField]
    private GameObject gameplayUI;
    [SerializeField]
    private GameObject tireSmoke = null,
                       smoke = null,
                       speedLines = null,
                       flames = null;

    [SerializeField]
    private GameObject PerfectLandingT;
    [SerializeField]
    private GameObject PerfectLandingP;
    [SerializeField]
    private GameObject LandingP;

    [Header ("Image Effects for Boosting")]

    [SerializeField] private MobileColorGrading _colorGrading;
    [SerializeField] private Bloom _bloom;

    [Space(10)]
    public GameObject currentModel;
    public GameObject currentRiderModel;

	/// <summary>
	/// Cooldown seconds left before CanBoost turns true again; Boost sets it to 4.
	/// </summary>
	private float CanBoostTime;
	/// <summary>
	/// Boost seconds remaining, set to 3 by Boost. At or below zero, FixedUpdate calls BoostEnd
	/// every step.
	/// </summary>
	private float boostTime;

    private Vector3 _revivePosition;
    private Vector3 colNormal = Vector3.zero;
    /// <summary>
    /// Surface normal from the last downward raycast, used as the target up direction when tilting
    /// objectToMove.
    /// </summary>
    private Vector3 toUpPos = Vector3.zero;

    [SerializeField]
    private Transform modelSpawnPos;
    [SerializeField]
    private Transform modelRiderSpawnPos;
    [SerializeField]
    private GameObject[] BikeModels;
    [SerializeField]
    private GameObject[] RiderModels;
    [SerializeField]
    private GameObject marker;
    [SerializeField]
    private Material GameMat;
    public Color finalColour;
	[SerializeField]
	private TextMeshProUGUI speedT;
    public Vector3 lastPosition;
	public bool pasued;


	/// <summary>
	/// Rotation the body lerps toward while Crash is true; dead() recomputes it from the current
	/// orientation.
	/// </summary>
	Quaternion targetAngle = Quaternion.Euler(6.099f,-28.179f, -78.773f);
    public Vector3 RevivePosition
    {
        get { return _revivePosition; }
    }
    private void Awake()
    {
        // Runs before OnEnable, so the GameController singleton and its start point must already
        // exist.
        transform.position = MonoSingleton<GameController>.Instance._playerStartingPosition.position;
    }

    /// <summary>
    /// dead is bound to both GameController.OnLose and DeathCheck.OnCrash. ChangeItem is called at
    /// the end so the chosen bike and rider are spawned immediately.
    /// </summary>
    private void OnEnable()
    {
        GameController.OnStart += GameStart;
        GameController.OnReset += ResetPlayer;
        GameController.OnLose += dead;
        DeathCheck.OnCrash += dead;
        StoreItemController.OnSelect += ChangeItem;
        UnlockedPopUp.change += ChangeItem;
        ChangeItem ();
    }
    private void OnDisable()
    {
        GameController.OnStart -= GameStart;
        GameController.OnReset -= ResetPlayer;
        GameController.OnLose -= dead;
        UnlockedPopUp.change -= ChangeItem;
        DeathCheck.OnCrash -= dead;
        StoreItemController.OnSelect -= ChangeItem;
    }
    /// <summary>
    /// Both surfaces spawn landing particles and reset the rotation count. A Ramp also switches on
    /// impulse mode and turns Rigidbody gravity off until OnCollisionExit restores it.
    /// </summary>
    private void OnCollisionEnter(Collision col)
    {

        if (col.gameObject.tag == "Ground")
        {
            Instantiate(LandingP, ParticlePos.transform.position, transform.rotation, ParticlePos.transform);
            MonoSingleton<RotationManager>.Instance.ResetRotation();
            floor = true;
            inAir = false;
            impulse = false;
            beenInAir = false;
        }
        if (col.gameObject.tag == "Ramp")
        {
            Instantiate(LandingP, ParticlePos.transform.position, transform.rotation, ParticlePos.transform);
            MonoSingleton<RotationManager>.Instance.ResetRotation();
            ramp = true;
            inAir = false;
            impulse = true;
            rb.useGravity = false;
            beenInAir = false;
        }

    }
    /// <summary>
    /// Sets the same flags every contact frame, so Update's check of floor and ramp cannot mark the
    /// bike airborne while it still touches. Unlike Enter, it leaves gravity as it is.
    /// </summary>
    private void OnCollisionStay(Collision col)
    {
        if (col.gameObject.tag == "Ground")
        {
            floor = true;
            inAir = false;
            impulse = false;
            beenInAir = false;
        }
        if (col.gameObject.tag == "Ramp")
        {
            ramp = true;
            inAir = false;
            impulse = true;
            beenInAir = false;
        }


    }
    /// <summary>
    /// Leaving a Ramp restores gravity. Leaving either surface drops impulse, and Update sets inAir
    /// once both floor and ramp are false.
    /// </summary>
    private void OnCollisionExit(Collision col)
    {
        if (col.gameObject.tag == "Ground")
        {
            floor = false;
            impulse = false;
        }
        if (col.gameObject.tag == "Ramp")
        {
            ramp = false;
            impulse = false;
            rb.useGravity = true;

        }
    }
	private void OnTriggerEnter(Collider col)
	{
        switch (col.tag)
        {
            case "EndPos":
                if (!scoreCalled)
                {
                    // The coroutine is started by its name as a string, so renaming the end method
                    // breaks the race finish.
                    StartCoroutine("end");
                    scoreCalled = true;
                }
                break;
        }
	}
    
    /// <summary>
    /// Replaces the bike and rider with the prefabs whose names match the persisted choices. With
    /// no match the current model stays; if two prefabs share a name, the later one wins, because
    /// each match destroys the previous instance.
    /// </summary>
    private void ChangeItem ()
    {
        string selectedItem = MonoSingleton<PersistenceEngine>.Instance.ChosenItem;
        for (int i = 0; i < BikeModels.Length; i++)
        {
            if (selectedItem == BikeModels[i].name)
            {
                Destroy(currentModel);
                currentModel = Instantiate(BikeModels[i], modelSpawnPos);
            }
        }
        string selectedRider = MonoSingleton<PersistenceEngine>.Instance.ChosenRider;

        for (int i = 0; i < RiderModels.Length; i++)
        {
            if (selectedRider == RiderModels[i].name)
            {
                Destroy(currentRiderModel);
                currentRiderModel = Instantiate(RiderModels[i], modelRiderSpawnPos);
                
            }
        }
    }
    
    /// <summary>
    /// Lets other classes run the same reset as the OnReset event.
    /// </summary>
    internal void GameReset()
    {
        ResetPlayer ();
    }
	/// <summary>
	/// Zeroes the motion, flags and boost effects, and resets the emission colour to black.
	/// </summary>
	private void ResetPlayer()
    {
        boost = false;
        held = false;
        boostTime = 0;
        inAir = false;
        upsideDown = false;
        smoke.SetActive(false);
       
		transform.eulerAngles = Vector3.zero;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        transform.rotation = Quaternion.identity;
        // Checked before Crash is cleared below: a crashed bike keeps its height, and any other
        // bike is dropped to y = 0.1 at its current x and z.
        if (!Crash)
        {
            transform.position = new Vector3(transform.position.x, 0.1f, transform.position.z);
        }
        
        

        transform.rotation = Quaternion.identity;
        rb.isKinematic = false;
        Crash = false;
        boost = false;
        speedLines.SetActive(false);
        PerfectLandingT.SetActive(false);
        flames.SetActive(false);

        GameMat.SetColor("_EmissionColor", Color.black);
        // Syncing lastPosition here keeps FixedUpdate's first distance sample from counting the
        // reset move as speed.
        lastPosition = transform.position;
        _colorGrading.enabled = false;
        _bloom.enabled = false;

    }

	//Here we handle the game START event
	private void GameStart()
	{
        beenInAir = false;
        MonoSingleton<CanvasController>.Instance.InMainMenu = false;
        rb.isKinematic = false;
        // Clearing scoreCalled lets EndPos trigger the finish again in the new race.
        scoreCalled = false;
        MonoSingleton<GameController>.Instance._raceOver = false;
        ResetPlayer();

    }
    private void RaceEnd()
    {
        MonoSingleton<GameController>.Instance._raceOver = false;
    }

	/// <summary>
	/// Stops the bike, shows smoke and starts the crash coroutine, which freezes the body and later
	/// raises OnCrash. It also turns off the boost image effects.
	/// </summary>
	void dead()
	{
        // The crash pose is offset from the bike's own orientation.
        targetAngle = Quaternion.Euler(transform.eulerAngles.x + 6.099f, transform.eulerAngles.y + -35.179f, transform.eulerAngles.z + -78.773f);

        Crash = true;
        smoke.SetActive(true);
        // The body becomes kinematic at once inside crash, because a coroutine runs up to its
        // first yield when it is started.
        rb.isKinematic = false;
        rb.velocity = Vector3.zero;
        StartCoroutine("crash");
        _colorGrading.enabled = false;
        _bloom.enabled = false;
    }

    void Update()
	{
        if (MonoSingleton<CanvasController>.Instance.InMainMenu)
        {
            marker.SetActive(true);
        }
        else
        {
            marker.SetActive(false);
        }
        if (MonoSingleton<GameController>.Instance.Playing)
        {
            if (MonoSingleton<AnalyticsEvents>.Instance.ABTestTutorialEnabled)
            {
                // On a first run with the tutorial test enabled, time is frozen and the gameplay
                // UI hidden until a tap or Space resumes play further down.
                if (MonoSingleton<PersistenceEngine>.Instance.FirstTime == 0)
                {
                    pasued = true;
                    Time.timeScale = 0;
                    gameplayUI.SetActive(false);

                }
            }

            // Boost holds CanBoost false for 4 seconds, so staying above y = 6 does not trigger it
            // again during that time.
            if (beenInAir && CanBoost && Perfect)
            {
                Boost();
                beenInAir = false;
            }
            // Set after the check above, so a boost comes on the next frame at the earliest.
            if (transform.position.y > 6)
            {
                beenInAir = true;
            }

            if (!pasued)
            {
                // Any touch sets held, and the first touch ending this frame clears it again.
                if (Input.touchCount > 0)
                {
                    held = true;

                    if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        held = false;
                    }
                }
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    held = true;
                }
                if (Input.GetKeyUp(KeyCode.Space))
                {
                    held = false;
                }
            }

            // A new touch or Space ends the tutorial pause. FirstTime and FirstTime2 choose which
            // tutorial panel to close, and the timeScale check means only an actual freeze is
            // resumed.
            if (pasued)
            {
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        if (MonoSingleton<PersistenceEngine>.Instance.FirstTime2 == 0 && MonoSingleton<PersistenceEngine>.Instance.FirstTime == 0 && Time.timeScale == 0)
                        {
                            MonoSingleton<CanvasController>.Instance._gameplayScreen.GetComponent<GameplayScreenManager>().turnTUTOff();
                            Time.timeScale = 1;
                            pasued = false;
                            gameplayUI.SetActive(true);

                        }
                        if (MonoSingleton<PersistenceEngine>.Instance.FirstTime2 == 0 && MonoSingleton<PersistenceEngine>.Instance.FirstTime == 1 && Time.timeScale == 0)
                        {
                            MonoSingleton<CanvasController>.Instance._gameplayScreen.GetComponent<GameplayScreenManager>().turnTUT2Off();
                            Time.timeScale = 1;
                            pasued = false;
                            gameplayUI.SetActive(true);

                        }
                    }
                }
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    if (MonoSingleton<PersistenceEngine>.Instance.FirstTime2 == 0 && MonoSingleton<PersistenceEngine>.Instance.FirstTime == 0 && Time.timeScale == 0)
                    {
                        MonoSingleton<CanvasController>.Instance._gameplayScreen.GetComponent<GameplayScreenManager>().turnTUTOff();
                        Time.timeScale = 1;
                        pasued = false;
                        // Space also sets held here: its key-down belongs only to this frame, so
                        // the input block above, skipped this frame because play was paused, never
                        // sees it.
                        held = true;
                        gameplayUI.SetActive(true);

                    }
                    if (MonoSingleton<PersistenceEngine>.Instance.FirstTime2 == 0 && MonoSingleton<PersistenceEngine>.Instance.FirstTime == 1 && Time.timeScale == 0)
                    {
                        MonoSingleton<CanvasController>.Instance._gameplayScreen.GetComponent<GameplayScreenManager>().turnTUT2Off();
                        Time.timeScale = 1;
                        pasued = false;
                        held = true;
                        gameplayUI.SetActive(true);

                    }
                }
            }
            if (!inAir && MonoSingleton<GameController>.Instance._playing)
            {


                tireSmoke.SetActive(true);
            }
            // With no contact flag set the bike counts as airborne; a collision callback clears
            // inAir again on contact.
            if (!floor && !ramp)
            {
                inAir = true;
            }
            // Without input, tire smoke is hidden and RotationManager.ResetRotation runs every
            // frame.
            if (!held)
            {
                tireSmoke.SetActive(false);
                MonoSingleton<RotationManager>.Instance.ResetRotation();
            }


            
        }
        // Runs outside play too. It casts straight down with no range limit; when nothing is hit,
        // toUpPos keeps its previous value.
        RaycastHit hit;
        if (Physics.Raycast(gameObject.transform.position, -Vector3.up, out hit))
        {
            // Only the surface normal is stored, for ground alignment in FixedUpdate.
            toUpPos = hit.normal;
        }
    }
    /// <summary>
    /// Applies all forces and physics-rate state changes. After the finish it keeps pushing the
    /// bike forward, and in the menu it freezes the body.
    /// </summary>
    void FixedUpdate()
	{
        if (Crash)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so with a 0.02 step each tick
            // closes 10% of the remaining angle.
            transform.rotation = Quaternion.Lerp(transform.rotation, targetAngle, Time.deltaTime * 5f);
        }
        
		if (MonoSingleton<GameController>.Instance._playing)
        {
            
            // The readout is distance per physics step × 100, rounded; for example, 0.3 units in
            // one step shows 30 Mph.
            float stepDistance = (transform.position - lastPosition).magnitude;
			lastPosition = transform.position;
			speedT.text = "  " + Mathf.RoundToInt(stepDistance * 100) + " Mph";
            if (!inAir)
			{
                if (held)
                {
                   
                        // On a ramp, holding adds a full CurrBoost impulse on top of the
                        // half-CurrBoost push below. On flat ground it adds 5 × CurrSpeed, or 250
                        // × CurrSpeed while boosting.
                        if (impulse)
                        {

                            rb.AddForce(Vector3.forward * MonoSingleton<UpgradeManager>.Instance.CurrBoost, ForceMode.Impulse);
                            
                        }
                        if (!impulse)
                        {
                            if (boost)
                            {
                                rb.AddForce(Vector3.forward * MonoSingleton<UpgradeManager>.Instance.CurrSpeed * 250, ForceMode.Impulse);

                            } else
                            {
                                rb.AddForce(Vector3.forward * MonoSingleton<UpgradeManager>.Instance.CurrSpeed * 5, ForceMode.Impulse);
                            }
                            


                        }
                    
                    
                }
				// The ramp push applies every grounded step, whether or not input is held.
				if (impulse)
				{
					rb.AddForce( Vector3.forward * ((MonoSingleton<UpgradeManager>.Instance.CurrBoost / 2)), ForceMode.Impulse);
                }

                // Tilts the visual object toward the surface normal only while floor contact is
                // flagged.
                if (!upsideDown && !inAir && floor)
                {
                    objectToMove.up = Vector3.Slerp(objectToMove.up, toUpPos, angleSpeed * Time.deltaTime);
                     
                }
            }

			if (inAir)
            {
                // The first time the airborne bike rises above y = 2 with the test enabled, time
                // freezes and the step returns before gravity and flips are processed. The paused
                // branch in Update resumes play.
                if (MonoSingleton<AnalyticsEvents>.Instance.ABTestTutorialEnabled)
                {
                    if (transform.position.y > 2 && MonoSingleton<PersistenceEngine>.Instance.FirstTime2 == 0)
                    {
                        pasued = true;
                        held = false;
                        Debug.Log("PAUSED TUT 2");
                        Time.timeScale = 0;
                        MonoSingleton<CanvasController>.Instance._gameplayScreen.GetComponent<GameplayScreenManager>().turnTUT2On();
                        gameplayUI.SetActive(false);
                        return;
                    }
                }
                

                // Writes the global Physics.gravity, which affects every rigidbody in the scene.
                ProcessDynamicGravity();
                tireSmoke.SetActive(false);
                
                // Above y = 2, holding spins the bike at 400 degrees per second about the world
                // left axis; otherwise it drifts at 100 and the rotation count is zeroed. Passing
                // vertical about X makes the Y Euler angle jump by about 180, and only an upward
                // jump of 179 or more is counted.
                if (transform.position.y > 2)
                {
                    if (held && floor == false && ramp == false)
                    {
                        angle1 = gameObject.transform.rotation.eulerAngles.y;
                        transform.RotateAround(transform.position, Vector3.left, 400 * Time.deltaTime);
                        angle2 = gameObject.transform.rotation.eulerAngles.y;
                        angledif = angle2 - angle1;
                        if (angledif >= 179f)
                        {
                            MonoSingleton<RotationManager>.Instance.RotationCounter();
                        }
                    }
                    
                    else
                    {
                        MonoSingleton<RotationManager>.Instance.rotations = 0;
                        transform.RotateAround(transform.position, Vector3.left, 100 * Time.deltaTime);
                    }
                }
              
            }
            // CanBoostTime starts at zero, so boosting is allowed from the first race until Boost
            // sets the 4-second cooldown.
            if (CanBoostTime > 0)
            {
                CanBoostTime -= Time.deltaTime;
            }
            if (CanBoostTime <= 0)
            {
                CanBoost = true;
            }
            // The perfect-landing text is forced on for the last 2 seconds of the 3-second boost.
            // BoostEnd then runs on every step while no boost is active.
            if (boostTime > 0)
            {
                boostTime -= Time.deltaTime;
                if (boostTime < 2)
                {
                    PerfectLandingT.SetActive(true);
                }

            }
            if (boostTime <= 0)
            {
                BoostEnd();
            }

            Vector3 velocity = rb.velocity;
            // Caps only forward speed: with CurrSpeed 10, z velocity is held at 75 while x and y
            // are untouched.
            float maxSpeed = 65 + MonoSingleton<UpgradeManager>.Instance.CurrSpeed;
            if (rb.velocity.z > maxSpeed)
            {
                velocity.z = maxSpeed;
                rb.velocity = velocity;
            }   
            

        }

		// After the finish and outside the menu, the bike keeps accelerating forward by CurrSpeed,
		// independent of mass.
		if (MonoSingleton<GameController>.Instance._raceOver && !MonoSingleton<CanvasController>.Instance.InMainMenu)
        {
            rb.AddForce(Vector3.forward * MonoSingleton<UpgradeManager>.Instance.CurrSpeed, ForceMode.Acceleration);
            
        }
		// In the main menu the body is made kinematic on every step so it stays still.
		if (MonoSingleton<CanvasController>.Instance.InMainMenu) 
		{
			rb.isKinematic = true;
		}
    }

    /// <summary>
    /// Gravity grows 10% per unit of height from 14 and is clamped to [14, 50]. For example, y = 10
    /// gives 14 × 2 = 28, and y = 30 gives 56, clamped to 50.
    /// </summary>
    private void ProcessDynamicGravity()
    {
        float minGravity = 14.0f;
        float maxGravity = 50.0f;
        float heightGravityModifier = 0.1f;

        Physics.gravity = -Vector3.up * Mathf.Clamp(minGravity * (1.0f + rb.position.y * heightGravityModifier), minGravity, maxGravity);
    }

    /// <summary>
    /// Starts a 3-second boost with a 4-second cooldown. It spawns the perfect-landing particles,
    /// turns on speed lines, flames and image effects, and raises held ground thrust in
    /// FixedUpdate.
    /// </summary>
    public void Boost()
    {

		boost = true;
		CanBoost = false;
		Instantiate(PerfectLandingP, PerfParticlePos.transform.position, transform.rotation, PerfParticlePos.transform);
		boostTime = 3f;
		CanBoostTime = 4f;
		speedLines.SetActive(true);
		PerfectLandingT.SetActive(true);
		flames.SetActive(true);
        _colorGrading.enabled = true;
        _bloom.enabled = true;
    }
    /// <summary>
    /// Reverts everything Boost turned on and clears Perfect, so the next boost needs Perfect to be
    /// set again.
    /// </summary>
    public void BoostEnd()
	{
		Perfect = false;
        boost = false;
        
        
        speedLines.SetActive(false);
        PerfectLandingT.SetActive(false);
		flames.SetActive(false);
        _colorGrading.enabled = false;
        _bloom.enabled = false;

    }


    /// <summary>
    /// Stops play at once so FixedUpdate skips thrust and timers. After half a second of scaled
    /// time it tells GameController the race has ended.
    /// </summary>
    IEnumerator end()
    {
        MonoSingleton<GameController>.Instance._playing = false;
        yield return new WaitForSeconds(0.5f);
        MonoSingleton<GameController>.Instance.RaceEnd();
        _colorGrading.enabled = false;
        _bloom.enabled = false;

    }

    /// <summary>
    /// Freezes the body at once, then raises OnCrash after half a second of scaled time.
    /// </summary>
    IEnumerator crash()
    {
        rb.isKinematic = true;
        yield return new WaitForSeconds(0.5f);
        OnCrash();
        _colorGrading.enabled = false;
        _bloom.enabled = false;
    }
}
