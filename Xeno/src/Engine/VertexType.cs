namespace Xeno.Core
{
    /// <summary>
    /// Attribute locations that XenoEffect binds; 6 and 7 are taken by no built-in attribute.
    /// </summary>
    public enum VertexType
    {
        Tangent = 6,
        BiNormal = 7
    }
}
