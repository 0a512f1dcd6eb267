namespace ZALVATIA.Auth.Shared.Misc.Interfaces;

/// <summary>
/// The settings that AddTokenAuthentication checks bearer tokens against; the web app hands them in.
/// </summary>
public interface IJwtConfiguration {
    string Secret { get; }
    string Issuer { get; }
    string Audience { get; }
}
