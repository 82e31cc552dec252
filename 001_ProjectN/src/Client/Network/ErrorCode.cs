namespace ProjectN.Client.Network
{
	/// <summary>
	/// Outcome of a queued request (login, unregister), handed to its callback by NetworkBehaviour.
	/// </summary>
	public enum ErrorCode
	{
		Success,
		Timeout,
		ServerError,
	}
}
