using System;

namespace ValtaTra
{
    /// <summary>
    /// The name and password typed into the login dialog.
    /// </summary>
    public class LoginEventArgs : EventArgs
    {
        public string UserName;
        public string Password;

        public LoginEventArgs(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }
    }
}
