// One thing under two names (a rename left half done): the second name points at the declared one (as in 007).
global using EDKMApplicationSource = DORRIVIK.Shared.DORRIVIKApplicationSource;
