/// <summary>
/// How the player signs in; saved as an int, where 0 (a missing key) is no preference.
/// </summary>
public enum LOGIN_TYPE
{
	NO_PREFERENCE,
	DEFAULT_LOGIN,
	FACEBOOK_LOGIN,
	UNDEFINED,
}
