/*
 * Activates the license for this installation. It reuses a stored activation when it is still
 * acceptable. Otherwise it checks the license key locally and with the license service, asks the
 * service for an activation key, checks that the key matches this machine's hash, and stores it.
 * RunAsync is the usual entry point, while ManualActivationAsync, RequestTrialAsync and Reset are
 * other routes that each report their outcome through State, which raises ActivationStateChanged.
 * The license key, user mail and activation key are kept in the registry service, and the
 * installation info is collected once and cached. After an activation, a one-shot timer may
 * re-check state at the next validation time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.Licensing.Client
{
    public class ActivationFlow : IActivationFlow
    {
        /// <summary>
        /// Activate throws UpgradeNeededException for any activation whose Version is above this
        /// value, so a version 3 activation is rejected while versions 1 and 2 pass.
        /// </summary>
        public const int SUPPORTED_LICENSE_VERSION = 2;

        /// <summary>
        /// Cleared at the start of every GetActivationState and set from the response only when an
        /// online activation succeeds, so it is false whenever a stored activation was reused.
        /// </summary>
        public bool IsTaxInfoNeeded { get; set; }

        public ActivationFlow(Version welriTiaVersion, ILicenseService licenseService, ILicenseRegistryService licenseRegistryService)
        {
            this.licenseService = licenseService;
            this.licenseRegistryService = licenseRegistryService;
            this.welriTiaVersion = welriTiaVersion;
        }

        private readonly Version welriTiaVersion;
        private readonly ILicenseService licenseService;
        private readonly ILicenseRegistryService licenseRegistryService;
        private ActivationState _activationState;
        /// <summary>
        /// SetupReactivationTimer sets this for Consultancy licenses. While it is true,
        /// IsReactivationRequired returns true, so the next GetActivationState ignores the stored
        /// activation and activates online again.
        /// </summary>
        private bool seatReservationFlag;

        /// <summary>
        /// Holds the one-shot timer created by SetupReactivationTimer, which keeps it reachable
        /// until it fires.
        /// </summary>
        private Timer reactivateTimer;

        private const string ActivationKeyInvalid = "ActivationKey not valid for this installation.";
        public const string UpgradeNeededMessage = "The issued license is incompatible with this version of WelriTia. Please download and install a newer version of the product.";

        public ActivationState State
        {
            get
            {
                return _activationState;
            }
            set
            {
                // Assigning the current value returns here, so ActivationStateChanged fires only
                // on a real change.
                if (value == _activationState) return;
                _activationState = value;
                // Exceptions thrown by handlers are swallowed, so a failing subscriber cannot
                // interrupt the flow that changed the state.
                try
                {
                    ActivationStateChanged?.Invoke(this, new EventArgs());
                }
                catch (Exception) { }
            }
        }

        public event EventHandler ActivationStateChanged;
        /// <summary>
        /// Raised by SilentCheckInAsync when a check-in response carries a Config.
        /// </summary>
        public event EventHandler<CheckInConfigEventArgs> CheckInConfigAvailable;

        /// <summary>
        /// Filled by the first GetInstallationInfoAsync call and reused afterwards.
        /// </summary>
        private InstallationInfo _installationInfo;

        /// <summary>
        /// In-memory copies that the LicenseKey and UserMail getters load lazily from the registry
        /// service.
        /// </summary>
        private string _licenseKey;
        private string _userMail;

        /// <summary>
        /// Clears the stored activation, user, license key, ActivationInfo and CurrentValidation,
        /// and sets NotChecked before the service call. The installation key can still be built
        /// afterwards because it comes from the cached or recollected machine data, not from the
        /// values cleared here.
        /// </summary>
        public async Task Reset()
        {
            _licenseKey = null;
            licenseRegistryService.Activation = null;
            licenseRegistryService.User = null;
            licenseRegistryService.LicenseKey = null;
            ActivationInfo = null;
            CurrentValidation = null;
            State = ActivationState.NotChecked;

            await licenseService.Deactivate(await GetInstallationKeyAsync()).ConfigureAwait(false);
        }

        /// <summary>
        /// Any LicensingException is kept in LastError and mapped to a state:
        /// UpgradeNeededException becomes UpgradeNeeded and every other LicensingException becomes
        /// ManualActivationRequired.
        /// </summary>
        public async Task<ActivationState> RunAsync()
        {
            var state = ActivationState.NotChecked;
            try
            {
                if (_activationState != ActivationState.Activated)
                {
                    state = await GetActivationState().ConfigureAwait(false);
                }

                if (state == ActivationState.Activated)
                {
                    // The check-in is started without being awaited, so RunAsync returns without
                    // waiting for the server. Its errors are swallowed inside SilentCheckInAsync.
                    SilentCheckInAsync().ConfigureAwait(false);
                }
            }
            catch (LicensingException ex)
            {
                LastError = ex;

                if (ex is UpgradeNeededException)
                {
                    state = ActivationState.UpgradeNeeded;
                }
                else
                {
                    state = ActivationState.ManualActivationRequired;
                }
            }

            // Only Activated and SeatReservationExpired keep ActivationInfo. Every other outcome
            // clears it, so activation details never sit beside a failed state.
            switch (state)
            {
                case ActivationState.Activated:
                case ActivationState.SeatReservationExpired:
                    break;
                default:
                    ActivationInfo = null;
                    break;
            }

            State = state;
            return state;
        }

        public LicensingException LastError { get; private set; }

        /// <summary>
        /// Decides whether the stored activation must be replaced. This happens when the
        /// consultancy flag is set, when no activation is stored, when the recorded version differs
        /// from the running one, when NextValidation or Expiry has passed, or when the type is
        /// Null. A null NextValidation makes the lifted comparison false, so it never forces
        /// reactivation by itself. Example: a NextValidation of yesterday returns true, and
        /// GetActivationState goes online.
        /// </summary>
        bool IsReactivationRequired(ActivationInfo activationInfo)
        {
            if (seatReservationFlag) return true;
            if (activationInfo == null) return true;
            if (activationInfo.WelriTiaVersion != welriTiaVersion) return true;
            if (Dating.Now > activationInfo.NextValidation) return true;
            if (activationInfo.Expiry.HasValue && Dating.Now > activationInfo.Expiry.Value) return true;
            if (activationInfo.Type == LicenseType.Null) return true;
            return false;
        }

        public async Task<string> GetManualActivationUrlAsync()
        {
            var installKey = await GetInstallationKeyAsync().ConfigureAwait(false);
            return LicenseService.GetActivateLicenseUrl(LicenseKey, installKey, UserMail);
        }
        /// <summary>
        /// Every exception, not only a LicensingException, ends in ManualActivationRequired.
        /// LastError becomes null when the exception is not a LicensingException, because of the as
        /// cast. A success schedules the re-validation timer.
        /// </summary>
        public async Task ManualActivationAsync(string activationKey)
        {
            var state = ActivationState.NotChecked;
            try
            {
                state = await Activate(activationKey).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LastError = ex as LicensingException;
                state = ActivationState.ManualActivationRequired;
            }

            switch (state)
            {
                case ActivationState.Activated:
                case ActivationState.SeatReservationExpired:
                    SetupReactivationTimer();
                    break;
                default:
                    ActivationInfo = null;
                    break;
            }

            State = state;
        }

        public DateTime? CurrentValidation { get; private set; }

        /// <summary>
        /// Decodes the key and checks it in this order: a missing activation, a license version
        /// that is too new, and a machine hash that differs from this installation. Only then does
        /// it persist the key. Because of this order, a key issued for another machine is never
        /// stored.
        /// </summary>
        private async Task<ActivationState> Activate(string activationKeyOrJson)
        {
            var key = ActivationManager.GetActivationKey(activationKeyOrJson);
            var activation = ActivationManager.GetActivationInfo(key);

            if(activation == null)
            {
                ActivationInfo = null;
                return ActivationState.ManualActivationRequired;
            }

            if (activation.Version > SUPPORTED_LICENSE_VERSION)
            {
                throw new UpgradeNeededException(UpgradeNeededMessage);
            }

            var info = activation as ActivationInfo;
            var instalation = await GetInstallationInfoAsync().ConfigureAwait(false);
            if (info.MachineHash != instalation.MachineHash)
            {
                throw new LicensingException(ActivationKeyInvalid);
            }

            SetCurrentActivation(key);
            // CurrentValidation is set only here. A reused stored activation leaves it null, and
            // SilentCheckInAsync depends on that.
            CurrentValidation = DateTime.Now;

            ActivationInfo = info;
            return ActivationState.Activated;
        }

        /// <summary>
        /// Reads ActivationInfo without a null check, so callers run it only after ActivationInfo
        /// has been set.
        /// </summary>
        private void SetupReactivationTimer()
        {
            var nextValidation = ActivationInfo.NextValidation;
            if (nextValidation.HasValue)
            {
                var validationTime = nextValidation.GetValueOrDefault();
                // Only set up a timer if validationTime is more than 1 hour in the future
                if (validationTime > Dating.Now.AddHours(1))
                {
                    // The infinite period makes the timer fire once, at NextValidation. For
                    // example, a NextValidation three hours ahead gives a due time of about three
                    // hours.
                    reactivateTimer = new Timer(ReactivateTick, null, validationTime - Dating.Now, Timeout.InfiniteTimeSpan);
                }
            }

            seatReservationFlag = ActivationInfo.Type == LicenseType.Consultancy;
        }

        /// <summary>
        /// Runs on a timer thread. A Consultancy license moves to SeatReservationExpired, while any
        /// other type recomputes the state by blocking on GetActivationState.
        /// </summary>
        private void ReactivateTick(object state)
        {
            if (ActivationInfo == null) return;
            if (ActivationInfo.Type == LicenseType.Consultancy)
            {
                State = ActivationState.SeatReservationExpired;
            }
            else
            {
                State = GetActivationState().Result;
            }
                
        }

        public async Task RequestTrialAsync()
        {
            // With no user mail, it stops at NeedsUserMail before any service call.
            if(string.IsNullOrEmpty(UserMail))
            {
                State = ActivationState.NeedsUserMail;
                return;
            }

            try
            {
                var installKey = await GetInstallationKeyAsync().ConfigureAwait(false);
                var response = await licenseService.RequestTrial(installKey, UserMail, CustomData).ConfigureAwait(false);

                if (response.Status == ActivationStatus.Success)
                {
                    // The LicenseKey setter persists the trial key and sets NotChecked. The next
                    // line then replaces that state with the result of Activate.
                    LicenseKey = response.TrialLicenseKey;
                    State = await Activate(response.ActivationKey).ConfigureAwait(false);
                }
                else
                {
                    State = GetActivationStateFromReason(response.Reason);
                }
            }
            catch (LicensingException ex)
            {
                LastError = ex;
                State = ActivationState.ManualActivationRequired;
            }
        }

        /// <summary>
        /// Turns a service refusal into a state. UserMailNotSpecified and UnknownUser both become
        /// NeedsUserMail. Any other reason throws UpgradeNeededException, which RunAsync reports as
        /// UpgradeNeeded and RequestTrialAsync reports as ManualActivationRequired.
        /// </summary>
        private ActivationState GetActivationStateFromReason(ActivationReason reason)
        {
            switch (reason)
            {
                case ActivationReason.LicenseExpired:
                    return ActivationState.Expired;
                case ActivationReason.MaxInstallationsReached:
                    return ActivationState.MaxInstallationsReached;
                case ActivationReason.MaxUsersReached:
                    return ActivationState.MaxUsersReached;
                case ActivationReason.InvalidLicenseKey:
                    return ActivationState.LicenseInvalid;
                case ActivationReason.UserMailNotSpecified:
                    return ActivationState.NeedsUserMail;
                case ActivationReason.UnknownUser:
                    return ActivationState.NeedsUserMail;
                default:
                    throw new UpgradeNeededException(UpgradeNeededMessage);
            }
        }

        /// <summary>
        /// Reuses the stored activation when it is still acceptable. Otherwise it runs these checks
        /// in order: a key is present, the local checksum passes, the service confirms the license,
        /// and multi-user licenses have a mail. Only after these does it request an activation. The
        /// cheap local checks come first, so a malformed key never causes a network call.
        /// </summary>
        private async Task<ActivationState> GetActivationState()
        {
            IsTaxInfoNeeded = false;
            var activationInfo = GetCurrentActivation();
            if (IsReactivationRequired(activationInfo))
            {
                activationInfo = null;
                // The stale activation is removed before the online attempt, so a failed attempt
                // leaves nothing behind to reuse.
                SetCurrentActivation(null);
            }

            if (activationInfo == null)
            {
                if (string.IsNullOrEmpty(LicenseKey)) return ActivationState.NeedsLicenseKey;
                // A key whose two check letters do not match its hash returns LicenseInvalid
                // without contacting the service.
                if (!LicenseChecker.ValidateKeyHash(LicenseKey)) return ActivationState.LicenseInvalid;

                var licenseResponse = await licenseService.CheckLicense(LicenseKey).ConfigureAwait(false);
                if (!licenseResponse.IsValid) return ActivationState.LicenseInvalid;
                if (licenseResponse.IsMultiUser && string.IsNullOrEmpty(UserMail)) return ActivationState.NeedsUserMail;

                var installKey = await GetInstallationKeyAsync().ConfigureAwait(false);
                var response = await licenseService.Activate(LicenseKey, installKey, UserMail).ConfigureAwait(false);
                
                if (response.Status != ActivationStatus.Success)
                {
                    return GetActivationStateFromReason(response.Reason);
                }

                IsTaxInfoNeeded = response.TaxInfoNeeded;
                await Activate(response.ActivationKey).ConfigureAwait(false);
            }
            else
            {
                ActivationInfo = activationInfo;
            }

            SetupReactivationTimer();
            return ActivationState.Activated;
        }

        /// <summary>
        /// Reports this installation to the service and forwards any Config through
        /// CheckInConfigAvailable. If the server says the license is invalid while
        /// CurrentValidation is null, meaning the state came from a stored activation, it deletes
        /// that activation and runs RunAsync again. With nothing stored, that rerun must activate
        /// online. All errors are swallowed, so the background check-in never reaches the caller.
        /// </summary>
        private async Task SilentCheckInAsync()
        {
            if (LicenseKey == null) return;
            try
            {
                var installKey = await GetInstallationKeyAsync().ConfigureAwait(false);
                var response = await licenseService.CheckIn(LicenseKey, installKey, UserMail).ConfigureAwait(false);
                if (CheckInConfigAvailable != null && response?.Config != null)
                {
                    CheckInConfigAvailable(this, new CheckInConfigEventArgs(response.Config));
                }

                if (CurrentValidation == null && response?.LicenseValid == false)
                {
                    licenseRegistryService.Activation = null;
                    // NotChecked makes RunAsync call GetActivationState, because it skips that
                    // call only when the state is Activated.
                    State = ActivationState.NotChecked;
                    await RunAsync();
                }
            }
            catch { }
        }

        /// <summary>
        /// Collected once per instance on a worker thread. Every later installation key reuses the
        /// cached info, so machine changes made while the process runs are not seen.
        /// </summary>
        public async Task<InstallationInfo> GetInstallationInfoAsync()
        {
            if (_installationInfo == null)
            {
                _installationInfo = await InstallationManager.CollectInstallationInfoAsync(welriTiaVersion, licenseRegistryService).ConfigureAwait(false);
            }
            return _installationInfo;
        }

		public async Task<string> GetInstallationKeyAsync()
        {
            return InstallationManager.GetInstallationKey(await GetInstallationInfoAsync().ConfigureAwait(false));
        }


		private ActivationInfo GetCurrentActivation()
        {
            var activation = licenseRegistryService.Activation;
            if (activation == null) return null;
            // The as cast returns null when the decoded activation is not an ActivationInfo, and
            // IsReactivationRequired treats that as needing reactivation.
            return ActivationManager.GetActivationInfo(activation) as ActivationInfo;
        }

        private void SetCurrentActivation(string activationKey)
        {
            licenseRegistryService.Activation = activationKey;
        }

        public string LicenseKey
        {
            get
            {
                // A null or empty cache re-reads the registry on each get, so the cache only
                // sticks once a non-empty key exists.
                if (string.IsNullOrEmpty(_licenseKey))
                {
                    _licenseKey = licenseRegistryService.LicenseKey;
                }
                return _licenseKey;
            }
            set
            {
                // Clearing an already empty key, or assigning the same key, returns early without
                // resetting State. A whitespace-only value is stored as null, which deletes the
                // registry value. A real change sets NotChecked, so the next RunAsync re-evaluates
                // the license.
                if (string.IsNullOrWhiteSpace(_licenseKey) && string.IsNullOrWhiteSpace(value)) return;
                if (_licenseKey == value) return;
                _licenseKey = string.IsNullOrWhiteSpace(value) ? null : value;
                licenseRegistryService.LicenseKey = _licenseKey;
				State = ActivationState.NotChecked;
			}
		}

        public string CustomData { get; set; }

        public string UserMail
        {
            get
            {
                if (string.IsNullOrEmpty(_userMail))
                {
                    _userMail = licenseRegistryService.User;
                }
                return _userMail;
            }
            set
            {
                // Follows the same rules as the LicenseKey setter: no-op assignments are ignored,
                // whitespace becomes null, and a change persists to the User value and resets
                // State to NotChecked.
                if (string.IsNullOrWhiteSpace(_userMail) && string.IsNullOrWhiteSpace(value)) return;
                if (_userMail == value) return;
                _userMail = string.IsNullOrWhiteSpace(value) ? null : value;
                licenseRegistryService.User = _userMail;
                State = ActivationState.NotChecked;
            }
        }

        public ActivationInfo ActivationInfo { get; private set; }
    }
}
