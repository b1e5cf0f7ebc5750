/*
 * Gives the AI characters' shared materials random textures each time a search starts, and picks
 * random character ids. For each material it rolls whether to use a skin or a plain color, and the
 * skin chance grows with the current season. It then draws from that pool until it gets a texture
 * that is neither the player's equipped shirt texture nor one already chosen. The chosen textures
 * go onto the materials in list order. The static instance is set in Awake and the event hooks in
 * Start, so regeneration only reacts to searches begun after this object has started.
 */
using System;
using System.Collections.Generic;
using GameUI;
using UnityEngine;

public class AiSkinManager : MonoBehaviour {
    [SerializeField]
    private List<Material> aiMaterials = new List<Material>();
    [SerializeField]
    private List<Texture> skins = new List<Texture>();
    [SerializeField]
    private List<Texture> colors = new List<Texture>();

    private const int MAXCHARACTERCOUNT = 4;

    /// <summary>
    /// Set by the most recently awakened manager; nothing checks for a second one.
    /// </summary>
    public static AiSkinManager instance;

    private void Awake() {
        instance = this;
    }

    void Start() {
        GameManager.LevelCreatedEvent += OnLevelCreate;
        GameManager.StartSearchingEvent += GameManager_StartSearchingEvent;
    }

    public MaterialColorPair materialColorPair;

    void OnLevelCreate(Level newLevel) {
    }

    private void GameManager_StartSearchingEvent() {
        GenerateRandomSkins();
    }

    private void GenerateRandomSkins() {
        Texture tempTexture = StoreManager.Instance.TshirtInUse();
        List<Texture> resultTextures = new List<Texture>();

        int allMaterialsCount = aiMaterials.Count;
        for (int i = 0; i < allMaterialsCount; i++) {
            // The int overload of Range excludes the max, so the roll is 0..100 and the skin
            // branch wins in GetRandomize()+1 of 101 cases; e.g. season 4 gives 15, so rolls 0..15
            // win, 16 of 101.
            int randomValueForSkinOrColor = UnityEngine.Random.Range(0, 101);
            if (GetRandomize() >= randomValueForSkinOrColor) {
                //SKIN 
                bool skinProcessIsFinished = false;
                Texture randomSkin = GetRandomSkin();
                // Keeps drawing until a texture passes both checks; each pass also draws a fresh
                // texture, which is discarded once one is accepted.
                while (!skinProcessIsFinished) {
                    if (randomSkin != tempTexture && !CheckItemInList(resultTextures, randomSkin)) {
                        resultTextures.Add(randomSkin);
                        skinProcessIsFinished = true;
                    }
                    randomSkin = GetRandomSkin();
                }
            } else {
                //COLOR
                bool colorprocessIsFinished = false;
                Texture randomColor = GetRandomColor();
                while (!colorprocessIsFinished) {
                    if (randomColor != tempTexture && !CheckItemInList(resultTextures, randomColor)) {
                        resultTextures.Add(randomColor);
                        colorprocessIsFinished = true;
                    }
                    randomColor = GetRandomColor();
                }
            }
        }
        // Exactly one texture is added per material, so index i lines up with aiMaterials[i].
        for (int i = 0; i < resultTextures.Count; i++) {
            aiMaterials[i].mainTexture = resultTextures[i];
        }
    }

    /// <summary>
    /// Uses the same season-weighted roll: a skin result returns 1..3 (the upper bound 4 is
    /// excluded), a color result returns 0.
    /// </summary>
    public int GetCharacterId() {
        int randomValueForSkinOrColor = UnityEngine.Random.Range(0, 101);
        if (GetRandomize() >= randomValueForSkinOrColor) {
            //SKIN 
            return UnityEngine.Random.Range(1, MAXCHARACTERCOUNT);
        } else {
            //COLOR
            return 0;
        }
    }

    /// <summary>
    /// Linear search using Unity's == operator for Texture.
    /// </summary>
    private bool CheckItemInList(List<Texture> list, Texture newTexture) {
        foreach (Texture item in list) {
            if (item == newTexture) {
                return true;
            }
        }
        return false;
    }

    private Texture GetRandomSkin() {
        int rndSkinID = UnityEngine.Random.Range(0, skins.Count);
        return skins[rndSkinID];
    }

    private Texture GetRandomColor() {
        int colorID = UnityEngine.Random.Range(0, colors.Count);
        return colors[colorID];
    }

    /// <summary>
    /// Season thresholds: below 3 gives 0, 3 gives 10, 4 gives 15, 5 gives 20, and 6 or above gives
    /// 25.
    /// </summary>
    private int GetRandomize() {
        int seasonNumber = SeasonManager.CurrentSeason;
        if (seasonNumber < 3) {
            return 0;
        } else if (seasonNumber < 4) {
            return 10;
        } else if (seasonNumber < 5) {
            return 15;
        } else if (seasonNumber < 6) {
            return 20;
        } else {
            return 25;
        }
    }

}
