/*
 * Carries the result of a login: a session id, success and follow-up flags for password change,
 * terms acceptance and required update, and the vendors available with their company prefixes and
 * locations.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JaltaLio.Mobile.Application.Core.Models.Users
{
    public class LoginModel
    {
        public LoginModel()
        {
        }

        public string SessionId { get; set; }

        public bool PasswordMustBeChanged { get; set; }

        public bool TermsMustBeAccepted { get; set; }

        public bool UpdateRequired { get; set; }

        /// <summary>
        /// The constructor leaves this unset, so it is null until assigned.
        /// </summary>
        public System.Collections.Generic.List<VendorModel> Vendors { get; set; }

        public bool Success { get; set; }
    }

    public class VendorModel
    {
        /// <summary>
        /// Both collections start empty, so they can be enumerated without null checks unless a
        /// caller replaces them with null.
        /// </summary>
        public VendorModel()
        {
            this.CompanyPrefixes = new List<string>();
            this.Locations = new List<Locations.LocationModel>();
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public string Abbreviation { get; set; }

        public IList<string> CompanyPrefixes { get; set; }

        public bool RoadshowSupport { get; set; }

        public IReadOnlyList<Locations.LocationModel> Locations { get; set; }
    }
}
