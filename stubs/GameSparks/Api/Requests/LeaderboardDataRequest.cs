// Stand-in for GameSparks' LeaderboardDataRequest (GameSparks SDK not available here): asks for the top entries of a leaderboard.
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests {
    public class LeaderboardDataRequest : GSTypedRequest<LeaderboardDataResponse> {
        public LeaderboardDataRequest() : base(".LeaderboardDataRequest", data => new LeaderboardDataResponse(data)) {
        }

        public LeaderboardDataRequest SetLeaderboardShortCode(string shortCode) {
            JSONData["leaderboardShortCode"] = shortCode;
            return this;
        }

        public LeaderboardDataRequest SetEntryCount(long entryCount) {
            JSONData["entryCount"] = entryCount;
            return this;
        }
    }
}
