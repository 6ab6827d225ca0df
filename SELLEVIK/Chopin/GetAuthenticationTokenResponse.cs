/*
 * Response on top of ResponseBase that holds a single temporary token string.
 */
using Valvador.MessagePack;
namespace SELLEVIK.Chopin
{
public class GetAuthenticationTokenResponse : ResponseBase
{
	public string temporaryToken;

}

}
