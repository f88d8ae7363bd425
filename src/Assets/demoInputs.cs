/*
 * Keyboard test hooks: Space turns on the invert panel and starts its scale animation, and C
 * starts the invert colour fade.
 */
using UnityEngine;

public class demoInputs : MonoBehaviour
{
    public InvertEffectController iec;
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            iec.ScaleInvertEffect();
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            iec.ChangeInvertColor(); 
        }
    }
}
