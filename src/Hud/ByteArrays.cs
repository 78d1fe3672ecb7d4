namespace Hud
{
    /// <summary>
    /// Marks the build. ObjectCopier.UseByteArrays compares this type's name with "ByteArrays":
    /// a release build renames it, so an unchanged name tells a build that was not prepared for
    /// release.
    /// </summary>
    public static class ByteArrays
    {
    }
}
