/*
 * Saves and loads byte arrays in the persistent data folder, with a SHA-256 hash wrapped around
 * the data and the previous file kept as a .bak copy. Save copies any existing file to .bak before
 * writing. Load falls back to the .bak when the main file is missing or too short, or, with
 * checkHash, when the hash test fails. It reports which copy it used through LoadState.
 */
using System;
using System.IO;
using System.Text;

using UnityEngine;
using System.Security.Cryptography;

namespace Alvanix.rLib
{
    public class rSaveLoad
    {
        /// <summary>
        /// Size of a SHA-256 digest in bytes; half goes before the data and half after it.
        /// </summary>
        private const int HASH_SIZE = 32;

        public enum LoadState
        {
            Success,
            LoadBackup,
            Fail,
        }

        public rSaveLoad()
        {
        }

        public static bool Save(string file, byte[] data)
        {
            bool ret = true;
            try
            {
                string filepath = rFile.GetDocumentFilePath()+file;
                
                // ファイルを上書きする前に一つ戻しておく
                {
                    if(File.Exists(filepath))
                    {
                        // The old .bak is deleted and replaced, so only one previous generation is
                        // kept.
                        string filepath_bak = string.Format("{0}.bak", filepath);
                        if(File.Exists(filepath_bak))
                        {
                            File.Delete(filepath_bak);
                        }
                        File.Copy(filepath, filepath_bak, true);
                    }
                }

                // 32byteのハッシュを登録
                {
                    HashAlgorithm sha = SHA256.Create();
                    byte[] hash = sha.ComputeHash(data);
                    // ハッシュ登録の順番を一通り決める
                    byte[] buf = new byte[data.Length + hash.Length];
                    // Layout example for 100 data bytes: the file is 132 bytes, with hash bytes
                    // 0-15 at 0-15 and the data at 16-115. Hash bytes 16-31 are stored reversed
                    // from the end, hash[16] at 131 down to hash[31] at 116.
                    data.CopyTo(buf, hash.Length / 2);
                    int hash_half_length = HASH_SIZE / 2;
                    for (var i = 0; i < hash_half_length; ++i)
                    {
                        buf[i] = hash[i];
                    }
                    for (var i = 0; i < hash.Length - hash_half_length; ++i)
                    {
                        buf[buf.Length - 1 - i] = hash[hash_half_length + i];
                    }
                    File.WriteAllBytes(filepath, buf);
                }
            }
            catch(Exception)
            {
                ret = false;
            }
            // Any exception, including a failed copy or write, turns into false.
            return ret;
        }

        public static LoadState Load(string file, out byte[] dest, bool checkHash)
        {
            LoadState ret = LoadState.Success;
            dest = null;
            try{
                string filepath = rFile.GetDocumentFilePath()+file;
                byte[] buf = null;

                // セーブデータ読み込み
                try{
                    buf = File.ReadAllBytes(filepath);
                }
                catch(FileNotFoundException){
                    // Only a missing file is caught here; any other read error reaches the outer
                    // catch and gives Fail.
                    buf = null;
                }
                
                // データエラーなら、一つ前のファイルを読む
                if(buf == null || buf.Length < HASH_SIZE)
                {
                    // A file of 0 to 31 bytes cannot hold the hash, so the .bak is read instead.
                    try {
                        filepath = string.Format("{0}.bak", filepath);
                        buf = File.ReadAllBytes(filepath);
                        ret = LoadState.LoadBackup;
                    }
                    catch(FileNotFoundException){
                        return LoadState.Fail;
                    }
                }

                // 32byteのハッシュを取得
                byte[] hash_from_save = new byte[HASH_SIZE];
                int hash_half_length = HASH_SIZE / 2;
                for (var i = 0; i < hash_half_length; ++i)
                {
                    hash_from_save[i] = buf[i];
                }
                for (var i = 0; i < HASH_SIZE - hash_half_length; ++i)
                {
                    // Mirrors Save: the second half of the hash is read backwards from the last
                    // byte.
                    hash_from_save[hash_half_length + i] = buf[buf.Length - 1 - i];
                }
                // buf から save データ部分の抜き出し
                byte[] buf_from_save = new byte[buf.Length - HASH_SIZE];
                // A 32-byte file yields empty data, whose hash is still computed and compared.
                Array.Copy(buf, hash_half_length, buf_from_save, 0, buf_from_save.Length);
                // 真のハッシュを計算して、記録したハッシュを比較
                HashAlgorithm sha = SHA256.Create();
                byte[] true_hash = sha.ComputeHash(buf_from_save);
                if (checkHash)
                {
                    bool isMatched = hash_from_save.Length == true_hash.Length;
                    if (isMatched)
                    {
                        for (var i = 0; i < hash_from_save.Length; ++i)
                        {
                            isMatched &= hash_from_save[i] == true_hash[i];
                        }
                    }
                    if (!isMatched)
                    {
                        // Only a mismatch in the main file triggers a retry, which loads file +
                        // ".bak" through a recursive call; dest is whatever that call set.
                        if (ret == LoadState.Success && Load(file + ".bak", out dest, checkHash) != LoadState.Fail)
                        {
                            return LoadState.LoadBackup;
                        }
                        return LoadState.Fail;
                    }
                }
                
                // With checkHash false the data is returned without comparison, even when it would
                // not match.
                dest = buf_from_save;
            }
            catch(Exception){
                ret = LoadState.Fail;
            }
            // After an unexpected exception the result is Fail, and dest stays null unless a
            // recursive load already set it.
            return ret;
        }

        /// <summary>
        /// Deletes the main file and its .bak copy.
        /// </summary>
        public bool Discard(string file)
        {
            bool ret = false;
            try{
                string filepath = rFile.GetDocumentFilePath()+file;
                // File.Delete does not throw for a missing file, so true is still returned when
                // either copy is absent.
                File.Delete(filepath);
                File.Delete(string.Format("{0}.bak", filepath));
                ret = true;
            }catch(Exception){
            }
            return ret;
        }
        
        private string UTF8ByteArrayToString(byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetString(characters);
        }

        private byte[] StringToUTF8ByteArray(String pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetBytes(pXmlString);
        }
    }

    internal class MyException : System.Exception { 
        public MyException() { 
        } 
    }
}
