#region Header
/**
 * ArrayMetadata.cs
 *   Type metadata for arrays and lists
 **/
#endregion


using System;


namespace LitJson
{
    /// <summary>
    /// Records, for an array or list type, its element type and whether it is an array or a list.
    /// </summary>
    internal struct ArrayMetadata
    {
        private Type element_type;
        private bool is_array;
        private bool is_list;

        public Type ElementType {
            get {
                // A default struct leaves element_type null, so the getter falls back to JsonData
                // rather than returning null.
                if (element_type == null)
                    return typeof(JsonData);

                return element_type;
            }

            set { element_type = value; }
        }

        public bool IsArray {
            get { return is_array; }
            set { is_array = value; }
        }

        public bool IsList {
            get { return is_list; }
            set { is_list = value; }
        }
    }
}
