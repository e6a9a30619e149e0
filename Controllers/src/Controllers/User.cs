namespace Controllers
{
    /// <summary>
    /// A signed-in account; type is Subscribed or Registered and is stored in the Account table.
    /// </summary>
    public class User
    {
        public const string Subscribed = "Subscribed";
        public const string Registered = "Registered";

        public string token;
        public string email;
        public string name;
        public string type;

        public User(string token, string email, string name, string type)
        {
            this.token = token;
            this.email = email;
            this.name = name;
            this.type = type;
        }
    }
}
