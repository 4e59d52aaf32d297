using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace IxvoZa.Core
{
    /// <summary>
    /// The cipher shared by the app and its server for passwords and card data: AES with a key
    /// both sides hold, the text carried as Base64 (so callers escape '+' in a query string).
    /// </summary>
    public static class Criptografia
    {
        private static readonly byte[] chave = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("IxvoZa.Core.Criptografia.Interno"));
        private static readonly byte[] vetor = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("IxvoZa.Core.Criptografia.Vetor"));

        public static string EncriptarInterno(string texto)
        {
            using (var aes = Aes.Create())
            using (var cifrador = aes.CreateEncryptor(chave, vetor))
            {
                var dados = Encoding.UTF8.GetBytes(texto);
                return Convert.ToBase64String(cifrador.TransformFinalBlock(dados, 0, dados.Length));
            }
        }

        public static string DesencriptarInterno(string texto)
        {
            using (var aes = Aes.Create())
            using (var decifrador = aes.CreateDecryptor(chave, vetor))
            {
                var dados = Convert.FromBase64String(texto);
                return Encoding.UTF8.GetString(decifrador.TransformFinalBlock(dados, 0, dados.Length));
            }
        }
    }
}
