/*
 * Hashes the input's ASCII bytes with MD5 and returns the 16-byte digest as 32 lowercase hex
 * characters, two per byte.
 */
using System.Security.Cryptography;
using System.Text;

public static class Encryption {
    public static string Calculate(string input) {
        MD5 md5 = MD5.Create();
        byte[] bytes = Encoding.ASCII.GetBytes(input);
        byte[] hash = md5.ComputeHash(bytes);
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++) {
            sb.Append(hash[i].ToString("x2"));
        }
        return sb.ToString();
    }
}
