/*
 * Turns header text into an RFC 2047 encoded word, =?UTF-8?B?...?=, holding the Base64 of its
 * UTF-8 bytes. Text is returned unchanged when no byte needs encoding.
 */
using System;
using System.Text;
using Xamarin.Forms;

namespace BelsaFen
{
    public class RFC2047Encoder
    {
        const string EncodedWordSyntaxUTF8 = "=?UTF-8?";
        const string EncodedWordSyntaxBase64 = "B?";
        const string EncodedWordSyntaxEnd = "?=";

        public static string GetBase64String(string text)
        {
            if(!IsEncodingRequired(text))
                return text;
            var encoded = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text));
            return $"{EncodedWordSyntaxUTF8}{EncodedWordSyntaxBase64}{encoded}{EncodedWordSyntaxEnd}";
        }
        static bool IsEncodingRequired(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            foreach(var c in bytes)
            {
                // A byte needs encoding unless it is a tab or printable ASCII other than '='. For
                // example "ab" is returned as is, while "a=b" and any non-ASCII text are encoded.
                if(c != 0x09 && (c < 0x20 || c > 0x3C) && (c < 0x3E || c > 0x7e))
                    return true;
            }
            return false;
        }
    }


}
