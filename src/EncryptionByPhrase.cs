/*
 * Encrypts and decrypts the save data's strings with a passphrase. AES-256 in CBC mode takes a key
 * made from the phrase (PBKDF2 with SHA-256), and the IV is an HMAC of the text under a second key
 * from the same phrase, sent ahead of the cipher text. The same text and phrase therefore always
 * give the same result, which MonoSave needs, since the encrypted type name is the PlayerPrefs key
 * of each save. Decrypt checks that IV against the text it got back, so text encrypted under
 * another phrase, or damaged, reads as an empty string, the same as a missing value.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public static class EncryptionByPhrase
{
    private const int BlockSize = 16;
    private const int Iterations = 10000;
    private static readonly byte[] Salt = Encoding.UTF8.GetBytes("EncryptionByPhrase.Salt");

    /// <summary>
    /// Derived keys by phrase: deriving is slow on purpose, and SecrectInt encrypts on every write.
    /// </summary>
    private static readonly Dictionary<string, byte[]> keys = new Dictionary<string, byte[]>();

    public static string Encrypt(string plain, string phrase)
    {
        byte[] key = GetKeys(phrase);
        byte[] data = Encoding.UTF8.GetBytes(plain ?? string.Empty);
        byte[] iv = GetTag(key, data);

        using (Aes aes = Aes.Create())
        {
            aes.Key = AesKey(key);
            aes.IV = iv;
            byte[] body = aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);

            byte[] result = new byte[BlockSize + body.Length];
            Buffer.BlockCopy(iv, 0, result, 0, BlockSize);
            Buffer.BlockCopy(body, 0, result, BlockSize, body.Length);
            return Convert.ToBase64String(result);
        }
    }

    public static string Decrypt(string cipher, string phrase)
    {
        if (string.IsNullOrEmpty(cipher))
            return string.Empty;

        try
        {
            byte[] all = Convert.FromBase64String(cipher);
            if (all.Length < BlockSize * 2 || all.Length % BlockSize != 0)
                return string.Empty;

            byte[] key = GetKeys(phrase);
            byte[] iv = new byte[BlockSize];
            byte[] body = new byte[all.Length - BlockSize];
            Buffer.BlockCopy(all, 0, iv, 0, BlockSize);
            Buffer.BlockCopy(all, BlockSize, body, 0, body.Length);

            using (Aes aes = Aes.Create())
            {
                aes.Key = AesKey(key);
                aes.IV = iv;
                byte[] data = aes.CreateDecryptor().TransformFinalBlock(body, 0, body.Length);

                if (!SameTag(GetTag(key, data), iv))
                    return string.Empty;

                return Encoding.UTF8.GetString(data);
            }
        }
        catch (FormatException)
        {
            return string.Empty;
        }
        catch (CryptographicException)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// 64 bytes from the phrase: the first 32 are the AES key, the last 32 the HMAC key.
    /// </summary>
    private static byte[] GetKeys(string phrase)
    {
        phrase = phrase ?? string.Empty;
        lock (keys)
        {
            byte[] key;
            if (!keys.TryGetValue(phrase, out key))
            {
                using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(phrase, Salt, Iterations, HashAlgorithmName.SHA256))
                    key = kdf.GetBytes(64);
                keys[phrase] = key;
            }
            return key;
        }
    }

    private static byte[] AesKey(byte[] key)
    {
        byte[] aesKey = new byte[32];
        Buffer.BlockCopy(key, 0, aesKey, 0, 32);
        return aesKey;
    }

    private static byte[] GetTag(byte[] key, byte[] data)
    {
        byte[] macKey = new byte[32];
        Buffer.BlockCopy(key, 32, macKey, 0, 32);
        byte[] tag = new byte[BlockSize];
        using (HMACSHA256 hmac = new HMACSHA256(macKey))
            Buffer.BlockCopy(hmac.ComputeHash(data), 0, tag, 0, BlockSize);
        return tag;
    }

    /// <summary>
    /// Compares every byte, so the time taken does not tell where two tags first differ.
    /// </summary>
    private static bool SameTag(byte[] a, byte[] b)
    {
        int diff = 0;
        for (int i = 0; i < BlockSize; i++)
            diff |= a[i] ^ b[i];
        return diff == 0;
    }
}
