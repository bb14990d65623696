using Newtonsoft.Json;

namespace FENNORIX.Model
{
    /// <summary>
    /// The signed-in user, or the guest. Kept in SecureStorage as JSON.
    /// </summary>
    public class User
    {
        public enum UserType
        {
            Guest,
            Student,
            Retailer,
            Partner,
            Brand,
            Other,
            Associate,
            Admin
        }

        public int? Id { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string Nickname { get; set; }
        /// <summary>
        /// A URL, or the name of a local image for the guest
        /// </summary>
        public string AvatarImageUrl { get; set; }
        public UserType Type { get; set; }

        [JsonIgnore]
        public bool IsGuest => Type == UserType.Guest;
    }

    /// <summary>
    /// Sign-in data and the token obtained with it. Kept in SecureStorage as JSON.
    /// </summary>
    public class UserCredentials
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string JWT { get; set; }
    }
}
