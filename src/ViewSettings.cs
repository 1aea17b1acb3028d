/*
 * Editor asset holding level colour styles and player skin entries, with lookups by id, by level
 * parity or at random.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ViewSettings", menuName = "Create view settings")]
public class ViewSettings : ScriptableObject
{
    [Serializable]
    public class ViewData
    {
        public int skinId;
        public Material obstaclesMaterial;
        public Color playerColor, checkpointColor, pathColor, planeColor, vignetteColor;
    }

    [Serializable]
    public class PlayerSkinData
    {
        public EPlayerSkin skinId;
        public bool isNeedColorize;
        public Sprite icon;
        public GameObject skinPrefab;
    }

    [SerializeField]
    List<ViewData> viewDataList;

    [SerializeField]
    List<PlayerSkinData> playerSkins;

    public ViewData GetRandomViewSettings()
    {
        return viewDataList[UnityEngine.Random.Range(0, viewDataList.Count)];
    }

    public ViewData GetViewSettingsByLevel(int level)
    {
        int idx = 0;
        // Odd levels use the first style and even levels the second, e.g. level 3 gives index 0
        // and level 4 index 1; the list needs at least two entries.
        var remainder = level % 2;
        if (remainder == 0)
        {
            idx = 1;
        }

        return viewDataList[idx];
    }

    public ViewData GetViewSettingsById(int id)
    {
        // Ids of zero or below choose a random style; a positive id with no match returns null.
        if (id <= 0)
        {
            return GetRandomViewSettings();
        }
        return viewDataList.Find(x => x.skinId == id);
    }

    public PlayerSkinData GetPlayerSkinData(EPlayerSkin playerSkinId)
    {
        // First skin entry of the given type, or null when none matches.
        return playerSkins.Find(x => x.skinId == playerSkinId);
    }

    public List<PlayerSkinData> GetAllPlayerSkinsData()
    {
        // Returns the stored list itself, so a caller's changes alter this asset's data.
        return playerSkins;
    }
}
