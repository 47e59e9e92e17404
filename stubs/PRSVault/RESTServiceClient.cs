// Stand-in for PRSVault's REST client: every request is answered in process by VaultServer,
// whatever host it names, and its handler is called on a later frame. Nothing leaves the machine.
using System;
using System.Net;

namespace PRSVault.RESTServiceClient
{
	public enum HTTPVerb
	{
		GET,
		POST
	}

	public class RESTServiceRequest
	{
		// host and port are not used: VaultServer answers whatever host is named
		public RESTServiceRequest(HTTPVerb verb, string host, int port, string path)
		{
			Verb = verb;
			Path = path;
		}

		internal HTTPVerb Verb { get; private set; }

		internal string Path { get; private set; }

		public string ContentType { get; set; }

		public Action<RESTServiceResult> RequestCompleteHandler { get; set; }

		internal string Token { get; private set; }

		internal string Body { get; private set; }

		public void AddAuthToken(AuthToken token)
		{
			Token = token == null ? null : token.GetCompleteToken();
		}

		public void SerializeJSONBody(object content)
		{
			Body = MiniJSON.Json.Serialize(content);
		}
	}

	public class RESTServiceResult
	{
		internal RESTServiceResult(HttpStatusCode status, string text, object state)
		{
			Result = status;
			Text = text;
			this.state = state;
		}

		public HttpStatusCode Result { get; private set; }

		public bool Successful
		{
			get { return (int)Result >= 200 && (int)Result < 300; }
		}

		// the server's message when the request failed
		public string Error
		{
			get { return Successful ? null : string.Format("{0} {1}: {2}", (int)Result, Result, Text); }
		}

		public object state { get; private set; }

		internal string Text { get; private set; }

		public object GetJSON()
		{
			return MiniJSON.Json.Deserialize(Text);
		}
	}

	public class RESTServiceClient
	{
		public static void MakeServiceRequest(RESTServiceRequest request, object state)
		{
			Send(request, state, request.RequestCompleteHandler);
		}

		// answers now (in order), delivers later
		internal static void Send(RESTServiceRequest request, object state, Action<RESTServiceResult> handler)
		{
			RESTServiceResult result = VaultServer.Handle(request, state);
			VaultPump.Later(() =>
			{
				if (handler != null)
				{
					handler(result);
				}
			});
		}
	}
}
