// The game server's stand-in (PRSVault's far side, answered in process): guest accounts by device
// with auth tokens, balances by key ("v1/<key>": GET, POST {"delta"}), blobs by id ("blob/<id>") and
// profiles. State is kept in prsvault.json in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.Json;
using PRSVault.RESTServiceClient;
using UnityEngine;

namespace PRSVault
{
	public static class VaultServer
	{
		const string FileName = "prsvault.json";

		sealed class Account
		{
			public string DeviceId { get; set; }
			public Dictionary<string, string> Profile { get; set; } = new Dictionary<string, string>();
			public Dictionary<string, long> Balances { get; set; } = new Dictionary<string, long>();
			public Dictionary<string, JsonElement> Blobs { get; set; } = new Dictionary<string, JsonElement>();
		}

		sealed class Data
		{
			public long NextAccountId { get; set; } = 1;
			public Dictionary<string, Account> Accounts { get; set; } = new Dictionary<string, Account>();
			// token -> account id
			public Dictionary<string, string> Tokens { get; set; } = new Dictionary<string, string>();
		}

		static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { WriteIndented = true, PropertyNamingPolicy = JsonNamingPolicy.CamelCase };
		static readonly object s_lock = new object();
		static Data s_data;

		static VaultServer()
		{
			Engine.Resetting += () =>
			{
				lock (s_lock)
				{
					s_data = null;
				}
			};
		}

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, FileName); }
		}

		// Test-only: the server forgets every token it issued, so the next request answers 401.
		public static void RevokeAllTokens()
		{
			lock (s_lock)
			{
				Load().Tokens.Clear();
				Save();
			}
		}

		internal static RESTServiceResult Handle(RESTServiceRequest request, object state)
		{
			string path = (request.Path ?? string.Empty).Trim('/');
			HttpStatusCode status;
			string body;
			lock (s_lock)
			{
				try
				{
					status = Route(request.Verb, path, request.Token, request.Body, out body);
				}
				catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
				{
					status = HttpStatusCode.BadRequest;
					body = Message(e.Message);
				}
			}
			return new RESTServiceResult(status, body, state);
		}

		static HttpStatusCode Route(HTTPVerb verb, string path, string token, string requestBody, out string body)
		{
			Data data = Load();
			body = null;
			if (verb == HTTPVerb.POST && path == "auth/guest")
			{
				return GuestLogin(data, Parse(requestBody).GetProperty("deviceId").GetString(), out body);
			}
			if (verb == HTTPVerb.POST && path == "auth/facebook")
			{
				body = Message("Facebook sign-in is not available");
				return HttpStatusCode.Unauthorized;
			}
			string accountId;
			if (token == null || !data.Tokens.TryGetValue(token, out accountId) || !data.Accounts.ContainsKey(accountId))
			{
				body = Message("Unknown auth token");
				return HttpStatusCode.Unauthorized;
			}
			Account account = data.Accounts[accountId];
			if (verb == HTTPVerb.POST && path == "profile")
			{
				return UpdateProfile(account, token, Parse(requestBody), out body);
			}
			if (path.StartsWith("v1/") && path.Length > 3)
			{
				string key = path.Substring(3);
				long balance;
				account.Balances.TryGetValue(key, out balance);
				if (verb == HTTPVerb.POST)
				{
					balance += Parse(requestBody).GetProperty("delta").GetInt64();
					account.Balances[key] = balance;
					Save();
				}
				body = balance.ToString();
				return HttpStatusCode.OK;
			}
			if (path.StartsWith("blob/") && path.Length > 5)
			{
				string id = path.Substring(5);
				if (verb == HTTPVerb.POST)
				{
					JsonElement blob = Parse(requestBody);
					if (blob.ValueKind != JsonValueKind.Object)
					{
						throw new FormatException("A blob is a JSON object");
					}
					account.Blobs[id] = blob;
					Save();
					body = "{}";
					return HttpStatusCode.OK;
				}
				JsonElement stored;
				if (!account.Blobs.TryGetValue(id, out stored))
				{
					body = Message("No blob " + id);
					return HttpStatusCode.NotFound;
				}
				body = stored.GetRawText();
				return HttpStatusCode.OK;
			}
			body = Message("No such resource: " + path);
			return HttpStatusCode.NotFound;
		}

		// the device's account, made on its first login
		static HttpStatusCode GuestLogin(Data data, string deviceId, out string body)
		{
			string accountId = null;
			foreach (KeyValuePair<string, Account> entry in data.Accounts)
			{
				if (entry.Value.DeviceId == deviceId)
				{
					accountId = entry.Key;
				}
			}
			bool newUser = accountId == null;
			if (newUser)
			{
				accountId = (data.NextAccountId++).ToString();
				Account account = new Account { DeviceId = deviceId };
				account.Profile["username"] = "guest_" + accountId;
				data.Accounts[accountId] = account;
			}
			string token = "prs-" + Guid.NewGuid().ToString("N");
			data.Tokens[token] = accountId;
			Save();
			body = LoginAnswer(token, newUser, data.Accounts[accountId]);
			return HttpStatusCode.OK;
		}

		// Facebook credentials cannot be checked here, so a Facebook link is refused
		static HttpStatusCode UpdateProfile(Account account, string token, JsonElement update, out string body)
		{
			if (update.TryGetProperty("facebookAuth", out _))
			{
				body = Message("Facebook sign-in is not available");
				return HttpStatusCode.Forbidden;
			}
			foreach (JsonProperty field in update.EnumerateObject())
			{
				account.Profile[field.Name] = field.Value.ToString();
			}
			Save();
			body = LoginAnswer(token, false, account);
			return HttpStatusCode.OK;
		}

		static string LoginAnswer(string token, bool newUser, Account account)
		{
			return JsonSerializer.Serialize(new Dictionary<string, object> { { "token", token }, { "newUser", newUser }, { "profile", account.Profile } });
		}

		static string Message(string error)
		{
			return JsonSerializer.Serialize(new Dictionary<string, string> { { "error", error } });
		}

		static JsonElement Parse(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json ?? string.Empty))
			{
				return doc.RootElement.Clone();
			}
		}

		// loaded on first use after a reset
		static Data Load()
		{
			if (s_data == null)
			{
				s_data = new Data();
				if (File.Exists(FilePath))
				{
					try
					{
						s_data = JsonSerializer.Deserialize<Data>(File.ReadAllText(FilePath), s_options) ?? new Data();
					}
					catch (JsonException e)
					{
						Debug.LogErrorFormat("VaultServer: {0} is unreadable, starting empty: {1}", FilePath, e.Message);
					}
				}
			}
			return s_data;
		}

		static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(s_data, s_options));
		}
	}
}
