/// <summary>
/// Severity levels; Logger writes each level's name in brackets on every line.
/// </summary>
public enum LogSeverity
{
    Info = 0,
    Warn = 1,
    Error = 2,
    Debug = 3,
}
