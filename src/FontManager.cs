/*
 * Keeps one persistent FontManager and picks GameFont at startup. Korean and English use the
 * serialized GodoFont. Other languages try a dynamic OS font and fall back to GodoFont when that
 * returns null or throws.
 */
using UnityEngine;

public class FontManager : MonoBehaviour {

    [HideInInspector]
    public Font GameFont;
    [HideInInspector]
    public Font MarioFont;

    [SerializeField]
    private Font GodoFont;

    public static FontManager instance;

    void Awake()
    {
        if (instance != null)
        {
            // Only this component is removed; its GameObject stays in the scene.
            Destroy(this);
            return;
        }

        instance = this;
        DontDestroyOnLoad(this.gameObject);

        try
        {
            switch (Setting.nowLanguage)
            {
                case LanguageType.ko:
                case LanguageType.en:
                    GameFont = GodoFont;
                    break;

                default:
                    GameFont = Font.CreateDynamicFontFromOSFont("OsFont", 16);

                    if (GameFont == null)
                    {
                        GameFont = GodoFont;
                    }

                    break;
            }
        }
        catch
        {
            GameFont = GodoFont;
        }

    }
}
