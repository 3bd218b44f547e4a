/*
 * Provides one scene-wide lookup for prefab, sprite and material references assigned in the
 * Inspector. Callers read them through getters, and no getter changes any state. The getters that
 * take a bool pick one of two paired assets, and the getters that take an index read straight from
 * the serialized arrays.
 */
using UnityEngine;

public class Prefabholder : zfMonoBehaviourSingleton<Prefabholder>{

    [SerializeField]
    private GameObject[] TileSprites;
    [SerializeField]
    private GameObject[] TileImages;
    [SerializeField]
    private GameObject HighlightSprite;
    [SerializeField]
    private GameObject DarkSprite;
    [SerializeField]
    private GameObject PathEnd;

    [SerializeField]
    private GameObject MinimapPot;
    [SerializeField]
    private GameObject MinimapGlas;
    [SerializeField]
    private GameObject MinimapCat;
    [SerializeField]
    private GameObject MinimapBlocked;
    [SerializeField]
    private Sprite lightSideGraphic;
    [SerializeField]
    private Sprite darkSideGraphic;
    [SerializeField]
    private Material lightSideMaterial;
    [SerializeField]
    private Material darkSideMaterial;

    [SerializeField]
    private GameObject fxBreakFlowerpot;
    [SerializeField]
    private GameObject fxBreakCloche;

    [SerializeField]
    private GameObject fxScoreFlowerpot;

    [SerializeField]
    private GameObject fxScoreCloche;

    [SerializeField]
    private GameObject fxPlacementParticle;

        /// <summary>
        /// Returns the element at index with no bounds check, so an index outside TileSprites
        /// throws IndexOutOfRangeException. GetTileImagePrefab behaves the same way on TileImages.
        /// </summary>
        public GameObject GetTilePrefab(int index)
    {
        return TileSprites[index];

    }

    public GameObject GetTileImagePrefab(int index)
    {
        return TileImages[index];
    }

    public GameObject GetTileHighlight()
    {
        return HighlightSprite;
    }
    public GameObject GetTileDark()
    {
        return DarkSprite;
    }

    /// <summary>
    /// IDs 1, 2 and 3 map to MinimapPot, MinimapGlas and MinimapCat. Any other value, including 0
    /// or a negative, falls back to MinimapPot.
    /// </summary>
    public GameObject GetMinimapToken(int tokenID)
    {
        switch (tokenID)
        {
            case 1:
                return MinimapPot;
            case 2:
                return MinimapGlas;
            case 3:
                return MinimapCat;
            default:
                return MinimapPot;
        }
    }

    public GameObject GetMinimapBlock()
    {
        return MinimapBlocked;
    }

    /// <summary>
    /// true selects the dark-side sprite and false the light-side one. GetFlowerbedMaterial follows
    /// the same rule for its two materials.
    /// </summary>
    public Sprite GetMinimapBg(bool dark)
    {
        return dark ? darkSideGraphic : lightSideGraphic;
    }

    public Material GetFlowerbedMaterial(bool dark)
    {
        return dark ? darkSideMaterial : lightSideMaterial;
    }

    public GameObject GetPathEnd()
    {
        return PathEnd;
    }

    /// <summary>
    /// true gives the flowerpot effect and false the cloche effect. GetScoreFX makes the same
    /// choice between its two score effects.
    /// </summary>
    public GameObject GetBreakFX(bool flowerPot)
    {
        return flowerPot ? fxBreakFlowerpot : fxBreakCloche;
    }

    public GameObject GetScoreFX(bool flowerPot)
    {
        return flowerPot ? fxScoreFlowerpot : fxScoreCloche;
    }

    public GameObject GetPlacementFX()
    {
        return fxPlacementParticle;
    }



}
