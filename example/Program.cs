using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using ZALVATIA.Auth.Extensions;
using ZALVATIA.Auth.Shared.Misc.Interfaces;

// An example web app that uses the library: it hands in its Jwt settings and asks who called.
var builder = WebApplication.CreateBuilder(args);
var jwtConfig = builder.Configuration.GetSection("Jwt").Get<JwtConfiguration>()!;
builder.Services.AddHttpContextAccessor();
builder.Services.AddAuthorization();
builder.Services.AddTokenAuthentication(jwtConfig);

var app = builder.Build();
app.UseAuthentication();
app.UseAuthorization();
app.MapGet("/identity", (IHttpContextAccessor accessor) => accessor.GetZALVATIAIdentity()).RequireAuthorization();
app.Run();

record JwtConfiguration(string Secret, string Issuer, string Audience) : IJwtConfiguration;
