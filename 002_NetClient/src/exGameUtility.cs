/*
 * Saves and loads objects as encrypted files under the persistent data path, and adds small array
 * and scene-lookup helpers. Save writes a 4-byte version followed by XML, maps each byte to a
 * char, encrypts that text with AES and writes the Base64 result as ASCII; Load reverses each
 * step. Encrypt and Decrypt derive the same working key from two fixed strings, so a file reads
 * back only with matching constants.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class exGameUtility
{
    private static string keyCode = "KEYCODE_PLACEHOLDER";

    public static bool SafeBuildArray<T>(ref T[] _array, int _count)
    {
        // Returns true when it reallocates, copying the overlapping prefix: length 5 resized to 3
        // keeps the first 3, and resized to 7 leaves two default slots; a null array gets a fresh
        // one, and an equal length returns false untouched.
        if (_array == null || _array.Length != _count)
        {
            T[] backup = _array;
            _array = new T[_count];
            if (backup != null)
            {
                for (int i = 0; i < Math.Min(backup.Length, _array.Length); i++)
                    _array[i] = backup[i];
            }
            return true;
        }

        return false;
    }

    public static T SafeFind<T>(string _path) where T : Component
    {
        GameObject go = GameObject.Find(_path);
        // Returns null, with an error logged, when either the object or the component is missing.
        T t = go != null ? go.GetComponent<T>() : null;
        if (t == null)
        {
            CatDebugger.LogError("Can not find " + typeof(T).Name + "in " + _path);
        }
        return t;
    }

    #region Load & Save

    static public void Save<T>(string _name, int _ver, T _data)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            // The version goes first as 4 raw bytes so Load can read it back before the XML.
            byte[] data = BitConverter.GetBytes(Convert.ToInt32(_ver));
            ms.Write(data, 0, data.Length);
            ms.Seek(data.Length, SeekOrigin.Begin);

            XmlSerializer s = new XmlSerializer(typeof(T));
            s.Serialize(ms, _data);

            // Bytes map one to one onto chars 0 to 255; Encrypt's UTF-8 step and Decrypt's UTF-8
            // decode are inverses, so StringToBytes later recovers the exact bytes.
            string key = Encrypt(BytesToString(ms.ToArray()));

            using (FileStream o = File.Open(Path.Combine(Application.persistentDataPath, _name + ".bin"), FileMode.Create, FileAccess.Write))
            {
                o.Write(Encoding.ASCII.GetBytes(key), 0, Encoding.ASCII.GetByteCount(key));
                o.Close();
            }
        }
    }

    static public T Load<T>(string _name, int _ver) where T : new()
    {
        string savePath = Path.Combine(Application.persistentDataPath, _name + ".bin");

        if (File.Exists(savePath))
        {
            using (FileStream o = File.Open(savePath, FileMode.Open, FileAccess.Read))
            {
                if (o.Length != 0)
                {
                    byte[] data = new byte[o.Length];
                    o.Read(data, 0, data.Length);
                    o.Close();
                    string key = Encoding.ASCII.GetString(data);
                    key = Decrypt(key);
                    using (MemoryStream ms = new MemoryStream(StringToBytes(key)))
                    {
                        byte[] ver = new byte[4];
                        ms.Read(ver, 0, ver.Length);
                        ms.Seek(ver.Length, SeekOrigin.Begin);

                        // The stored version is only logged; deserialization runs whatever its
                        // value.
                        int loadVer = BitConverter.ToInt32(ver, 0);

                        CatDebugger.Log(string.Format("Load file {0}, version = {1}", _name, loadVer));

                        XmlSerializer s = new XmlSerializer(typeof(T));
                        T retVal = (T)s.Deserialize(ms);
                        return retVal;
                    }
                }
            }
        }

        // With no file or an empty one, value types return their default and reference types,
        // whose default is null, get a new instance.
        if (default(T) != null)
        {
            T retVal = default(T);
            return retVal;
        }

        return new T();
    }

    private static string BytesToString(byte[] _bytes)
    {
        char[] chars = new char[_bytes.Length];
        for (int i = 0; i < _bytes.Length; i++)
            chars[i] = (char)_bytes[i];
        return new string(chars);
    }

    private static byte[] StringToBytes(string _str)
    {
        byte[] bytes = new byte[_str.Length];
        for (int i = 0; i < _str.Length; i++)
            bytes[i] = (byte)_str[i];
        return bytes;
    }

    #endregion
    public static string Encrypt(string _toEncrypt)
    {
        string key =
        EncryptByKey("REPLACE_WITH_32_CHAR_SECRET_KEY_", keyCode);

        // The working key is the first 32 Base64 characters of keyCode encrypted under a fixed
        // key; 32 ASCII characters give a 32-byte, 256-bit AES key, and Substring throws if the
        // text is shorter.
        return EncryptByKey(key.Substring(0, 32), _toEncrypt);
    }

    public static string EncryptByKey(string _key, string _toEncrypt)
    {
        byte[] plain = UTF8Encoding.UTF8.GetBytes(_toEncrypt);

        return EncryptBytes(_key, plain);
    }

    public static string EncryptBytes(string _key, byte[] _toEncrypt)
    {
        byte[] keyArray = System.Text.UTF8Encoding.UTF8.GetBytes(_key);
        RijndaelManaged rDel = new RijndaelManaged();
        // Key must be 16, 24 or 32 bytes after UTF-8 encoding or the assignment throws; PKCS7 pads
        // to whole 16-byte blocks, so 20 input bytes become 32 bytes and 44 Base64 characters.
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(_toEncrypt, 0, _toEncrypt.Length);
        return System.Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    public static string Decrypt(string _toDecrypt)
    {
        string key =
        EncryptByKey("REPLACE_WITH_32_CHAR_SECRET_KEY_", keyCode);
        return DecryptByKey(key.Substring(0, 32), _toDecrypt);
    }

    public static string DecryptByKey(string _key, string _toDecrypt)
    {
        byte[] toEncryptArray = Convert.FromBase64String(_toDecrypt);
        return DecryptBytes(_key, toEncryptArray);
    }
    public static string DecryptBytes(string _key, byte[] _toDecrypt)
    {
        byte[] keyArray = System.Text.UTF8Encoding.UTF8.GetBytes(_key);
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateDecryptor();
        byte[] plain = cTransform.TransformFinalBlock(_toDecrypt, 0, _toDecrypt.Length);
        return UTF8Encoding.UTF8.GetString(plain);
    }
}
