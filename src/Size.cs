/*
 * Records the screen size and its ratio to a 490 × 871 reference layout, and scales a base font
 * size of 11 by the width ratio, so a 980-wide screen gives a ratio of 2 and font 22. FontSize is
 * reset at the start of Init so repeated calls don't compound.
 */
using UnityEngine;

public static class Size {

    public static float baseSize_Width = 490;
    public static float baseSize_Height = 871;

    public static int width;
    public static int height;
    public static float baseRotio_Width;
    public static float baseRotio_Height;

    public static int FontSize;

    public static void Init() {
        FontSize = 11;

        width = Screen.width;
        height = Screen.height;
        baseRotio_Width = (Screen.width / baseSize_Width);
        baseRotio_Height = (Screen.height / baseSize_Height);

        FontSize = (int)((float)FontSize * (float)width / baseSize_Width);
	}
}
