/*
 * Declares a five-value Position enumeration and a serializable step pairing a localization key
 * with an inspector-wired UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Level.Tutorial
{
    public enum Position{Left, Right, Top, Middle, Bottom};
}

[System.Serializable]
public struct MapTutorialStep
{
    public string localizationKey;
    public UnityEvent unityEvent; 
}
