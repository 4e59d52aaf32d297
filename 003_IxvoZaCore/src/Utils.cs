using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace IxvoZa.Core
{
    /// <summary>
    /// Text helpers shared by the models and the pages: CPF check, phone masks, accents, card brand.
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// Puts the digits of numero into the '#' places of formato, e.g. "(##) ####-####".
        /// Digits beyond the mask are dropped; a mask with places left over is cut at the last digit.
        /// </summary>
        public static string formatPhoneNumber(string numero, string formato)
        {
            var digitos = Regex.Replace(numero ?? "", "[^0-9]", "");
            var texto = new StringBuilder();
            int i = 0;
            foreach (var c in formato)
            {
                if (i >= digitos.Length)
                    break;
                texto.Append(c == '#' ? digitos[i++] : c);
            }
            return texto.ToString();
        }

        /// <summary>
        /// Masks a phone by its digit count: 11 digits as a mobile, 10 as a landline; anything else stays as given.
        /// </summary>
        public static string FormatarTelefone(string telefone)
        {
            var digitos = Regex.Replace(telefone ?? "", "[^0-9]", "");
            if (digitos.Length == 11)
                return formatPhoneNumber(digitos, "(##) #####-####");
            if (digitos.Length == 10)
                return formatPhoneNumber(digitos, "(##) ####-####");
            return telefone;
        }

        /// <summary>
        /// Checks a CPF's two check digits; punctuation is ignored and eleven equal digits are refused.
        /// </summary>
        public static bool IsCpf(string cpf)
        {
            var digitos = Regex.Replace(cpf ?? "", "[^0-9]", "");
            if (digitos.Length != 11 || digitos.Distinct().Count() == 1)
                return false;
            for (int posicao = 9; posicao < 11; posicao++)
            {
                int soma = 0;
                for (int i = 0; i < posicao; i++)
                    soma += (digitos[i] - '0') * (posicao + 1 - i);
                int resto = soma % 11;
                int digito = resto < 2 ? 0 : 11 - resto;
                if (digitos[posicao] - '0' != digito)
                    return false;
            }
            return true;
        }

        public static string removerAcentos(string texto)
        {
            if (string.IsNullOrEmpty(texto))
                return texto;
            var semAcentos = new StringBuilder();
            foreach (var c in texto.Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    semAcentos.Append(c);
            }
            return semAcentos.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// The card brand by the number's leading digits; "" when none matches.
        /// </summary>
        public static string VerificaBandeiraCartao(string numero)
        {
            var digitos = Regex.Replace(numero ?? "", "[^0-9]", "");
            if (Regex.IsMatch(digitos, "^(4011|4312|4389|4514|4576|5041|5066|5067|509|6277|6362|6363|650|6516|6550)"))
                return "Elo";
            if (Regex.IsMatch(digitos, "^(606282|3841)"))
                return "Hipercard";
            if (Regex.IsMatch(digitos, "^3[47]"))
                return "Amex";
            if (Regex.IsMatch(digitos, "^3(0[0-5]|[68])"))
                return "Diners";
            if (Regex.IsMatch(digitos, "^4"))
                return "Visa";
            if (Regex.IsMatch(digitos, "^(5[1-5]|2[2-7])"))
                return "Mastercard";
            return "";
        }
    }
}
