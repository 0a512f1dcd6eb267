namespace ZALVATIA.Auth.Shared.Models.Interfaces;

/// <summary>
/// The identity as read from a JWT.
/// </summary>
public interface IAuthIdentityJwt : IAuthIdentity {
}
