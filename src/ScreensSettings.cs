/*
 * Editor asset holding the HUD prefab and a list pairing each screen type with its prefab.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class ScreenData
{
    public EScreenType screenType;
    public GameObject screenPrefab;
}

[CreateAssetMenu(fileName = "ScreensSettings", menuName = "Create screens settings")]
public class ScreensSettings : ScriptableObject
{
    public GameObject hudPrefab;
    public List<ScreenData> screensPrefabs;
}
