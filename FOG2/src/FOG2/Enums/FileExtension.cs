/*
 * Lists file extensions, with Xml and Json keeping their dot-prefixed extension in Description.
 */
using System.ComponentModel;

namespace FOG2.Enums
{
    /// <summary>
    /// 파일의 확장자
    /// </summary>
    public enum FileExtension
    {
        [Description("Default")]
        Default = 0,
        [Description(".xml")]
        Xml,
        [Description(".json")]
        Json
    }
}
