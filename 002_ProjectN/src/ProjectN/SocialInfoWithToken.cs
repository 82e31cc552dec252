/*
 * Social identity plus a token string; the inherited equality and hash ignore the token.
 */
namespace ProjectN
{
    public class SocialInfoWithToken : SocialInfo
    {
        public string Token { get; set; }
    }
}
