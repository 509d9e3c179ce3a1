/*
 * Keeps int and float values in memory as encrypted strings. Each Set encrypts the
 * invariant-culture text of a number, and each Get decrypts the text and parses it back. Instance
 * lazily creates a persistent GameObject carrying the component. Nothing here writes to disk;
 * AnimalData and StageData pair it with PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;

using System.Globalization;
using System.Text;
using System.IO;

public class MD5Value : MonoBehaviour
{
    /// <summary>
    /// Floats and ints use separate tables, so one name can hold a value of each kind; each entry
    /// is a Base64 cipher string.
    /// </summary>
    private Hashtable hashFloats = new Hashtable();
    private Hashtable hashInts = new Hashtable();

    #region AES Key
    private static string k1 = "1234567812345678";
    private static string k2 = "12345678123456781234567812345678";
    #endregion

    #region Singleton Component
    protected static MD5Value instance = null;
    /// <summary>
    /// The first read creates a GameObject with this component and keeps it across scene loads;
    /// later reads return the same one.
    /// </summary>
    public static MD5Value Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("MD5Value").AddComponent(typeof(MD5Value)) as MD5Value;
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }
    #endregion

    #region Main Functions
    /// <summary>
    /// A missing name stores value as is. Otherwise the stored text is decrypted, parsed with
    /// invariant culture and the sum stored, so 2.5 followed by 1 gives 3.5.
    /// </summary>
    public float AddToFloat(string name, float value)
    {
        if (hashFloats[name] == null)
        {
            return SetFloat(name, value);
        }
        string decrypted = MD5Value.Decrypt(hashFloats[name].ToString());
        float currentValue = float.Parse(decrypted, CultureInfo.InvariantCulture.NumberFormat);
        return SetFloat(name, currentValue + value);
    }

    public float SetFloat(string name, float value)
    {
        hashFloats[name] = MD5Value.Encrypt(value.ToString(CultureInfo.InvariantCulture.NumberFormat));
        return value;
    }

    /// <summary>
    /// Missing or empty entries read as 0, so a value never seeded from PlayerPrefs looks like 0 to
    /// callers.
    /// </summary>
    public float GetFloat(string name)
    {
        string decrypted = hashFloats[name] as string;

        if (!string.IsNullOrEmpty(decrypted))
        {
            return float.Parse(MD5Value.Decrypt(decrypted), CultureInfo.InvariantCulture.NumberFormat);
        }
        return 0f;
    }

    public int AddToInt(string name, int value)
    {
        if (hashInts[name] == null)
        {
            return SetInt(name, value);
        }
        string decrypted = MD5Value.Decrypt(hashInts[name].ToString());
        int currentValue = int.Parse(decrypted, NumberFormatInfo.InvariantInfo);
        return SetInt(name, value + currentValue);
    }

    public int SetInt(string name, int value)
    {
        hashInts[name] = MD5Value.Encrypt(value.ToString(CultureInfo.InvariantCulture.NumberFormat));
        return value;
    }

    public int GetInt(string name)
    {
        string decrypted = hashInts[name] as string;

        if (!string.IsNullOrEmpty(decrypted))
        {
            return int.Parse(MD5Value.Decrypt(decrypted), NumberFormatInfo.InvariantInfo);
        }
        return 0;
    }

    /// <summary>
    /// Encrypts the UTF-16 bytes of the text with Rijndael and PKCS7 padding, using k1 as the IV
    /// and k2 as the key. It returns Base64 so the result fits a string entry.
    /// </summary>
    public static string Encrypt(string data)
    {
        if (string.IsNullOrEmpty(data))
            return string.Empty;

        Rijndael rijndael = Rijndael.Create();

        rijndael.Padding = PaddingMode.PKCS7;
        rijndael.IV = Encoding.ASCII.GetBytes(k1);
        rijndael.Key = Encoding.ASCII.GetBytes(k2);

        byte[] value = Encoding.Unicode.GetBytes(data);
        MemoryStream memoryStream = new MemoryStream();

        CryptoStream cryptoStream = new CryptoStream(memoryStream, rijndael.CreateEncryptor(), CryptoStreamMode.Write);
        cryptoStream.Write(value, 0, value.Length);
        cryptoStream.FlushFinalBlock();
        cryptoStream.Close();

        byte[] encValue = memoryStream.ToArray();
        memoryStream.Close();

        return System.Convert.ToBase64String(encValue);
    }

    /// <summary>
    /// Reverses Encrypt, and empty input gives empty output. A payload under 8 bytes throws
    /// ArgumentException, and text that is not Base64 throws FormatException.
    /// </summary>
    public static string Decrypt(string data)
    {
        if (string.IsNullOrEmpty(data))
            return string.Empty;

        byte[] encValue = System.Convert.FromBase64String(data);

        if (encValue.Length < 8)
        {
            throw new System.ArgumentException("Invalid input data");
        }

        //Decryption Started
        Rijndael rijndael = Rijndael.Create();

        rijndael.Padding = PaddingMode.PKCS7;
        rijndael.IV = Encoding.ASCII.GetBytes(k1);
        rijndael.Key = Encoding.ASCII.GetBytes(k2);

        MemoryStream memoryStream = new MemoryStream();

        CryptoStream cryptoStream = new CryptoStream(memoryStream, rijndael.CreateDecryptor(), CryptoStreamMode.Write);
        cryptoStream.Write(encValue, 0, encValue.Length);
        cryptoStream.FlushFinalBlock();
        cryptoStream.Close();

        byte[] value = memoryStream.ToArray();
        memoryStream.Close();

        return Encoding.Unicode.GetString(value);
    }
    #endregion
}
