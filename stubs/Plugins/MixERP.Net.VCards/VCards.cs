// Stand-in for MixERP.Net.VCards (VCard, its models and types, and VCardSerializer.Serialize). Written
// from the app's callers (Employee/Partner ToVCard().Serialize() and VCardSerializer.Serialize(...), whose
// result is saved as a .vcf file and shared), not from the library's source. It writes vCard 3.0 text
// (RFC 2426): CRLF lines, escaped values, long lines folded.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MixERP.Net.VCards.Models;

namespace MixERP.Net.VCards
{
    public class VCard
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>The display name; empty gives "FirstName LastName".</summary>
        public string FormattedName { get; set; }
        public string Organization { get; set; }
        public string Title { get; set; }
        public Uri Url { get; set; }
        public IEnumerable<Telephone> Telephones { get; set; }
        public IEnumerable<Email> Emails { get; set; }
    }
}

// The app names this namespace in a using directive but uses nothing from it; a namespace exists for
// the compiler only when it holds a type.
namespace MixERP.Net.VCards.Types { internal static class NamespaceHolder { } }

namespace MixERP.Net.VCards.Models
{
    public class Telephone
    {
        public string Number { get; set; }
    }

    public class Email
    {
        public string EmailAddress { get; set; }
    }
}

namespace MixERP.Net.VCards.Serializer
{
    public static class VCardSerializer
    {
        public static string Serialize(this VCard vcard)
        {
            var sb = new StringBuilder();
            void Line(string name, string value)
            {
                // Folded at 75 characters: the next line starts with a space (RFC 2426 2.6).
                var line = name + ":" + value;
                for (; line.Length > 75; line = " " + line.Substring(75))
                    sb.Append(line, 0, 75).Append("\r\n");
                sb.Append(line).Append("\r\n");
            }

            Line("BEGIN", "VCARD");
            Line("VERSION", "3.0");
            Line("N", $"{Esc(vcard.LastName)};{Esc(vcard.FirstName)};;;");
            var fn = string.IsNullOrWhiteSpace(vcard.FormattedName)
                ? string.Join(" ", new[] { vcard.FirstName, vcard.LastName }.Where(s => !string.IsNullOrWhiteSpace(s)))
                : vcard.FormattedName;
            Line("FN", Esc(fn));
            if (!string.IsNullOrWhiteSpace(vcard.Organization)) Line("ORG", Esc(vcard.Organization));
            if (!string.IsNullOrWhiteSpace(vcard.Title)) Line("TITLE", Esc(vcard.Title));
            foreach (var t in (vcard.Telephones ?? Enumerable.Empty<Telephone>()).Where(t => !string.IsNullOrWhiteSpace(t?.Number)))
                Line("TEL", Esc(t.Number));
            foreach (var e in (vcard.Emails ?? Enumerable.Empty<Email>()).Where(e => !string.IsNullOrWhiteSpace(e?.EmailAddress)))
                Line("EMAIL", Esc(e.EmailAddress));
            if (vcard.Url != null) Line("URL", vcard.Url.OriginalString);
            Line("END", "VCARD");
            return sb.ToString();
        }

        static string Esc(string value) =>
            (value ?? "").Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");
    }
}
