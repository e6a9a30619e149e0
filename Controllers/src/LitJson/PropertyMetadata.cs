#region Header
/**
 * PropertyMetadata.cs
 *   Type metadata for the properties of an object
 **/
#endregion


namespace LitJson
{
    /// <summary>
    /// Named by ObjectMetadata; the LitJson package keeps its own copy internal.
    /// </summary>
    internal struct PropertyMetadata
    {
    }
}
