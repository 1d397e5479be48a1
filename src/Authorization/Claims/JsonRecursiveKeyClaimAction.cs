/*
 * Claim action that follows a chain of nested JSON keys and adds a claim from the value at the end
 * of the chain.
 */
using System;
using System.Security.Claims;
using System.Text.Json;
using Microsoft.AspNetCore.Authentication.OAuth.Claims;

namespace ElviLor.Web.Authorization.Claims
{
    public class JsonRecursiveKeyClaimAction : JsonKeyClaimAction
    {
        /// <inheritdoc />
        public JsonRecursiveKeyClaimAction(string claimType, string valueType, string jsonKey)
                : base(claimType, valueType, jsonKey) { }
        
        /// <summary>
        /// Next level of the chain; AddSubKey appends each new key at the end, so the call order
        /// sets the path.
        /// </summary>
        public JsonRecursiveKeyClaimAction SubKeyAction { get; private set; }

        /// <inheritdoc />
        public override void Run(JsonElement userData, ClaimsIdentity identity, string issuer)
        {
            var value = GetValue(userData, JsonKey, SubKeyAction);

            if (!string.IsNullOrEmpty(value))
            {
                identity.AddClaim(new Claim(ClaimType, value, ValueType, issuer));
            }
        }

        private string GetValue(JsonElement userData, string propertyName, JsonRecursiveKeyClaimAction subKeyAction)
        {
            // Each level needs an object containing the key: with keys "a" and "b",
            // {"a":{"b":"x"}} yields "x", but {"a":"x"} yields null and no claim.
            if (userData.ValueKind == JsonValueKind.Object && userData.TryGetProperty(propertyName, out JsonElement value))
            {
                if (subKeyAction != null)
                    return subKeyAction.GetValue(value, subKeyAction.JsonKey, subKeyAction.SubKeyAction);
                else
                    return value.ToString();
            }
            return null;
        }

        public void AddSubKey(string subJsonKey)
        {
            if(SubKeyAction == null)
                SubKeyAction = new JsonRecursiveKeyClaimAction(ClaimType, ValueType, subJsonKey);
            else
                SubKeyAction.AddSubKey(subJsonKey);
        }
    }
}
