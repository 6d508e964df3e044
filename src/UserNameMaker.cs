/*
 * Builds a nine-character name from digits and ASCII letters with Unity's random generator;
 * Range's exclusive upper bound keeps every index inside the 62 symbols, giving 62^9 possible
 * names, so a repeat is unlikely but not ruled out.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;

public static class UserNameMaker {
    public static string GetRandomString()
    {
        int stringLength = 9;
        StringBuilder builder = new StringBuilder(stringLength + 1);
        string stringText = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

        for (int i = 0; i < stringLength; i++)
            builder.Append(stringText[UnityEngine.Random.Range(0, stringText.Length)]);

        return builder.ToString();
    }
}
