/*
 * Scrambles ints and strings by XOR with a key drawn at random once per run, so a value scrambled
 * in one run only comes back with that run's key. Calling the same method twice returns the
 * original, since x ^ k ^ k = x.
 */
using System;
using UnityEngine;

public static class SecureConverter
{
    static int xorCode = (UnityEngine.Random.Range(0, 20000) + UnityEngine.Random.Range(0, 20000) + UnityEngine.Random.Range(0, 20000)).GetHashCode();

    public static int SecureInt(int data)
    {
        return data ^ xorCode;
    }

    public static string SecureString(string data)
    {
        string str = String.Empty;
        for (int i = 0; i < data.Length; i++) {
            int code = Convert.ToInt32(data[i]);
            code = code ^ xorCode;
            str = str + Char.ConvertFromUtf32(code);
        }
        return str;
    }
}
