/*
 * Fades this object's material colour from opaque black to fully transparent over totalStartTime
 * seconds, then holds it at zero alpha.
 */
using UnityEngine;

public class AutoFadePlane : MonoBehaviour {

    float fadeTime;
    float totalStartTime = 1.0f;
	// Use this for initialization
	void Start () {
        Color final = new Color(0, 0, 0, 1);
        gameObject.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_LightColour0", final);
	}
	
	// Update is called once per frame
	void Update () {
        fadeTime += Time.deltaTime;
        if (fadeTime < totalStartTime)
        {

            // Alpha falls linearly: with totalStartTime at 1.0 and fadeTime at 0.25, alpha is
            // 0.75.
            Color final = new Color(0, 0, 0, 1 - fadeTime / totalStartTime);
            gameObject.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_LightColour0", final);

        }
        else
        {
            // The final colour is written again every frame after the fade ends.
            Color final = new Color(0, 0, 0, 0);
            gameObject.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_LightColour0", final);
        }
	
	}
}
