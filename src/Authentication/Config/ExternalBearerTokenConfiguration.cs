/*
 * Holds settings for validating externally issued bearer tokens and turns them into
 * TokenValidationParameters; claim types default to "name" and "role", and the audience and issuer
 * lists start empty.
 */
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace ElviLor.Web.Authentication.Config
{
    public class ExternalBearerTokenConfiguration
    {
        public ExternalBearerTokenConfiguration()
        {
            NameClaimType = "name";
            RoleClaimType = "role";
            ValidAudiences = new List<string>();
            ValidIssuers = new List<string>();
        }

        public List<string> ValidAudiences { get; set; }

        public List<string> ValidIssuers { get; set; }

        public string Audience { get; set; }

        public string Issuer { get; set; }

        public string NameClaimType { get; set; }

        public string RoleClaimType { get; set; }

        public string SigningKey { get; set; }

        public X509Certificate2 SigningCert { get; set; }

        public string AuthenticationType = "Bearer";

        /// <summary>
        /// Builds a new parameters object on every read, so changes to these properties show up on
        /// the next read.
        /// </summary>
        public TokenValidationParameters ValidationParameters
        {
            get
            {
                var result = new TokenValidationParameters
                {
                    NameClaimType = NameClaimType,
                    RoleClaimType = RoleClaimType,
                    ValidAudience = Audience,
                    ValidAudiences = ValidAudiences,
                    ValidIssuers = ValidIssuers,
                    ValidIssuer = Issuer,
                };

                // A certificate takes precedence over SigningKey, and only one of the two becomes
                // the issuer signing key.
                if (SigningCert != null)
                {
                    result.IssuerSigningKey = new X509SecurityKey(SigningCert);
                }
                else
                {
                    // With no certificate, SigningKey must hold Base64 text, because a null or
                    // non-Base64 value makes this getter throw.
                    byte[] key = Convert.FromBase64String(SigningKey);
                    result.IssuerSigningKey = new SymmetricSecurityKey(key);
                }

                return result;
            }
        }
    }
}
