using System;
using System.Collections.Generic;

namespace Toolkit
{
    /// <summary>
    /// Refuses passwords that are short or among the most common ones.
    /// </summary>
    public static class PasswordAdvisor
    {
        private const int MinLength = 8;

        private static readonly HashSet<string> Common = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "password", "password1", "password123", "12345678", "123456789", "1234567890", "11111111",
            "00000000", "87654321", "qwertyuiop", "qwerty123", "azertyuiop", "azerty123", "iloveyou",
            "sunshine", "princess", "football", "baseball", "welcome1", "starbound", "terraria",
            "motdepasse", "contrasena", "abcdefgh", "letmein123", "trustno1", "superman", "jalmeto1"
        };

        /// <summary>
        /// True when the password is at least eight characters long and not a common one.
        /// </summary>
        public static bool CheckStrength(string password)
        {
            return !string.IsNullOrEmpty(password) && password.Length >= MinLength && !Common.Contains(password);
        }
    }
}
