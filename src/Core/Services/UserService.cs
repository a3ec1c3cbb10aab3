/*
 * Handles sign-in and the signed-in user's profile. Credentials are kept in the Windows credential
 * store under one fixed target. AutoLogin reads them back and calls Login, which authenticates
 * through the API client, and the client holds the authentication state. GetUser and
 * SwitchAirlineAsync fetch the user, build a pilot for the first or the chosen airline, and fill
 * it in through EnrichPilotAsync with a separate pilot request.
 */
using log4net;
using Meziantou.Framework.Win32;
using System;
using System.Linq;
using System.Threading.Tasks;
using IxlaZa.Core.Converters;
using IxlaZa.Core.Logging;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.Core.Services
{
    public class UserService(
        IApiClientV1 apiClientV1,
        IUserConverter userConverter,
        IAlertConverter alertConverter,
        IRankConverter rankConverter,
        IPilotConverter pilotConverter
    ) : IUserService
    {
        private static readonly ILog          Log = AppLogger.For<UserService>();
        private          IApiClientV1         _apiClientV1    = apiClientV1;
        private          IUserConverter       _userConverter  = userConverter;
        private          IAlertConverter      _alertConverter = alertConverter;
        private          IRankConverter       _rankConverter  = rankConverter;
        private          IPilotConverter      _pilotConverter = pilotConverter;

        /// <summary>
        /// Returns null unless a stored entry exists with both a user name and a password set.
        /// </summary>
        public (string Email, string Password)? GetCredentials()
        {
            Credential credential = CredentialManager.ReadCredential("Connect");

            if (credential?.UserName != null && credential.Password != null)
            {
                return (credential.UserName, credential.Password);
            }

            return null;
        }

        public void StoreCredentials(string email, string password)
        {
            // Writing with the same target replaces the earlier entry, so only one login is
            // stored; LocalMachine persistence keeps it across sessions on this computer.
            CredentialManager.WriteCredential(
                "Connect",
                email,
                password,
                CredentialPersistence.LocalMachine
            );
        }

        public void ClearCredentials()
        {
            // Checking first turns clearing with nothing stored into a no-op instead of a delete
            // on a missing entry.
            if (CredentialManager.ReadCredential("Connect") == null)
            {
                return;
            }

            CredentialManager.DeleteCredential("Connect");
        }

        public bool IsLoggedIn()
        {
            return _apiClientV1.IsAuthenticated;
        }

        /// <summary>
        /// Any failure from Authenticate propagates to the caller; only the server time from the
        /// response is used here.
        /// </summary>
        public async Task Login(string email, string password)
        {
            Log.Debug($"Logging in user {email}");
            AuthResponseDto data = await _apiClientV1.Authenticate(new AuthRequestDto { Email = email, Password = password });
            Log.Info($"Server time {data.ServerTime:O}");
        }

        public async Task AutoLogin()
        {
            Log.Debug("Trying auto login");
            (string email, string password)? credentials = GetCredentials();

            // With no stored credentials, no login is attempted.
            if (credentials == null) return;

            Log.Info($"Auto login for {credentials.Value.email}");
            await Login(credentials.Value.email, credentials.Value.password);
        }

        public void Logout()
        {
            _apiClientV1.ClearAuthentication();
        }

        public async Task<User?> GetUser()
        {
            Log.Debug("Fetching user information");

            // Returns null without a request when the client holds no authentication.
            if (!_apiClientV1.IsAuthenticated) return null;

            UserResponseDto response = await _apiClientV1.User(new UserRequestDto());
            User            user     = _userConverter.ConvertUser(response.User);
            // Only the first pilot is enriched; if the user has none, the user is returned as
            // converted.
            Pilot?          pilot    = user.Pilots.FirstOrDefault();

            if (pilot != null)
            {
                await EnrichPilotAsync(pilot);
            }

            return user;
        }

        public async Task<Pilot?> SwitchAirlineAsync(int airlineId)
        {
            Log.Debug($"Switching active airline to {airlineId}");
            await _apiClientV1.SwitchAirline(new SwitchAirlineRequestDto { AirlineId = airlineId });

            UserResponseDto response = await _apiClientV1.User(new UserRequestDto());
            UserDto         user     = response.User;
            // The airline is looked up in the refreshed user data; null comes back when it is
            // absent, after the switch request has already been sent.
            AirlineDto? airline  = user.Airlines.FirstOrDefault(a => a.Id == airlineId);

            if (airline == null) return null;

            // Trim drops the stray space when one part is empty, so first name X with an empty
            // last name gives "X".
            string fullName  = $"{user.FirstName} {user.LastName}".Trim();
            Pilot  pilot     = _pilotConverter.ConvertPilot(airline, fullName);
            await EnrichPilotAsync(pilot);

            return pilot;
        }

        /// <summary>
        /// Fills the pilot in place; any exception is logged and swallowed, so the pilot keeps
        /// whatever fields were set before the failure.
        /// </summary>
        private async Task EnrichPilotAsync(Pilot pilot)
        {
            try
            {
                PilotResponseDto pilotDetails = await _apiClientV1.Pilot(new PilotRequestDto { AirlineId = pilot.Airline.Id });
                // Prefers the pilot id, then the user name, and keeps the current value when both
                // are blank.
                pilot.Username    = !string.IsNullOrWhiteSpace(pilotDetails.PilotId) ? pilotDetails.PilotId :
                                    !string.IsNullOrWhiteSpace(pilotDetails.Username) ? pilotDetails.Username :
                                    pilot.Username;
                pilot.Alerts      = pilotDetails.Alerts.Select(_alertConverter.ConvertAlert).ToList();
                pilot.MemberSince = pilotDetails.MemberSince;
                // Ranks are replaced only when present, so a null rank keeps the existing one.
                if (pilotDetails.Rank != null) pilot.Rank                    = _rankConverter.ConvertRank(pilotDetails.Rank);
                if (pilotDetails.HonoraryRank != null) pilot.HonoraryRank    = _rankConverter.ConvertRank(pilotDetails.HonoraryRank);
                pilot.PirepCount  = pilotDetails.Stats.Pireps;
                pilot.TotalPoints = pilotDetails.Stats.TotalPoints;
                // Built from hours, minutes and seconds only; this constructor totals them, so
                // hours above 23 roll over into days.
                pilot.TotalTime   = new TimeSpan(pilotDetails.Stats.TimeFlown.Hours, pilotDetails.Stats.TimeFlown.Minutes, pilotDetails.Stats.TimeFlown.Seconds);
            }
            catch (Exception ex)
            {
                Log.Warn($"Could not fetch pilot profile for airline {pilot.Airline.Id}: {ex.Message}");
            }
        }
    }
}
