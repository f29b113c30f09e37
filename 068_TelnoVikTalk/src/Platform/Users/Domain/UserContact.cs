/*
 * Immutable contact on a user, identified by a user id, a phone number or an email, with an
 * optional title.
 */
using System;

namespace TelnoVik.Talk.Platform.Users.Domain
{
    public class UserContact
    {
        internal UserContact(string title, string userId, string phoneNumber, string email)
        {
            // Throws only when all three identifiers are null or empty. The title is never
            // checked.
            if (string.IsNullOrEmpty(userId) && string.IsNullOrEmpty(phoneNumber) && string.IsNullOrEmpty(email))
                throw new ArgumentNullException(nameof(userId), "Не указаны аттрибуты контакта");
            UserId = userId;
            Title = title;
            PhoneNumber = phoneNumber;
            Email = email;
        }

        public string? UserId { get; private set; }
        public string? PhoneNumber { get; private set; }
        public string? Email { get; private set; }
        public string? Title { get; private set; }
    }
}
