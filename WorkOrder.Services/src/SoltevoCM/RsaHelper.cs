using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SoltevoCM.Services
{
    /// <summary>
    /// RSA key pair in PEM files, and a text encrypted with the public key into a PEM file.
    /// </summary>
    public static class RsaHelper
    {
        public static void GenerateKeyPair(string privateKeyPath, string publicKeyPath)
        {
            using var rsa = RSA.Create(2048);
            File.WriteAllText(privateKeyPath, rsa.ExportRSAPrivateKeyPem());
            File.WriteAllText(publicKeyPath, rsa.ExportSubjectPublicKeyInfoPem());
        }

        public static void EncryptAndSaveToPem(string text, string publicKeyPath, string outputPath)
        {
            using var rsa = RSA.Create();
            rsa.ImportFromPem(File.ReadAllText(publicKeyPath));
            var data = rsa.Encrypt(Encoding.UTF8.GetBytes(text), RSAEncryptionPadding.OaepSHA256);
            File.WriteAllText(outputPath, new string(PemEncoding.Write("ENCRYPTED DATA", data)));
        }
    }
}
