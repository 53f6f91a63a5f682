namespace PelraNex.Controls.Template {
    using System;

    /// <summary>
    /// PROVIDE CLS
    /// </summary>
    public class AttributeFormat : ICloneable {
        /// <summary>
        /// A parameterless constructor is needed by Clone, which creates instances through
        /// Activator.
        /// </summary>
        public AttributeFormat() {
        }

        public AttributeFormat(string key, string exp) {
            _Key = key;
            _Expression = exp;
        }

        /// <summary>
        /// The two-argument constructor leaves FormatString null; this one sets it.
        /// </summary>
        public AttributeFormat(string key, string exp, string format) {
            _Key = key;
            _Expression = exp;
            _Format = format;
        }
        /// <summary>
        /// KEY
        /// </summary>
        private string _Key;

        public string Key {
            get {
                return _Key;
            }
            set {
                _Key = value;
            }
        }

        private string _Expression;

        public string Expression {
            get {
                return _Expression;
            }
            set {
                _Expression = value;
            }
        }

        private string _Format;

        public string FormatString {
            get {
                return _Format;
            }
            set {
                _Format = value;
            }
        }

        public virtual object Clone() {
            // Creates the runtime type so a subclass clones as itself. Every subclass needs a
            // parameterless constructor, which may be non-public.
            AttributeFormat lItem = (AttributeFormat)Activator.CreateInstance(
                                            this.GetType(),
                                            System.Reflection.BindingFlags.Instance |
                                            System.Reflection.BindingFlags.Public |
                                            System.Reflection.BindingFlags.CreateInstance |
                                            System.Reflection.BindingFlags.NonPublic,
                                            null,
                                            null,
                                            null
                                            );
            //  Copy all properties to the new Object...
            lItem.Expression = this.Expression;
            // Only the three base properties are copied, so a subclass with state of its own must
            // override Clone.
            lItem.FormatString = this.FormatString;
            lItem.Key = this.Key;
            return lItem;
        }
    }
}
