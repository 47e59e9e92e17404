using System;
using System.Security.Cryptography;

/// <summary>
/// Static members to convert a long to and from its stored string form
/// by name of Encrypt() and Decrypt() 
/// </summary>
public class StaticLocalEncryption
{
    static byte[] iv = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

	/// <summary>
	/// The value is stored as decimal text.
	/// </summary>
	public static string Encrypt(long data)
	{
        return data.ToString();
    }

	/// <summary>
	/// Missing or blank text yields 0. Non-numeric text makes Convert.ToInt64 throw.
	/// </summary>
	public static long Decrypt(string data) 
	{
        if (data == null || data == string.Empty)
        {
            return 0;
        }
        return Convert.ToInt64(data);

    }

}
