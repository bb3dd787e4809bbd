/*
 * Settings object that gates haptic feedback. Init loads the saved on/off state once, and
 * SetEnable saves and applies a new state. Vibrate plays a type only when Enable is true and that
 * type's inspector flag is set. Each type maps to a fixed duration or pattern sent to
 * AndroidHapticFeedback. The exception is UnityVibrate, which uses Handheld.Vibrate and is always
 * allowed by IsSetType. Vibrate returns true once both checks pass, which says nothing about
 * whether the device actually vibrated.
 */
using UnityEngine;

// 참고
// https://developer.apple.com/ios/human-interface-guidelines/interaction/playing-haptics/
namespace TalreLia.Vibration
{
    public class VibrationManager : SettingsObject<VibrationManager>, IInitializable
    {
        /// <summary>
        /// PlayerPrefs key for the enabled flag, written and read through IOUtility's encrypted
        /// save and load.
        /// </summary>
        private const string VibrationKey = "Vibration";

        public bool Enable
        {
            get;
            private set;
        }

        bool IInitializable.IsInitialized
        {
            get { return IsInitialized; }
        }

        [Space]
        [SerializeField] private bool isVibratingOnNonSupportedHapticFeedback;
        /// <summary>
        /// Fallback value passed to LoadEncryptedBool in Init.
        /// </summary>
        [SerializeField] private bool enableDefault = true;

        [Space]
        [SerializeField] private bool selectionChange = true;
        [SerializeField] private bool impactLight = true;
        [SerializeField] private bool impactMedium = true;
        [SerializeField] private bool impactHeavy = true;
        [SerializeField] private bool notificationSuccess = true;
        [SerializeField] private bool notificationWarning = true;
        [SerializeField] private bool notificationFailure = true;

        public enum VibrationType
        {
            SelectionChange, // 15ms
            ImpactLight, // 20ms
            ImpactMedium, // 30ms
            ImpactHeavy, // 40ms
            NotificationSuccess, // 0ms, 15ms, 60ms, 15ms
            NotificationWarning, // 0ms, 15ms, 120ms, 15ms
            NotificationFailure, // 0ms, 15ms, 50ms, 15ms, 50ms, 20ms
            UnityVibrate
        }

        /// <summary>
        /// Timings in milliseconds that match the enum comments, each passed whole together with
        /// −1.
        /// </summary>
        private static readonly long[] PatternForNotificationSuccess = new long[4] { 0, 15, 60, 15 };
        private static readonly long[] PatternForNotificationWarning = new long[4] { 0, 15, 120, 15 };
        private static readonly long[] PatternForNotificationFailure = new long[6] { 0, 15, 50, 15, 50, 20 };
        private const long DurationForSelectionChange = 15;
        private const long DurationForImpactLight = 20;
        private const long DurationForImpactMedium = 30;
        private const long DurationForImpactHeavy = 40;

        /// <summary>
        /// Saves first, then updates Enable, so the stored value and the property agree after the
        /// call.
        /// </summary>
        public void SetEnable(bool enable)
        {
            IOUtility.PlayerPrefs.SaveEncryptedBool(VibrationKey, enable);
            Enable = enable;
        }

        /// <summary>
        /// Reports support unconditionally.
        /// </summary>
        public static bool IsSupported()
        {
            return true;
        }

        public void Init()
        {
            // Repeat calls return at once, so the saved value is read only on the first call.
            // After that, only SetEnable changes Enable.
            if (IsInitialized)
            {
                return;
            }
            IsInitialized = true;

            // Load
            Enable = IOUtility.PlayerPrefs.LoadEncryptedBool(VibrationKey, enableDefault);
        }

        // iOS: https://developer.apple.com/ios/human-interface-guidelines/interaction/playing-haptics/
        // Android: http://android-developers.blogspot.kr/2016/07/informing-users-with-vibrations-and.html
        public bool Vibrate(VibrationType type)
        {
            // A disabled manager returns false before any call to the device.
            if (!Enable)
            {
                return false;
            }

            if (!IsSetType(type))
            {
                return false;
            }

            switch (type)
            {
                case VibrationType.SelectionChange:
                    // IsSetType has already checked this flag, so every branch that reaches its
                    // case plays its vibration.
                    if (selectionChange)
                    {
                        AndroidHapticFeedback.Vibrate(DurationForSelectionChange);
                    }
                    break;

                case VibrationType.ImpactLight:
                    if (impactLight)
                    {
                        AndroidHapticFeedback.Vibrate(DurationForImpactLight);
                    }
                    break;

                case VibrationType.ImpactMedium:
                    if (impactMedium)
                    {
                        AndroidHapticFeedback.Vibrate(DurationForImpactMedium);
                    }
                    break;

                case VibrationType.ImpactHeavy:
                    if (impactHeavy)
                    {
                        AndroidHapticFeedback.Vibrate(DurationForImpactHeavy);
                    }
                    break;

                case VibrationType.NotificationSuccess:
                    if (notificationSuccess)
                    {
                        AndroidHapticFeedback.Vibrate(PatternForNotificationSuccess, -1);
                    }
                    break;

                case VibrationType.NotificationWarning:
                    if (notificationWarning)
                    {
                        AndroidHapticFeedback.Vibrate(PatternForNotificationWarning, -1);
                    }
                    break;

                case VibrationType.NotificationFailure:
                    if (notificationFailure)
                    {
                        AndroidHapticFeedback.Vibrate(PatternForNotificationFailure, -1);
                    }
                    break;

                case VibrationType.UnityVibrate:
                    Handheld.Vibrate();
                    break;
            }

            return true;
        }

        /// <summary>
        /// Maps each type to its inspector flag.
        /// </summary>
        private bool IsSetType(VibrationType type)
        {
            // Starts as false, so any value outside the listed cases, such as a cast int, reports
            // not set and makes Vibrate return false.
            bool isSet = false;

            switch (type)
            {
                case VibrationType.SelectionChange:
                    isSet = selectionChange;
                    break;

                case VibrationType.ImpactLight:
                    isSet = impactLight;
                    break;

                case VibrationType.ImpactMedium:
                    isSet = impactMedium;
                    break;

                case VibrationType.ImpactHeavy:
                    isSet = impactHeavy;
                    break;

                case VibrationType.NotificationSuccess:
                    isSet = notificationSuccess;
                    break;

                case VibrationType.NotificationWarning:
                    isSet = notificationWarning;
                    break;

                case VibrationType.NotificationFailure:
                    isSet = notificationFailure;
                    break;

                case VibrationType.UnityVibrate:
                    // UnityVibrate has no inspector flag and is allowed whenever Enable is true.
                    isSet = true;
                    break;
            }

            return isSet;
        }
    }
}
