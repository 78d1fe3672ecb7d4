namespace App
{
	/// <summary>
	/// Text object.
	/// </summary>
    public class LocalizedText
    {
		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		/// <value>The text.</value>
		private string key;

		public float? CachedNumber;
        /// <summary>
        /// Null means the key can be drawn as it is; otherwise this holds the key with undrawable
        /// characters replaced.
        /// </summary>
        private string resolvedText;

        public string GetKey()
        {
            return this.key;
        }

        private void SetKey(string value)
        {
            this.key = value;
        }

        public LocalizedText(string value)
        {
            this.SetKey(value);
        }

        public void ChangeKey(string value)
        {
            this.SetKey(value);
            // Both caches are cleared so that a width or replacement text computed for the old key
            // is never shown for the new one.
            this.CachedNumber = null;
            this.resolvedText = null;
        }

        /// <summary>
        /// Measures the displayed text with the given renderer and caches the result.
        /// </summary>
        /// <param name="renderer">Text renderer. Can be <c>null</c>.</param>
        /// <returns>The measured width.</returns>
        public float? ResolveNumber(TextRenderer renderer)
        {
            // A missing renderer clears the cached width instead of leaving an old value in place.
            if (renderer == null)
            {
                this.CachedNumber = null;
                return null;
            }

            // Measures the text that is actually displayed: the replacement text if there is one,
            // otherwise the key.
            if (resolvedText != null)
            {
                this.CachedNumber = renderer.MeasureTextWidth(resolvedText, false);
            }
            else
            {
                this.CachedNumber = renderer.MeasureTextWidth(GetKey(), false);
            }

            return CachedNumber;
        }

        public void ResolveText(TextRenderer renderer, bool logUnsupported)
        {
            // Cleared first so that a replacement made for an earlier font does not survive the
            // early returns below. Those returns also leave CachedNumber unchanged.
            resolvedText = null;

            if (renderer == null)
            {
                return;
            }

            if (GetKey() == null)
            {
                return;
            }

            if (!renderer.HasMissingCharacters(GetKey()))
            {
                return;
            }

            if (logUnsupported)
            {
                Log2.Error("Text has unsupported characters: " + GetKey());
            }

            resolvedText = renderer.ReplaceMissingCharacters(GetKey());

            if (resolvedText != null && StringExtensions.EqualsNullSafe(resolvedText, GetKey()))
            {
                // To reduce complexity of other functions
                // where strings must be checked for isNull/isEmpty prior to use.
                resolvedText = null;
            }

            // The width is measured again after the replacement, because the replaced characters
            // may change it.
            ResolveNumber(renderer);
        }

        public string GetDisplayText()
        {
            if (resolvedText != null)
            {
                return resolvedText;
            }

            return GetKey(); 
        }

        public override string ToString()
        {
            return GetKey();
        }
    }
}
