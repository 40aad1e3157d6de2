/*
 * AES helpers that turn a string into Base64 ciphertext and back with one shared static key, plus
 * an uppercase hex MD5 digest. Encrypt and Decrypt must use the same mCryptKey. The byte length of
 * that key in UTF-8 sets the AES key size.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;

public class DeHack{

    public static string mCryptKey = "REPLACE_WITH_32_BYTE_SECRET_KEY!";

    /// <summary>
    /// AES Encry Algorithm，used Rijndael Algorithm
    /// </summary>
	public static string Encrypt(string toE)
	{
        
		// The key must be 16, 24 or 32 bytes or assigning Key throws. ECB mode uses no IV, so the
		// same text and key always give the same Base64 output.
		byte[] keyArray = Encoding.UTF8.GetBytes (mCryptKey);
		
		RijndaelManaged rDel = new RijndaelManaged();
		
		rDel.Key = keyArray;
		rDel.Mode = CipherMode.ECB;
		rDel.Padding = PaddingMode.PKCS7;
		
		ICryptoTransform cTransform = rDel.CreateEncryptor();

		byte[] toEncryptArray = Encoding.UTF8.GetBytes (toE);


        // PKCS7 pads to 16-byte blocks, so 5 input bytes give 16 and 16 bytes give 32.
        byte[] result = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);


		return Convert.ToBase64String (result,0,result.Length);
		
	}
	
	
	public static string Decrypt(string toD)
	{
        
		byte[] keyArray = Encoding.UTF8.GetBytes (mCryptKey);
		
		RijndaelManaged rDel = new RijndaelManaged();
		
		rDel.Key = keyArray;
		rDel.Mode = CipherMode.ECB;
		rDel.Padding = PaddingMode.PKCS7;


		ICryptoTransform cTransform = rDel.CreateDecryptor();
		
		
		// Bad Base64 throws FormatException, and a padding mismatch, as with a different key,
		// throws CryptographicException.
		byte[] toEncryptArray = Convert.FromBase64String (toD);

        byte[] result = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

		return Encoding.UTF8.GetString (result);
		
	}


    public static string MD5(string encryptString)
    {
        // The bytes come from Encoding.Default, so digests of non-ASCII text agree only where the
        // default encoding is the same.
        byte[] result = Encoding.Default.GetBytes(encryptString);
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] output = md5.ComputeHash(result);
        // BitConverter gives "AB-CD-..."; removing the dashes leaves 32 uppercase hex characters.
        string tempString = BitConverter.ToString(output).Replace("-", "");
        return tempString;
    }
}
