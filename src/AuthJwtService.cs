using Microsoft.IdentityModel.JsonWebTokens;
using ZALVATIA.Auth.Shared.Models.Interfaces;
using ZALVATIA.Auth.Shared.Services.Interfaces;

namespace ZALVATIA.Auth.Services;

public class AuthJwtService : IAuthJwtService {
    /// <summary>
    /// Reads the identity's claims without validating the token again: callers pass only tokens
    /// that the bearer handler has already authenticated. A token that can't be read throws.
    /// </summary>
    public IAuthIdentityJwt GetIdentityJwt(string token) {
        var jwt = new JsonWebTokenHandler().ReadJsonWebToken(token);
        jwt.TryGetPayloadValue("name", out string? name);
        return new AuthIdentityJwt(jwt.Subject, name ?? string.Empty);
    }

    private record AuthIdentityJwt(string Id, string Name) : IAuthIdentityJwt;
}
