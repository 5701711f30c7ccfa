/*
 * Encrypts and decrypts byte arrays with Rijndael (AES), using a key and IV derived from a
 * password by Rfc2898DeriveBytes. Both directions call GenerateKey with the same fixed salt and
 * iteration count, so one password always gives the same key and IV, which is what lets Decrypt
 * reverse Encrypt.
 */
using System.Text;
using System.Security.Cryptography;

namespace Alvanix.rLib {
	public static class rEncryption {
		// 暗号化
		public static byte[] Encrypt( byte[] src, string password ) {
			return Encrypt( src, 0, password );
		}
		public static byte[] Encrypt( byte[] src, int offset, string password ) {
			RijndaelManaged ctx = new RijndaelManaged();
			byte[] key, iv;
			// KeySize and BlockSize are the RijndaelManaged defaults in bits; GenerateKey divides
			// them by 8 to get byte counts.
			GenerateKey( password, ctx.KeySize, ctx.BlockSize, out key, out iv );

			ctx.Key = key;
			ctx.IV = iv;

			ICryptoTransform encryptor = ctx.CreateEncryptor();
			// Transforms everything from offset to the end of src in one call; TransformFinalBlock
			// pads the last block when encrypting and strips that padding when decrypting.
			byte[] encrypted = encryptor.TransformFinalBlock( src, offset, src.Length - offset );
			encryptor.Dispose();

			return encrypted;
		}
		
		// 複合化
		public static byte[] Decrypt( byte[] src, string password ) {
			return Decrypt( src, 0, password );
		}
		public static byte[] Decrypt( byte[] src, int offset, string password ) {
			RijndaelManaged ctx = new RijndaelManaged();
			byte[] key, iv;
			GenerateKey( password, ctx.KeySize, ctx.BlockSize, out key, out iv );
			ctx.Key = key;
			ctx.IV = iv;

			ICryptoTransform decryptor = ctx.CreateDecryptor();
			byte[] decrypted = decryptor.TransformFinalBlock(src, offset, src.Length-offset);
			decryptor.Dispose();

			return decrypted;
		}
		
		// AESで使うキーの生成
		private static void GenerateKey( string password, int keySize, int blockSize, out byte[] key, out byte[] iv ) {
			byte[] salt = Encoding.UTF8.GetBytes("saltは必ず8バイト以上");
			var pdb = new Rfc2898DeriveBytes( password, salt );
			pdb.IterationCount = 1000;
			// Key and IV are consecutive slices of one derived stream, so swapping these two calls
			// would change both values and existing ciphertext would no longer decrypt.
			key = pdb.GetBytes( keySize / 8 );
			iv = pdb.GetBytes( blockSize / 8 );
		}
	}
}
