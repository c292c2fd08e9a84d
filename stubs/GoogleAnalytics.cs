// Stand-in for Google's analytics plugin, which can't be had here: a hit is printed, not sent.
using System;
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
    public static GoogleAnalytics instance;

    void Awake()
    {
        instance = this;
    }

    public void LogScreen(string title)
    {
        Console.WriteLine("analytics: " + title);
    }
}
