// One thing under two names (a rename left half done): the second name points at the declared one.
global using DORRIVIKApplication = DORRIVIK.Droid.EDKMApplication;
global using DORRIVIKActivityBase = DORRIVIK.Droid.EDKMActivityBase;
global using DORRIVIKFragmentBase = DORRIVIK.Droid.EDKMFragmentBase;
global using EDKMDataGridStyle = DORRIVIK.Droid.DORRIVIKDataGridStyle;
global using EDKMApplicationSource = DORRIVIK.Shared.DORRIVIKApplicationSource;
global using EDKMSettings = DORRIVIK.Shared.DORRIVIKSettings;
global using EDKMData = DORRIVIK.Shared.DORRIVIKData;
// The app's converter, not System.ComponentModel's type converter of the same name.
global using DateTimeConverter = Zendanix.Belmerel.Shared.DateTimeConverter;
// The translation keys and their default texts are the members of the localizations' Strings (nameof gives the key).
global using UITexts = DORRIVIK.Localizations.Strings;
global using PROMPT_CONST = DORRIVIK.Localizations.Strings;
global using ID = DORRIVIK.Localizations.Strings;
global using LocalizationResources = DORRIVIK.Localizations.Strings;
// Names the screens use in nameof(...) binding paths for the business classes that hold those members.
global using VERORD = DORRIVIK.Shared.VerordnungBO;
global using FragenPflegeberichtEnhancer = DORRIVIK.Shared.PflegeberichtBO;
global using EintragPflegeberichtDefBO = DORRIVIK.Shared.PflegeberichtDefBO;
global using FCStyleDefBO = Zendanix.Belmerel.Shared.FeatureState;
global using FieldState = Zendanix.Belmerel.Shared.FeatureState;
global using FormStatus = Zendanix.Belmerel.Shared.FeatureState;
global using EDKMFunctionState = Zendanix.Belmerel.Shared.FeatureState;
global using EDKMCommand = Zendanix.Belmerel.Shared.PageCommand;
global using EditEnableStatefulCommand = Zendanix.Belmerel.Shared.PageCommand;
global using MenuCommandDefBO = Zendanix.Belmerel.Shared.PageCommand;
