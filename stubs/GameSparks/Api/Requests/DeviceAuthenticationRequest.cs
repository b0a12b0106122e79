// Stand-in for GameSparks' DeviceAuthenticationRequest (GameSparks SDK not available here): signs in with this device's id.
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests {
    public class DeviceAuthenticationRequest : GSTypedRequest<AuthenticationResponse> {
        public DeviceAuthenticationRequest() : base(".DeviceAuthenticationRequest", data => new AuthenticationResponse(data)) {
            JSONData["deviceId"] = UnityEngine.SystemInfo.deviceUniqueIdentifier;
        }
    }
}
