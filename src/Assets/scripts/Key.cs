/*
 * A key pickup that exists only on its own side: side A while the world is not inverted, side B
 * while it is. Mesh and trigger collider switch together, so a hidden key can't be picked up, and
 * touching a visible one with the Player-tagged object sets the shared foundKey flag that
 * GameManager turns into a win.
 */
using UnityEngine;

public class Key : MonoBehaviour
{
    private int invertedState;
    public bool isSideA;
    private SphereCollider sphere;

    private MeshRenderer mesh;

    private void Awake()
    {
        mesh = GetComponent<MeshRenderer>();
        sphere = GetComponent<SphereCollider>();
    }
    // Update is called once per frame
    void Update()
    {

        // Recomputed each frame so the key follows every inversion toggle at once.
        if (GameManager.gManager.isInverted)
        {
            invertedState = 1;
        }
        else if (!GameManager.gManager.isInverted)
        {
            invertedState = 0;
        }

        InvertMesh();
    }

    private void InvertMesh()
    {
        switch (invertedState)
        {
            case 0:
                if (isSideA)
                {
                    mesh.enabled = true;
                    sphere.enabled = true;
                }
                else
                {
                    mesh.enabled = false;
                    sphere.enabled = false;
                }
                break;
            case 1:
                if (isSideA)
                {
                    mesh.enabled = false;
                    sphere.enabled = false;
                }
                else
                {
                    mesh.enabled = true;
                    sphere.enabled = true;
                }
                break;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            // GameManager checks this flag in its own Update and clears it after starting victory.
            GameManager.gManager.foundKey = true;
        }
    }
}
