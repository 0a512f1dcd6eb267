/*
 * Declares how a token string becomes an identity read from it.
 */
using ZALVATIA.Auth.Shared.Models.Interfaces;

namespace ZALVATIA.Auth.Shared.Services.Interfaces;

public interface IAuthJwtService {
    IAuthIdentityJwt GetIdentityJwt(string token);
}
