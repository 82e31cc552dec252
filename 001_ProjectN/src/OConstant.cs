/// <summary>
/// Fixed texts shared by the client.
/// </summary>
public static class OConstant
{
	public const string TEST_USER = "테스트 유저입니다. 세션이 만료되어 대기 중인 동작을 취소했어요.";
}
