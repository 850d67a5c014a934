namespace Torravio.Framework;

/// <summary>A rule of the data was broken; its message is for the user.</summary>
public class AXValidationException : Exception
{
    public AXValidationException(string message) : base(message)
    {
    }

    public AXValidationException(string message, Exception innerException) : base(message, innerException)
    {
    }
}

/// <summary>Saving a data space failed (validation, uniqueness, references, text length); it carries how severe it is.</summary>
public class AXSpaceException : Exception
{
    public AXSpaceException(string message, Exception innerException, LogSeverityEnum severity) : base(message, innerException)
    {
        Severity = severity;
    }

    public LogSeverityEnum Severity { get; set; }
}
