/*
 * Each enemy walks straight at the object tagged PlayerTarget while facing it, and plays looping
 * voice and walk sounds chosen by its side. Every frame it copies the shared inversion flag into
 * invertedState, and InvertMesh shows its mesh and collider only while its side matches that flag.
 * A projectile hit stops its sounds, adds one to the shared kill count and destroys it.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public float moveSpeed;
    public bool isSideA;

    private Animator EnemyAnimator;
    private GameObject target;
    private CapsuleCollider capsule;

    private SkinnedMeshRenderer mesh;

    private bool currentMovement;
    private int isWalkingHash;
    /// <summary>
    /// 0 when the world is not inverted, 1 when it is; refreshed from GameManager at the start of
    /// every Update.
    /// </summary>
    private int invertedState;

    private void Awake()
    {
        mesh = GetComponentInChildren<SkinnedMeshRenderer>();
        capsule = GetComponent<CapsuleCollider>();
        EnemyAnimator = GetComponent<Animator>();
        // Hashed once so the per-frame Animator reads and writes skip string lookups.
        isWalkingHash = Animator.StringToHash("isWalking");
    }

    private void Start()
    {
        // The side picks which pair of looping sound events starts; OnCollisionEnter stops the
        // matching pair.
        if (!isSideA)
        {
            AkSoundEngine.PostEvent("play_enemy_vox_side_b", gameObject);
            AkSoundEngine.PostEvent("play_enemy_walk_side_b", gameObject);
        } else if (isSideA)
        {
            AkSoundEngine.PostEvent("play_enemy_vox_side_a", gameObject);
            AkSoundEngine.PostEvent("play_enemy_walk_side_a", gameObject);
        }     
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.gManager.isInverted)
        {
            invertedState = 1;
        }
        else if (!GameManager.gManager.isInverted)
        {
            invertedState = 0;
        }

        // The target is looked up by tag every frame, so it needs an object with the PlayerTarget
        // tag present at all times.
        target = GameObject.FindGameObjectWithTag("PlayerTarget");
        // MoveTowards steps at most moveSpeed * deltaTime and never passes the target, so the
        // enemy stops on it rather than overshooting.
        transform.position = Vector3.MoveTowards(transform.position, target.transform.position, moveSpeed * Time.deltaTime);
        transform.LookAt(target.transform.position);

        InvertMesh();
        handleAnimation();
    }
      
    private void OnCollisionEnter(Collision collision)
    {
        // A collision needs the capsule enabled, so only enemies on the currently shown side can
        // be hit.
        if (collision.gameObject.tag == "Projectile")
        {
            if (!isSideA)
            {
                AkSoundEngine.PostEvent("stop_enemy_vox_side_b", gameObject);
                AkSoundEngine.PostEvent("stop_enemy_walk_side_b", gameObject);
                // GameManager compares this count with totalEnemies to trigger victory in infinite
                // mode.
                GameManager.gManager.enemiesKilled += 1;
                Destroy(gameObject);
            }
            else if (isSideA)
            {
                AkSoundEngine.PostEvent("stop_enemy_vox_side_a", gameObject);
                AkSoundEngine.PostEvent("stop_enemy_walk_side_a", gameObject);
                GameManager.gManager.enemiesKilled += 1;
                Destroy(gameObject);
            }                       
        }
    }
    
    private void OnCollisionExit(Collision collision)
    {
    }
    
    private void InvertMesh()
    {
        // Side A enemies exist while not inverted (state 0), side B enemies while inverted (state
        // 1); disabling the collider as well as the mesh keeps hidden enemies from being hit.
        switch (invertedState)
        {                                               
            case 0:
                if (isSideA)
                {
                    mesh.enabled = true;
                    capsule.enabled = true;
                }
                else
                {
                    mesh.enabled = false;
                    capsule.enabled = false;                    
                }
                break;
            case 1:
                if (isSideA)
                {
                    mesh.enabled = false;
                    capsule.enabled = false;
                }
                else
                {
                    mesh.enabled = true;
                    capsule.enabled = true;
                }
                break;
        }
    }

    private void handleAnimation()
    {
        bool isWalking = EnemyAnimator.GetBool(isWalkingHash);

        // Movement is judged by distance from the world origin, so an enemy at any position other
        // than exactly (0,0,0) counts as walking.
        if (transform.position.magnitude > 0)
        {
            currentMovement = true;
        } else {
            currentMovement = false;
        }

        // The Animator is written only when the wanted value differs from its current one.
        if(currentMovement && !isWalking)
        {
            EnemyAnimator.SetBool(isWalkingHash, true);
        }
        else if(!currentMovement && isWalking)
        {
            EnemyAnimator.SetBool(isWalkingHash, false);
        }
    }
}
