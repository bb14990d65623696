using System.Collections.Generic;

using MixERP.Net.VCards;
using MixERP.Net.VCards.Models;

namespace FENNORIX.Model
{
    public class Employee
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        /// <summary>
        /// The employee's role
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Kept on the phone only, never sent to the server
        /// </summary>
        public string Info { get; set; }
        /// <summary>
        /// Id and name of the shop or showroom the employee works in
        /// </summary>
        public string EntityId { get; set; }
        public string EntityName { get; set; }

        /// <summary>
        /// "Name Surname", null when both are blank
        /// </summary>
        public string CompositeName
        {
            get
            {
                var s = $"{Name} {Surname}".Trim();
                return s.Length == 0 ? null : s;
            }
        }

        public VCard ToVCard() => new VCard
        {
            FirstName = Name,
            LastName = Surname,
            FormattedName = CompositeName,
            Organization = EntityName,
            Title = Description,
            Telephones = string.IsNullOrWhiteSpace(PhoneNumber) ? new List<Telephone>() : new List<Telephone> { new Telephone { Number = PhoneNumber } },
            Emails = string.IsNullOrWhiteSpace(Email) ? new List<MixERP.Net.VCards.Models.Email>() : new List<MixERP.Net.VCards.Models.Email> { new MixERP.Net.VCards.Models.Email { EmailAddress = Email } }
        };
    }
}
