/*
 * A trigger that takes one health point each time the Player-tagged object enters it.
 */
using UnityEngine;

public class PlayerDamage : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            GameManager.gManager.playerHp--;
            AkSoundEngine.PostEvent("play_player_hit", gameObject);
        }
    }
}
