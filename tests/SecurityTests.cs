/*
 * Tests that bearer tokens are accepted only when issued by the configured issuer and signed with
 * the configured key, and that GetZALVATIAIdentity returns each accepted token's sub and name, or
 * null for an unauthenticated request. Token builds the tokens, and Authenticate runs each one
 * through a fresh service provider before the asserts read the resulting user.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using Xunit;
using ZALVATIA.Auth.Extensions;
using ZALVATIA.Auth.Shared.Misc.Interfaces;

namespace ZALVATIA.Auth.Tests;

public class SecurityTests {
    private record JwtConfiguration(string Secret, string Issuer, string Audience) : IJwtConfiguration;

    /// <summary>
    /// HMAC-SHA256 keys must be at least 256 bits, so this ASCII string and the other key in the
    /// rejection test are both 32 bytes.
    /// </summary>
    private const string Secret = "0123456789abcdef0123456789abcdef";
    private static readonly JwtConfiguration Config = new(Secret, "issuer", "audience");

    /// <summary>
    /// The defaults give a token with the accepted issuer and key. Overriding issuer or secret
    /// gives a token that should be rejected, while Audience always matches.
    /// </summary>
    private static string Token(string sub, string name, string issuer = "issuer", string secret = Secret) =>
        new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor {
            Issuer = issuer,
            Audience = Config.Audience,
            Claims = new Dictionary<string, object> { ["sub"] = sub, ["name"] = name },
            SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.ASCII.GetBytes(secret)), SecurityAlgorithms.HmacSha256),
        });

    // Authenticates a request as the web app's middleware would, leaving the principal on the context.
    private static async Task<HttpContext> Authenticate(string? token) {
        var context = new DefaultHttpContext {
            RequestServices = new ServiceCollection().AddLogging().AddTokenAuthentication(Config).BuildServiceProvider(),
        };
        if (token is not null) {
            context.Request.Headers.Authorization = "Bearer " + token;
        }
        // With no scheme named, AuthenticateAsync uses the default authentication scheme
        // registered in RequestServices.
        var result = await context.AuthenticateAsync();
        // On failure, or when no header is sent, User stays the empty principal that
        // DefaultHttpContext starts with. Its identity is unauthenticated, so the asserts can read
        // User.Identity in every case.
        if (result.Succeeded) {
            context.User = result.Principal;
        }
        return context;
    }

    [Fact]
    public async Task AddTokenAuthentication_AcceptsOnlyTokensOfTheConfiguredIssuerAndKey() {
        Assert.True((await Authenticate(Token("1", "Ann"))).User.Identity!.IsAuthenticated);
        Assert.False((await Authenticate(Token("1", "Ann", issuer: "other"))).User.Identity!.IsAuthenticated);
        Assert.False((await Authenticate(Token("1", "Ann", secret: "another-key-of-32-characters-abc"))).User.Identity!.IsAuthenticated);
    }

    [Fact]
    public async Task GetZALVATIAIdentity_GivesEachTokensOwnIdentityOrNull() {
        foreach (var (id, name) in new[] { ("1", "Ann"), ("2", "Bob") }) {
            var context = await Authenticate(Token(id, name));
            // HttpContextAccessor keeps its context in an AsyncLocal, so it is set after the await.
            var identity = new HttpContextAccessor { HttpContext = context }.GetZALVATIAIdentity();
            Assert.Equal((id, name), (identity!.Id, identity.Name));
        }
        var anonymous = await Authenticate(null);
        Assert.Null(new HttpContextAccessor { HttpContext = anonymous }.GetZALVATIAIdentity());
    }
}
