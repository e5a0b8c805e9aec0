/*
 * Serializable plain data holding a multiplier, a duration and a cooldown as floats.
 */
using UnityEngine;

[System.Serializable]
public struct UpgradeBonusInfo
{
    public float Multiplier;
    public float Duration;
    public float Cooldown;
}
