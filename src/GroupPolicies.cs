/*
 * Exposes administrator-set client settings from the Windows registry as typed, mostly nullable
 * properties behind the IGroupPolicies interface. Nearly every property builds a GroupPolicy
 * descriptor from a key path, a value name and a RegScope. It keeps that descriptor in a private
 * field through ??= and calls GetValue, GetValue<T>, GetValues<T>, GetMultiStringValue or
 * GetSecureValue on every read. Nullable properties pass the raw result through, so a null reaches
 * the caller unchanged, while a handful of properties clamp, default, map or parse the value here.
 * The log level is read once by the static constructor into shared static state, and the error
 * footer text is loaded from a file once per instance and kept.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security;
using EvteTo.Elbelix.Client.Contracts;
using EvteTo.Elbelix.Client.Contracts.Preferences;
using EvteTo.Elbelix.Client.Extensions;

namespace EvteTo.Elbelix.Client.Preferences
{

    /// <summary>
    /// Instances hold only lazily created descriptors and the loaded footer text, so two instances
    /// share nothing but the static log level; no property writes to the registry.
    /// </summary>
    public class GroupPolicies : IGroupPolicies
    {
        /// <summary>
        /// Legacy numeric log levels, Default and All below Trace, then rising severity up to
        /// Fatal. Declaration order sets the implicit values 0 to 7. The static constructor
        /// compares them with Math.Min and LogLevel shifts them by subtracting Trace, so inserting
        /// or reordering members changes both results.
        /// </summary>
        private enum LegacyLogLevel
        {
            Default,
            All,
            Trace,
            Debug,
            Info,
            Warn,
            Error,
            Fatal
        }

        /// <summary>
        /// Key paths passed to GroupPolicy together with a RegScope. Dump, Client and Log sit under
        /// VdmRegistry; Security, AuthLabel and RDP Settings sit under Client; NTLMAuthentication
        /// sits under Security. WindowsPolicyRegistry points at the Windows system policy key
        /// instead and is used only by DontDisplayLastUserName.
        /// </summary>
        private const string VdmRegistry = @"EvteTo, Inc.\EvteTo VDM";
        private const string DumpRegistry = @"EvteTo, Inc.\EvteTo VDM\Dump";
        private const string ClientRegistry = @"EvteTo, Inc.\EvteTo VDM\Client";
        private const string LogRegistry = @"EvteTo, Inc.\EvteTo VDM\Log";
        private const string SecurityRegistry = @"EvteTo, Inc.\EvteTo VDM\Client\Security";
        private const string NTLMRegistry = @"EvteTo, Inc.\EvteTo VDM\Client\Security\NTLMAuthentication";
        private const string AuthLabelRegistry = @"EvteTo, Inc.\EvteTo VDM\Client\AuthLabel";
        private const string RdpSettingsRegistry = @"EvteTo, Inc.\EvteTo VDM\Client\RDP Settings";
        private const string WindowsPolicyRegistry = @"Microsoft\Windows\CurrentVersion\Policies\System";

        // default, min, and max values for BENIT server connection parameters
        private const uint BENIT_DEFAULT_TCP_CONNECT_COUNT = 1;
        /// <summary>
        /// Returned whenever the stored BENIT count is unset or falls outside its accepted window,
        /// as traced at BENITTcpConnectCount and BENITUdpSendCount.
        /// </summary>
        private const uint BENIT_DEFAULT_UDP_SEND_COUNT = 0;
        /// <summary>
        /// Bounds for the two BENIT counts; the getters test the minimum with a strict greater-than
        /// and the maximum inclusively.
        /// </summary>
        private const uint BENIT_MIN_TCP_CONNECTCOUNT = 1;
        private const uint BENIT_MAX_TCP_CONNECTCOUNT = 20;
        private const uint BENIT_MIN_UDP_SENDCOUNT = 0;
        private const uint BENIT_MAX_UDP_SENDCOUNT = 20;

        // Range of latency in milliseconds to be used for MouseMoveMaxLatencyMsec
        private const uint MIN_MOUSE_MOVE_MAX_LATENCY_MSEC = 0;
        /// <summary>
        /// Upper bound for MouseMoveMaxLatencyMsec; the minimum of 0 doubles as that property's
        /// fallback, since no separate default constant exists.
        /// </summary>
        private const uint MAX_MOUSE_MOVE_MAX_LATENCY_MSEC = 50;

        // Range and default value used with BlastCloseTimeoutMsec
        private const uint MIN_BLAST_CLOSE_TIMEOUT_MSEC = 0;
        /// <summary>
        /// Inclusive window for BlastCloseTimeoutMsec; a stored value outside it, or no value,
        /// yields DEFAULT_BLAST_CLOSE_TIMEOUT_MSEC.
        /// </summary>
        private const uint MAX_BLAST_CLOSE_TIMEOUT_MSEC = 60000;
        private const uint DEFAULT_BLAST_CLOSE_TIMEOUT_MSEC = 2000;

        /// <summary>
        /// Written only by the static constructor and read by LogLevel and VerboseAll. It is
        /// static, so every instance sees the same level for the life of the process, and a
        /// registry change made after the type is first used is not picked up.
        /// </summary>
        private static LegacyLogLevel legacyLogLevel;

        /// <summary>
        /// Each field holds the GroupPolicy descriptor for one property, created on first read
        /// through ??= and reused afterwards. Only the descriptor is kept, and the getter's
        /// GetValue call runs again on every property read. allowNTLMAuth is shared by
        /// AllowFallBackToNTLM and ServersAlwaysUseNTLM, and whichever is read first creates it.
        /// Properties such as Password, DesktopLayout, LogFileDirectory and TabletMode have no
        /// field and build a new descriptor each time.
        /// </summary>
        private GroupPolicy serverURL;
        private GroupPolicy userName;
        private GroupPolicy domainName;
        private GroupPolicy desktopName;
        private GroupPolicy autoSyncToggleKeys;
        private GroupPolicy enableFIPSMode;
        private GroupPolicy enableSmartCardSSO;
        private GroupPolicy ignoreRevocation;
        private GroupPolicy lockedGuestWidth;
        private GroupPolicy lockedGuestHeight;
        private GroupPolicy noTSCAddins;
        private GroupPolicy disableTimeZoneForwarding;
        private GroupPolicy automaticInputFocus;
        private GroupPolicy disableToast;
        private GroupPolicy enableRelativeMouse;
        private GroupPolicy disableDisconnectMessages;
        private GroupPolicy disableServerSessionTimeOutMessage;
        private GroupPolicy hideClientAfterLaunchSession;
        private GroupPolicy enableJumplist;
        private GroupPolicy logInAsCurrentUserDisplay;
        private GroupPolicy helpURL;
        private GroupPolicy sslCipherList;
        private GroupPolicy sslSignatureAlgorithms;
        private GroupPolicy sslSupportedGroups;
        private GroupPolicy strictCertRevocationCheck;
        private GroupPolicy autoUpdateURL;
        private GroupPolicy autoUpdateAllowed;
        private GroupPolicy autoCheckForUpdate;
        private GroupPolicy autoUpdateMessagePopUp;
        private GroupPolicy autoUpdateAllowSkip;
        private GroupPolicy defaultServer;
        private GroupPolicy maxDebugLogs;
        private GroupPolicy allowCmdLineCredentials;
        private GroupPolicy alwaysOnTop;
        private GroupPolicy enableShade;
        private GroupPolicy recursiveUnlockEnabled;
        private GroupPolicy autoInstallShortcuts;
        private GroupPolicy listSmartCardCertsOnly;
        private GroupPolicy allowDisplayScaling;
        private GroupPolicy allowPluginUpdate;
        private GroupPolicy displaySwitchModifierKey;
        private GroupPolicy displaySwitchFunctionKey;
        private GroupPolicy grabDesktopModifierKey;
        private GroupPolicy secondGrabDesktopModifierKey;
        private GroupPolicy grabDesktopFunctionKey;
        private GroupPolicy ungrabDesktopModifierKey;
        private GroupPolicy secondUngrabDesktopModifierKey;
        private GroupPolicy ungrabDesktopFunctionKey;
        private GroupPolicy minimizeToTaskBar;
        private GroupPolicy blastConnectThroughProxy;
        private GroupPolicy disableDisplayNetworkState;
        private GroupPolicy allowSSLProxy;
        private GroupPolicy protocolCertCheckMode;
        private GroupPolicy allowResolutionDpiSync;
        private GroupPolicy userAffinity;
        private GroupPolicy allowNTLMAuth;
        private GroupPolicy allowFallBackToNTLM;
        private GroupPolicy serversAlwaysUseNTLM;
        private GroupPolicy serversTrustedForDelegation;
        private GroupPolicy logInAsCurrentUser;
        private GroupPolicy logInAsCurrentUserDefault;
        private GroupPolicy globalMaxDumpCount;
        private GroupPolicy globalDumpType;
        private GroupPolicy certificateVerification;
        private GroupPolicy enableDamageOverlays;
        private GroupPolicy enableMoveDrivenHostDrag;
        private GroupPolicy enableTitlebarHostDrag;
        private GroupPolicy enableOptimizedWindowResize;
        private GroupPolicy enableNotificationAreaRedirection;
        private GroupPolicy enableAeroPeek;
        private GroupPolicy forceFloatingLanguageBarOff;
        private GroupPolicy ghiMessagesOverMKSControl;
        private GroupPolicy alwaysRespectTopMostWindowStyle;
        private GroupPolicy refreshDesktopIcons;
        private GroupPolicy allowConvertNormalWindowToMenu;
        private GroupPolicy enableHighQualityTaskbarIcons;
        private GroupPolicy ipProtocolUsage;
        private GroupPolicy forceUnityPaused;
        private GroupPolicy forceUnityOff;
        private GroupPolicy forceUnityTimeout;
        private GroupPolicy eventBasedScrollingEnabled;
        private GroupPolicy enableSoftKeypad;
        private GroupPolicy allowClientBlastCodec;
        private GroupPolicy allowClientH264;
        private GroupPolicy allowClientH264YUV444;
        private GroupPolicy allowClientHEVC;
        private GroupPolicy allowClientHEVCYUV444;
        private GroupPolicy allowClientHDR;
        private GroupPolicy allowClientAV1;
        private GroupPolicy enableWindowOptimizations;
        private GroupPolicy decodeCapsProbingMode;
        private GroupPolicy decoderImageCacheSize;
        private GroupPolicy udpVersion;
        private GroupPolicy clientEnableMMR;
        private GroupPolicy enableWebRTCRedirection;
        private GroupPolicy usernameLabel;
        private GroupPolicy passcodeLabel;
        private GroupPolicy authHeader;
        private GroupPolicy appReconnectBehavior;
        private GroupPolicy allSessionsDisconnectedBehavior;
        private GroupPolicy clientMachinePrincipal;
        private GroupPolicy unauthenticatedAccessEnabled;
        private GroupPolicy unauthenticatedAccessAccount;
        private GroupPolicy usbConnectOnStartup;
        private GroupPolicy usbConnectOnInsert;
        private GroupPolicy usbRedirInstalled;
        private GroupPolicy disableSDR;
        private GroupPolicy rdpColorDepth;
        private GroupPolicy rdpAudioRedirectionMode;
        private GroupPolicy rdpKeyboardHookMode;
        private GroupPolicy rdpBitmapCacheSize;
        private GroupPolicy rdpBitmapVirtualCacheSize;
        private GroupPolicy rdpBitmapVirtualCache16BppSize;
        private GroupPolicy rdpBitmapVirtualCache24BppSize;
        private GroupPolicy rdpBitmapVirtualCache32BppSize;
        private GroupPolicy rdpDisableWallpaper;
        private GroupPolicy rdpDisableFullWindowDrag;
        private GroupPolicy rdpDisableMenuAnimations;
        private GroupPolicy rdpDisableTheming;
        private GroupPolicy rdpEnableEnhancedGraphics;
        private GroupPolicy rdpDisableCursorShadow;
        private GroupPolicy rdpRedirectDrives;
        private GroupPolicy rdpAudioRedirectionEnable;
        private GroupPolicy rdpRedirectPrinters;
        private GroupPolicy rdpRedirectPorts;
        private GroupPolicy rdpRedirectSmartCards;
        private GroupPolicy rdpRedirectClipboard;
        private GroupPolicy rdpEnableCompression;
        private GroupPolicy rdpShadowBitmap;
        private GroupPolicy rdpCachePersistenceActive;
        private GroupPolicy rdpRedirectPlugAndPlayDevices;
        private GroupPolicy rdpFontSmoothing;
        private GroupPolicy rdpDesktopComposition;
        private GroupPolicy rdpEnableAutoReconnect;
        private GroupPolicy rdpRedirectAudioCapture;
        private GroupPolicy rdpEnableCredSspSupport;
        private GroupPolicy dontDisplayLastUserName;
        private GroupPolicy benitServerConnectionMode;
        private GroupPolicy benitTcpConnectCount;
        private GroupPolicy benitUdpSendCount;
        private GroupPolicy tunnelProxyBypassList;
        private GroupPolicy allowDataSharing;
        private GroupPolicy disabledFeatures;
        private GroupPolicy singleAutoConnect;
        private GroupPolicy clientInfoSkipMachineDN;
        private GroupPolicy virtualChannelDLLs;
        private GroupPolicy mouseMoveMaxLatencyMsec;
        private GroupPolicy hideRestartDesktopDesktopContext;
        private GroupPolicy hideResetDesktopDesktopContext;
        private GroupPolicy hideDisplayDesktopContext;
        private GroupPolicy hideSettingsDesktopContext;
        private GroupPolicy hideCreateShortcutToDesktopDesktopContext;
        private GroupPolicy hideAddToStartMenuDesktopContext;
        private GroupPolicy hideMarkAsFavoriteDesktopContext;
        private GroupPolicy hideSettingsAppContext;
        private GroupPolicy hideCreateShortcutToDesktopAppContext;
        private GroupPolicy hideAddToStartMenuAppContext;
        private GroupPolicy hideMarkAsFavoriteAppContext;
        private GroupPolicy hideFavoriteToolbar;
        private GroupPolicy hideSettingsToolbar;
        private GroupPolicy hideSettingsNotificationMenu;
        private GroupPolicy hideHelpDesktopMenu;
        private GroupPolicy hideSettingsDesktopMenu;
        private GroupPolicy hideResetDesktopDesktopMenu;
        private GroupPolicy hideRestartDesktopDesktopMenu;
        private GroupPolicy hideConnectUsbDeviceDesktopMenu;
        private GroupPolicy showBluetoothIcon;
        private GroupPolicy allowSplitMKSWindow;
        private GroupPolicy nonInteractiveEnabled;
        private GroupPolicy deniedMacAddressList;
        private GroupPolicy blastCloseTimeoutMsec;
        private GroupPolicy runCodeAsSystem;
        private GroupPolicy proxyFailoverPingTimeoutSec;
        private GroupPolicy disableClientIdleTimeOutMessage;
        private GroupPolicy enablePasswordReveal;

        /// <summary>
        /// Runs once, before the first instance or static member is used, and fixes the shared
        /// legacy level. LogLevel falls back to Info. TraceEnabled, checked first, or else
        /// DebugEnabled can only lower the level, never raise it. Example: LogLevel Warn (5) with
        /// TraceEnabled gives min(2, 5), which is Trace. LogLevel All (1) with DebugEnabled stays
        /// All, because 1 is already below Debug (3). With both flags set, only the Trace branch
        /// runs.
        /// </summary>
        static GroupPolicies()
        {
            // All three reads here use the ALL scope and pass explicit fallbacks: Info for the
            // level and false for each flag.
            var groupPolicyLogLevelValue = (int)new GroupPolicy(VdmRegistry, "LogLevel", GroupPolicy.RegScope.ALL).GetValue<LegacyLogLevel>(LegacyLogLevel.Info);
            if (new GroupPolicy(VdmRegistry, "TraceEnabled", GroupPolicy.RegScope.ALL).GetValue<bool>(false) == true)
            {
                // limit group policy log level to be at most trace
                groupPolicyLogLevelValue = Math.Min((int)LegacyLogLevel.Trace, groupPolicyLogLevelValue);
            }
            else if (new GroupPolicy(VdmRegistry, "DebugEnabled", GroupPolicy.RegScope.ALL).GetValue<bool>(false) == true)
            {
                // limit group policy log level to be at most debug
                groupPolicyLogLevelValue = Math.Min((int)LegacyLogLevel.Debug, groupPolicyLogLevelValue);
            }
            legacyLogLevel = (LegacyLogLevel)groupPolicyLogLevelValue;
        }

        /// <summary>
        /// Does no work of its own. Apart from the static constructor, which runs before the first
        /// instance exists, registry access happens only when a property is read.
        /// </summary>
        public GroupPolicies()
        {
        }

        /// <summary>
        /// The legacy enum is offset by two from Microsoft.Extensions.Logging.LogLevel. Example:
        /// Trace 2 maps to 0 (Trace), Info 4 to 2 (Information), Fatal 7 to 5 (Critical). Default
        /// and All fall below Trace; VerboseAll reports those two levels.
        /// </summary>
        public LogLevel LogLevel => (LogLevel)(legacyLogLevel - LegacyLogLevel.Trace);   // skip default and all
        /// <summary>
        /// Compares the raw legacy value rather than the shifted one. For Default and All, LogLevel
        /// computes -2 and -1, which match no LogLevel member, so this flag is how those two levels
        /// can be observed.
        /// </summary>
        public bool VerboseAll => legacyLogLevel < LegacyLogLevel.Trace;

        /// <summary>
        /// Plain string settings like this one return GetValue's result as is, with no trimming or
        /// URL validation here.
        /// </summary>
        public string ServerURL => (serverURL ??= new GroupPolicy(ClientRegistry, "ServerURL", GroupPolicy.RegScope.ALL)).GetValue();

        /// <summary>
        /// UserName, DomainName and DesktopName follow the same cached-descriptor pattern as
        /// ServerURL, all read from the Client key with ALL scope.
        /// </summary>
        public string UserName => (userName ??= new GroupPolicy(ClientRegistry, "UserName", GroupPolicy.RegScope.ALL)).GetValue();

        /// <summary>
        /// Unlike its neighbours, the password gets no cached descriptor. A new GroupPolicy is
        /// built on each read and its GetSecureValue result is returned.
        /// </summary>
        public SecureString Password => new GroupPolicy(ClientRegistry, "Password", GroupPolicy.RegScope.ALL).GetSecureValue();

        public string DomainName => (domainName ??= new GroupPolicy(ClientRegistry, "DomainName", GroupPolicy.RegScope.ALL)).GetValue();

        public string DesktopName => (desktopName ??= new GroupPolicy(ClientRegistry, "DesktopName", GroupPolicy.RegScope.ALL)).GetValue();

        /// <summary>
        /// Reads the layout string fresh on every access and returns null unless the
        /// IsValidDesktopLayout extension accepts it. Only then is ValueToDesktopLayout called, and
        /// its two out values are discarded, so only the layout itself comes back.
        /// </summary>
        public DesktopLayout? DesktopLayout
        {
            get
            {
                var layout = new GroupPolicy(ClientRegistry, "DesktopLayout", GroupPolicy.RegScope.ALL).GetValue();

                if (!layout.IsValidDesktopLayout())
                    return null;

                return layout.ValueToDesktopLayout(out _, out _);
            }
        }
        /// <summary>
        /// Returns GetValue&lt;bool&gt;() unchanged, so a null passes straight to the caller, which
        /// chooses the behaviour; most bool? properties below follow this same pattern.
        /// </summary>
        public bool? AutoSyncToggleKeys => (autoSyncToggleKeys ??= new GroupPolicy(ClientRegistry, "AutoSyncToggleKeys", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// Needs both dimensions: if either LockedGuestWidth or LockedGuestHeight is null, the
        /// whole size is null. Example: width 1920 and height 1080 give Size(1920, 1080), while
        /// width 1920 with no height gives null. Each dimension getter runs twice here, once for
        /// HasValue and once for Value.
        /// </summary>
        public Size? LockedScreenSize
        {
            get
            {
                return LockedGuestWidth.HasValue && LockedGuestHeight.HasValue ? new Size(LockedGuestWidth.Value, LockedGuestHeight.Value) : null;
            }
        }

        /// <summary>
        /// Private, so within this class the width and height are reachable only as the pair built
        /// by LockedScreenSize.
        /// </summary>
        private int? LockedGuestWidth => (lockedGuestWidth ??= new GroupPolicy(ClientRegistry, "LockedGuestWidth", GroupPolicy.RegScope.ALL)).GetValue<int>();

        private int? LockedGuestHeight => (lockedGuestHeight ??= new GroupPolicy(ClientRegistry, "LockedGuestHeight", GroupPolicy.RegScope.ALL)).GetValue<int>();

        /// <summary>
        /// Unlike the other Security values except EnablePasswordReveal, FIPS mode is read with
        /// HKLM scope rather than ALL.
        /// </summary>
        public bool? EnableFIPSMode => (enableFIPSMode ??= new GroupPolicy(SecurityRegistry, "EnableFIPSMode", GroupPolicy.RegScope.HKLM)).GetValue<bool>();

        /// <summary>
        /// Smart card SSO and revocation handling are read from the Security key with ALL scope and
        /// returned raw.
        /// </summary>
        public bool? EnableSmartCardSSO => (enableSmartCardSSO ??= new GroupPolicy(SecurityRegistry, "EnableSmartCardSSO", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? IgnoreRevocation => (ignoreRevocation ??= new GroupPolicy(SecurityRegistry, "IgnoreRevocation", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? NoTSCAddins => (noTSCAddins ??= new GroupPolicy(ClientRegistry, "NoTSCAddins", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? DisableTimeZoneForwarding => (disableTimeZoneForwarding ??= new GroupPolicy(ClientRegistry, "DisableTimeZoneForwarding", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? AutomaticInputFocus => (automaticInputFocus ??= new GroupPolicy(ClientRegistry, "AutomaticInputFocus", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? DisableToast => (disableToast ??= new GroupPolicy(ClientRegistry, "DisableToast", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? EnableRelativeMouse => (enableRelativeMouse ??= new GroupPolicy(ClientRegistry, "EnableRelativeMouse", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? DisableDisconnectMessages => (disableDisconnectMessages ??= new GroupPolicy(ClientRegistry, "DisableDisconnectMessages", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? DisableServerSessionTimeOutMessage => (disableServerSessionTimeOutMessage ??= new GroupPolicy(ClientRegistry, "DisableServerSessionTimeOutMessage", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? HideClientAfterLaunchSession => (hideClientAfterLaunchSession ??= new GroupPolicy(ClientRegistry, "HideClientAfterLaunchSession", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// Read from the Security key, not Client, even though the surrounding settings are client
        /// UI options.
        /// </summary>
        public bool? EnableJumplist => (enableJumplist ??= new GroupPolicy(SecurityRegistry, "EnableJumplist", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? LogInAsCurrentUser => (logInAsCurrentUser ??= new GroupPolicy(SecurityRegistry, "LogInAsCurrentUser", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// The registry names carry suffixes the property names drop, LogInAsCurrentUser_Default
        /// and LogInAsCurrentUser_Display, so search the registry by the quoted strings.
        /// </summary>
        public bool? LogInAsCurrentUserDefault => (logInAsCurrentUserDefault ??= new GroupPolicy(SecurityRegistry, "LogInAsCurrentUser_Default", GroupPolicy.RegScope.ALL)).GetValue<bool>();
        public bool? LogInAsCurrentUserDisplay => (logInAsCurrentUserDisplay ??= new GroupPolicy(SecurityRegistry, "LogInAsCurrentUser_Display", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// Returned verbatim; nothing here checks that it is a well-formed URL.
        /// </summary>
        public string HelpURL => (helpURL ??= new GroupPolicy(ClientRegistry, "HelpURL", GroupPolicy.RegScope.ALL)).GetValue();

        /// <summary>
        /// Loads the footer from the file named by ErrorFooterTextFile on first read and keeps it
        /// in errorFooterText for the life of the instance, so later changes to the value or the
        /// file are not seen. The field is set to empty before any I/O, so an unset path, a missing
        /// file or a failed read all leave an empty string and are never retried.
        /// </summary>
        public string ErrorFooterText
        {
            get
            {
                if (errorFooterText == null)
                {
                    errorFooterText = string.Empty;

                    var footerTextFile = new GroupPolicy(ClientRegistry, "ErrorFooterTextFile", GroupPolicy.RegScope.ALL).GetValue();
                    // File.Exists skips the common missing-file case without an exception; the
                    // catch below still covers a file that vanishes after this check or cannot be
                    // opened.
                    if (!string.IsNullOrEmpty(footerTextFile) && File.Exists(footerTextFile))
                    {
                        try
                        {
                            errorFooterText = File.ReadAllText(footerTextFile);

                            // The 2048 limit counts UTF-16 characters, not bytes, and Substring
                            // keeps the start of the text: a 5000-character file yields its first
                            // 2048 characters.
                            if (errorFooterText.Length > 2048)
                            {
                                errorFooterText = errorFooterText.Substring(0, 2048);
                            }
                        }
                        catch
                        {
                            // ignore the exception for non-exist file etc.
                        }
                    }
                }
                return errorFooterText;
            }
        }
        /// <summary>
        /// Null means not loaded yet; any other value, including empty, is returned as is without
        /// rereading the file.
        /// </summary>
        private string errorFooterText;

        /// <summary>
        /// The three SSL strings are handed back verbatim; no splitting or parsing of the list
        /// format happens here.
        /// </summary>
        public string SSLCipherList => (sslCipherList ??= new GroupPolicy(SecurityRegistry, "SSLCipherList", GroupPolicy.RegScope.ALL)).GetValue();

        public string SSLSignatureAlgorithms => (sslSignatureAlgorithms ??= new GroupPolicy(SecurityRegistry, "SSLSignatureAlgorithms", GroupPolicy.RegScope.ALL)).GetValue();

        public string SSLSupportedGroups => (sslSupportedGroups ??= new GroupPolicy(SecurityRegistry, "SSLSupportedGroups", GroupPolicy.RegScope.ALL)).GetValue();

        /// <summary>
        /// Returned raw; it does not combine with IgnoreRevocation in this class, and each flag is
        /// read independently.
        /// </summary>
        public bool? StrictCertRevocationCheck => (strictCertRevocationCheck ??= new GroupPolicy(SecurityRegistry, "StrictCertRevocationCheck", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// The auto-update URL and the four update flags that follow are independent Client values;
        /// none gates another here.
        /// </summary>
        public string AutoUpdateURL => (autoUpdateURL ??= new GroupPolicy(ClientRegistry, "AutoUpdateURL", GroupPolicy.RegScope.ALL)).GetValue();

        public bool? AutoUpdateAllowed => (autoUpdateAllowed ??= new GroupPolicy(ClientRegistry, "AutoUpdateAllowed", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? AutoCheckForUpdate => (autoCheckForUpdate ??= new GroupPolicy(ClientRegistry, "AutoCheckForUpdate", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? AutoUpdateMessagePopUp => (autoUpdateMessagePopUp ??= new GroupPolicy(ClientRegistry, "AutoUpdateMessagePopUp", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? AutoUpdateAllowSkip => (autoUpdateAllowSkip ??= new GroupPolicy(ClientRegistry, "AutoUpdateAllowSkip", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// Reads the value named MRBroker, with HKLM scope only, so the registry name differs from
        /// the property name.
        /// </summary>
        public string DefaultServer => (defaultServer ??= new GroupPolicy(ClientRegistry, "MRBroker", GroupPolicy.RegScope.HKLM)).GetValue();

        /// <summary>
        /// LogFileDirectory and MaxDaysKept build a new descriptor per read, while MaxDebugLogs
        /// between them caches its descriptor. All three use HKLM scope.
        /// </summary>
        public string LogFileDirectory => new GroupPolicy(LogRegistry, "LogFileDirectory", GroupPolicy.RegScope.HKLM).GetValue();

        public int? MaxDebugLogs => (maxDebugLogs ??= new GroupPolicy(LogRegistry, "MaxDebugLogs", GroupPolicy.RegScope.HKLM)).GetValue<int>();

        public int? MaxDaysKept => new GroupPolicy(LogRegistry, "MaxDaysKept", GroupPolicy.RegScope.HKLM).GetValue<int>();

        /// <summary>
        /// Read from the Security key, not Client.
        /// </summary>
        public bool? AllowCmdLineCredentials => (allowCmdLineCredentials ??= new GroupPolicy(SecurityRegistry, "AllowCmdLineCredentials", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? AlwaysOnTop => (alwaysOnTop ??= new GroupPolicy(ClientRegistry, "AlwaysOnTop", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// Reads InitialPinState. Like DisableSharing and DisableFileRedirection below, it builds a
        /// new descriptor on each read.
        /// </summary>
        public bool? PinTheShade => new GroupPolicy(ClientRegistry, "InitialPinState", GroupPolicy.RegScope.ALL).GetValue<bool>();

        public bool? EnableShade => (enableShade ??= new GroupPolicy(ClientRegistry, "EnableShade", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? DisableSharing => new GroupPolicy(ClientRegistry, "DisableSharing", GroupPolicy.RegScope.ALL).GetValue<bool>();

        public bool? DisableFileRedirection => new GroupPolicy(ClientRegistry, "DisableFileRedirection", GroupPolicy.RegScope.ALL).GetValue<bool>();

        /// <summary>
        /// The registry value is EnableRecursiveUnlock, under the Security key.
        /// </summary>
        public bool? RecursiveUnlockEnabled => (recursiveUnlockEnabled ??= new GroupPolicy(SecurityRegistry, "EnableRecursiveUnlock", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// The registry value is AutomaticallyInstallShortcuts.
        /// </summary>
        public bool? AutoInstallShortcuts => (autoInstallShortcuts ??= new GroupPolicy(ClientRegistry, "AutomaticallyInstallShortcuts", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? ListSmartCardCertsOnly => (listSmartCardCertsOnly ??= new GroupPolicy(SecurityRegistry, "ListSmartCardCertsOnly", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? AllowDisplayScaling => (allowDisplayScaling ??= new GroupPolicy(ClientRegistry, "AllowDisplayScaling", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? AllowPluginUpdate => (allowPluginUpdate ??= new GroupPolicy(ClientRegistry, "AllowPluginUpdate", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// The hotkey settings from here to UngrabDesktopFunctionKey are returned as raw strings,
        /// and no key names are parsed or checked here.
        /// </summary>
        public string DisplaySwitchModifierKey => (displaySwitchModifierKey ??= new GroupPolicy(ClientRegistry, "DisplaySwitchModifierKey", GroupPolicy.RegScope.ALL)).GetValue();

        public string DisplaySwitchFunctionKey => (displaySwitchFunctionKey ??= new GroupPolicy(ClientRegistry, "DisplaySwitchFunctionKey", GroupPolicy.RegScope.ALL)).GetValue();

        public string GrabDesktopModifierKey => (grabDesktopModifierKey ??= new GroupPolicy(ClientRegistry, "GrabDesktopModifierKey", GroupPolicy.RegScope.ALL)).GetValue();

        public string SecondGrabDesktopModifierKey => (secondGrabDesktopModifierKey ??= new GroupPolicy(ClientRegistry, "SecondGrabDesktopModifierKey", GroupPolicy.RegScope.ALL)).GetValue();

        /// <summary>
        /// The registry value for this key is GrabDesktopLetterKey, while the ungrab counterpart
        /// reads UngrabDesktopFunctionKey.
        /// </summary>
        public string GrabDesktopFunctionKey => (grabDesktopFunctionKey ??= new GroupPolicy(ClientRegistry, "GrabDesktopLetterKey", GroupPolicy.RegScope.ALL)).GetValue();

        public string UngrabDesktopModifierKey => (ungrabDesktopModifierKey ??= new GroupPolicy(ClientRegistry, "UngrabDesktopModifierKey", GroupPolicy.RegScope.ALL)).GetValue();

        public string SecondUngrabDesktopModifierKey => (secondUngrabDesktopModifierKey ??= new GroupPolicy(ClientRegistry, "SecondUngrabDesktopModifierKey", GroupPolicy.RegScope.ALL)).GetValue();

        public string UngrabDesktopFunctionKey => (ungrabDesktopFunctionKey ??= new GroupPolicy(ClientRegistry, "UngrabDesktopFunctionKey", GroupPolicy.RegScope.ALL)).GetValue();

        public bool? MinimizeToTaskBar => (minimizeToTaskBar ??= new GroupPolicy(ClientRegistry, "MinimizeToTaskBar", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? BlastConnectThroughProxy => (blastConnectThroughProxy ??= new GroupPolicy(ClientRegistry, "BlastConnectThroughProxy", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? DisableDisplayNetworkState => (disableDisplayNetworkState ??= new GroupPolicy(ClientRegistry, "DisableDisplayNetworkState", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// The registry value is AllowConnectionViaAnSslProxy, under the Security key.
        /// </summary>
        public bool? AllowSSLProxy => (allowSSLProxy ??= new GroupPolicy(SecurityRegistry, "AllowConnectionViaAnSslProxy", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// Casts the integer from GetValue&lt;int&gt; straight to ProtocolConnectionCertCheckMode
        /// with no mapping table, so the enum carries whatever number was returned; for example, 1
        /// becomes (ProtocolConnectionCertCheckMode)1. A null read stays null. Contrast
        /// CertificateVerification, which maps each number explicitly.
        /// </summary>
        public ProtocolConnectionCertCheckMode? ProtocolCertCheckMode => (protocolCertCheckMode ??= new GroupPolicy(SecurityRegistry, "ProtocolConnectionCertCheckMode", GroupPolicy.RegScope.ALL)).GetValue<int>() is { } value ? (ProtocolConnectionCertCheckMode?)value : null;

        public bool? AllowResolutionDpiSync => (allowResolutionDpiSync ??= new GroupPolicy(ClientRegistry, "AllowResolutionDpiSync", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// Reads ForceUserAffinity.
        /// </summary>
        public bool? UserAffinity => (userAffinity ??= new GroupPolicy(ClientRegistry, "ForceUserAffinity", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// Two-step gate: the fallback value is read only when AllowNTLMAuthentication is exactly
        /// true. If that is false or null, the result is false, not null. With NTLM allowed,
        /// AllowKerberosFallBackToNTLM is returned as is and can still be null.
        /// </summary>
        public bool? AllowFallBackToNTLM => (allowNTLMAuth ??= new GroupPolicy(NTLMRegistry, "AllowNTLMAuthentication", GroupPolicy.RegScope.ALL)).GetValue<bool>() == true ? (allowFallBackToNTLM ??= new GroupPolicy(NTLMRegistry, "AllowKerberosFallBackToNTLM", GroupPolicy.RegScope.ALL)).GetValue<bool>() : false;

        /// <summary>
        /// Tests AllowNTLMAuthentication with != false, so the server list is read when the flag is
        /// true or null, and only an explicit false yields null. This differs from
        /// AllowFallBackToNTLM, where a null flag gives false.
        /// </summary>
        public IEnumerable<string> ServersAlwaysUseNTLM => (allowNTLMAuth ??= new GroupPolicy(NTLMRegistry, "AllowNTLMAuthentication", GroupPolicy.RegScope.ALL)).GetValue<bool>() != false ? (serversAlwaysUseNTLM ??= new GroupPolicy(NTLMRegistry, "ServersAlwaysUseNTLM", GroupPolicy.RegScope.ALL)).GetValues<string>() : null;

        /// <summary>
        /// The registry value is BrokersTrustedForDelegation, under the Security key, and is read
        /// as a sequence through GetValues&lt;string&gt;.
        /// </summary>
        public IEnumerable<string> ServersTrustedForDelegation => (serversTrustedForDelegation ??= new GroupPolicy(SecurityRegistry, "BrokersTrustedForDelegation", GroupPolicy.RegScope.ALL)).GetValues<string>();

        /// <summary>
        /// The two dump settings are the only values read from the Dump key; the dump type stays an
        /// unparsed string.
        /// </summary>
        public uint? GlobalMaxDumpCount => (globalMaxDumpCount ??= new GroupPolicy(DumpRegistry, "GlobalMaxDumpCount", GroupPolicy.RegScope.ALL)).GetValue<uint>();

        public string GlobalDumpType => (globalDumpType ??= new GroupPolicy(DumpRegistry, "GlobalDumpType", GroupPolicy.RegScope.ALL)).GetValue();

        public CertificateVerifyMode? CertificateVerification => (certificateVerification ??= new GroupPolicy(SecurityRegistry, "CertCheckMode", GroupPolicy.RegScope.ALL)).GetValue<int>() switch
        {
            2 => CertificateVerifyMode.NoSecurity,
            0 => CertificateVerifyMode.FullSecurity,
            1 => CertificateVerifyMode.ThumbprintOnly,
            _ => null,
        };

        /// <summary>
        /// The window and shell integration flags from here to EnableHighQualityTaskbarIcons are
        /// plain Client booleans with ALL scope, passed through unchanged.
        /// </summary>
        public bool? EnableDamageOverlays => (enableDamageOverlays ??= new GroupPolicy(ClientRegistry, "EnableDamageOverlays", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? EnableMoveDrivenHostDrag => (enableMoveDrivenHostDrag ??= new GroupPolicy(ClientRegistry, "EnableMoveDrivenHostDrag", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? EnableTitlebarHostDrag => (enableTitlebarHostDrag ??= new GroupPolicy(ClientRegistry, "EnableTitlebarHostDrag", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? EnableOptimizedWindowResize => (enableOptimizedWindowResize ??= new GroupPolicy(ClientRegistry, "EnableOptimizedWindowResize", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? EnableNotificationAreaRedirection => (enableNotificationAreaRedirection ??= new GroupPolicy(ClientRegistry, "EnableNotificationAreaRedirection", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? EnableAeroPeek => (enableAeroPeek ??= new GroupPolicy(ClientRegistry, "EnableAeroPeek", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? ForceFloatingLanguageBarOff => (forceFloatingLanguageBarOff ??= new GroupPolicy(ClientRegistry, "ForceFloatingLanguageBarOff", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? GHIMessagesOverMKSControl => (ghiMessagesOverMKSControl ??= new GroupPolicy(ClientRegistry, "GHIMessagesOverMKSControl", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? AlwaysRespectTopMostWindowStyle => (alwaysRespectTopMostWindowStyle ??= new GroupPolicy(ClientRegistry, "AlwaysRespectTopMostWindowStyle", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? RefreshDesktopIcons => (refreshDesktopIcons ??= new GroupPolicy(ClientRegistry, "RefreshDesktopIcons", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? AllowConvertNormalWindowToMenu => (allowConvertNormalWindowToMenu ??= new GroupPolicy(ClientRegistry, "AllowConvertNormalWindowToMenu", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? EnableHighQualityTaskbarIcons => (enableHighQualityTaskbarIcons ??= new GroupPolicy(ClientRegistry, "EnableHighQualityTaskbarIcons", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// One of the few Client settings restricted to HKLM scope, returned as an unparsed string.
        /// </summary>
        public string IpProtocolUsage => (ipProtocolUsage ??= new GroupPolicy(ClientRegistry, "IpProtocolUsage", GroupPolicy.RegScope.HKLM)).GetValue();

        public bool? ForceUnityPaused => (forceUnityPaused ??= new GroupPolicy(ClientRegistry, "ForceUnityPaused", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? ForceUnityOff => (forceUnityOff ??= new GroupPolicy(ClientRegistry, "ForceUnityOff", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// Reads ForceUnityTimeoutSec; the unit appears only in the registry name.
        /// </summary>
        public uint? ForceUnityTimeout => (forceUnityTimeout ??= new GroupPolicy(ClientRegistry, "ForceUnityTimeoutSec", GroupPolicy.RegScope.ALL)).GetValue<uint>();

        /// <summary>
        /// From here through enableWindowOptimizations the value names start in lowercase; Windows
        /// treats registry value names case-insensitively.
        /// </summary>
        public bool? EventBasedScrollingEnabled => (eventBasedScrollingEnabled ??= new GroupPolicy(ClientRegistry, "enableEventScroll", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? EnableSoftKeypad => (enableSoftKeypad ??= new GroupPolicy(ClientRegistry, "enableSoftKeypad", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// Each codec flag is read on its own. No rule linking them, such as requiring H264 before
        /// its YUV444 variant, is enforced in this class.
        /// </summary>
        public bool? AllowClientBlastCodec => (allowClientBlastCodec ??= new GroupPolicy(ClientRegistry, "allowClientBlastCodec", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? AllowClientH264 => (allowClientH264 ??= new GroupPolicy(ClientRegistry, "allowClientH264", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? AllowClientH264YUV444 => (allowClientH264YUV444 ??= new GroupPolicy(ClientRegistry, "allowClientH264YUV444", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? AllowClientHEVC => (allowClientHEVC ??= new GroupPolicy(ClientRegistry, "allowClientHEVC", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? AllowClientHEVCYUV444 => (allowClientHEVCYUV444 ??= new GroupPolicy(ClientRegistry, "allowClientHEVCYUV444", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? AllowClientHDR => (allowClientHDR ??= new GroupPolicy(ClientRegistry, "allowClientHDR", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? AllowClientAV1 => (allowClientAV1 ??= new GroupPolicy(ClientRegistry, "allowClientAV1", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? EnableWindowOptimizations => (enableWindowOptimizations ??= new GroupPolicy(ClientRegistry, "enableWindowOptimizations", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public string DecodeCapsProbingMode => (decodeCapsProbingMode ??= new GroupPolicy(ClientRegistry, "DecodeCapsProbingMode", GroupPolicy.RegScope.ALL)).GetValue();

        /// <summary>
        /// Non-nullable: 256000 is substituted only when GetValue&lt;uint&gt; returns null, so any
        /// stored number, 0 included, passes through unchecked. Reads DecoderImageCacheSizeKB with
        /// HKLM scope.
        /// </summary>
        public uint DecoderImageCacheSize => (decoderImageCacheSize ??= new GroupPolicy(ClientRegistry, "DecoderImageCacheSizeKB", GroupPolicy.RegScope.HKLM)).GetValue<uint>() ?? 256000;

        /// <summary>
        /// Returned raw as a nullable uint, with no range check.
        /// </summary>
        public uint? UDPVersion => (udpVersion ??= new GroupPolicy(ClientRegistry, "UDPVersion", GroupPolicy.RegScope.ALL)).GetValue<uint>();

        /// <summary>
        /// The registry value is EnableMMR.
        /// </summary>
        public bool? ClientEnableMMR => (clientEnableMMR ??= new GroupPolicy(ClientRegistry, "EnableMMR", GroupPolicy.RegScope.ALL)).GetValue<bool>();
        public bool? EnableWebRTCRedirection => (enableWebRTCRedirection ??= new GroupPolicy(ClientRegistry, "EnableWebRTCRedirection", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// The enabled flag and the account name are separate values, and the account is returned
        /// even when the flag is false or null.
        /// </summary>
        public bool? UnauthenticatedAccessEnabled => (unauthenticatedAccessEnabled ??= new GroupPolicy(ClientRegistry, "UnauthenticatedAccessEnabled", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public string UnauthenticatedAccessAccount => (unauthenticatedAccessAccount ??= new GroupPolicy(ClientRegistry, "UnauthenticatedAccessAccount", GroupPolicy.RegScope.ALL)).GetValue();

        /// <summary>
        /// The three AuthLabel strings are read with HKCU scope only.
        /// </summary>
        public string UsernameLabel => (usernameLabel ??= new GroupPolicy(AuthLabelRegistry, "UsernameLabel", GroupPolicy.RegScope.HKCU)).GetValue();

        public string PasscodeLabel => (passcodeLabel ??= new GroupPolicy(AuthLabelRegistry, "UserPasscodeLabel", GroupPolicy.RegScope.HKCU)).GetValue();

        public string AuthHeader => (authHeader ??= new GroupPolicy(AuthLabelRegistry, "AuthHeader", GroupPolicy.RegScope.HKCU)).GetValue();

        /// <summary>
        /// Parses the string case-insensitively into ApplicationReconnectBehavior, and null or
        /// empty gives null. Enum.Parse also accepts a numeric string, so "1" yields the value 1. A
        /// non-empty string that matches no name and is not a number makes Enum.Parse throw
        /// ArgumentException, which this getter does not catch.
        /// </summary>
        public ApplicationReconnectBehavior? AppReconnectBehavior => (appReconnectBehavior ??= new GroupPolicy(ClientRegistry, "AppSessionReconnectBehavior", GroupPolicy.RegScope.ALL)).GetValue() is { Length: > 0 } value ?
            (ApplicationReconnectBehavior?)Enum.Parse(typeof(ApplicationReconnectBehavior), value, true) : null;

        /// <summary>
        /// Same parsing rules as AppReconnectBehavior, applied to the
        /// AllSessionsDisconnectedBehavior value.
        /// </summary>
        public AllSessionsDisconnectedBehavior? AllSessionsDisconnectedBehavior => (allSessionsDisconnectedBehavior ??= new GroupPolicy(ClientRegistry, "AllSessionsDisconnectedBehavior", GroupPolicy.RegScope.ALL)).GetValue() is { Length: > 0 } value ?
            (AllSessionsDisconnectedBehavior?)Enum.Parse(typeof(AllSessionsDisconnectedBehavior), value, true) : null;

        /// <summary>
        /// Registry names differ from the properties here: MachinePrincipal, ConnectUSBOnStartup,
        /// ConnectUSBOnInsert and USBInstalled. The first and last use HKLM scope.
        /// </summary>
        public string ClientMachinePrincipal => (clientMachinePrincipal ??= new GroupPolicy(ClientRegistry, "MachinePrincipal", GroupPolicy.RegScope.HKLM)).GetValue();
        public bool? AutoConnectUsbOnStartup => (usbConnectOnStartup ??= new GroupPolicy(ClientRegistry, "ConnectUSBOnStartup", GroupPolicy.RegScope.ALL)).GetValue<bool>();
        public bool? AutoConnectUsbOnInsert => (usbConnectOnInsert ??= new GroupPolicy(ClientRegistry, "ConnectUSBOnInsert", GroupPolicy.RegScope.ALL)).GetValue<bool>();
        public bool? UsbRedirInstalled => (usbRedirInstalled ??= new GroupPolicy(ClientRegistry, "USBInstalled", GroupPolicy.RegScope.HKLM)).GetValue<bool>();

        /// <summary>
        /// Read with HKLM scope only.
        /// </summary>
        public bool? DisableSDR => (disableSDR ??= new GroupPolicy(ClientRegistry, "DisableSDR", GroupPolicy.RegScope.HKLM)).GetValue<bool>();

        /// <summary>
        /// Every RDP Settings value is read with HKCU scope and returned raw. The color depth,
        /// audio mode, hook mode and cache sizes are not checked against any range here.
        /// </summary>
        public int? RdpColorDepth => (rdpColorDepth ??= new GroupPolicy(RdpSettingsRegistry, "ColorDepth", GroupPolicy.RegScope.HKCU)).GetValue<int>();

        public int? RdpAudioRedirectionMode => (rdpAudioRedirectionMode ??= new GroupPolicy(RdpSettingsRegistry, "AudioRedirectionMode", GroupPolicy.RegScope.HKCU)).GetValue<int>();

        public int? RdpKeyboardHookMode => (rdpKeyboardHookMode ??= new GroupPolicy(RdpSettingsRegistry, "KeyboardHookMode", GroupPolicy.RegScope.HKCU)).GetValue<int>();

        public int? RdpBitmapCacheSize => (rdpBitmapCacheSize ??= new GroupPolicy(RdpSettingsRegistry, "BitmapCacheSize", GroupPolicy.RegScope.HKCU)).GetValue<int>();

        public int? RdpBitmapVirtualCacheSize => (rdpBitmapVirtualCacheSize ??= new GroupPolicy(RdpSettingsRegistry, "BitmapVirtualCacheSize", GroupPolicy.RegScope.HKCU)).GetValue<int>();

        public int? RdpBitmapVirtualCache16BppSize => (rdpBitmapVirtualCache16BppSize ??= new GroupPolicy(RdpSettingsRegistry, "BitmapVirtualCache16BppSize", GroupPolicy.RegScope.HKCU)).GetValue<int>();

        public int? RdpBitmapVirtualCache24BppSize => (rdpBitmapVirtualCache24BppSize ??= new GroupPolicy(RdpSettingsRegistry, "BitmapVirtualCache24BppSize", GroupPolicy.RegScope.HKCU)).GetValue<int>();

        public int? RdpBitmapVirtualCache32BppSize => (rdpBitmapVirtualCache32BppSize ??= new GroupPolicy(RdpSettingsRegistry, "BitmapVirtualCache32BppSize", GroupPolicy.RegScope.HKCU)).GetValue<int>();

        /// <summary>
        /// The RDP booleans from here to RdpEnableCredSspSupport are independent HKCU flags, and
        /// none of them is derived from another.
        /// </summary>
        public bool? RdpDisableWallpaper => (rdpDisableWallpaper ??= new GroupPolicy(RdpSettingsRegistry, "DisableWallpaper", GroupPolicy.RegScope.HKCU)).GetValue<bool>();

        public bool? RdpDisableFullWindowDrag => (rdpDisableFullWindowDrag ??= new GroupPolicy(RdpSettingsRegistry, "DisableFullWindowDrag", GroupPolicy.RegScope.HKCU)).GetValue<bool>();

        public bool? RdpDisableMenuAnimations => (rdpDisableMenuAnimations ??= new GroupPolicy(RdpSettingsRegistry, "DisableMenuAnimations", GroupPolicy.RegScope.HKCU)).GetValue<bool>();

        public bool? RdpDisableTheming => (rdpDisableTheming ??= new GroupPolicy(RdpSettingsRegistry, "DisableTheming", GroupPolicy.RegScope.HKCU)).GetValue<bool>();

        public bool? RdpEnableEnhancedGraphics => (rdpEnableEnhancedGraphics ??= new GroupPolicy(RdpSettingsRegistry, "EnableEnhancedGraphics", GroupPolicy.RegScope.HKCU)).GetValue<bool>();

        public bool? RdpDisableCursorShadow => (rdpDisableCursorShadow ??= new GroupPolicy(RdpSettingsRegistry, "DisableCursorShadow", GroupPolicy.RegScope.HKCU)).GetValue<bool>();

        public bool? RdpRedirectDrives => (rdpRedirectDrives ??= new GroupPolicy(RdpSettingsRegistry, "RedirectDrives", GroupPolicy.RegScope.HKCU)).GetValue<bool>();

        public bool? RdpAudioRedirectionEnable => (rdpAudioRedirectionEnable ??= new GroupPolicy(RdpSettingsRegistry, "AudioRedirectionEnable", GroupPolicy.RegScope.HKCU)).GetValue<bool>();

        public bool? RdpRedirectPrinters => (rdpRedirectPrinters ??= new GroupPolicy(RdpSettingsRegistry, "RedirectPrinters", GroupPolicy.RegScope.HKCU)).GetValue<bool>();

        public bool? RdpRedirectPorts => (rdpRedirectPorts ??= new GroupPolicy(RdpSettingsRegistry, "RedirectPorts", GroupPolicy.RegScope.HKCU)).GetValue<bool>();

        public bool? RdpRedirectSmartCards => (rdpRedirectSmartCards ??= new GroupPolicy(RdpSettingsRegistry, "RedirectSmartCards", GroupPolicy.RegScope.HKCU)).GetValue<bool>();

        public bool? RdpRedirectClipboard => (rdpRedirectClipboard ??= new GroupPolicy(RdpSettingsRegistry, "RedirectClipboard", GroupPolicy.RegScope.HKCU)).GetValue<bool>();

        public bool? RdpEnableCompression => (rdpEnableCompression ??= new GroupPolicy(RdpSettingsRegistry, "EnableCompression", GroupPolicy.RegScope.HKCU)).GetValue<bool>();

        public bool? RdpShadowBitmap => (rdpShadowBitmap ??= new GroupPolicy(RdpSettingsRegistry, "ShadowBitmap", GroupPolicy.RegScope.HKCU)).GetValue<bool>();

        public bool? RdpCachePersistenceActive => (rdpCachePersistenceActive ??= new GroupPolicy(RdpSettingsRegistry, "CachePersistenceActive", GroupPolicy.RegScope.HKCU)).GetValue<bool>();

        public bool? RdpRedirectPlugAndPlayDevices => (rdpRedirectPlugAndPlayDevices ??= new GroupPolicy(RdpSettingsRegistry, "RedirectPlugAndPlayDevices", GroupPolicy.RegScope.HKCU)).GetValue<bool>();

        public bool? RdpFontSmoothing => (rdpFontSmoothing ??= new GroupPolicy(RdpSettingsRegistry, "FontSmoothing", GroupPolicy.RegScope.HKCU)).GetValue<bool>();

        public bool? RdpDesktopComposition => (rdpDesktopComposition ??= new GroupPolicy(RdpSettingsRegistry, "DesktopComposition", GroupPolicy.RegScope.HKCU)).GetValue<bool>();

        public bool? RdpEnableAutoReconnect => (rdpEnableAutoReconnect ??= new GroupPolicy(RdpSettingsRegistry, "EnableAutoReconnect", GroupPolicy.RegScope.HKCU)).GetValue<bool>();

        public bool? RdpRedirectAudioCapture => (rdpRedirectAudioCapture ??= new GroupPolicy(RdpSettingsRegistry, "RedirectAudioCapture", GroupPolicy.RegScope.HKCU)).GetValue<bool>();

        public bool? RdpEnableCredSspSupport => (rdpEnableCredSspSupport ??= new GroupPolicy(RdpSettingsRegistry, "EnableCredSspSupport", GroupPolicy.RegScope.HKCU)).GetValue<bool>();

        /// <summary>
        /// Reads the Windows system policy value, not a client setting, with HKLM scope.
        /// </summary>
        public bool? DontDisplayLastUserName => (dontDisplayLastUserName ??= new GroupPolicy(WindowsPolicyRegistry, "DontDisplayLastUserName", GroupPolicy.RegScope.HKLM)).GetValue<bool>();

        /// <summary>
        /// Returned as an unparsed string; unlike the BENIT counts below, no validation or default
        /// is applied.
        /// </summary>
        public string BENITServerConnectionMode => (benitServerConnectionMode ??= new GroupPolicy(ClientRegistry, "BENITServerConnectionMode", GroupPolicy.RegScope.ALL)).GetValue();

        /// <summary>
        /// The registry value is TunnelProxyBypass, with HKLM scope; the list string is not split
        /// here.
        /// </summary>
        public string TunnelProxyBypassList => (tunnelProxyBypassList ??= new GroupPolicy(ClientRegistry, "TunnelProxyBypass", GroupPolicy.RegScope.HKLM)).GetValue();

        /// <summary>
        /// Accepts 0 to 50 inclusive and otherwise returns 0, which is both the lower bound and the
        /// fallback. For example, 30 gives 30, 51 gives 0, and unset gives 0.
        /// </summary>
        public uint MouseMoveMaxLatencyMsec => (mouseMoveMaxLatencyMsec ??= new GroupPolicy(ClientRegistry, "MouseMoveMaxLatencyMsec", GroupPolicy.RegScope.HKLM)).GetValue<uint>() is { } val && val >= MIN_MOUSE_MOVE_MAX_LATENCY_MSEC && val <= MAX_MOUSE_MOVE_MAX_LATENCY_MSEC ? val : MIN_MOUSE_MOVE_MAX_LATENCY_MSEC;

        public bool? AllowSplitMKSWindow => (allowSplitMKSWindow ??= new GroupPolicy(ClientRegistry, "AllowSplitMKSWindow", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// Returns the array from GetMultiStringValue as is; entries are not normalised or checked
        /// as MAC addresses here.
        /// </summary>
        public string[] DeniedMacAddressList => (deniedMacAddressList ??= new GroupPolicy(ClientRegistry, "DeniedMacAddressList", GroupPolicy.RegScope.ALL)).GetMultiStringValue();

        /// <summary>
        /// Keeps a stored count only when it is above 1 and at most 20; anything else, including no
        /// value, gives 1. For example, 5 gives 5, 0 gives 1, and 21 gives 1. A stored 1 also ends
        /// as 1, but through the default.
        /// </summary>
        public uint BENITTcpConnectCount => ((benitTcpConnectCount ??= new GroupPolicy(ClientRegistry, "BENITTcpConnectCount", GroupPolicy.RegScope.ALL)).GetValue<uint>() is {} val && val > BENIT_MIN_TCP_CONNECTCOUNT && val <= BENIT_MAX_TCP_CONNECTCOUNT) ? val : BENIT_DEFAULT_TCP_CONNECT_COUNT;

        /// <summary>
        /// Keeps a count only when it is above 0 and at most 20, else 0. For example, 20 gives 20,
        /// 25 gives 0, and unset gives 0.
        /// </summary>
        public uint BENITUdpSendCount => ((benitUdpSendCount ??= new GroupPolicy(ClientRegistry, "BENITUdpSendCount", GroupPolicy.RegScope.ALL)).GetValue<uint>() is {} val && val > BENIT_MIN_UDP_SENDCOUNT && val <= BENIT_MAX_UDP_SENDCOUNT) ? val : BENIT_DEFAULT_UDP_SEND_COUNT;

        /// <summary>
        /// AllowDataSharing and ClientInfoSkipMachineDN are plain Client booleans passed through
        /// unchanged.
        /// </summary>
        public bool? AllowDataSharing => (allowDataSharing ??= new GroupPolicy(ClientRegistry, "AllowDataSharing", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? ClientInfoSkipMachineDN => (clientInfoSkipMachineDN ??= new GroupPolicy(ClientRegistry, "ClientInfoSkipMachineDN", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// Declared bool? but never null: it is the negation of IsFeatureDisabled for AVBuffering.
        /// </summary>
        public bool? CanDisableAVBuffering => !IsFeatureDisabled(Features.AVBuffering);

        /// <summary>
        /// Passes true as the default to GetValue&lt;bool&gt; and caches no descriptor.
        /// </summary>
        public bool? UsbVirtualChannelEnabled => new GroupPolicy(ClientRegistry, "EnableUsbVirtualChannelOnClient", GroupPolicy.RegScope.ALL).GetValue<bool>(true);

        /// <summary>
        /// Splits the DisabledFeatures string on semicolons into a new list on every read. Entries
        /// are kept exactly as written, so "AVBuffering;LoginScreenLongevity" yields two names, but
        /// "AVBuffering; LoginScreenLongevity" yields " LoginScreenLongevity" with a leading space.
        /// </summary>
        private IList<string> DisabledFeatures => (disabledFeatures ??= new GroupPolicy(ClientRegistry, "DisabledFeatures", GroupPolicy.RegScope.ALL)).GetValue().Split(';').ToList();

        /// <summary>
        /// Compares the enum member's name against the list with List.Contains, which uses ordinal,
        /// case-sensitive string equality, so "avbuffering" does not disable Features.AVBuffering.
        /// </summary>
        public bool IsFeatureDisabled(Features feature) => DisabledFeatures.Contains(feature.ToString());

        public bool? SingleAutoConnect => (singleAutoConnect ??= new GroupPolicy(ClientRegistry, "SingleAutoConnect", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// Returned as one unsplit string.
        /// </summary>
        public string VirtualChannelDLLs => (virtualChannelDLLs ??= new GroupPolicy(ClientRegistry, "VirtualChannelDLLs", GroupPolicy.RegScope.ALL)).GetValue();

        /// <summary>
        /// Each Hide setting below controls one menu entry and is read independently. The desktop
        /// context, app context, toolbar, notification and desktop menu families use separate
        /// values even for the same action.
        /// </summary>
        public bool? HideRestartDesktopInDesktopContextMenu => (hideRestartDesktopDesktopContext ??= new GroupPolicy(ClientRegistry, "HideRestartDesktopDesktopContext", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? HideResetDesktopInDesktopContextMenu => (hideResetDesktopDesktopContext ??= new GroupPolicy(ClientRegistry, "HideResetDesktopDesktopContext", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? HideDisplayInDesktopContextMenu => (hideDisplayDesktopContext ??= new GroupPolicy(ClientRegistry, "HideDisplayDesktopContext", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? HideSettingsInDesktopContextMenu => (hideSettingsDesktopContext ??= new GroupPolicy(ClientRegistry, "HideSettingsDesktopContext", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? HideCreateShortcutToDesktopInDesktopContextMenu => (hideCreateShortcutToDesktopDesktopContext ??= new GroupPolicy(ClientRegistry, "HideCreateShortcutToDesktopDesktopContext", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? HideAddToStartMenuInDesktopContextMenu => (hideAddToStartMenuDesktopContext ??= new GroupPolicy(ClientRegistry, "HideAddToStartMenuDesktopContext", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? HideMarkAsFavoriteInDesktopContextMenu => (hideMarkAsFavoriteDesktopContext ??= new GroupPolicy(ClientRegistry, "HideMarkAsFavoriteDesktopContext", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? HideSettingsInAppContextMenu => (hideSettingsAppContext ??= new GroupPolicy(ClientRegistry, "HideSettingsAppContext", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? HideCreateShortcutToDesktopInAppContextMenu => (hideCreateShortcutToDesktopAppContext ??= new GroupPolicy(ClientRegistry, "HideCreateShortcutToDesktopAppContext", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? HideAddToStartMenuInAppContextMenu => (hideAddToStartMenuAppContext ??= new GroupPolicy(ClientRegistry, "HideAddToStartMenuAppContext", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? HideMarkAsFavoriteInAppContextMenu => (hideMarkAsFavoriteAppContext ??= new GroupPolicy(ClientRegistry, "HideMarkAsFavoriteAppContext", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// The registry value is HideFavoritesToolbar, plural.
        /// </summary>
        public bool? HideFavoriteInToolbar => (hideFavoriteToolbar ??= new GroupPolicy(ClientRegistry, "HideFavoritesToolbar", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? HideSettingsInToolbar => (hideSettingsToolbar ??= new GroupPolicy(ClientRegistry, "HideSettingsToolbar", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? HideSettingsInNotificationMenu => (hideSettingsNotificationMenu ??= new GroupPolicy(ClientRegistry, "HideSettingsNotificationMenu", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? HideHelpInDesktopToolbarMenu => (hideHelpDesktopMenu ??= new GroupPolicy(ClientRegistry, "HideHelpDesktopMenu", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? HideSettingsInDesktopToolbarMenu => (hideSettingsDesktopMenu ??= new GroupPolicy(ClientRegistry, "HideSettingsDesktopMenu", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? HideResetDesktopInDesktopToolbarMenu => (hideResetDesktopDesktopMenu ??= new GroupPolicy(ClientRegistry, "HideResetDesktopDesktopMenu", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? HideRestartDesktopInDesktopToolbarMenu => (hideRestartDesktopDesktopMenu ??= new GroupPolicy(ClientRegistry, "HideRestartDesktopDesktopMenu", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// The registry value spells USB in capitals: HideConnectUSBDeviceDesktopMenu.
        /// </summary>
        public bool? HideConnectUsbDeviceInDesktopToolbarMenu => (hideConnectUsbDeviceDesktopMenu ??= new GroupPolicy(ClientRegistry, "HideConnectUSBDeviceDesktopMenu", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        public bool? ShowBluetoothIcon => (showBluetoothIcon ??= new GroupPolicy(ClientRegistry, "ShowBluetoothIcon", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// Non-nullable: true unless LoginScreenLongevity appears in DisabledFeatures, matched as
        /// IsFeatureDisabled describes.
        /// </summary>
        public bool LoginScreenLongevityEnabled => !IsFeatureDisabled(Features.LoginScreenLongevity);

        /// <summary>
        /// The registry value is NonInteractive.
        /// </summary>
        public bool? NonInteractiveEnabled => (nonInteractiveEnabled ??= new GroupPolicy(ClientRegistry, "NonInteractive", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// Accepts 0 to 60000 inclusive, so 0 is a valid stored timeout. Anything larger, or no
        /// value, gives 2000. For example, 500 gives 500 and 70000 gives 2000.
        /// </summary>
        public uint BlastCloseTimeoutMsec
        {
            get
            {
                return ((blastCloseTimeoutMsec ??= new GroupPolicy(ClientRegistry, "BlastCloseTimeoutMsec", GroupPolicy.RegScope.ALL)).GetValue<uint>() is { } value && value >= MIN_BLAST_CLOSE_TIMEOUT_MSEC && value <= MAX_BLAST_CLOSE_TIMEOUT_MSEC) ? value : DEFAULT_BLAST_CLOSE_TIMEOUT_MSEC;
            }
        }

        /// <summary>
        /// These three flags build a new descriptor on every read and cache nothing.
        /// </summary>
        public bool? BlockMultipleInstances => new GroupPolicy(ClientRegistry, "BlockMultipleInstances", GroupPolicy.RegScope.ALL).GetValue<bool>();

        public bool? EnableHWAcceleration => new GroupPolicy(ClientRegistry, "EnableHWAcceleration", GroupPolicy.RegScope.ALL).GetValue<bool>();
        public bool? EnableRichVisualExperience => new GroupPolicy(ClientRegistry, "EnableRichVisualExperience", GroupPolicy.RegScope.ALL).GetValue<bool>();

        /// <summary>
        /// Reads the Windows shell's TabletMode value under HKCU, not a client policy. The == true
        /// test maps both false and null to false, so the property is non-nullable.
        /// </summary>
        public bool TabletMode => new GroupPolicy(@"Microsoft\Windows\CurrentVersion\ImmersiveShell", "TabletMode", GroupPolicy.RegScope.HKCU).GetValue<bool>() == true;

        /// <summary>
        /// Passed through raw; this class attaches no further meaning or checks to it.
        /// </summary>
        public bool? RunCodeAsSystem => (runCodeAsSystem ??= new GroupPolicy(ClientRegistry, "RunCodeAsSystem", GroupPolicy.RegScope.ALL)).GetValue<bool>();

        /// <summary>
        /// Supplies 0 as the default to GetValue&lt;uint&gt; and unwraps the result with .Value to
        /// a plain uint; no range check is applied.
        /// </summary>
        public uint ProxyFailoverPingTimeoutSec => (proxyFailoverPingTimeoutSec ??= new GroupPolicy(ClientRegistry, "ProxyFailoverPingTimeoutSec", GroupPolicy.RegScope.ALL)).GetValue<uint>(0).Value;
        public bool? DisableClientIdleTimeOutMessage => (disableClientIdleTimeOutMessage ??= new GroupPolicy(ClientRegistry, "DisableClientIdleTimeOutMessage", GroupPolicy.RegScope.ALL)).GetValue<bool>();
        /// <summary>
        /// Unlike the other Security values, this one is read with HKCU scope.
        /// </summary>
        public bool? EnablePasswordReveal => (enablePasswordReveal ??= new GroupPolicy(SecurityRegistry, "EnablePasswordReveal", GroupPolicy.RegScope.HKCU)).GetValue<bool>();
    }
}
