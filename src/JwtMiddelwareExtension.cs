/*
 * Registers bearer-token authentication, making "Bearer" the default scheme for both
 * authenticating and challenging, and configures JWT validation from the supplied configuration.
 * Accepted tokens must carry the configured issuer and audience and be signed with a symmetric key
 * built from the configured secret.
 */
using ZALVATIA.Auth.Shared.Misc.Interfaces;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using System.Text;

namespace ZALVATIA.Auth.Extensions {
    public static class JwtMiddelwareExtension {
        public static IServiceCollection AddTokenAuthentication(this IServiceCollection services, IJwtConfiguration jwtConfig) {
            // ASCII encoding turns any non-ASCII character of the secret into a '?' byte.
            byte[] key = Encoding.ASCII.GetBytes(jwtConfig.Secret);
            services
                    .AddAuthentication(x => {
                        x.DefaultAuthenticateScheme = "Bearer";
                        x.DefaultChallengeScheme = "Bearer";
                    })
                    .AddJwtBearer(x => {
                        x.TokenValidationParameters = new TokenValidationParameters {
                            IssuerSigningKey = new SymmetricSecurityKey(key),
                            ValidateIssuer = true,
                            ValidateAudience = true,
                            ValidIssuer = jwtConfig.Issuer,
                            ValidAudience = jwtConfig.Audience,
                        };
                    });
            return services;
        }
    }
}
