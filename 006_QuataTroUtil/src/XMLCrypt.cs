using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Security.AccessControl;
using System.Security.Principal;
using System.IO;
using System.ComponentModel;

namespace QuataTro.Util
{
   //This class provides the capability to encrypt the contents of a SettingInfo.
   //It provides set of methods like ConvertBytesToString etc which provides encrypted
   //string representation of original byte array. The same methods handle decrypted
   //string representation of original byte array as well.
   //Some of the quintessential operatons like salting (Saltstring/DeSalt) will also be
   //performed as part of crypting and decrypting .This should NOT be called directly.
   //This should be normally invoked through CryptTokens or DeCryptTokens of SettingInfo.

   class XmlCrypt
   {
      //Standard default initialisation
      internal static readonly byte[] DefaultCryptKey = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
      internal static readonly byte[] CryptInitVector = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
      internal static readonly long KeyHashSourceSize = 1024;

      private byte[] m_UserKey; 
      private byte[] m_UserIv ; 

      public XmlCrypt()
      {
         SetKey(null);
         SetIv(null);
      }

      //This operation returns a Salt string with random chars.
      //This salt string can be added to source(original) string to obfuscate crypto algorithms
      private String CreateSalt(int size)
      {
         //Generate a cryptographic random number.
         using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
         {
            byte[] buff = new byte[size];
            rng.GetBytes(buff);

            // Return a Base64 string representation of the random number.
            return Convert.ToBase64String(buff,Base64FormattingOptions.None);
         }
      }

      //The key starts as the default key; the bytes of a given key replace it up to the first zero byte.
      //We have to pass the key and iv for encrypting and decrypting the string.
      public void SetKey(byte [] key)
      {
         m_UserKey = new byte [DefaultCryptKey.Length];
         DefaultCryptKey.CopyTo(m_UserKey,0);
         if(key == null)
            return ;
         int iMin = Math.Min(key.Length,DefaultCryptKey.Length);
         for(int i=0;i<iMin;i++){
            byte b1  = key[i];
            if(b1 == 0){
               //Short user key have to be filled with default key .and we are through
               return;
            }
            m_UserKey[i] = b1;
         }

      }

      //This is the initialisation vector required for encryption.
      //In case of decryption this is required.
      public void SetIv(byte [] iv)
      {
         m_UserIv = new byte [CryptInitVector.Length];
         CryptInitVector.CopyTo(m_UserIv,0);
         if(iv == null)
            return ;
         int iMin = Math.Min(iv.Length,CryptInitVector.Length);
         for(int i=0;i<iMin;i++){
            byte b1  = iv[i];
            if(b1 == 0){
               //Short user iv have to be filled with default iv .and we are through
               return;
            }
            m_UserIv[i] = b1;
         }
      }

      //Convert Bytes to String .This is used to convert encrypted bytestream to string
      public String ConvertBytesToString(byte [] buff)
      {
         if(buff == null)
            return String.Empty;
         string s1 = Convert.ToBase64String(buff,Base64FormattingOptions.None);
         return s1;
      }

      //Convert the encrypted String to bytes.
      public byte [] ConvertStringToBytes(String s)
      {
         if(s == null)
            return new byte[0];

         byte [] buff = Convert.FromBase64String(s);
         return buff;
      }

      //Salting is used to create proper and unique obfuscated representation of original strings.
      //This facilitates creation of more meaningful encrypted strings.
      //This operation uses CreateSalt(int size) member function to create a random string.
      //The length of the salt is written before it as two characters, padded on the left with a space.
      //Apart from this we are preceding the salt length with a '_' .This is used during
      //decryption for identifying that we have salt within the string.
      private string SaltString(string src)
      {
         String saltStr = CreateSalt(8);
         int nSaltLen = saltStr.Length;
         TypeConverter TC = TypeDescriptor.GetConverter(nSaltLen);
         String SaltLenStr = TC.ConvertToInvariantString(nSaltLen).PadLeft(2,' ');
         saltStr = '_'+SaltLenStr + saltStr;
         String str = saltStr + src;
         return str;
      }

      // This opeation will be called after crypto to recover the original string that was salted
      //This is done by finding the stringlength that was used for salt generation .
      //Once we find the length we will localize the saltsring within an encrypted string
      //and start recouping the original string.
      private string DeSaltString(string src)
      {
         if(String.IsNullOrEmpty(src))
            return String.Empty;

         if(src.Length < 4)
            return src;

         char ch = src[0];
         if(ch != '_')
            return src;

         String saltLenStr = src.Substring(1,2);

         int nLen = 0;
         TypeConverter TC = TypeDescriptor.GetConverter(nLen);
         nLen = (int) TC.ConvertFromInvariantString(saltLenStr.Trim());
         if(nLen< 0 || nLen >= src.Length){
            return src;
         }

         int nSalt = (2 + 1) + nLen;
         string s1 = src.Substring(3, nLen);
         string s2 = src.Substring(nSalt);

         return s2;
      }

      // The actual encryption is done here. we will have to use this s a string and it should be
      //converted using Bytes/String conversion API before we write into an item.

      //This is a public method that will be used by settinginfo class when it is called
      //for crypt.

      public byte[] Crypt(string src,bool addSalt)
      {
         byte [] crypted = null;
         CryptoStream stream = null;
         SymmetricAlgorithm sa = null;
         MemoryStream memStream = null;

         try
         {
            string saltString = addSalt ? SaltString(src) : src;

            //Due to boundary requirement that we have, we are going ahead and using padding.
            //Using other options like ANSIX923,ISO10126,none will make decrypt string wrong,
            //leading to incorrect string.
            sa = new RijndaelManaged();
            sa.KeySize = m_UserKey.Length * 8;
            sa.Mode = CipherMode.CBC;//CBC = Cipher block chaining.
            sa.Padding = PaddingMode.PKCS7 ;

            byte [] bSrc = Encoding.UTF8.GetBytes(saltString);
            memStream = new MemoryStream();

            stream = new CryptoStream (memStream,
               sa.CreateEncryptor(m_UserKey, m_UserIv), CryptoStreamMode.Write);
            //Write all the bytes from plaintext bytes to Cryptostream
            stream.Write(bSrc,0,bSrc.Length);
            stream.FlushFinalBlock();
            crypted = memStream.ToArray();
         }
         catch (Exception ex)
         {
            crypted = null;
            JalmeDor.WriteLineIf(JalmeDor.TraceError, "XML encryption ToRijn exception : " + ex.Message);
         }
         finally
         {
            if (stream != null)
               stream.Dispose();
            if(sa != null)
               sa.Clear();
            if (memStream != null)
               memStream.Dispose();
         }

         return crypted;
      }

      // Creating plain text from data blob.This operation handles salting  and unsalting .
      // This is normally called by DeCryptTokens().But still it is a function that CAN be called directly
      //when you attempt to retrieve using BLOB
      public string Decrypt(byte []src,bool removeSalt)
      {

         string CryptString = null;
         CryptoStream stream = null;
         MemoryStream memStream = null;
         SymmetricAlgorithm sa = null;

         try
         {

            sa =  new RijndaelManaged();
            sa.KeySize = m_UserKey.Length * 8;
            sa.Mode = CipherMode.CBC;
            sa.Padding = PaddingMode.PKCS7;

            memStream   = new MemoryStream();

            stream = new CryptoStream(memStream,sa.CreateDecryptor(m_UserKey, m_UserIv),
               CryptoStreamMode.Write);
            //Write  bytes to crytostream.
            stream.Write(src, 0, src.Length);
            stream.FlushFinalBlock();
            byte [] plaintext = memStream.ToArray();
            CryptString = System.Text.Encoding.UTF8.GetString(plaintext);
         }
         catch (Exception ex)
         {
            JalmeDor.WriteLineIf(JalmeDor.TraceError, "XML Decryption FromRijn exception : " + ex.Message);
            CryptString = null;
            // Disposing a stream whose final block failed would throw the same exception again.
            stream = null;
         }
         finally
         {
            if (stream != null)
               stream.Dispose();
            if(sa != null)
               sa.Clear();
            if (memStream != null)
               memStream.Dispose();
         }

         if(String.IsNullOrEmpty(CryptString))
            return null;

         if(removeSalt == false)
            return CryptString;

         CryptString = DeSaltString(CryptString);

         return CryptString;
      }

      //This function takes in the string, and does encrypt after adding salt.
      //This is just a wrapper.
      public string CryptToString(string src,bool addSalt)
      {
         byte [] tempBytes = Crypt(src,addSalt);
         string temp = ConvertBytesToString(tempBytes);
         return temp;
      }

      //This function carries out the string to byte conversion as well as decryption and desalting.
      //This is a wraper to make our life simpler
      public string DecryptFromString(string src,bool removeSalt)
      {
         byte [] b1 = ConvertStringToBytes(src);
         string s1 = Decrypt(b1,removeSalt);
         return s1;
      }

    }
}
