using System;
using System.Collections.Generic;
using System.ComponentModel;
using WelriTia.SemanticBridge;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Provides a platform-specific adapter for semantic bridge feature flag evaluation.
    /// </summary>
    internal sealed class SemanticBridgeFeatureCheckAdapter : ISemanticBridgeFeatureCheck
    {
        private readonly IFeatureSwitchService _featureSwitchService;

        /// <summary>
        /// Initializes the feature check adapter.
        /// </summary>
        /// <param name="featureSwitchService">The application feature switch service.</param>
        public SemanticBridgeFeatureCheckAdapter(IFeatureSwitchService featureSwitchService)
        {
            _featureSwitchService = featureSwitchService;
        }

        /// <summary>
        /// Gets a value indicating whether the semantic bridge feature switch is enabled.
        /// </summary>
        public bool IsEnabled => _featureSwitchService.SemanticBridge;
    }

    /// <summary>
    /// Initializes and caches the semantic bridge service based on the current feature switch state.
    /// </summary>
    internal class SemanticBridgeInitializationService : ISemanticBridgeInitializationService
    {
        /// <summary>
        /// This stays null until the first read of Init, which always creates and logs a result.
        /// </summary>
        private ServiceInitializationResult _serviceInitializationResult;

        /// <summary>
        /// Initializes the semantic bridge service with the required feature check and telemetry dependencies.
        /// </summary>
        /// <param name="featureSwitch">The feature switch used to enable bridge access.</param>
        /// <param name="telemetry">The telemetry sink for initialization failure details.</param>
        public SemanticBridgeInitializationService(IFeatureSwitchService featureSwitch, ITelemetry telemetry)
        {
            FeatureCheck = new SemanticBridgeFeatureCheckAdapter(featureSwitch);
            Telemetry = telemetry;
        }

        /// <summary>
        /// Gets the semantic bridge initialization result, rebuilding it when the feature switch changes.
        /// </summary>
        public ServiceInitializationResult Init
        {
            get
            {
                // The switch is read once, so the comparison and the stored value agree even if
                // the switch flips during this call.
                var currentSwitch = FeatureCheck.IsEnabled;

                if (_serviceInitializationResult == null)
                {
                    LastSemanticBridgeSwitchValue = currentSwitch;
                    _serviceInitializationResult = SemanticBridgeService.TryCreate(FeatureCheck);
                    LogTelemetryForInitializationFailure(_serviceInitializationResult);
                    return _serviceInitializationResult;
                }

                // While the switch is unchanged, the cached result is returned without calling
                // TryCreate again.
                if (currentSwitch == LastSemanticBridgeSwitchValue)
                {
                    return _serviceInitializationResult;
                }

                // The new switch value is recorded before the type comparison, so a toggle that
                // yields the same result kind is not retried on later reads.
                LastSemanticBridgeSwitchValue = currentSwitch;

                // The adapter reads the live switch, so TryCreate sees the value that was just
                // recorded.
                var newResult = SemanticBridgeService.TryCreate(FeatureCheck);

                var oldType = _serviceInitializationResult.GetType();
                var newType = newResult.GetType();

                // If the result is the same kind, the old instance is kept and nothing is logged.
                // For example, failure followed by failure keeps the first failure's details.
                if (oldType == newType)
                {
                    return _serviceInitializationResult;
                }

                // Only a change of result kind replaces the cache and logs again.
                _serviceInitializationResult = newResult;
                LogTelemetryForInitializationFailure(_serviceInitializationResult);

                return _serviceInitializationResult;
            }
        }

        /// <summary>
        /// Writes telemetry for unsuccessful semantic bridge initialization results.
        /// </summary>
        /// <param name="result">The current semantic bridge initialization result.</param>
        [Localizable(false)]
        internal void LogTelemetryForInitializationFailure(ServiceInitializationResult result)
        {
            switch (result)
            {
                // Success and licence failure are expected outcomes and produce no telemetry.
                case ServiceInitializationResult.Success:
                case ServiceInitializationResult.LicenseFailure:
                    return;
                case ServiceInitializationResult.InitializationFailure initFail:
                    var reason = initFail.Message;
                    Telemetry.TrackException(
                        initFail.Exception,
                        "SemanticBridge.InitializationFailure",
                        new Dictionary<string, string> { ["Message"] = reason }
                    );
                    return;
                // Any other result kind is reported with no exception, using the result's string
                // form.
                default:
                    Telemetry.TrackException(
                        null,
                        new Dictionary<string, string> { ["Message"] = $"Service initialization failed unexpectedly. The result is not any known case: {result}." }
                    );
                    return;
            }
        }

        /// <summary>
        /// Gets the feature check adapter used during bridge initialization.
        /// </summary>
        private SemanticBridgeFeatureCheckAdapter FeatureCheck { get; }

        /// <summary>
        /// Gets or sets the feature switch value used for the last bridge initialization.
        /// </summary>
        private bool LastSemanticBridgeSwitchValue { get; set; }

        /// <summary>
        /// Gets the telemetry sink for bridge initialization failures.
        /// </summary>
        private ITelemetry Telemetry { get; }
    }
}
