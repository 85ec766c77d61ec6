/*
 * Scatters this object's trees at random on Start. PopupTrees later reveals them one by one, each
 * after its own random delay of up to a second.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TreeHandler : MonoBehaviour
{
    
    public Transform[] trees;


    void Start()
    {
        RandomizeTreePlacement();
    }

    void RandomizeTreePlacement()
    {
        

        for (int i = 0; i < trees.Length; i++)
        {
            // Integer Random.Range excludes the upper bound, so x and z are whole numbers from -4
            // to 3.
            trees[i].localPosition = new Vector3(Random.Range(-4, 4), -1, Random.Range(-4, 4));
        }

    }

    public void PopupTrees()
    {
        for (int i = 0; i < trees.Length; i++)
        {
            StartCoroutine(PopupTree(trees[i]));
        }
    }

    IEnumerator PopupTree(Transform tree)
    {
        float waitTime = Random.Range(0.0f, 1.0f);
        yield return new WaitForSeconds(waitTime);
        tree.gameObject.SetActive(true);
        tree.DOScaleY(2, 0.1f).SetEase(Ease.InCubic);

    }
}
