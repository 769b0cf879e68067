/*
 * Drives an AI rider. Collisions with objects tagged "Ground" or "Ramp" set the inAir and impulse
 * flags, and Update raycasts straight down to record the surface normal. FixedUpdate uses these
 * each physics step to tilt the body and push it along world z while GameController reports
 * Playing, then clamps forward speed. AIDifficulty runs on each GameController.OnStart while the
 * component is enabled and rolls the speed, boost and cap factors. Dead, called from outside,
 * stops all motion and switches FixedUpdate to easing the bike toward a fixed pose with smoke on.
 */
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class AIBike : MonoBehaviour
{
    [Space(10), Header("Audio"), SerializeField]
    private Rigidbody rb;

    [SerializeField] private bool inAir;
    /// <summary>
    /// When true, a grounded bike gets neither tilt nor forward force.
    /// </summary>
    [SerializeField] private bool upsideDown;
    /// <summary>
    /// True while touching a Ramp. A grounded bike is then pushed by boost instead of speed * 5.
    /// </summary>
    [SerializeField] private bool impulse;
    [SerializeField] private bool canMove;

    [SerializeField] private float speed;
    [SerializeField] private float boost;
    [SerializeField] private Transform objectToMove;

    [SerializeField] private float angleSpeed = 5;
    [SerializeField] private float groundDistOffset = 0.2f;

    [SerializeField] GameObject smoke;
    [SerializeField] private GameObject dirt;

    private Vector3 toUpPos = Vector3.zero;
    private Vector3 colNormal;

    // Rotation target. Our object moves towards it once dead.
    private Quaternion targetAngle = Quaternion.Euler(6.099f, -28.179f, -78.773f);

    private bool dead;

    /// <summary>
    /// Ranges from 1 to 1.38. It scales both speed and the speed cap.
    /// </summary>
    private float aiDifficultyModifier;

    private float maxSpeedModifier;
    

    private void OnEnable()
    {
        GameController.OnStart += AIDifficulty;
        dead = false;
        smoke.SetActive(false);
    }

    private void OnDisable()
    {
        GameController.OnStart -= AIDifficulty;
    }

    /// <summary>
    /// Enter and Stay apply the same rules. When leaving one tagged object sets inAir while the
    /// bike still touches another, the next Stay callback sets inAir false again.
    /// </summary>
    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Ground")
        {
            inAir = false;
            impulse = false;
        }

        if (col.gameObject.tag == "Ramp")
        {
            inAir = false;
            impulse = true;
        }
    }

    private void OnCollisionStay(Collision col)
    {
        if (col.gameObject.tag == "Ground")
        {
            inAir = false;
            impulse = false;
        }

        if (col.gameObject.tag == "Ramp")
        {
            inAir = false;
            impulse = true;
        }
    }

    private void OnCollisionExit(Collision col)
    {
        if (col.gameObject.tag == "Ground")
        {
            inAir = true;
            impulse = false;
        }

        if (col.gameObject.tag == "Ramp")
        {
            inAir = true;
            impulse = false;
        }
    }

    private void Update()
    {
        RaycastHit hit;

        // Trying to find surface
        if (Physics.Raycast(gameObject.transform.position, -Vector3.up, out hit))
        {
            // The normal is the up direction the bike tilts toward. With no hit, the last normal
            // is kept.
            toUpPos = hit.normal;
        }
    }

    private void FixedUpdate()
    {
        if (dead)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step. At 0.02 s each step moves 10%
            // of the remaining way to targetAngle.
            transform.rotation = Quaternion.Lerp(transform.rotation, targetAngle, Time.deltaTime * 5);
        }
        else if (MonoSingleton<GameController>.Instance.Playing)
        {
            if (!inAir)
            {
                dirt.SetActive(true);

                if (!upsideDown)
                {
                    objectToMove.up = Vector3.Slerp(objectToMove.up, toUpPos, angleSpeed * Time.deltaTime);

                    if (MonoSingleton<GameController>.Instance.Playing)
                    {
                        if (impulse)
                        {
                            rb.AddForce(Vector3.forward * boost, ForceMode.Impulse);
                        }
                        else
                        {
                            // Example: speed 12 gives an impulse of 60 along world z on every
                            // grounded physics step.
                            rb.AddForce(Vector3.forward * speed * 5, ForceMode.Impulse);
                        }
                    }
                }
            }

            if (inAir)
            {
                dirt.SetActive(false);
                // Above a height of 2 the bike pitches at 500 degrees per second about its local
                // x. Lower down it eases back to the surface normal.
                if (transform.position.y > 2)
                {
                    transform.Rotate(500 * -Time.deltaTime, 0, 0);
                }
                else
                {
                    objectToMove.up = Vector3.Slerp(objectToMove.up, toUpPos, angleSpeed * Time.deltaTime);
                }
            }
        }

        // Speed cap with update
        Vector3 velocity = rb.velocity;
        // The cap holds even when dead or not playing, and it clamps only z. With CurrSpeed 10 and
        // maxSpeedModifier 1.0 the cap is 75. Until AIDifficulty has run, maxSpeedModifier is 0.
        float maxSpeed = ((65 + MonoSingleton<UpgradeManager>.Instance.CurrSpeed) * maxSpeedModifier);
        if (rb.velocity.z > maxSpeed)
        {
            velocity.z = maxSpeed;
            rb.velocity = velocity;
        }
    }

    public void Dead()
    {
        // Both the euler reset and the identity rotation leave the bike unrotated, so the death
        // lerp always starts from identity.
        transform.eulerAngles = Vector3.zero;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        transform.rotation = Quaternion.identity;
        speed = 0;
        dead = true;
        smoke.SetActive(true);
    }

    private void AIDifficulty()
    {
        // The integer overload excludes its maximum, so angleSpeed is 4, 5, 6 or 7.
        angleSpeed = Random.Range(4, 8);
        groundDistOffset = Random.Range(0.1f, 0.4f);

        aiDifficultyModifier = 1;
        // Scale their speed based on races without upgrading the bike.
        if(PersistenceEngine.Instance.RacesWithoutUpgradingBike > 0)
            aiDifficultyModifier = Mathf.Min(1f + (PersistenceEngine.Instance.RacesWithoutUpgradingBike * 0.05f), 1.38f);

        // speed and maxSpeedModifier take separate random factors from 0.8 to 1.05, each times the
        // modifier. A factor of 1.0, modifier 1.2 and CurrSpeed 10 give speed 12 and boost 18.
        speed = MonoSingleton<UpgradeManager>.Instance.CurrSpeed * (Random.Range(0.8f, 1.05f) * aiDifficultyModifier);
        maxSpeedModifier = Random.Range(0.8f, 1.05f) * aiDifficultyModifier;

        // The ramp impulse is always 1.5 times the rolled speed.
        boost = speed * 1.5f;
    }
}
