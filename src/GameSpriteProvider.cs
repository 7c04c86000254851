/*
 * Slices one base texture into every sprite the game and UI use and hands them out through static
 * getters. Everything is built in Awake, so any script that reads these sprites in its own Awake
 * needs this Awake to have run first. The array getters return the shared arrays themselves.
 */
using UnityEngine;

public class GameSpriteProvider : MonoBehaviour
{
    [SerializeField]
    private Texture2D itsBaseTexture;

    private static Sprite[] itsCellSprites = new Sprite[16];
    private static Sprite[] itsButtonSprites = new Sprite[32];
    private static Sprite[] itsTabFrameSprites = new Sprite[5];
    private static Sprite[] itsSliderSprites = new Sprite[3];
    private static Sprite[] itsToggleSprites = new Sprite[2];
    private static Sprite itsUiFrameSprite;
    private static Sprite itsWinSizeLabelSprite;
    private static Sprite itsAudioLabelSprite;
    private static Sprite itsTitle1Sprite;
    private static Sprite itsTitle2Sprite;
    private static Sprite itsPlaneSprite;

    void Awake()
    {
        Vector2 thePivot = new Vector2(0.5f, 0.5f);
        Vector4 theBorder = new Vector4(12.0f, 12.0f, 12.0f, 12.0f);
        // At 60 pixels per unit, a 60-pixel cell sprite is exactly one world unit, matching the
        // one-unit spacing of the cell grid.
        float thePixelPerUnit = 60.0f;
        float theUiPixelPerUnit = 200.0f;
        uint theExtent = 0;
        SpriteMeshType theMeshType = SpriteMeshType.FullRect;
        // Only the width and height carry into the cell loop; x and y are overwritten there.
        Rect theRect = new Rect(1.0f, 1.0f, 60.0f, 60.0f);

        // Cell tiles sit on a 64-pixel pitch with a 2-pixel margin, at index idy * 4 + idx. For
        // example, index 6 is the tile at (130, 66).
        for(int idy = 0; idy < 4; ++idy)
        {
            theRect.y = 2 + idy * 64;
            for(int idx = 0; idx < 4; ++idx)
            {
                theRect.x = 2 + idx * 64;
                itsCellSprites[idy * 4 + idx] = Sprite.Create(itsBaseTexture, theRect, thePivot, thePixelPerUnit, theExtent, theMeshType);
            }
        }
        // Button tiles fill 8 columns from x 514, with rows stepping down from y 194. Because
        // texture rects count from the bottom, index idx * 4 + idy runs top to bottom within a
        // column, and each column's four sprites are consecutive.
        for(int idx = 0; idx < 8; ++idx)
        {
            theRect.x = 514 + idx * 64;
            for(int idy = 0; idy < 4; ++idy)
            {
                theRect.y = 194 - idy * 64;
                itsButtonSprites[idx * 4 + idy] = Sprite.Create(itsBaseTexture, theRect, thePivot, theUiPixelPerUnit, theExtent, theMeshType);
            }
        }
        // Tab frames are 28-pixel squares in a row at y 42, one every 32 pixels from x 290. A
        // 12-pixel border on each side allows nine-slice scaling.
        theRect.width = 28.0f;
        theRect.height = 28.0f;
        theRect.y = 42.0f;
        for(int idx = 0; idx < 5; idx++)
        {
            theRect.x = 290 + idx * 32;
            itsTabFrameSprites[idx] = Sprite.Create(itsBaseTexture, theRect, thePivot, theUiPixelPerUnit, theExtent, theMeshType, theBorder);
        }

        itsSliderSprites[0] = Sprite.Create(itsBaseTexture, new Rect(290.0f, 2.0f, 36.0f,36.0f), thePivot, theUiPixelPerUnit, theExtent, theMeshType, theBorder);
        // Slots 0 and 1 refer to the same sprite object.
        itsSliderSprites[1] = itsSliderSprites[0];
        // This slider sprite has no border, so it scales as a whole image.
        itsSliderSprites[2] = Sprite.Create(itsBaseTexture, new Rect(332.0f, 4.0f, 32.0f, 32.0f), thePivot, theUiPixelPerUnit, theExtent, theMeshType);

        itsToggleSprites[0] = Sprite.Create(itsBaseTexture, new Rect(372.0f, 4.0f, 32.0f, 32.0f), thePivot, theUiPixelPerUnit, theExtent, theMeshType);
        itsToggleSprites[1] = Sprite.Create(itsBaseTexture, new Rect(420.0f, 12.0f, 16.0f, 16.0f), thePivot, theUiPixelPerUnit, theExtent, theMeshType);

        itsUiFrameSprite = Sprite.Create(itsBaseTexture, new Rect(258.0f, 42.0f, 28.0f, 28.0f), thePivot, theUiPixelPerUnit, theExtent, theMeshType, theBorder);
        itsWinSizeLabelSprite = Sprite.Create(itsBaseTexture, new Rect(2.0f, 72.0f, 220.0f, 28.0f), thePivot, theUiPixelPerUnit, theExtent, theMeshType);
        itsAudioLabelSprite = Sprite.Create(itsBaseTexture, new Rect(226.0f, 72.0f, 60.0f, 28.0f), thePivot, theUiPixelPerUnit, theExtent, theMeshType);

        itsTitle1Sprite = Sprite.Create(itsBaseTexture, new Rect(258.0f, 194.0f, 252.0f, 60.0f), thePivot, theUiPixelPerUnit, theExtent, theMeshType);
        itsTitle2Sprite = Sprite.Create(itsBaseTexture, new Rect(258.0f, 130.0f, 252.0f, 60.0f), thePivot, theUiPixelPerUnit, theExtent, theMeshType);

        itsPlaneSprite = Sprite.Create(itsBaseTexture, new Rect(258.0f, 2.0f, 28.0f, 28.0f), thePivot, theUiPixelPerUnit, theExtent, theMeshType, theBorder);
    }

    /// <summary>
    /// Callers get the shared array, so writing into it changes the sprites every other caller
    /// sees.
    /// </summary>
    public static Sprite[] GetCell()
    {
        return itsCellSprites;
    }

    public static Sprite[] GetButton()
    {
        return itsButtonSprites;
    }

    public static Sprite[] GetTabFrame()
    {
        return itsTabFrameSprites;
    }

    public static Sprite[] GetSlider()
    {
        return itsSliderSprites;
    }

    public static Sprite[] GetToggle()
    {
        return itsToggleSprites;
    }

    public static Sprite GetUiFrame()
    {
        return itsUiFrameSprite;
    }

    public static Sprite GetWinSizeLabel()
    {
        return itsWinSizeLabelSprite;
    }

    public static Sprite GetAudioLabel()
    {
        return itsAudioLabelSprite;
    }

    public static Sprite GetTitle1()
    {
        return itsTitle1Sprite;
    }
    public static Sprite GetTitle2()
    {
        return itsTitle2Sprite;
    }

    public static Sprite GetPlane()
    {
        return itsPlaneSprite;
    }
}
