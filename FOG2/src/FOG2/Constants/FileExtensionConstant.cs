namespace FOG2.Constants
{
    /// <summary>
    /// 파일 확장자 상수
    /// </summary>
    public static class FileExtensionConstant
    {
        /// <summary>
        /// Each value includes the leading dot, matching the Description text on FileExtension.Xml
        /// and Json.
        /// </summary>
        public const string XML_FORMAT = ".xml";
        public const string JSON_FORMAT = ".json";
    }
}
