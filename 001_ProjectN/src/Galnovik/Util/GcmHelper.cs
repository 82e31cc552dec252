namespace Galnovik.Util.Gcm
{
	/// <summary>
	/// Push registration (GCM). Init registers the device with the sender id; the registration id
	/// goes to the server in the login request, which maps it to the account's push token.
	/// </summary>
	public static class GcmHelper
	{
		static string registrationId = string.Empty;

		public static void Init(string senderId)
		{
			registrationId = GcmService.Register(senderId);
		}

		public static string GetRegistrationId()
		{
			return registrationId;
		}
	}
}
