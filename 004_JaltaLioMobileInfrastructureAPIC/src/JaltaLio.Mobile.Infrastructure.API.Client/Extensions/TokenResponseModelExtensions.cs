/*
 * Converts an IdentityModel TokenResponse into the app's TokenResponseModel. It copies the token
 * strings and reads vendor ids, location keys and role from the access token's JWT payload.
 * ReadJwtToken only parses the token; it does not validate the signature or lifetime.
 */
using IdentityModel.Client;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using JaltaLio.API.Models.Users;
using JaltaLio.Mobile.Application.Core.Constants;
using ApiConstants = JaltaLio.Mobile.Application.Core.Constants.API;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Extensions
{
    public static class TokenResponseModelExtensions
    {
        public static TokenResponseModel ToResponse(this TokenResponse model)
        {
            var handler = new JwtSecurityTokenHandler();
            // Throws if AccessToken is not a well-formed JWT, so this extension needs a response
            // that carries an access token.
            var jsonToken = handler.ReadJwtToken(model.AccessToken);

            // ExpiredIn is fixed against the device clock at conversion time, e.g. ExpiresIn 3600
            // gives UtcNow plus one hour. VendorIds uses int.Parse, so a non-numeric vendor claim
            // throws FormatException.
            var result = new TokenResponseModel
            {
                AccessToken = model.AccessToken,
                RefreshToken = model.RefreshToken,
                TokenType = model.TokenType,
                ExpiredIn = DateTime.UtcNow.AddSeconds(model.ExpiresIn),
                VendorIds = Array.ConvertAll(jsonToken.GetClaimsByKey(ApiConstants.csClaimVendorIdKey), int.Parse),
                LocationKeys = jsonToken.GetClaimsByKey(ApiConstants.csClaimLocationKey),
                Role = jsonToken.GetClaimByKey(ApiConstants.csClaimRoleKey)
            };

            return result;
        }

        /// <summary>
        /// Returns an empty array when the payload lacks the key. Otherwise, matching is by
        /// substring on the claim type, so any claim whose type merely contains the key is included
        /// too.
        /// </summary>
        private static string[] GetClaimsByKey(this JwtSecurityToken jwtSecurityToken, string key)
        {
            if (!jwtSecurityToken.Payload.ContainsKey(key))
            {
                return Array.Empty<string>();
            }

            var claimValues = jwtSecurityToken.Payload.Claims
                .Where(x => x.Type.Contains(key))
                ?.Select(x => x.Value)
                ?.ToArray();

            return claimValues;
        }

        /// <summary>
        /// Uses the same substring match as GetClaimsByKey but keeps only the first value,
        /// returning an empty string when the payload lacks the key.
        /// </summary>
        private static string GetClaimByKey(this JwtSecurityToken jwtSecurityToken, string key)
        {
            if (!jwtSecurityToken.Payload.ContainsKey(key))
            {
                return string.Empty;
            }

            var claimValues = jwtSecurityToken.Payload.Claims
                .Where(x => x.Type.Contains(key))
                ?.Select(x => x.Value)
                ?.FirstOrDefault();

            return claimValues;
        }

    }
}
