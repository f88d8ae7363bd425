using UnityEngine;

/// <summary>
/// Runs two separate animations each frame: scaling cameraPanel toward goToScale, and blending the
/// material's _Color toward changeColor.
/// </summary>
public class InvertEffectController : MonoBehaviour
{
    public GameObject cameraPanel;
    public Vector3 goToScale;
    public Vector3 scaleAxesSpeed = new Vector3(.05f, .05f, .05f); 

    bool lerp;
    float tX, tY, tZ;
    bool xLerpDone, yLerpDone, zLerpDone;

    public Material invertMaterial;
    public Color changeColor;
    public float colorChangeSpeed = 0.5f;

    private bool lerpColor;
    private float tColor;

    private Color defaultMaterialColor;

    public enum colorSpaceType { Gamma, Linear };
    public colorSpaceType colorSpace;

    void Awake()
    {
        if (invertMaterial != null)
        {
            // Saved so OnApplicationQuit can put it back, because colour changes made to a
            // material asset in the editor stay after play mode ends.
            defaultMaterialColor = invertMaterial.GetColor("_Color");
        }
    }             

    // Update is called once per frame
    void Update()
    {       
        if (lerp)
        {                    
            Vector3 scale = cameraPanel.transform.localScale;

            // Each frame lerps from the current scale rather than a fixed start, so it closes
            // fraction t of the remaining gap and the motion eases out.
            scale.x = Mathf.Lerp(scale.x, goToScale.x, tX);
            scale.y = Mathf.Lerp(scale.y, goToScale.y, tY);
            scale.z = Mathf.Lerp(scale.z, goToScale.z, tZ);

            cameraPanel.transform.localScale = scale;

            //Animates each axis separately
            if(!xLerpDone)
                tX += scaleAxesSpeed.x * Time.deltaTime;

            // With scaleAxesSpeed 0.05 at 60 fps, t grows by about 0.00083 per frame, so an axis
            // takes about 20 seconds to pass 1.
            if (!yLerpDone)
                tY += scaleAxesSpeed.y * Time.deltaTime;

            if (!zLerpDone)
                tZ += scaleAxesSpeed.z * Time.deltaTime;        
           
            //single axis animation is done once x greater than 1
            //resets to zero for animation revert
            if (tX > 1.0f)
            {
                // The completion check below tests for exactly 0. An axis that finished earlier
                // stays at 0 because its t no longer advances.
                tX = 0f;
                xLerpDone = true;
            }
            if (tY > 1.0f)
            {
                tY = 0f;
                yLerpDone = true;
            }
            if (tZ > 1.0f)
            {
                tZ = 0f;
                zLerpDone = true;
            }

            // Full animation is complete when all axes animation done
            // Revert to idle / off
            if (tX == 0f && tY == 0f && tZ == 0f)
            {
                // Clearing the done flags lets the next scale or revert call animate every axis
                // again.
                lerp = false;
                xLerpDone = yLerpDone = zLerpDone = false;
            }
        }

        if (lerpColor)
        {           
            // Blending from the colour read back each frame makes the change ease out too. At
            // colorChangeSpeed 0.5 it ends after about 2 seconds.
            Color currentColor = invertMaterial.GetColor("_Color");
            Color preferredColor = Color.Lerp(currentColor, changeColor, tColor);            

            tColor += colorChangeSpeed * Time.deltaTime;

            invertMaterial.SetColor("_Color", preferredColor);

            //Once complete revert to off
            if (tColor > 1.0f)
            {
                lerpColor = false;
                tColor = 0f;
            }
        }
       
    }

    #region INTERNAL
    public void ScaleInvertEffect()
    {
        //turn on and activate lerp
        cameraPanel.SetActive(true);
        lerp = true;
    }
        
    public void revertInvertEffect()
    {
        // The panel is hidden at once, but the scale lerp still runs on it.
        cameraPanel.SetActive(false);
        lerp = true;
    }  

    public void ChangeInvertColor()
    {
        lerpColor = true;
    }

    private void OnApplicationQuit()
    {
        //On application exit ensure material reverts to default color
        invertMaterial.SetColor("_Color", defaultMaterialColor);
    }

    //Required switch for post effect -- keeps GAMMA consistent between both Linear and Gamma pipelines
    //Works with the hard coded shader GAMMA variables to fix colour
    private void OnValidate()
    {
        if (invertMaterial != null)
        {
            // Picks the shader by name when values change in the inspector, so a shader with that
            // exact name must exist in the project.
            switch (colorSpace)
            {
                case colorSpaceType.Gamma:
                    invertMaterial.shader = Shader.Find("Invert");
                    break;
                default:
                    invertMaterial.shader = Shader.Find("InvertLinearSpace");
                    break;
            }
        }
    }
    #endregion
}
