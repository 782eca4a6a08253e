using System.Security.Cryptography;
using System.Text;

public class Md5Sum
{
	// The MD5 of the text's UTF-8 bytes, as 32 lowercase hex digits.
	public static string Encode(string text)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty));
		StringBuilder sb = new StringBuilder(hash.Length * 2);
		for (int i = 0; i < hash.Length; ++i)
		{
			sb.Append(hash[i].ToString("x2"));
		}
		return sb.ToString();
	}
}
