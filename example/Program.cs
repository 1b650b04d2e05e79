/*
 * Builds a web host that serves the controller from BlazorParameterController's assembly and uses
 * cookie authentication. A single EntityStore instance is shared by every request, so data lives
 * in memory only while the process runs. A /login endpoint signs in any given name. Country is a
 * sample entity type the store can hold.
 */
using BlazorParameter.AspNet;
using BlazorParameter.AspNet.Extents;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Nabu.Data;
using Nabu.Data.Models;
using System.Security.Claims;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllers().AddApplicationPart(typeof(BlazorParameterController).Assembly);
builder.Services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme).AddCookie();
builder.Services.AddSingleton<EntityStore>();
builder.Services.RegisterBlazorParameterBackService();

var app = builder.Build();
// Authentication must run before authorization so the user is known when access is checked, and
// both must come before the controllers are mapped.
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();

// Stands in for a sign-in service: signs the given name in with the cookie.
app.MapGet("/login", (string name) => Results.SignIn(new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.Name, name)], "login"))));
app.Run();

public class Country : IEntity
{
    public string Id { get; set; }

    public string Name { get; set; }
}
