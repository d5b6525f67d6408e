namespace DORRIVIK.Localizations {
    
    /// <summary>
    ///   Looks up the application's texts in the Strings resources for the current UI culture.
    /// </summary>
    public static class StringTranslator {
        
        /// <summary>
        ///   Returns false when the resources hold no text under that name (or the name is null).
        /// </summary>
        public static bool GetStringTranslation(string stringName, out string translatedText) {
            translatedText = stringName == null ? null : Strings.ResourceManager.GetString(stringName, Strings.Culture);
            return translatedText != null;
        }
    }
}
