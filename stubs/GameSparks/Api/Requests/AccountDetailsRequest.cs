// Stand-in for GameSparks' AccountDetailsRequest (GameSparks SDK not available here): asks for the signed-in player's account.
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests {
    public class AccountDetailsRequest : GSTypedRequest<AccountDetailsResponse> {
        public AccountDetailsRequest() : base(".AccountDetailsRequest", data => new AccountDetailsResponse(data)) {
        }
    }
}
