/*
 * Seven setting identifiers, valued 0 to 6 in declaration order.
 */
using Belmera.Game.Level;
using UnityEngine;
using UnityEngine.UI;

public enum SettingTypes
{
    sherwood,
    mountains,
    sant_islands,
    winterheim,
    westchester,
    lost_islands,
    dipland
}
