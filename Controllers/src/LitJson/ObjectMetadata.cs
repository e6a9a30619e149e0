#region Header
/**
 * ObjectMetadata.cs
 *   Type metadata for objects
 **/
#endregion


using System;
using System.Collections.Generic;


namespace LitJson
{
    /// <summary>
    /// Records, for an object or dictionary type, its element type, whether it is a dictionary, and
    /// its property metadata keyed by string.
    /// </summary>
    internal struct ObjectMetadata
    {
        private Type element_type;
        private bool is_dictionary;
        private IDictionary<string, PropertyMetadata> properties;

        public Type ElementType {
            get {
                // An unset element type reads as JsonData, as in ArrayMetadata.
                if (element_type == null)
                    return typeof(JsonData);

                return element_type;
            }

            set { element_type = value; }
        }

        public bool IsDictionary {
            get { return is_dictionary; }
            set { is_dictionary = value; }
        }

        public IDictionary<string, PropertyMetadata> Properties {
            // This is null until assigned, because the struct's default leaves the field unset.
            get { return properties; }
            set { properties = value; }
        }
    }
}
