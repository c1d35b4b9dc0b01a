/*
 * Plain settings objects for the application: name, version, allowed origins, welcome message,
 * default language, the value RequireXPoweredAttribute expects in the powered-by header, and one
 * title per message kind, such as terms, invitation, verification code and password change.
 */
using Microsoft.Extensions.Configuration;

using xExceptions.Models;

using System;
using System.Collections.Generic;

namespace xCommons.Configurations
{
    public class XAppConfiguration
    {
        public string Name { get; set; }
        public string Version { get; set; }
        /// <summary>
        /// Compared with == to the header value, so case and whitespace must match exactly.
        /// </summary>
        public string XPoweredValue { get; set; }
        public IEnumerable<string> AllowedOrigins { get; set; }
        public string WelcomeMessage { get; set; }
        public string DefaultLanguage { get; set; }

        public XMessageResourceTitles MessageResourceTitles { get; set; }
    }

    public class XMessageResourceTitles
    {
        public string Terms { get; set; }
        public string Invite { get; set; }
        public string RegistrationApprove { get; set; }
        public string Registered { get; set; }
        public string VerificationCode { get; set; }
        public string ChangePassword { get; set; }
        public string PasswordChanged { get; set; }
        public string NewDeviceLoggedIn { get; set; }
    }
}
