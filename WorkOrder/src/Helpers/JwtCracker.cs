/*
 * Parses a JWT string into its list of claims, returning null when the handler cannot read the
 * string as a JWT; the token is read, not validated.
 */
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;

namespace WorkOrder.Helpers
{
    public static class JwtCracker
    {
        public static List<Claim> DecodeJwt(string jwt)
        {
            var jwtSecurityTokenHandler = new JwtSecurityTokenHandler();
            if (!jwtSecurityTokenHandler.CanReadToken(jwt))
                return null;
            var securityToken = jwtSecurityTokenHandler.ReadJwtToken(jwt);
            return securityToken.Claims.ToList();
        }
    }
}
