// One thing under two names (a rename left half done): the second name points at the declared one.
global using EDKMApplicationSource = DORRIVIK.Shared.DORRIVIKApplicationSource;
global using DORRIVIKBackendBase = DORRIVIK.Shared.Backend.EDKMBackendBase;
global using EDKMSettings = DORRIVIK.Shared.DORRIVIKSettings;
global using EDKMData = DORRIVIK.Shared.DORRIVIKData;
