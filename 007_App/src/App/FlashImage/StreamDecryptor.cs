using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace App.FlashImage
{
	internal class StreamDecryptor
	{
		public static void Decrypt(Stream input, Stream output)
		{
			using (Aes aes = Aes.Create())
			{
				aes.KeySize = 256;
				aes.BlockSize = 128;
				byte[] salt = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");
				Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(PrimaryPassword, salt, 1000);
				Rfc2898DeriveBytes rfc2898DeriveBytes2 = new Rfc2898DeriveBytes(SecondaryPassword, salt, 1000);
				aes.Key = rfc2898DeriveBytes.GetBytes(aes.KeySize / 8);
				aes.IV = rfc2898DeriveBytes2.GetBytes(aes.BlockSize / 8);
				ICryptoTransform transform = aes.CreateDecryptor(aes.Key, aes.IV);
				using (CryptoStream cryptoStream = new CryptoStream(input, transform, CryptoStreamMode.Read))
				{
					cryptoStream.CopyTo(output);
				}
			}
		}

		internal static byte[] PrimaryPassword = Encoding.ASCII.GetBytes("PRIMARY_PASSWORD_PLACEHOLDER");

		internal static byte[] SecondaryPassword = Encoding.ASCII.GetBytes("SECONDARY_PASSWORD_PLACEHOLDER");
	}
}
