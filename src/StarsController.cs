using System;
using System.Collections.Generic;
using UnityEngine;

public class StarsController : MonoBehaviour
{
    public GameObject[] Stars;

    List<int> order;

    System.Random rng = new System.Random();

    /// <summary>
    /// Each enable builds a new random order, so the stars appear again one at a time every time
    /// the object is shown.
    /// </summary>
    void OnEnable()
    {
        order = new List<int>();

        for (int i = Stars.Length - 1; i >= 0; i--)
        {
            order.Add(i);
            Stars[i].SetActive(false);
        }

        shuffle(order);

        // First star after 2 s, then one per second; the repeat cancels itself once every index is
        // used, and a repeat left from an earlier show is cancelled here.
        CancelInvoke("EnableStars");
        InvokeRepeating("EnableStars", 2f, 1f);
    }

    public void EnableStars()
    {
        if (order.Count > 0)
        {
            int index = order[order.Count - 1];
            order.RemoveAt(order.Count - 1);
            Stars[index].SetActive(true);
        }
        else
        {
            CancelInvoke("EnableStars");
        }
    }


    /// <summary>
    /// Fisher-Yates shuffle: each index n swaps with a random k in 0..n, which gives every order an
    /// equal chance.
    /// </summary>
    void shuffle(List<int> list)
    {
        int n = list.Count;

        while (n > 1)
        {
            n--;

            int k = rng.Next(n + 1);
            int value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
