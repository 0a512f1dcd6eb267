/*
 * Resolves the identity behind the current HTTP request from its bearer token, keeping one decoded
 * identity and its token in static fields shared by every caller. The identity is decoded again
 * only when the incoming token differs from the cached one, and any exception ends in a null
 * result.
 */
using System;
using System.Linq;
using ZALVATIA.Auth.Services;
using ZALVATIA.Auth.Shared.Models.Interfaces;
using ZALVATIA.Auth.Shared.Services.Interfaces;
using Microsoft.AspNetCore.Http;

namespace ZALVATIA.Auth.Extensions;

public static class HttpContextAccessorExtension {
    private static string _jwtToken = string.Empty;
    private static IAuthIdentity? _identity;
    private static IAuthJwtService _jwtService = new AuthJwtService();
    private static readonly object _cacheLock = new();

    public static IAuthIdentity? GetZALVATIAIdentity(this IHttpContextAccessor httpContextAccessor) {
        IAuthIdentity? identity = null;
        try {
            if (httpContextAccessor.HttpContext!.User.Identity!.IsAuthenticated) {
                var authHeader = httpContextAccessor.HttpContext!.Request.Headers.SingleOrDefault(x => x.Key == "Authorization").Value.ToString() ?? string.Empty;
                string? token = string.Empty;

                if (authHeader.StartsWith("Bearer")) {
                    // Drops the first seven characters ("Bearer "), so "Bearer abc" yields "abc";
                    // a header of exactly "Bearer" makes the range throw, which the catch turns
                    // into null.
                    token = authHeader["Bearer ".Length..];
                }

                if (!string.IsNullOrEmpty(token)) {
                    lock (_cacheLock) {
                        // The lock keeps the token and identity pair consistent; a different token
                        // replaces the single cached entry.
                        if (_identity is null || _jwtToken != token) {
                            _identity = GetAuthJwtIdentity(token);
                            _jwtToken = token;
                        }
                        identity = _identity;
                    }
                }
                else {
                    identity = null;
                }
            }
            else {
                identity = null;
            }
        }
        catch (Exception) {
            identity = null;
        }

        return identity;
    }

    private static IAuthIdentityJwt GetAuthJwtIdentity(string jwttoken) => _jwtService.GetIdentityJwt(jwttoken);
}
