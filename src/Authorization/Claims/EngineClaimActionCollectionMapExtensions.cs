/*
 * Fluent helpers that turn a JSON key claim action into a nested-key action and append further sub
 * keys to it.
 */
using Microsoft.AspNetCore.Authentication.OAuth.Claims;

namespace ElviLor.Web.Authorization.Claims
{
#pragma warning disable 1591

    public static class EngineClaimActionCollectionMapExtensions
    {
        public static JsonRecursiveKeyClaimAction MapJsonSubKey(this JsonKeyClaimAction jsonKeyClaim, string subJsonKey)
        {
            // Copies the claim type and JSON key but fixes the value type to XML Schema string;
            // keys "address" then "city" read userData.address.city.
            var jsonRecursiveKeyAction = new JsonRecursiveKeyClaimAction(jsonKeyClaim.ClaimType, "http://www.w3.org/2001/XMLSchema#string", jsonKeyClaim.JsonKey);
            jsonRecursiveKeyAction.MapJsonSubKey(subJsonKey);
            return jsonRecursiveKeyAction;
        }

        public static JsonRecursiveKeyClaimAction MapJsonSubKey(this JsonRecursiveKeyClaimAction claimAction, string subJsonKey)
        {
            claimAction.AddSubKey(subJsonKey);
            return claimAction;
        }
    }
}
