/*
 * Reads an RSA public key from X.509-style DER bytes by walking the ASN.1 structure: it checks
 * each tag, skips length bytes, and builds an RSACryptoServiceProvider from the modulus and
 * exponent it extracts. Any mismatch returns null. The catch also turns a truncated input or other
 * read failure into null, so callers test for null.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace JaltaLio.Common
{
    public static class NexioRsaEncoding
    {
        public static RSACryptoServiceProvider DecodeX509PublicKey(byte[] x509Key)
        {
            // encoded OID sequence for  PKCS #1 rsaEncryption szOID_RSA_RSA = "1.2.840.113549.1.1.1"
            byte[] seqOid = { 0x30, 0x0D, 0x06, 0x09, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x01, 0x05, 0x00 };

            // --- Set up stream to decode the asn.1 encoded RSA public key

            using (var memoryStream = new MemoryStream(x509Key))
            using (var reader = new BinaryReader(memoryStream))
                try
                {
                    // BinaryReader reads little-endian, so 0x8130 is the stream bytes 0x30 0x81: a
                    // SEQUENCE with a one-byte long-form length, skipped by ReadByte. 0x8230 has a
                    // two-byte length, skipped by ReadInt16. A short-form length returns null.
                    var twoBytes = reader.ReadUInt16();
                    switch (twoBytes)
                    {
                        case 0x8130:
                            reader.ReadByte();
                            break;
                        case 0x8230:
                            reader.ReadInt16();
                            break;
                        default:
                            return null;
                    }

                    if (!CompareBytearrays(reader.ReadBytes(15), seqOid))
                        return null;

                    // The BIT STRING wrapping the key has its length bytes skipped the same way,
                    // and the unused-bits byte after it must be zero.
                    twoBytes = reader.ReadUInt16();
                    if (twoBytes == 0x8103)
                        reader.ReadByte();
                    else if (twoBytes == 0x8203)
                        reader.ReadInt16();
                    else
                        return null;

                    if (reader.ReadByte() != 0x00)
                        return null;

                    twoBytes = reader.ReadUInt16();
                    if (twoBytes == 0x8130)
                        reader.ReadByte();
                    else if (twoBytes == 0x8230)
                        reader.ReadInt16();
                    else
                        return null;

                    twoBytes = reader.ReadUInt16();
                    byte lowbyte = 0x00;
                    byte highbyte = 0x00;
                    if (twoBytes == 0x8102)
                        lowbyte = reader.ReadByte();
                    else if (twoBytes == 0x8202)
                    {
                        highbyte = reader.ReadByte();
                        lowbyte = reader.ReadByte();
                    }
                    else
                        return null;
                    // The INTEGER length is rebuilt little-endian from bytes read high then low;
                    // length bytes 0x01 0x01 give 257.
                    var modulusSize = BitConverter.ToInt32(new[] { lowbyte, highbyte, (byte)0x00, (byte)0x00 }, 0);

                    // Peeks one byte by reading and seeking back. A leading 0x00 only keeps the
                    // integer positive, so it is skipped and the size drops by one; 257 becomes a
                    // 256-byte modulus.
                    var firstByte = reader.ReadByte();
                    reader.BaseStream.Seek(-1, SeekOrigin.Current);
                    if (firstByte == 0x00)
                    {
                        reader.ReadByte();
                        modulusSize--;
                    }

                    var modulus = reader.ReadBytes(modulusSize);

                    if (reader.ReadByte() != 0x02)
                        return null;

                    // The exponent length is one short-form byte, such as 0x03 for a three-byte
                    // exponent.
                    var exponentSize = reader.ReadByte();
                    var exponent = reader.ReadBytes(exponentSize);

                    var RSA = new RSACryptoServiceProvider();
                    var RSAKeyInfo = new RSAParameters { Modulus = modulus, Exponent = exponent };
                    RSA.ImportParameters(RSAKeyInfo);

                    return RSA;
                }
                catch (Exception)
                {
                    return null;
                }
        }

        /// <summary>
        /// A length mismatch returns false first, so indexing b never runs past its end.
        /// </summary>
        private static bool CompareBytearrays(byte[] a, byte[] b)
        {
            if (a.Length != b.Length)
                return false;
            var i = 0;
            foreach (var c in a)
            {
                if (c != b[i])
                    return false;
                i++;
            }

            return true;
        }
    }
}
