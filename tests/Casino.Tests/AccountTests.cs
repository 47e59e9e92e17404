using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Casino.Tests
{
	/// <summary>
	/// Logins, the Facebook data, rate us, support and more games (issue 11).
	/// </summary>
	public class AccountTests : StoreTestBase
	{
		const string VP = "VideoPoker/UI/";
		const string RateUs = VP + "RateUs/";

		static string Token
		{
			get { return AuthTokenManager.instance.GetAuthToken() == null ? null : AuthTokenManager.instance.GetAuthToken().GetCompleteToken(); }
		}

		[Fact]
		public void GuestLoginRefusedTokenFacebookAndLogout()
		{
			ToLobby();
			// the first start made a guest account
			Assert.Equal(LOGIN_TYPE.DEFAULT_LOGIN, PersistentDataManager.LoginPreference);
			string guest = Token;
			Assert.NotNull(guest);
			long chips = PersistentDataManager.GetChips();

			// the profile: nobody on Facebook, so the default picture and name, no friends
			Player.Click(Hud + "ProfileButton");
			Player.Frames(2);
			Assert.Equal("John Doe", Host.Game.Find(PO + "ProfileDialog/ProfileName/Name").GetComponent<tk2dTextMesh>().text);
			Assert.Equal("profile_default", Host.Game.Find(PO + "ProfileDialog/ProfileImage").GetComponent<tk2dSprite>().CurrentSprite.name);
			Assert.Equal(0, FacebookManager.FriendCount);
			// linking Facebook ends cancelled: still the guest account
			Player.Click(PO + "ProfileDialog/FacebookButton");
			Player.Frames(10);
			Assert.Equal(LOGIN_TYPE.DEFAULT_LOGIN, PersistentDataManager.LoginPreference);
			Assert.NotNull(Token);
			Assert.Equal(0, FacebookManager.FriendCount);
			guest = Token;

			// the server forgets the token: the next request (the blob save) answers 401, the game
			// logs out and in again
			PRSVault.VaultServer.RevokeAllTokens();
			PersistentDataManager.ModifyChipCount(1);
			Player.FramesUntil(() => Token != null && Token != guest, "a new token after the 401", 1200);
			// signed in again to the same account: its chips kept
			Assert.Equal(chips + 1, PersistentDataManager.GetChips());

			// logging out shows the login dialog; the guest is signed in again
			Player.Click(PO + "ProfileDialog/LogoutButton");
			Player.Click(PO + "LogoutDialog/LogoutButton");
			Assert.True(Player.Visible(PO + "LoginDialog"));
			Assert.False(Player.Visible(PO + "ProfileDialog"));
			string before = Token;
			Assert.Null(before);
			Player.Frames(10);
			Assert.NotNull(Token);
			Player.Click(PO + "LoginDialog/FacebookButton");
			Player.Frames(10);
			Assert.False(Player.Visible(PO + "LoginDialog"));
			Assert.Equal(LOGIN_TYPE.DEFAULT_LOGIN, PersistentDataManager.LoginPreference);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void TheServersCertificateIsTrustedOnlyWithoutPolicyErrors()
		{
			ServicePointManager.ServerCertificateValidationCallback = null;
			Assert.NotNull(AuthTokenManager.instance);
			RemoteCertificateValidationCallback check = ServicePointManager.ServerCertificateValidationCallback;
			object request = WebRequest.Create("https://studiobalance.production.example/v1/chips");
			using RSA key = RSA.Create(2048);
			using X509Certificate2 certificate = new CertificateRequest("CN=studiobalance.production.example", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
				.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(30));
			using X509Chain built = new X509Chain();
			built.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
			Assert.False(built.Build(certificate));

			Assert.True(check(request, certificate, new X509Chain(), SslPolicyErrors.None));
			// a self-signed (untrusted) chain, and a good chain for another host name
			Assert.False(check(request, certificate, built, SslPolicyErrors.RemoteCertificateChainErrors));
			Assert.False(check(request, certificate, new X509Chain(), SslPolicyErrors.RemoteCertificateNameMismatch));
		}

		void ToVideoPoker()
		{
			SceneManager.LoadScene("VideoPoker");
			Player.Frames(60);
		}

		[Fact]
		public void RateUsOpensAtItsTriggerAndDontAskHolds()
		{
			Environment.SetEnvironmentVariable("CASINO_SEED", "11");
			Player.FirstPlay();
			// the first launch is the date that the never-again period counts from
			Assert.Equal(DateTime.Today, DateTime.Parse(PlayerPrefs.GetString("RateUsData :: firstLaunchDate")));
			// a player who started 40 days ago, on the fifth launch
			PlayerPrefs.SetString("RateUsData :: firstLaunchDate", DateTime.Today.AddDays(-40).ToString());
			PlayerPrefs.SetInt("RateUsData :: launchTimes", 4);
			PlayerPrefs.Save();
			Player.NewStart();
			Player.FramesUntil(() => Player.InLobby, "the lobby");
			Listen();
			ToVideoPoker();
			Assert.False(Player.Visible(RateUs.TrimEnd('/')));
			Player.Click(VP + "MainMenu/SettingsButton");
			Assert.True(Player.Visible(RateUs.TrimEnd('/')));
			Assert.True(Player.Visible(RateUs + "DontAskButton"));
			Player.Click(RateUs + "Stars/Star2");
			Assert.True(Player.Visible(RateUs + "Stars/Star2/Lit"));
			Assert.False(Player.Visible(RateUs + "Stars/Star3/Lit"));
			Player.Click(RateUs + "SubmitButton");
			Assert.True(Player.Visible(RateUs + "Feedback"));
			Player.Click(RateUs + "Feedback/SendButton");
			Assert.Contains("OpenURL: mailto:" + Host.StorePrefabs.SupportEmail, log.ToString());
			Player.Click(RateUs + "DontAskButton");
			Assert.False(Player.Visible(RateUs.TrimEnd('/')));
			// nor on a pause later in the same session
			Player.Click(VP + "MainMenu/SettingsButton");
			Assert.False(Player.Visible(RateUs.TrimEnd('/')));

			// the next start does not ask again
			Player.NewStart();
			Player.FramesUntil(() => Player.InLobby, "the lobby");
			ToVideoPoker();
			Player.Click(VP + "MainMenu/SettingsButton");
			Assert.False(Player.Visible(RateUs.TrimEnd('/')));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void SupportAndMoreGames()
		{
			ToLobby();
			Player.Click(Hud + "SettingsButton");
			Player.Click(PO + "SettingsDialog/SupportButton");
			Assert.Contains("OpenURL: mailto:" + Host.StorePrefabs.SupportEmail, log.ToString());
			ToVideoPoker();
			Player.Send("VideoPoker/UI", "HUD_MoreGamesButton");
			Player.Frames(2);
			// the config's list (version 2) replaces the bundled one
			string list = VP + "MoreGames/Scroll/List/";
			Assert.Equal("Solitaire", Player.Text(list + "Template(Clone)[0]/Name"));
			Assert.Equal("Mahjong", Player.Text(list + "Template(Clone)[1]/Name"));
			Player.Click(list + "Template(Clone)[1]");
			Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.wildtangent.mahjong&referrer=utm_source%3Dcasino%26utm_medium%3Dmoregames", log.ToString());
			// each row a row's height (200) below the one before
			Assert.Equal(-200f, Host.Game.Find(list + "Template(Clone)[1]").GetComponent<RectTransform>().anchoredPosition.y - Host.Game.Find(list + "Template(Clone)[0]").GetComponent<RectTransform>().anchoredPosition.y);
			// a config error loads the bundled list instead: its one game, not added to the rows shown
			Host.Game.Find(VP + "MoreGames").GetComponent<MoreGamesController>().LoadData(null);
			Player.Frames(1);
			Assert.Equal(1, Host.Game.Find(list.TrimEnd('/')).transform.childCount);
			Assert.Equal("Solitaire", Player.Text(list + "Template(Clone)/Name"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void AFriendsPictureShowsOnTheDailySpin()
		{
			Environment.SetEnvironmentVariable("CASINO_SEED", "11");
			Player.FirstPlay();
			Player.DailySpinDue();
			Player.NewStart();
			Player.FramesUntil(() => Player.Visible(Player.TapToSpin), "the daily spin");
			// a friend and the picture, as Facebook's friend list and the picture's download bring them
			FacebookFriend friend = new FacebookFriend(null);
			friend.Picture = new Texture2D(50, 50, TextureFormat.DXT1, false);
			BigSpinDataModel.GetFriendPicMediatorForIndex(0).FriendData = friend;
			Player.Frames(2);
			Assert.True(Player.Visible("BigSpin(Clone)/Wheel/Friends/ProfileAnimationContainer_0/facebookFrame/ProfileImage"));
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
