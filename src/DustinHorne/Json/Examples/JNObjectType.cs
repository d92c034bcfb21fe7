namespace DustinHorne.Json.Examples
{
    /// <summary>
    /// Determines what type the JSON node would be deserilized as
    /// </summary>
    public enum JNObjectType
    {
        /// <summary>
        /// In declaration order BaseClass is 0, SubClass 1.
        /// </summary>
        BaseClass,
        SubClass
    }
}
