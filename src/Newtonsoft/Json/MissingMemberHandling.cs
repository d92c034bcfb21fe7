namespace Newtonsoft.Json
{
  /// <summary>
  /// Specifies missing member handling options for the <see cref="JsonSerializer"/>.
  /// </summary>
  public enum MissingMemberHandling
  {
    /// <summary>
    /// Ignore a missing member when deserializing an object. The member is skipped when deserializing in place and no error is thrown.
    /// </summary>
    Ignore = 0,
    /// <summary>
    /// Throw a <see cref="JsonSerializationException"/> when a missing member is encountered while deserializing an object.
    /// </summary>
    Error = 1
  }
}
