/// <summary>
/// The client's view of the running session's release and test flags. Nothing in this build marks
/// a login as a test login, so LoginState stays null and the test-user popup is not shown.
/// </summary>
public class OLOD
{
	public class LoginStateInfo
	{
		public bool IsRelease;
		public bool IsTestlevel;
		public bool IsTestUser;
	}

	public class SessionInfo
	{
		public LoginStateInfo LoginState;
	}

	public static readonly OLOD Instance = new OLOD();

	public SessionInfo Session = new SessionInfo();
}
