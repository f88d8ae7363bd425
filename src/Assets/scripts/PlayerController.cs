/*
 * Drives the first-person player from Input System messages. OnMove and OnLook only store the
 * latest input values; FixedUpdate applies them every physics step, yawing the body and pitching
 * only the camera. OnInvert toggles the shared inversion flag together with the invert effect and
 * the sound parameter, and the fire handlers spawn projectiles and kick each gun back, which
 * Update then steps toward rest.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerController : MonoBehaviour
{
    public float speed = 5f;
    public float rotateSpeed = 20f;
    public float cameraPitchSpeed = 100f;

    private float movementX;
    private float movementZ;
    private float rotationY;
    private float rotationX;

    public GameObject DesertEagleR;
    public GameObject DesertEagleL;
    private Transform DesertEagleRPos;
    private Transform DesertEagleLPos;
    public GameObject projectile;

    public Transform muzzleTransformL;
    public Transform muzzleTransformR;

    public Camera mainCamera;

    public Vector3 recoil;
    /// <summary>
    /// Taken from the right gun only and used as the rest angle for both guns.
    /// </summary>
    private Vector3 gunOriginalRot;

    public InvertEffectController iec;

    private void Awake()
    {
        // Needs GameManager.gManager to be assigned before this Awake runs.
        GameManager.gManager.isAlive = true;
        DesertEagleRPos = DesertEagleR.GetComponent<Transform>();
        DesertEagleLPos = DesertEagleL.GetComponent<Transform>();  
        gunOriginalRot = DesertEagleRPos.localEulerAngles;
    }

    private void Start()
    {
        GameManager.gManager.isInverted = false;
    }


    private void OnMove(InputValue movementValue)
    {
        // While dead, new move input is ignored; the last stored values stay in effect.
        if (GameManager.gManager.isAlive)
        {
            Vector2 movementVector = movementValue.Get<Vector2>();

            movementX = movementVector.x;
            movementZ = movementVector.y;
        }
    }

    private void OnLook(InputValue lookValue)
    {
        Vector2 lookVector = lookValue.Get<Vector2>();
        rotationY = lookVector.x;
        // Negated so pushing the look input up pitches the camera up.
        rotationX = -lookVector.y;
    }

    private void FixedUpdate()
    {
        // Normalizing keeps diagonal movement from being faster; zero input normalizes to zero, so
        // the player stays still.
        Vector3 direction = new Vector3(movementX, 0.0f, movementZ);
        transform.Translate(direction.normalized * speed * Time.deltaTime);

        // Look values persist until the next OnLook, so rotation continues at that rate until
        // input changes.
        transform.Rotate(0, rotationY * rotateSpeed * Time.deltaTime, 0);
        mainCamera.transform.Rotate(rotationX * cameraPitchSpeed * Time.deltaTime, 0, 0);
    }

    void Update()
    {
        // localEulerAngles wraps to 0..360, so with a rest x of 0 and a recoil x of -10 the gun
        // reads 350, steps to 355, then wraps to 0 and stops.
        if (DesertEagleR.transform.localEulerAngles.x > gunOriginalRot.x)
        {
            Vector3 centerViewRot = new Vector3(5, 0, 0);
            DesertEagleR.transform.localEulerAngles += centerViewRot;
        }

        if (DesertEagleL.transform.localEulerAngles.x > gunOriginalRot.x)
        {
            Vector3 centerViewRot = new Vector3(5, 0, 0);
            DesertEagleL.transform.localEulerAngles += centerViewRot;
        }
    }

    private void OnInvert()
    {
        // Each call flips the state, setting the effect, the shared flag and the sound parameter
        // to match.
        if (GameManager.gManager.isInverted == false)
        {
            iec.ScaleInvertEffect();
            GameManager.gManager.isInverted = true;
            AkSoundEngine.SetRTPCValue("inversion_state", 1);
        }
        else if(GameManager.gManager.isInverted == true)
        {
            iec.revertInvertEffect();
            GameManager.gManager.isInverted = false;
            AkSoundEngine.SetRTPCValue("inversion_state", 0);
        }
    }

    private void OnFireL()
    {
        if (GameManager.gManager.isAlive)
        {
            // The projectile takes the muzzle rotation, and its forward force then carries it
            // along the muzzle direction.
            Instantiate(projectile, muzzleTransformL.position, muzzleTransformL.rotation);
            DesertEagleL.transform.localEulerAngles += recoil;
            AkSoundEngine.PostEvent("play_player_fire_blend", gameObject);
        }
    }

    private void OnFireR()
    {
        if (GameManager.gManager.isAlive)
        {
            Instantiate(projectile, muzzleTransformR.position, muzzleTransformR.rotation);
            DesertEagleR.transform.localEulerAngles += recoil;
            AkSoundEngine.PostEvent("play_player_fire_blend", gameObject);
        }
    }
}
