/*
 * A serializable pair of lists: achievement resources and game objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Belmera.Game.Resources;

[Serializable]
public class AchievementGroup
{
    public List<Resource> achievements;
    public List<GameObject> objects;
}
