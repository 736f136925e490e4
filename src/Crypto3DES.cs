/*
 * Encrypts strings to Base64 text and decrypts them back with the .NET DES provider in ECB mode
 * with PKCS7 padding. The key is the UTF-8 bytes of the caller's key, or of the shared static Key
 * when none is given. Decrypt3DES returns an empty string when the input or key does not fit.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;

public static class Crypto3DES
{

    // 返回base64编码的加密字符 并自定义加密秘钥
    // 加密
    public static string Key = "CHANGEME";   //定义密钥       
    private static Encoding encoding;              //定义编码   

    /// <summary>
    /// Falls back to UTF-8 the first time it is read while unset; only Encrypt3DES reads it,
    /// Decrypt3DES always uses UTF-8.
    /// </summary>
    static Encoding Encoding
    {
        get
        {
            if (encoding == null)
            {
                encoding = Encoding.UTF8;
            }
            return encoding;
        }
        set { encoding = value; }
    }

    public static string Encrypt3DES(string strString, string skey = "")
    {
        if (string.IsNullOrEmpty(skey))
        {
            skey = Key;
        }
        DESCryptoServiceProvider descsp = new DESCryptoServiceProvider();    //实例化加/解密类对象      
        descsp.Key = Encoding.GetBytes(skey);                           //设置密钥           
        descsp.Mode = CipherMode.ECB;                                        //设置加密模式         
        descsp.Padding = PaddingMode.PKCS7;                                //设置填充模式        
        ICryptoTransform ct = descsp.CreateEncryptor();                     //实例化加密对象
        // Reads the backing field directly; it is non-null only because the Encoding property was
        // read above when setting the key, so keep that order.
        byte[] buffer = encoding.GetBytes(strString);                                    //定义字节数组，用来存储要加密的字符串
        return Convert.ToBase64String(ct.TransformFinalBlock(buffer, 0, buffer.Length));    //转换为Base64字符串并且返回
    }
    public static string Decrypt3DES(string strString, string skey = "")
    {
        if (string.IsNullOrEmpty(skey))
        {
            skey = Key;
        }
        string result = string.Empty;

        DESCryptoServiceProvider descsp = new DESCryptoServiceProvider();    //实例化加/解密类对象     
        descsp.Key = Encoding.UTF8.GetBytes(skey);                         //设置密钥       
        descsp.Mode = CipherMode.ECB;                                       //设置解密模式      
        descsp.Padding = PaddingMode.PKCS7;                                 //设置填充模式
        ICryptoTransform ct = descsp.CreateDecryptor();                     //实例化解密对象 
        try
        {
            // A bad Base64 string, a wrong key or broken padding throws here, and the catch turns
            // that into an empty result.
            byte[] buffer = Convert.FromBase64String(strString.Trim());
            //定义字节数组，用来存储要解密的字符串
            result = Encoding.UTF8.GetString(ct.TransformFinalBlock(buffer, 0, buffer.Length));
            //进行解密
        }
        catch (System.Exception)
        {
            result = string.Empty;
        }
        // Each NUL character is swapped for '@' and then all '@' are removed, so existing '@'
        // characters go too: "a@b\0" becomes "ab".
        for (int i = 0; i < result.Length; ++i)
        {
            string c = result.Substring(i, 1);
            if (char.Parse(c) == (char)0)
            {
                result = result.Replace(c, "@");
            }
        }
        result = result.Replace("@", string.Empty);
        return result;
        //转换为字符串，并且返回
    }

}
