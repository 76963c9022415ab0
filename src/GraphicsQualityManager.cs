/*
 * Applies the saved graphics quality to the current scene. ResetQuality first makes sure a
 * "Quality" preference exists, then passes true to SetHiQuality only when that preference reads
 * "High". SetHiQuality sends the flag to the tagged high-quality objects, the lighting manager's
 * static switch, the floor reflection and its shader keywords, and the camera bloom. The list of
 * tagged objects is kept between calls, so objects switched off earlier can be switched back on.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class GraphicsQualityManager : MonoSingleton<GraphicsQualityManager>
{
    /// <summary>
    /// Starts empty, so the first FindHQObjects call keeps only the tag search results.
    /// </summary>
    private GameObject[] hqObjects = new GameObject[0];

    /// <summary>
    /// The shadow renderer is always switched on whatever the setting; only the other effects
    /// follow state. High-quality objects are searched again each time; the ones found before are
    /// kept, since a tag search cannot find the ones already switched off.
    /// </summary>
    private void SetHiQuality(bool state)
    {
        FindHQObjects();
        EnableHQObjects(state);
        EnableProjectedLigthMaps(state);
        EnableFloorReflection(state);
        EnableCameraBloom(state);
        EnableShadowRenderer(true);
    }

    private void FindHQObjects()
    {
        List<GameObject> found = new List<GameObject>(GameObject.FindGameObjectsWithTag("HighQuality"));
        foreach(GameObject go in hqObjects)
        {
            // A destroyed object compares equal to null in Unity, so it is dropped here. Contains
            // stops an object found by the search from being listed twice.
            if(go != null && !found.Contains(go))
                found.Add(go);
        }
        hqObjects = found.ToArray();
    }

    private void EnableHQObjects(bool state)
    {
        foreach(GameObject go in hqObjects)
        {
            go.SetActive(state);
        }
    }

    private void EnableProjectedLigthMaps(bool state)
    {
        LightingManager.enableProjectedLightMaps = state;        
    }

    private void EnableFloorReflection(bool state)
    {
        FloorReflection floorReflection = GameObject.FindObjectOfType<FloorReflection>();
        if(floorReflection != null)
            floorReflection.enabled = state;

        // Each branch turns one keyword of the pair on and the other off, so exactly one of the
        // two is set after this call.
        if(state == true)
        {
            Shader.EnableKeyword("REFLECTION_ON");
            Shader.DisableKeyword("REFLECTION_OFF");
        }
        else
        {
            Shader.EnableKeyword("REFLECTION_OFF");
            Shader.DisableKeyword("REFLECTION_ON");
        }
    }

    private void EnableCameraBloom(bool state)
    {
        // The bloom is left alone when there is no game camera or the camera has no FastBloom.
        if(GameManager.gameCamera != null && GameManager.gameCamera.GetComponent<FastBloom>() != null)
            GameManager.gameCamera.GetComponent<FastBloom>().enabled = state;
    }

    private void EnableShadowRenderer(bool state)
    {
        // In the main menu scene no shadow renderer is looked up at all.
        if(Application.loadedLevelName != "MainMenu")
        {
            BlobShadowRenderer blobShadowRenderer = GameObject.FindObjectOfType<BlobShadowRenderer>();

            if(blobShadowRenderer != null)
                blobShadowRenderer.gameObject.SetActive(state);                
        }
    }

    public static void SetQualityBasedOnDevice()
    {
        // Writes and saves only when nothing is stored yet, so a choice already saved is kept.
        if(!PlayerPrefs.HasKey("Quality"))
        {
            PlayerPrefs.SetString("Quality", "Low");

        PlayerPrefs.Save();
        }
    }

    public void ResetQuality()
    {
        SetQualityBasedOnDevice();

        // Any stored value other than exactly "High", including the "Low" default, turns the
        // extras off.
        if(PlayerPrefs.GetString("Quality") == "High")
        {
            SetHiQuality(true);
        }
        else
        {
            SetHiQuality(false);
        }
    }
}
