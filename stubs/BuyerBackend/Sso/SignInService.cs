// Stand-in for the buyer backend's sign-in service: OpenID discovery, key set, password grant, user info, and the JWT checks the other routes use.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using BuyerBackend.Api;
using BuyerBackend.State;

namespace BuyerBackend.Sso;

public class SignInService
{
    private readonly RSA _key = RSA.Create(2048);
    private readonly string _keyId = Guid.NewGuid().ToString("N");
    private readonly BackendConfig _config;
    private readonly BackendState _state;

    public SignInService(BackendConfig config, BackendState state)
    {
        _config = config;
        _state = state;
    }

    public void Map(WebApplication app)
    {
        var sso = _config.SsoBase;
        var group = app.MapGroup(BackendConfig.PathOf(sso)).RequireHost(BackendConfig.HostsOf(sso));
        group.MapGet("/.well-known/openid-configuration", () => Http.Json(new Dictionary<string, object>
        {
            ["issuer"] = sso,
            ["jwks_uri"] = $"{sso}/.well-known/jwks",
            ["token_endpoint"] = $"{sso}/connect/token",
            ["userinfo_endpoint"] = $"{sso}/connect/userinfo",
            ["grant_types_supported"] = new[] { "password" },
            ["response_types_supported"] = new[] { "token" },
            ["subject_types_supported"] = new[] { "public" },
            ["id_token_signing_alg_values_supported"] = new[] { "RS256" },
            ["scopes_supported"] = new[] { "openid", "profile", "email", "roles", "bcaapi" },
            ["token_endpoint_auth_methods_supported"] = new[] { "client_secret_basic", "client_secret_post" },
        }));
        group.MapGet("/.well-known/jwks", () =>
        {
            var parameters = _key.ExportParameters(false);
            return Http.Json(new { keys = new[] { new { kty = "RSA", use = "sig", alg = "RS256", kid = _keyId, n = Base64Url(parameters.Modulus!), e = Base64Url(parameters.Exponent!) } } });
        });
        group.MapPost("/connect/token", (Delegate)Token);
        group.MapMethods("/connect/userinfo", ["GET", "POST"], (HttpContext context) =>
            Authenticate(context) is { } user ? Http.Json(Claims(user)) : Http.Error(401, "invalid_token"));
    }

    private async Task<IResult> Token(HttpContext context)
    {
        var form = context.Request.HasFormContentType ? await context.Request.ReadFormAsync() : null;
        string? clientId = form?["client_id"], clientSecret = form?["client_secret"];
        var header = context.Request.Headers.Authorization.ToString();
        if (header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
        {
            var pair = Encoding.UTF8.GetString(Convert.FromBase64String(header[6..].Trim())).Split(':', 2);
            clientId = Uri.UnescapeDataString(pair[0].Replace('+', ' '));
            clientSecret = pair.Length > 1 ? Uri.UnescapeDataString(pair[1].Replace('+', ' ')) : null;
        }
        if (clientId != _config.ClientId || clientSecret != _config.ClientSecret)
        {
            return Http.Error(401, "invalid_client");
        }
        if (form?["grant_type"].ToString() != "password")
        {
            return Http.Error(400, "unsupported_grant_type");
        }
        User? user;
        lock (_state.Sync)
        {
            user = _state.Users.FirstOrDefault(u => string.Equals(u.Email, form["username"], StringComparison.OrdinalIgnoreCase) && u.Password == form["password"]);
        }
        if (user == null)
        {
            return Http.Error(400, "invalid_grant");
        }
        return Http.Json(new Dictionary<string, object>
        {
            ["access_token"] = Issue(user),
            ["token_type"] = "Bearer",
            ["expires_in"] = _state.Options.TokenLifetimeSeconds,
            ["scope"] = form["scope"].ToString(),
        });
    }

    /// <summary>The claims Core reads: user and company name, sub, CAS account, e-mail, roles and the auction-view claim.</summary>
    private static Dictionary<string, object> Claims(User user) => new()
    {
        ["sub"] = user.Id,
        ["user_name"] = user.Name,
        ["company_name"] = user.Company,
        ["sourceaccount_id"] = user.CasNumber,
        ["email"] = user.Email,
        ["name"] = user.Name,
        ["role"] = user.Roles,
        ["peep_user"] = "true",
        ["peep_analyticsid"] = $"an-{user.Id[..8]}",
        ["user_type"] = user.UserType,
    };

    public string Issue(User user)
    {
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var payload = Claims(user);
        payload["iss"] = _config.SsoBase;
        payload["aud"] = "bcaapi";
        payload["client_id"] = _config.ClientId;
        payload["iat"] = now;
        payload["nbf"] = now;
        payload["exp"] = now + _state.Options.TokenLifetimeSeconds;
        payload["jti"] = Guid.NewGuid().ToString("N");
        var head = Base64Url(JsonSerializer.SerializeToUtf8Bytes(new { alg = "RS256", typ = "JWT", kid = _keyId }));
        var body = Base64Url(JsonSerializer.SerializeToUtf8Bytes(payload));
        var signature = _key.SignData(Encoding.ASCII.GetBytes($"{head}.{body}"), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        return $"{head}.{body}.{Base64Url(signature)}";
    }

    /// <summary>The user of a valid, unexpired token sent as "Bearer &lt;jwt&gt;" or, as the bidder socket does, the bare token.</summary>
    public User? Authenticate(HttpContext context)
    {
        var header = context.Request.Headers.Authorization.ToString().Trim();
        var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..].Trim() : header;
        var parts = token.Split('.');
        if (parts.Length != 3)
        {
            return null;
        }
        try
        {
            if (!_key.VerifyData(Encoding.ASCII.GetBytes($"{parts[0]}.{parts[1]}"), FromBase64Url(parts[2]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
            {
                return null;
            }
            var payload = JsonNode.Parse(FromBase64Url(parts[1]))!;
            // A token runs out once its age reaches the lifetime set now: lowering the lifetime expires the tokens issued before.
            if (payload["iat"]!.GetValue<long>() + _state.Options.TokenLifetimeSeconds <= DateTimeOffset.UtcNow.ToUnixTimeSeconds())
            {
                return null;
            }
            var subject = payload["sub"]!.GetValue<string>();
            lock (_state.Sync)
            {
                return _state.Users.FirstOrDefault(user => user.Id == subject);
            }
        }
        catch (Exception e) when (e is FormatException or JsonException or InvalidOperationException or NullReferenceException)
        {
            return null;
        }
    }

    private static string Base64Url(byte[] bytes) => Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    private static byte[] FromBase64Url(string text)
    {
        var padded = text.Replace('-', '+').Replace('_', '/');
        return Convert.FromBase64String(padded.PadRight(padded.Length + (4 - padded.Length % 4) % 4, '='));
    }
}
