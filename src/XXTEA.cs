/*
 * Encrypts and decrypts byte arrays with a block cipher over 32-bit words and a four-word key. The
 * byte overloads pack bytes into little-endian words, run the word overloads and unpack the
 * result. Encrypt appends the original byte length as an extra word, and Decrypt reads it back to
 * drop the padding. The word overloads mix each word with its neighbours for 6 + 52/(word count)
 * rounds, in place, and return the same array.
 */
using System;

public class XXTEA
{
    #region Public Static Methods

    public static byte[] Encrypt(byte[] Data, byte[] Key)
    {
        if (Data.Length == 0)
        { return Data; }
        // Example: 8 data bytes become 2 words plus a length word of 8, so 3 words are encrypted
        // and 12 bytes come back.
        return ToByteArray(Encrypt(ToUInt32Array(Data, true), ToUInt32Array(Key, false)), false);
    }

    public static byte[] Decrypt(byte[] Data, byte[] Key)
    {
        if (Data.Length == 0)
        { return Data; }
        // Input must be whole words as produced by Encrypt; the last decrypted word gives how many
        // bytes to return.
        return ToByteArray(Decrypt(ToUInt32Array(Data, false), ToUInt32Array(Key, false)), true);
    }

    #endregion

    #region Public Methods

    public static uint[] Encrypt(uint[] v, uint[] k)
    {
        int n = v.Length - 1;

        // A single word is returned unchanged; the byte overload avoids this by always adding the
        // length word.
        if (n < 1)
        {
            return v;
        }
        // Short keys are copied into a zeroed four-word array, leaving the caller's array
        // untouched; only k[0] to k[3] are ever indexed.
        if (k.Length < 4)
        {
            uint[] Key = new uint[4];

            k.CopyTo(Key, 0);
            k = Key;
        }
        uint z = v[n], y = v[0], delta = 0x9E3779B9, sum = 0, e;
        int p;
        // The round count falls as blocks grow: 3 words give 6 + 17 = 23 rounds.
        int q = 6 + 52 / (n + 1);
            while (q-- > 0)
            {
                sum += delta;
                e = sum >> 2 & 3;
                for (p = 0; p < n; p++)
                {
                    y = v[p + 1];
                    z = v[p] += (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (k[p & 3 ^ e] ^ z);
                }
                y = v[0];
                // After the loop p equals n, so the last word uses key index n & 3 ^ e.
                z = v[n] += (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (k[p & 3 ^ e] ^ z);
            }
        return v;
    }

    public static uint[] Decrypt(uint[] v, uint[] k)
    {
        int n = v.Length - 1;

        if (n < 1)
        {
            return v;
        }
        if (k.Length < 4)
        {
            uint[] Key = new uint[4];

            k.CopyTo(Key, 0);
            k = Key;
        }
        uint z = v[n], y = v[0], delta = 0x9E3779B9, sum, e;
        int p;
        int q = 6 + 52 / (n + 1);
            // Starts from the sum after the last encryption round, wrapping in uint, and subtracts
            // delta each round, so the loop runs exactly q times and undoes the rounds in reverse.
            sum = (uint)(q * delta);
            while (sum != 0)
            {
                e = sum >> 2 & 3;
                // Words are undone from last to first, the reverse of Encrypt.
                for (p = n; p > 0; p--)
                {
                    z = v[p - 1];
                    y = v[p] -= (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (k[p & 3 ^ e] ^ z);
                }
                z = v[n];
                y = v[0] -= (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (k[p & 3 ^ e] ^ z);
                sum -= delta;
            }
        return v;
    }

    #endregion

    #region Private Static Methods

    private static uint[] ToUInt32Array(byte[] Data, bool IncludeLength)
    {
        // Rounds up to whole words: 5 bytes give 2 words.
        int n = (((Data.Length & 3) == 0) ? (Data.Length >> 2) : ((Data.Length >> 2) + 1));
        uint[] Result;

        if (IncludeLength)
        {
            Result = new uint[n + 1];
            Result[n] = (uint)Data.Length;
        }
        else
        {
            Result = new uint[n];
        }
        n = Data.Length;
        for (int i = 0; i < n; ++i)
        {
            // Byte i goes into word i/4 at bit 8*(i%4), so bytes 01 02 03 04 make 0x04030201.
            Result[i >> 2] |= (uint)Data[i] << ((i & 3) << 3);
        }
        return Result;
    }

    private static byte[] ToByteArray(uint[] Data, bool IncludeLength)
    {        
        int n;

        if (IncludeLength)
        {
            // The stored length sets the output size and drops the zero padding.
            n = (int)Data[Data.Length - 1];
        }
        else
        {
                n = Data.Length << 2;
        }
        byte[] Result = new byte[n];
        for (int i = 0; i < n; i++)
        {
            Result[i] = (byte)(Data[i >> 2] >> ((i & 3) << 3));
        }
        return Result;
    }

    #endregion
}
