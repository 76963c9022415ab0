/*
 * Builds a row of ghost sprites under a UIGrid, one per ghost, and lights them one at a time.
 * GenerateGhostGrid reuses the template sprite as the first entry and clones the rest, so 5 ghosts
 * give the template plus 4 copies. AddCollectedGhost sets the next sprite's alpha to 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StatGhostGrid : MonoBehaviour
{

    public GameObject ghostSprite;
    int collectedGhosts;
    int totalGhosts;
    List<UISprite> ghostList = new List<UISprite>();

    public void GenerateGhostGrid(int ghostCount)
    {
        totalGhosts = ghostCount;

        ghostList.Add(ghostSprite.GetComponent<UISprite>());
        for (int i = 0; i < ghostCount - 1; ++i)
        {
            GameObject g = UnityEngine.Object.Instantiate(ghostSprite, Vector3.zero, Quaternion.identity) as GameObject;
            g.transform.parent = transform;
            g.transform.position = Vector3.zero;
            g.transform.localScale = Vector3.one;
            ghostList.Add(g.GetComponent<UISprite>());
        }

        GetComponent<UIGrid>().repositionNow = true;

    }

    public void AddCollectedGhost()
    {
        ghostList[collectedGhosts].alpha = 1;
        collectedGhosts = Mathf.Min(collectedGhosts + 1, totalGhosts - 1);
    }

}
