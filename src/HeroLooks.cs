/*
 * Sets a hero's look whenever it is enabled. Every renderer listed on the Hero is hidden, then
 * only the active parts are shown, each with its own texture and normal map.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroLooks : MonoBehaviour {
	[System.Serializable]
	public class HeroPart
	{
		public Renderer renderer;
		public  Texture2D texture;
		public  Texture2D normalMap;
	}

    public List<HeroPart> activeParts = new List<HeroPart>();

	void OnEnable()
	{
		SwitchParts();
	}

    /// <summary>
    /// Switches the parts.
    /// </summary>
    public void SwitchParts()
    {
        // Hiding everything first keeps any part that isn't listed switched off.
        foreach (var item in GetComponent<Hero>().renderers)
        {
            item.gameObject.SetActive(false);
        }
    
        for (int i = 0; i < activeParts.Count; i++)
        {
            activeParts[i].renderer.gameObject.SetActive(true);
            // Uses .material, so each renderer gets its own material instance and other heroes
            // keep their textures.
            activeParts[i].renderer.material.mainTexture = activeParts[i].texture;
            activeParts[i].renderer.material.SetTexture("_BumpMap", activeParts[i].normalMap);
        }
    }
}
