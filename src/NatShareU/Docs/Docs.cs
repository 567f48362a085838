/*
 * Defines three marker attributes whose constructors take string keys but store nothing, so
 * nothing can be read back from them by reflection.
 */
using System;

namespace NatShareU.Docs {

    public sealed class DocAttribute : Attribute {

        public DocAttribute (string descriptionKey) { }

        public DocAttribute (string summaryKey, string descriptionKey) { }
    }

    public sealed class CodeAttribute : Attribute {

        public CodeAttribute (string key) { }
    }

    public sealed class RefAttribute : Attribute {

        /// <summary>
        /// Any number of keys may be passed, including none.
        /// </summary>
        public RefAttribute (params string[] keys) { }
    }
}
