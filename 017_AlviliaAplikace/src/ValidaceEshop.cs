/*
 * Issues an access token for an Eshop. When Subjekt or Typ changes, the type is Torravio and a
 * subject is set, it builds a JWT that names the subject's Oid and the current database and is
 * valid for one day. The token is signed with a symmetric HMAC-SHA512 key and its compact form is
 * stored in data.Token. All of this happens before the base handler runs. PropertiesToValidate
 * adds Subjekt and Typ to the base list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using Torravio.Framework;
using Microsoft.IdentityModel.Tokens;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Eshop))]
    public class ValidaceEshop : Validace<Eshop>
    {
        public ValidaceEshop(AXSpace dataSpace) : base(dataSpace) { }

        public override void OnChanged(Eshop data, IAXObjectChangedEventArgs e)
        {
            if (e.PropertyName == nameof(data.Subjekt) || e.PropertyName == nameof(data.Typ))
            {
                if (data.Typ == EshopyEnum.Torravio)
                {
                    if (data.Subjekt != null)
                    {
                        // The token is rebuilt whenever the subject or the type changes while the
                        // type is Torravio and a subject is set. The key bytes are the ASCII encoding
                        // of this literal.
                        var tokenKey = Encoding.ASCII.GetBytes("PLACEHOLDER_JWT_SIGNING_KEY_REPLACE_WITH_A_REAL_SECRET_OF_AT_LEAST_64_BYTES");
                        // Two claims: the subject's Oid as the name identifier, and
                        // SupervisorCore.DatabaseName under the custom "database" claim.
                        var claimsIdentity = new ClaimsIdentity(new Claim[] {
                            new Claim(ClaimTypes.NameIdentifier, data.Subjekt.Oid.ToString()),
                            new Claim("database", SupervisorCore.DatabaseName)
                        });
                        // Expiry is one day after creation in UTC. Issuer and audience are fixed
                        // strings that any consumer checking them has to expect.
                        var tokenDescriptor = new SecurityTokenDescriptor
                        {
                            Subject = claimsIdentity,
                            Expires = DateTime.UtcNow.AddDays(1),
                            Issuer = "Torravio",
                            Audience = "B2B",
                            SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(tokenKey), "http://www.w3.org/2001/04/xmldsig-more#hmac-sha512"),
                        };
                        var tokenHandler = new JwtSecurityTokenHandler();
                        var token = tokenHandler.CreateToken(tokenDescriptor);
                        // WriteToken produces the compact header.payload.signature string.
                        string jwt = tokenHandler.WriteToken(token);
                        // Each run overwrites Token. Clearing the subject or switching to another
                        // type leaves the last token in place.
                        data.Token = jwt;
                    }
                }
            }

            base.OnChanged(data, e);
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                var result = base.PropertiesToValidate;

                result.AddRange(new[] { nameof(Eshop.Subjekt), nameof(Eshop.Typ)});
                return result;
            }
        }
    }
}
