using SmartStore.Utilities;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Renravia.SportCenter.Infrastructure.Installation
{
    /// <summary>
    /// Plain holder for one language's install values; nothing here validates them, so any field
    /// may be null or empty.
    /// </summary>
    public class SpcInstallationAppLanguageMetadata   
    {
        /// <summary>
        /// Gets or sets the language culture
        /// </summary>
        public string Culture { get; set; }

        /// <summary>
        /// Gets or sets the language name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the unique SEO code
        /// </summary>
        public string UniqueSeoCode { get; set; }

        /// <summary>
        /// Gets or sets the flag image file name
        /// </summary>
        public string FlagImageFileName { get; set; }
    }
}
