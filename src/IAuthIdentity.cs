namespace ZALVATIA.Auth.Shared.Models.Interfaces;

/// <summary>
/// Who a token is for: Id is its "sub" claim, Name its "name" claim.
/// </summary>
public interface IAuthIdentity {
    string Id { get; }
    string Name { get; }
}
